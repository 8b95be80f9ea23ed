/*
 * Maps a row of the Messages table through LINQ to SQL and adds display strings for a message
 * list. Id is generated by the database and copied back on insert. Recipients is a one-to-many set
 * joined on Recipient.MessageId, and its callbacks keep each recipient's back-reference in step.
 * RecipientsCount, Day and Month have no column mapping; they are computed from Recipients and
 * Date on each read.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;

namespace LansaLor.SMSManager.Data
{
    [Table(Name = "Messages")]
    public class Message : BaseObject
    {
        private int _id;
        [Column(IsDbGenerated = true, IsPrimaryKey = true, CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int Id
        {
            get { return _id; }
            set { _id = value; FirePropertyChanged("Id"); }
        }

        private string _text;
        [Column(CanBeNull = false)]
        public string Text
        {
            get { return _text; }
            set { _text = value; FirePropertyChanged("Text"); }
        }

        private DateTime? _date;
        [Column(CanBeNull = true)]
        public DateTime? Date
        {
            get { return _date; }
            set { _date = value; FirePropertyChanged("Date"); }
        }

        private EntitySet<Recipient> _recipients;
        [Association(Storage = "_recipients", ThisKey = "Id", OtherKey = "MessageId")]
        public EntitySet<Recipient> Recipients
        {
            get
            {
                return _recipients;
            }
            set
            {
                // Assign replaces the contents of the existing set rather than the field, so the
                // attach and detach callbacks still run for each item.
                _recipients.Assign(value);
            }
        }

        private bool _isSent;
        [Column(CanBeNull = false)]
        public bool IsSent
        {
            get { return _isSent; }
            set { _isSent = value; FirePropertyChanged("IsSent"); }
        }

        public string RecipientsCount
        {
            get
            {
                // One recipient returns its name; three named A, B and C return "3 recipients (A,
                // B, C)"; none returns an empty string.
                if (Recipients != null && Recipients.Count > 0)
                {
                    if (Recipients.Count == 1)
                    {
                        return Recipients.First().Name;
                    }
                    else return String.Format("{0} recipients ({1})", Recipients.Count, String.Join(", ", Recipients.Select<Recipient, string>(r => r.Name).ToArray()));
                }
                else return "";
            }
        }

        public string Day
        {
            // For today's date the hour is shown on a 12-hour clock: 15:00 gives "3", while 00:00
            // and 12:00 both give "12". Other dates give the two-digit day, such as "05", and a
            // missing date gives "!".
            get { return Date.HasValue && Date.Value.Date == DateTime.Now.Date ? 
                (Date.Value.Hour > 12 ? (Date.Value.Hour - 12).ToString() : (Date.Value.Hour == 0 ? 12 : Date.Value.Hour).ToString()) : 
                Date.HasValue ? Date.Value.ToString("dd") : "!"; }
        }
        public string Month
        {
            get
            {
                // Pairs with Day: times today get AM or PM, with 12:00 onward counted as PM; other
                // dates get the abbreviated month name in the current culture; a missing date
                // gives an empty string.
                return Date.HasValue && Date.Value.Date == DateTime.Now.Date ? (Date.Value.Hour >= 12 ? "PM" : "AM") : Date.HasValue ? Date.Value.ToString("MMM") : "";
            }
        }

        public Message()
        {
            // Adding a recipient to the set points it at this message, and removing one clears its
            // reference, so both ends of the association agree.
            _recipients = new EntitySet<Recipient>(attachRecipient, detachRecipient);
        }

        private void attachRecipient(Recipient entity)
        {
            entity.Message = this;
            FirePropertyChanged("Recipients");           
        }
        private void detachRecipient(Recipient entity)
        {
            entity.Message = null;
            FirePropertyChanged("Recipients");
        }
    }
}
