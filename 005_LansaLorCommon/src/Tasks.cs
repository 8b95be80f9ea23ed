/*
 * Wraps Windows Phone launcher tasks. Each method creates a task, sets its fields and calls Show,
 * which hands control to a system screen outside the app.
 */
using Microsoft.Phone.Tasks;
using System;

namespace LansaLor.Common
{
    public static class Tasks
    {
        public static void BuyFullVersion()
        {
            // No ContentIdentifier is set, so the marketplace shows the details of the current
            // application.
            MarketplaceDetailTask marketPlaceTask = new MarketplaceDetailTask();
            marketPlaceTask.ContentType = MarketplaceContentType.Applications;
            marketPlaceTask.Show();
        }

        public static void SendEmail(string email, string subject)
        {
            EmailComposeTask emailComposeTask = new EmailComposeTask();
            emailComposeTask.To = email;
            emailComposeTask.Subject = subject;
            emailComposeTask.Show();
        }

        public static void OpenUrl(string url)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            // new Uri(url) throws for a relative or malformed string, so callers must pass
            // absolute URLs.
            webBrowserTask.Uri = new Uri(url);
            webBrowserTask.Show();
        }

        public static void MakePhoneCall(string name, string number)
        {
            PhoneCallTask phoneCallTask = new PhoneCallTask();
            phoneCallTask.DisplayName = name;
            phoneCallTask.PhoneNumber = number;
            phoneCallTask.Show();
        }

        public static void RateApplication()
        {
            // The review page opened is for the current application, since the task takes no
            // identifier.
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
        }

        public static void SendSMS(string to, string body)
        {
            SmsComposeTask smsComposeTask = new SmsComposeTask();
            smsComposeTask.To = to;
            smsComposeTask.Body = body;

            smsComposeTask.Show();
        }
    }
}
