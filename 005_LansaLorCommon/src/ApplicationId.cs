/*
 * Holds the SMS manager's fixed application identifier, which the tests pass to CheckForTrialMode.
 */
namespace LansaLor.Common
{
    public static class ApplicationId
    {
        public const int SMSManager = 6;
    }
}
