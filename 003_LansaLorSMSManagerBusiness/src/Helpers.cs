/*
 * Returns a new data context on the configured database for every call.
 */
using LansaLor.SMSManager.Data;

namespace LansaLor.SMSManager.Business
{
    public static class Helpers
    {
        public static SMSManagerDataContext GetDataContext()
        {
            return new SMSManagerDataContext(SharedData.DATABASE_CONNECTION);
        }
    }
}
