// Stand-in of the Windows Phone 7.1 platform: Microsoft.Phone.Tasks. The phone's composers, browser,
// dialer and store aren't here: Show() writes one line to standard output naming the task and its fields.
using System;

namespace Microsoft.Phone.Tasks
{
    public sealed class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            Console.WriteLine("SmsComposeTask To={0} Body={1}", To, Body);
        }
    }

    public sealed class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }

        public void Show()
        {
            Console.WriteLine("EmailComposeTask To={0} Subject={1}", To, Subject);
        }
    }

    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            Console.WriteLine("WebBrowserTask Uri={0}", Uri);
        }
    }

    public sealed class PhoneCallTask
    {
        public string DisplayName { get; set; }
        public string PhoneNumber { get; set; }

        public void Show()
        {
            Console.WriteLine("PhoneCallTask DisplayName={0} PhoneNumber={1}", DisplayName, PhoneNumber);
        }
    }

    public enum MarketplaceContentType
    {
        Applications
    }

    /// <summary>
    /// Only the content type is printed; the platform's MarketplaceDetailTask also has a
    /// ContentIdentifier, and without one it opens the current app's own store page.
    /// </summary>
    public sealed class MarketplaceDetailTask
    {
        public MarketplaceContentType ContentType { get; set; }

        public void Show()
        {
            Console.WriteLine("MarketplaceDetailTask ContentType={0}", ContentType);
        }
    }

    public sealed class MarketplaceReviewTask
    {
        public void Show()
        {
            Console.WriteLine("MarketplaceReviewTask");
        }
    }
}
