/*
 * Connects to the SMSManager database through LINQ to SQL and exposes its Messages and Recipients
 * tables. The public constructor creates the database from the mapped classes when none exists.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace LansaLor.SMSManager.Data
{
    [Database(Name="SMSManager")]
    public class SMSManagerDataContext : DataContext
    {
        private SMSManagerDataContext() : base((string)null) { }

        public SMSManagerDataContext(string connectionString) : base(connectionString)
        {
            if (!DatabaseExists())
            {
                CreateDatabase();
            }
        }

        public Table<Message> Messages
        {
            get { return GetTable<Message>(); }
        }
        public Table<Recipient> Recipients
        {
            get { return GetTable<Recipient>(); }
        }
    }
}
