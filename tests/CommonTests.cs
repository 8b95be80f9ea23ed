/*
 * Checks the shared common layer: the page URIs that navigation produces and its back behaviour,
 * the activity log that is kept in isolated storage while the server can't be reached, and the
 * serialization and file helpers. Navigation and file calls finish before they return, so those
 * tests assert right away. Logging finishes only after Log returns, so the logging test polls the
 * log file through WaitForLog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using LansaLor.Common;
using Microsoft.Phone.Controls;
using Xunit;

namespace LansaLor.SMSManager.Tests
{
    public class CommonTests : AppTest
    {
        [Fact]
        public void Navigation_GoesToEachPageWithTheMessageId_AndNotBackFromTheFirstPage()
        {
            var page = new PhoneApplicationPage();
            // With no history, going back must not navigate, so Source stays null.
            Business.Navigation.GoBack(page);
            Assert.Null(page.NavigationService.Source);

            Business.Navigation.GoToMessagePage(page, 7);
            Assert.Equal("/Pages/MessagePage.xaml?Id=7", page.NavigationService.Source.ToString());
            Business.Navigation.GoToRecipientsPage(page, 7);
            Assert.Equal("/Pages/MessageRecipientsPage.xaml?Id=7", page.NavigationService.Source.ToString());
            Business.Navigation.GoToSettingsPage(page);
            Assert.Equal("/Pages/SettingsPage.xaml", page.NavigationService.Source.ToString());
            Business.Navigation.GoToAboutPage(page);
            // The About page belongs to the LansaLor_Common assembly, so its URI carries the
            // component prefix.
            Assert.Equal("/LansaLor_Common;component/Pages/AboutPage.xaml", page.NavigationService.Source.ToString());

            // Back returns to the page shown before About, which is the settings page.
            Business.Navigation.GoBack(page);
            Assert.Equal("/Pages/SettingsPage.xaml", page.NavigationService.Source.ToString());
        }

        [Fact]
        public void ActivityLog_KeepsEachEntryWhileTheServerIsOutOfReach()
        {
            Common.Activity.Log(Common.ApplicationId.SMSManager, "1.6");
            List<LogEntry> entries = WaitForLog(1);
            Assert.Equal("1.6", entries[0].ApplicationVersion);
            Assert.True(entries[0].IsTrial);
            Assert.Equal(DateTime.UtcNow.Date, entries[0].Date);

            Common.Activity.Log(Common.ApplicationId.SMSManager, "1.6");
            // A second entry is added to the saved log, not written over the first one.
            Assert.Equal(2, WaitForLog(2).Count);
        }

        [Fact]
        public void Helpers_SerializeRoundTrips_WriteToFileReplaces_RenameFileMoves_AndAMissingFileReadsEmpty()
        {
            var list = new List<string> { "a", "b" };
            Assert.Equal(list, Common.Helpers.DeSerialize<List<string>>(Common.Helpers.Serialize(list)));

            Common.Helpers.WriteToFile("test.txt", "a longer content");
            // The second write must replace the whole file: if it only overwrote the start,
            // "short" written over "a longer content" would read "shortger content".
            Common.Helpers.WriteToFile("test.txt", "short");
            Assert.Equal("short", Common.Helpers.ReadFile("test.txt"));
            Common.Helpers.RenameFile("test.txt", "renamed.txt");
            Assert.False(Common.Helpers.FileExists("test.txt"));
            Assert.Equal("short", Common.Helpers.ReadFile("renamed.txt"));
            Common.Helpers.DeleteFile("renamed.txt");

            // A file that doesn't exist reads as an empty string rather than throwing.
            Assert.Equal("", Common.Helpers.ReadFile("test.txt"));
            Common.Helpers.DeleteFile("test.txt");

            Assert.True(Common.Helpers.IsDarkTheme);
        }

        // The log is saved when the request to the vendor's server fails, after Log returns.
        private static List<LogEntry> WaitForLog(int count)
        {
            // Polls every 50 ms for up to 20 seconds, because the log file may be absent or
            // half-written while the failed request is still being handled.
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    var entries = Common.Helpers.DeSerialize<List<LogEntry>>(Common.Helpers.ReadFile(Shared.ACTIVITY_LOG_FILE));
                    // After the timeout the entries are returned whatever their count, so the
                    // caller's assertion reports the count it found.
                    if (entries.Count == count || watch.Elapsed > TimeSpan.FromSeconds(20))
                    {
                        return entries;
                    }
                }
                catch (Exception)
                {
                    // Read or parse errors are retried until the timeout, then rethrown so the
                    // test fails with the real error.
                    if (watch.Elapsed > TimeSpan.FromSeconds(20))
                    {
                        throw;
                    }
                }
                Thread.Sleep(50);
            }
        }
    }
}
