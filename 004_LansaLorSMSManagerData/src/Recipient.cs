/*
 * Maps a row of the Recipients table, which holds a number and a name tied to one message.
 * MessageId is the foreign key column. The Message property wraps an EntityRef over the same
 * association, and the parent's recipient set assigns it on add and clears it on remove. TempId
 * has no column attribute, so it is never stored.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace LansaLor.SMSManager.Data
{
    [Table(Name="Recipients")]
    public class Recipient : BaseObject
    {
        private int _id;
        [Column(IsDbGenerated = true, IsPrimaryKey = true, CanBeNull = false, AutoSync = AutoSync.OnInsert)]
        public int Id
        {
            get { return _id; }
            set { _id = value; FirePropertyChanged("Id"); }
        }

        private string _number;
        [Column(CanBeNull=false)]
        public string Number
        {
            get { return _number; }
            set { _number = value; FirePropertyChanged("Number"); }
        }

        private string _name;
        [Column(CanBeNull = false)]
        public string Name
        {
            get { return _name; }
            set { _name = value; FirePropertyChanged("Name"); }
        }

        private int _messageId;
        [Column(CanBeNull = false)]        
        public int MessageId
        {
            get { return _messageId; }
            set { _messageId = value; FirePropertyChanged("MessageId"); }
        }

        private EntityRef<Message> _message;
        [Association(IsForeignKey = true, Storage = "_message", ThisKey = "MessageId", OtherKey = "Id")]
        public Message Message
        {
            get { return _message.Entity; }
            set
            {
                // Assigning the EntityRef lets the change tracker record which Message this
                // recipient belongs to.
                _message.Entity = value;
                FirePropertyChanged("Message");
            }
        }

        private long _tempId;
        /// <summary>
        /// Unlike the mapped properties, this setter raises no change notification.
        /// </summary>
        public long TempId
        {
            get { return _tempId; }
            set { _tempId = value; }
        }
    }
}
