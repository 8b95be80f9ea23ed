/*
 * Checks the message actions against a fresh database. It covers saving new and edited messages
 * with their recipients, how GetMessages sorts messages into tabs, and what SendMessage and
 * DeleteMessage do with known and unknown ids. It also checks the row text that a Message and its
 * recipients produce.
 */
using System;
using System.Linq;
using LansaLor.SMSManager.Business;
using LansaLor.SMSManager.Data;
using Xunit;

namespace LansaLor.SMSManager.Tests
{
    public class MessageTests : AppTest
    {
        [Fact]
        public void SaveMessage_StoresANewMessageAndGivesItsRecipientsItsId()
        {
            var recipients = Recipients("555", "777");
            Message saved = Actions.SaveMessage(0, "hello", DateTime.Now.AddDays(1), recipients);

            Assert.True(saved.Id > 0);
            // SaveMessage writes the new id into the very recipient objects it was handed.
            Assert.All(recipients, r => Assert.Equal(saved.Id, r.MessageId));
            Message stored = Actions.GetMessages(DisplayMode.All).Single();
            Assert.Equal("hello", stored.Text);
            Assert.Equal(new[] { "555", "777" }, stored.Recipients.Select(r => r.Number));
        }

        [Fact]
        public void SaveMessage_Again_KeepsItsOwnRecipientsOnceAndReplacesThemByOthers()
        {
            int id = Save("hello", null, "555", "777");

            // The message page saves an edit with the recipients it loaded.
            var loaded = Business.Helpers.GetDataContext().Messages.Single(m => m.Id == id).Recipients.ToList();
            // Passing back the recipients already stored keeps two rows, not four.
            Actions.SaveMessage(id, "edited", null, loaded);
            Assert.Equal(new[] { "555", "777" }, Actions.GetMessages(DisplayMode.All).Single().Recipients.Select(r => r.Number));

            Actions.SaveMessage(id, "edited", null, Recipients("888"));

            Message stored = Actions.GetMessages(DisplayMode.All).Single();
            Assert.Equal("edited", stored.Text);
            Assert.Equal("888", stored.Recipients.Single().Number);
            // Only one recipient row remains in the whole table, so replacing removes the old rows
            // rather than orphaning them.
            Assert.Single(Business.Helpers.GetDataContext().Recipients);
        }

        [Fact]
        public void GetMessages_SplitsTheMessagesIntoTabs()
        {
            DateTime now = DateTime.Now;
            int overdue = Save("overdue", now.AddHours(-1), "555");
            int soon = Save("in 30 minutes", now.AddMinutes(30), "555");
            int later = Save("in two hours", now.AddHours(2), "555");
            int tomorrow = Save("tomorrow", now.AddDays(1), "555");
            int undated = Save("no date", null, "555");
            int sent = Save("sent", now.AddHours(-2), "555");
            Output(() => Actions.SendMessage(sent));

            // Due holds unsent dated messages up to one hour ahead, overdue ones included. Next
            // holds later dated ones, and Others holds undated ones.
            Assert.Equal(new[] { overdue, soon }, Ids(DisplayMode.Due));
            Assert.Equal(new[] { later, tomorrow }, Ids(DisplayMode.Next));
            Assert.Equal(new[] { undated }, Ids(DisplayMode.Others));
            Assert.Equal(new[] { sent }, Ids(DisplayMode.Sent));
            // All lists every unsent message, whichever tab it is in, and leaves out the sent one.
            Assert.Equal(new[] { overdue, soon, later, tomorrow, undated }, Ids(DisplayMode.All));
        }

        [Fact]
        public void SendMessage_ComposesOneSmsToAllNumbersAndMarksItSent()
        {
            int id = Save("hello", DateTime.Now.AddDays(1), "555", "777");

            string output = Output(() => Actions.SendMessage(id));

            // Both numbers go into one compose task, joined by a semicolon.
            Assert.Equal("SmsComposeTask To=555;777 Body=hello", output.Trim());
            Assert.Equal(new[] { id }, Ids(DisplayMode.Sent));
            // Once sent, the message leaves All and shows only under Sent.
            Assert.Empty(Ids(DisplayMode.All));
        }

        [Fact]
        public void SendMessage_WithAnUnknownId_ComposesAndChangesNothing()
        {
            int id = Save("hello", null, "555");

            // An unknown id prints nothing, and the saved message is still unsent.
            Assert.Equal("", Output(() => Actions.SendMessage(id + 1)));
            Assert.Equal(new[] { id }, Ids(DisplayMode.All));
        }

        [Fact]
        public void DeleteMessage_RemovesTheMessageAndItsRecipientsButNothingForAnUnknownId()
        {
            int deleted = Save("delete me", null, "555", "777");
            int kept = Save("keep me", null, "888");

            Actions.DeleteMessage(deleted);
            // Deleting an id that doesn't exist throws nothing and removes nothing.
            Actions.DeleteMessage(kept + 1);

            Assert.Equal(new[] { kept }, Ids(DisplayMode.All));
            // The deleted message's two recipients are gone along with it, and only the kept
            // message's row remains.
            Assert.Equal("888", Business.Helpers.GetDataContext().Recipients.Single().Number);
        }

        [Fact]
        public void MessageRows_ShowTheTimeToday_TheDayOtherwise_AndTheRecipients()
        {
            DateTime today = DateTime.Now.Date;
            // Joins the row's two date fields, Day and Month, with a space.
            Func<DateTime?, string> row = d => { var m = new Message { Date = d }; return m.Day + " " + m.Month; };

            // For a date today, Day holds the 12-hour clock hour without a leading zero and Month
            // holds AM or PM, so half past midnight gives 12 AM.
            Assert.Equal("12 AM", row(today.AddMinutes(30)));
            Assert.Equal("12 PM", row(today.AddHours(12)));
            Assert.Equal("3 PM", row(today.AddHours(15)));
            // On any other day, Day holds the two-digit day and Month the abbreviated month name,
            // which the expected text builds with the current culture.
            Assert.Equal("05 " + new DateTime(2026, 3, 5).ToString("MMM"), row(new DateTime(2026, 3, 5, 15, 0, 0)));
            // A message with no date shows an exclamation mark and an empty month.
            Assert.Equal("! ", row(null));

            Save("one", null, "Ann");
            Save("two", null, "Ann", "Bob");
            // A single recipient shows its name; several show their count followed by their names,
            // comma-separated, in parentheses.
            Assert.Equal(new[] { "Ann", "2 recipients (Ann, Bob)" },
                Actions.GetMessages(DisplayMode.All).OrderBy(m => m.Id).Select(m => m.RecipientsCount));
        }
    }
}
