/*
 * Runs the About page: it binds a BaseContext for the name and version, and passes each button
 * click to a Tasks launcher for buying, rating, email, social pages and the website.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using LansaLor.Common;

namespace LansaLor.Common.Pages
{
    public partial class AboutPage : PhoneApplicationPage
    {
        #region Constructors

        public AboutPage()
        {
            InitializeComponent();

            DataContext = new BaseContext();

            // Trial mode is checked once, in the constructor. If the app is not a trial, the
            // button keeps the visibility declared in XAML.
            if (ApplicationMode.IsTrial)
            {
                _buyFullVersionButton.Visibility = Visibility.Visible;
            }
        }

        #endregion

        #region Event Handlers

        private void _buyFullVersionButton_Click(object sender, RoutedEventArgs e)
        {
            Tasks.BuyFullVersion();
        }

        private void _rateButton_Click(object sender, RoutedEventArgs e)
        {
            Tasks.RateApplication();
        }

        private void _emailButton_Click(object sender, EventArgs e)
        {
            string email = "support@appvendor.example";
            // For application name "Notes" the subject becomes "Notes Request".
            string subject = string.Format("{0} Request", Shared.ApplicationName);
            Tasks.SendEmail(email, subject);
        }

        private void _twitterButton_Click(object sender, EventArgs e)
        {
            Tasks.OpenUrl("http://www.twitter.com/appvendor");
        }

        private void _facebookButton_Click(object sender, EventArgs e)
        {
            Tasks.OpenUrl("http://www.facebook.com/appvendor");
        }

        private void _websiteButton_Click(object sender, EventArgs e)
        {
            Tasks.OpenUrl("http://www.appvendor.example");
        }

        #endregion
    }
}
