/*
 * Gives every test class a fresh start and shared helpers. The constructor deletes the database,
 * activity log and user identifier files, unregisters the agent, sets the stub store to answer
 * trial and reruns the trial check. The helpers build recipients, save new messages, list the ids
 * shown in a display mode, read the primary tile and capture console output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LansaLor.Common;
using LansaLor.SMSManager.Business;
using LansaLor.SMSManager.Data;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Xunit;

// The tests share the app's isolated storage and the primary tile.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LansaLor.SMSManager.Tests
{
    /// <summary>
    /// Each test starts from an empty database and no registered agent, and, as the app at its
    /// launch, behind the trial check with the store answering trial.
    /// </summary>
    public abstract class AppTest
    {
        protected AppTest()
        {
            Common.Helpers.DeleteFile("SMSManager.sdf");
            Common.Helpers.DeleteFile(Shared.ACTIVITY_LOG_FILE);
            Common.Helpers.DeleteFile(Shared.USER_IDENTIFIER_FILE);
            if (ScheduledActionService.Find(SharedData.AGENT_NAME) != null)
            {
                ScheduledActionService.Remove(SharedData.AGENT_NAME);
            }
            LicenseInformation.StoreAnswersTrial = true;
            // The store is read by this check, not on each use, so the check must run again after
            // the flag is set; TrialTests relies on this too.
            ApplicationMode.CheckForTrialMode(Common.ApplicationId.SMSManager);
        }

        protected static List<Recipient> Recipients(params string[] names)
        {
            // Name and number are both the given string, so an assertion can read either one.
            return names.Select(n => new Recipient { Name = n, Number = n }).ToList();
        }

        protected static int Save(string text, DateTime? date, params string[] recipients)
        {
            // An id of 0 makes SaveMessage store a new message, and the message it returns carries
            // the id it was given.
            return Business.Actions.SaveMessage(0, text, date, Recipients(recipients)).Id;
        }

        protected static int[] Ids(DisplayMode mode)
        {
            // The ids are sorted so that assertions don't depend on the order the query returns.
            return Business.Actions.GetMessages(mode).Select(m => m.Id).OrderBy(i => i).ToArray();
        }

        protected static StandardTileData Tile
        {
            get { return (StandardTileData)ShellTile.ActiveTiles.First().Data; }
        }

        protected static string Output(Action action)
        {
            // Console.Out is swapped for a buffer and put back in the finally block even if the
            // action throws, so later tests still write to the real console; the buffer holds what
            // the Tasks stub printed.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }
    }
}
