/*
 * Holds application constants and static state that any code can read and change. The database
 * connection string is used by Helpers, and TRIAL_LIMIT with IsTrial is used by
 * Actions.ValidateTrial. The Current and IsSelecting properties are plain static storage without
 * synchronization; FirstTime starts as true.
 */
using LansaLor.Common;
using System;
using System.Collections.Generic;
using LansaLor.SMSManager.Data;
using System.IO.IsolatedStorage;

namespace LansaLor.SMSManager.Business
{
    public static class SharedData
    {
        public const int APPLICATION_ID = 6;
        public const string APPLICATION_NAME = "SMS Manager";
        public const string APPLICATION_VERSION = "1.6";

        public const string DATABASE_CONNECTION = "Data Source=isostore:/SMSManager.sdf";

        public const int TRIAL_LIMIT = 5;

        public const string AGENT_NAME = "SMSManagerAgent";

        public static bool IsTrial
        {
            get
            {
                // Read from ApplicationMode again each time the property is accessed.
                return ApplicationMode.IsTrial;
            }
        }

        static SharedData()
        {
            FirstTime = true;
        }

        public static bool FirstTime { get; set; }

        public static bool IsSelectingDate { get; set; }

        public static bool IsSelectingRecipients { get; set; }

        public static int CurrentMessageId { get; set; }

        public static string CurrentMessageText { get; set; }

        public static bool CurrentMessageDateStatus { get; set; }

        public static List<Recipient> CurrentMessageRecipients { get; set; }

        public static DateTime? CurrentMessageDate { get; set; }
    }
}
