/*
 * Records one usage entry per call and sends every entry not yet delivered to a remote logging
 * service, keeping undelivered entries in a file. Log reads the stored list from
 * ACTIVITY_LOG_FILE, appends an entry for today, and starts an asynchronous GET that carries all
 * the entries in the URL path. The completion handler writes an empty list to the file when the
 * request succeeds, and writes the in-memory list back when it fails. An exception thrown while
 * starting the request also saves the list. The static _entries list is shared by the request, the
 * encoding and the handler.
 */
using System.Net;
using Microsoft.Phone.Info;
using System.Text;
using System.Collections.Generic;
using System;

namespace LansaLor.Common
{
    public class LogEntry
    {
        #region Public Properties

        public string OSVersion { get; set; }
        public string ApplicationVersion { get; set; }
        public bool IsTrial { get; set; }
        public DateTime Date { get; set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Joins the four fields with "↔↔" and replaces each space with "↑↑", so the text has no
        /// spaces when it goes into a URL path segment; for example app version "1.0 beta" becomes
        /// "1.0↑↑beta".
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(OSVersion.Replace(" ", "↑↑"));
            builder.Append("↔↔");
            builder.Append(ApplicationVersion.Replace(" ", "↑↑"));
            builder.Append("↔↔");
            // A bool is appended as "True" or "False".
            builder.Append(IsTrial);
            builder.Append("↔↔");
            // Date.Date drops the time of day, and the "yyyy-MM-dd" format contains no spaces, so
            // this Replace leaves the date text unchanged.
            builder.Append(Date.Date.ToString("yyyy-MM-dd").Replace(" ", "↑↑"));

            return builder.ToString();
        }
        #endregion
    }

    public static class Activity
    {
        #region Private Fields

        private static List<LogEntry> _entries = new List<LogEntry>();

        #endregion

        #region Public Methods

        //App version number is from App.xaml.cs
        public static void Log(int applicationId, string applicationVersion)
        {
            // When there is no LiveId, no entry is created, saved or sent, so that use goes
            // unrecorded.
            string liveId = Helpers.LiveId;
            if (!string.IsNullOrEmpty(liveId))
            {
                string deviceManufacturer = DeviceStatus.DeviceManufacturer;
                string deviceName = DeviceStatus.DeviceName;

                // Keep a log of activity not completely sent
                _entries = LoadActivityLog();
                // The date is stored as the UTC calendar day, so two runs on the same day produce
                // two entries with the same date.
                _entries.Add(new LogEntry() { OSVersion = Helpers.OSVersion, ApplicationVersion = applicationVersion, IsTrial = ApplicationMode.IsTrial, Date = DateTime.UtcNow.Date });

                Log(applicationId, liveId, deviceManufacturer, deviceName);
            }
        }

        #endregion

        #region Private Methods

        private static void Log(int applicationId, string liveId, string deviceManufacturer, string deviceName)
        {
            try
            {
                WebClient webClient = new WebClient();
                webClient.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
                // The encoded log is the last path segment, so the URL grows with each entry still
                // waiting in the file.
                webClient.DownloadStringAsync(new Uri(string.Format("http://www.appvendor.example/services/logactivity/{0}/{1}/{2}/{3}/{4}", applicationId, liveId, deviceManufacturer, deviceName, TransformLog()), UriKind.Absolute));
            }
            catch { SaveActivityLog(_entries); }
        }

        /// <summary>
        /// Appends each entry's text followed by "→→". Entries A and B give "A→→B→→", and an empty
        /// or null list gives an empty string.
        /// </summary>
        private static string TransformLog()
        {
            StringBuilder builder = new StringBuilder();
            if (_entries != null)
            {
                foreach (LogEntry entry in _entries)
                {
                    builder.Append(entry);
                    builder.Append("→→");
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// A missing or unreadable file, or one that fails to deserialize, yields a new empty list,
        /// so logging starts fresh instead of failing.
        /// </summary>
        private static List<LogEntry> LoadActivityLog()
        {
            try
            {
                string activityLogXml = Helpers.ReadFile(Shared.ACTIVITY_LOG_FILE);
                return Helpers.DeSerialize<List<LogEntry>>(activityLogXml);
            }
            catch
            {
                return new List<LogEntry>();
            }
        }

        private static void SaveActivityLog(List<LogEntry> entries)
        {
            string activityLogXml = Helpers.Serialize(entries);
            Helpers.WriteToFile(Shared.ACTIVITY_LOG_FILE, activityLogXml);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// On failure the list is written back so the next Log call reloads it and sends it again
        /// together with the new entry.
        /// </summary>
        static void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                List<LogEntry> empty = new List<LogEntry>();
                SaveActivityLog(empty);
            }
            else
                SaveActivityLog(_entries);
        }

        #endregion
    }
}
