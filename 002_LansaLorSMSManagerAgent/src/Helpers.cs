using System.Data.Linq;
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager.Agent
{
    public static class Helpers
    {
        public static SMSManagerDataContext GetDataContext()
        {
            // Opens the local database in isolated storage, the same file named by
            // SharedData.DATABASE_CONNECTION; a new context per call, so the caller owns and
            // disposes it.
            string conn_string = "Data Source=isostore:/SMSManager.sdf";
            return new SMSManagerDataContext(conn_string);
        }
    }
}
