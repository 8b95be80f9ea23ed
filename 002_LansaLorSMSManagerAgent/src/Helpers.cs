using System.Data.Linq;
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager.Agent
{
    public static class Helpers
    {
        public static SMSManagerDataContext GetDataContext()
        {
            // Opens the local database in isolated storage; a new context per call, so the caller
            // owns and disposes it.
            return new SMSManagerDataContext(SharedData.DATABASE_CONNECTION);
        }
    }
}
