/*
 * Holds constants and application-wide name and version settings used across the library.
 */
using Microsoft.Phone.Controls;

namespace LansaLor.Common
{
    public static class Shared
    {
        #region Private Fields

        /// <summary>
        /// These back ApplicationName and ApplicationVersion, which BaseContext copies when it is
        /// constructed.
        /// </summary>
        private static string _applicationName;
        private static string _applicationVersion;

        /// <summary>
        /// File names passed to Helpers when reading and writing the activity log and the user
        /// identifier.
        /// </summary>
        public const string ACTIVITY_LOG_FILE = "ActivityLog.xml";
        public const string USER_IDENTIFIER_FILE = "UserIdentifier";
        /// <summary>
        /// ApplicationMode compares the stored or received user identifier with this value to
        /// switch off trial mode.
        /// </summary>
        public const string LUCK_NUMBER = "14";
        /// <summary>
        /// Component-relative URI of the About page.
        /// </summary>
        public const string ABOUT_PAGE_URL = "/GarneVik;component/Pages/AboutPage.xaml";

        #endregion

        public static string ApplicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        public static string ApplicationVersion
        {
            get { return _applicationVersion; }
            set { _applicationVersion = value; }
        }
    }
}
