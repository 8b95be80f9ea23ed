/*
 * Holds constants the agent shares, including the tile title, the isolated-storage database
 * connection and the scheduler name used to find the agent.
 */
namespace LansaLor.SMSManager.Agent
{
    public static class SharedData
    {
        public const int APPLICATION_ID = 1;
        public const string APPLICATION_NAME = "SMS Manager";
        public const string APPLICATION_VERSION = "1.5";
        public const string DATABASE_CONNECTION = "Data Source=isostore:/SMSManager.sdf";
        public const int TRIAL_LIMIT = 5;
        public const string AGENT_NAME = "SMSManagerAgent"; 
    }
}
