/*
 * Moves a page to other pages through its NavigationService using relative URIs. The message and
 * recipients pages receive the message id as an Id query value, and the About page is loaded from
 * a component path in another assembly.
 */
using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace LansaLor.SMSManager.Business
{
    public static class Navigation
    {
        public static void GoToAboutPage(Page page)
        {
            navigate(page, "/LansaLor_Common;component/Pages/AboutPage.xaml");
        }

        public static void GoToSettingsPage(Page page)
        {
            navigate(page, "/Pages/SettingsPage.xaml");
        }

        public static void GoToMessagePage(Page page, int messageId)
        {
            navigate(page, string.Format("/Pages/MessagePage.xaml?Id={0}", messageId));
        }

        public static void GoToRecipientsPage(Page page, int messageId)
        {
            navigate(page, string.Format("/Pages/MessageRecipientsPage.xaml?Id={0}", messageId));
        }

        /// <summary>
        /// Does nothing when there is no page to return to.
        /// </summary>
        public static void GoBack(Page page)
        {
            if (page.NavigationService.CanGoBack)
            {
                page.NavigationService.GoBack();
            }
        }

        private static void navigate(Page page, string url)
        {
            page.NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }
    }
}
