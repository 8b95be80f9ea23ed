/*
 * Stores, lists, deletes and sends SMS messages, each operation opening its own data context
 * through Helpers and, for saves and deletes, refreshing the live tile afterwards. Both public
 * SaveMessage and the three-argument SendMessage funnel into the private SaveMessage, which
 * differs only in the sent flag and the date. Sending writes the message as sent and then opens
 * the phone's SMS composer. GetMessages splits stored messages into display groups by sent flag
 * and by date relative to one hour from now.
 */
using System.Collections.Generic;
using LansaLor.SMSManager.Data;
using System.Linq;
using System.Data.Linq;
using Microsoft.Phone.Tasks;
using System;

namespace LansaLor.SMSManager.Business
{
    public static class Actions
    {
        /// <summary>
        /// Saves as unsent, keeping the given date, which may be null.
        /// </summary>
        public static Message SaveMessage(int id, string text, DateTime? date, List<Recipient> recipients)
        {
            return SaveMessage(id, text, date, recipients, false);
        }

        public static void SendMessage(int id, string text, List<Recipient> recipients)
        {
            var sms = new SmsComposeTask();
            sms.Body = text;
            // Numbers are joined with semicolons, so two recipients give "n1;n2".
            sms.To = string.Join(";", recipients.Select(r => r.Number).ToArray());

            // The record is saved as sent, stamped with the current time, before the composer is
            // shown.
            SaveMessage(id, text, DateTime.Now, recipients, true);
            sms.Show();
        }

        public static IEnumerable<Message> GetMessages(DisplayMode mode)
        {
            var context = Helpers.GetDataContext();

            switch (mode)
            {
                // Due includes overdue messages: at 10:00, messages dated 09:00 and 10:45 are Due,
                // while 11:30 is Next.
                case DisplayMode.Due:
                    var dueDate = DateTime.Now.Add(new TimeSpan(1, 0, 0));
                    return context.Messages.Where(m => !m.IsSent && m.Date.HasValue && m.Date.Value <= dueDate);

                case DisplayMode.Next:
                    // Next covers unsent dated messages after one hour from now, the ones Due
                    // leaves out.
                    dueDate = DateTime.Now.Add(new TimeSpan(1, 0, 0));
                    return context.Messages.Where(m => !m.IsSent && m.Date.HasValue && m.Date.Value > dueDate);

                // Others are unsent messages with no date.
                case DisplayMode.Others:
                    return context.Messages.Where(m => !m.IsSent && !m.Date.HasValue);

                // Sent and All are read into lists here; Due, Next and Others stay deferred
                // queries that run against the context when enumerated.
                case DisplayMode.Sent:
                    return context.Messages.Where(m => m.IsSent).ToList();

                case DisplayMode.All:
                default:
                    return context.Messages.Where(m => !m.IsSent).ToList();
            }
        }

        public static void DeleteMessage(int id)
        {
            var context = Helpers.GetDataContext();
            // An unknown id yields a blank Message with Id 0, so nothing is deleted, though the
            // tile is still refreshed.
            var message = context.Messages.Where(m => m.Id == id).FirstOrDefault() ?? new Message();

            if (message.Id != 0)
            {
                // Recipient rows are queued for deletion along with their message in the same
                // submit.
                context.Recipients.DeleteAllOnSubmit(message.Recipients);
                context.Messages.DeleteOnSubmit(message);

                context.SubmitChanges();
            }

            LiveTiles.UpdateTile();
        }

        public static void SendMessage(int id)
        {
            var context = Helpers.GetDataContext();
            // An unknown id gives Id 0 and the method does nothing.
            var message = context.Messages.Where(m => m.Id == id).FirstOrDefault() ?? new Message();

            if (message.Id != 0)
            {
                SendMessage(id, message.Text, message.Recipients.ToList());
            }
        }

        /// <summary>
        /// In trial mode all stored messages count, sent or not: with a limit of 5, four stored
        /// gives true and five gives false. Outside trial mode it always returns true.
        /// </summary>
        public static bool ValidateTrial()
        {
           if (SharedData.IsTrial)
           {
                var context = Helpers.GetDataContext();
                var messagesCount = context.Messages.Count();

                return messagesCount < SharedData.TRIAL_LIMIT;
           }

           return true;
        }

        private static void SetRecipients(SMSManagerDataContext context, Message message, List<Recipient> recipients)
        {
            // Existing recipients are always replaced, never merged; the passed entities are
            // attached to this context as new rows, even those loaded by another context.
            message.Recipients.ToList().ForEach(r => context.Recipients.DeleteOnSubmit(r));
            recipients.ForEach(r => { r.Id = 0; r.Message = message; context.Recipients.InsertOnSubmit(r); });
        }

        /// <summary>
        /// Overwrites date, text, sent flag and the whole recipient list of an existing message, or
        /// builds a new one when the id is not found.
        /// </summary>
        private static Message SaveMessage(int id, string text, DateTime? date, List<Recipient> recipients, bool isSent)
        {
            var context = Helpers.GetDataContext();
            var message = context.Messages.Where(m => m.Id == id).FirstOrDefault() ?? new Message();

            message.Date = date;
            message.Text = text;
            message.IsSent = isSent;

            SetRecipients(context, message, recipients);

            // Only a message not yet stored (Id 0) is queued for insertion; a loaded one is
            // already tracked by the context.
            if (!(message.Id > 0))
            {
                context.Messages.InsertOnSubmit(message);
            }

            context.SubmitChanges();

            LiveTiles.UpdateTile();

            return message;
        }
    }
}
