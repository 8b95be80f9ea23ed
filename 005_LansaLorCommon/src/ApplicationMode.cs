/*
 * Decides at startup whether the app runs as a trial and keeps the result in static properties
 * that other code reads, such as the About page and the activity log. With a debugger attached, a
 * dialog lets the tester choose. Otherwise it loads a stored user identifier and combines the
 * marketplace license with a comparison against Shared.LUCK_NUMBER. If the app is still a trial
 * and no identifier is stored, it asks a remote service for one. An all-digit reply is saved, and
 * it only affects IsTrial on the next run, because the handler never sets IsTrial.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using Microsoft.Phone.Marketplace;

namespace LansaLor.Common
{
    public static class ApplicationMode
    {
        #region Private Fields

        private static bool _isTrial;
        private static string _userIdentifier;

        #endregion

        #region Public Properties

        public static bool IsTrial
        {
            get { return _isTrial; }
            set { _isTrial = value; }
        }

        public static string UserIdentifier
        {
            get { return _userIdentifier; }
            set { _userIdentifier = value; }
        }

        #endregion

        #region Public Methods

        public static void CheckForTrialMode(int applicationId)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Which Trial?
                MessageBoxResult result = MessageBox.Show("Test in trial mode?", "Debug Trial", MessageBoxButton.OKCancel);
                IsTrial = (result == MessageBoxResult.OK);
            }
            else
            {
                LoadUserIdentifier();

                LicenseInformation licenseInformation = new LicenseInformation();
                // A stored identifier equal to LUCK_NUMBER turns trial mode off even when the
                // marketplace license says trial.
                IsTrial = licenseInformation.IsTrial() && UserIdentifier != Shared.LUCK_NUMBER;

                if (IsTrial)
                {
                    // An empty identifier starts the asynchronous remote check. IsTrial stays true
                    // for this run whatever the reply.
                    if (string.IsNullOrEmpty(UserIdentifier))
                        CheckForLuckNumber(applicationId);
                    else
                        if (UserIdentifier == Shared.LUCK_NUMBER)
                            IsTrial = false;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// applicationId is formatted into the URL as text. Without a LiveId no request is made,
        /// and any exception raised while starting the request is swallowed, leaving the trial
        /// state unchanged.
        /// </summary>
        private static void CheckForLuckNumber(object applicationId)
        {
            try
            {
                string liveId = Helpers.LiveId;
                if (!string.IsNullOrEmpty(liveId))
                {
                    WebClient client = new WebClient();
                    client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
                    client.DownloadStringAsync(new Uri(String.Format("http://www.appvendor.example/services/check/{0}/{1}", applicationId, liveId), UriKind.Absolute));
                }
            }
            catch { }
        }

        private static void SaveUserIdentifier()
        {
            string userIdentifierXml = Helpers.Serialize<string>(UserIdentifier);
            Helpers.WriteToFile(Shared.USER_IDENTIFIER_FILE, userIdentifierXml);
        }

        /// <summary>
        /// A read or deserialize failure sets the identifier to an empty string, which makes
        /// CheckForTrialMode ask the remote service while in trial.
        /// </summary>
        private static void LoadUserIdentifier()
        {
            try
            {
                string userIdentifierXml = Helpers.ReadFile(Shared.USER_IDENTIFIER_FILE);
                UserIdentifier = Helpers.DeSerialize<string>(userIdentifierXml);
            }
            catch
            {
                UserIdentifier = "";
            }
        }

        #endregion

        #region Event Handlers
        private static void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // e.Result is read only after Error is checked to be null, because reading Result of a
            // failed request throws. Replies that are empty or contain any non-digit are ignored
            // and nothing is saved.
            if ((e.Error == null) && (!string.IsNullOrEmpty(e.Result)) &&
                e.Result.All((c) => Char.IsDigit(c))) //Way to check if the string only contains digits
            {
                UserIdentifier = e.Result;
                SaveUserIdentifier();

                if (UserIdentifier == Shared.LUCK_NUMBER)
                {
                    // The saved identifier is read by LoadUserIdentifier on the next start, which
                    // is why a restart is requested here.
                    MessageBox.Show("Please restart the application now to enjoy the full features!");
                }
            }
        }
        #endregion
    }
}
