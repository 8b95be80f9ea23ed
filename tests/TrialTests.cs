/*
 * Checks the trial rules: ValidateTrial against the number of saved messages and the license mode,
 * and CheckForTrialMode against the stub store's answer and the user identifier file.
 */
using LansaLor.Common;
using LansaLor.SMSManager.Business;
using Microsoft.Phone.Marketplace;
using Xunit;

namespace LansaLor.SMSManager.Tests
{
    public class TrialTests : AppTest
    {
        [Fact]
        public void ValidateTrial_AllowsFewerThanFiveMessagesInTrial_AndAnyInTheFullVersion()
        {
            for (int i = 0; i < 4; i++)
            {
                Save("message", null, "555");
            }
            Assert.True(Actions.ValidateTrial());

            Save("fifth", null, "555");
            // With five messages stored, the check fails, so the limit counts the messages already
            // saved.
            Assert.False(Actions.ValidateTrial());

            LicenseInformation.StoreAnswersTrial = false;
            // Changing the store's answer takes effect only once the check is run again.
            ApplicationMode.CheckForTrialMode(Common.ApplicationId.SMSManager);
            Assert.True(Actions.ValidateTrial());
        }

        [Fact]
        public void CheckForTrialMode_FollowsTheStore_AndAStoredLuckNumber()
        {
            Assert.True(SharedData.IsTrial);

            LicenseInformation.StoreAnswersTrial = false;
            ApplicationMode.CheckForTrialMode(Common.ApplicationId.SMSManager);
            Assert.False(SharedData.IsTrial);

            LicenseInformation.StoreAnswersTrial = true;
            Common.Helpers.WriteToFile(Shared.USER_IDENTIFIER_FILE, Common.Helpers.Serialize("7"));
            ApplicationMode.CheckForTrialMode(Common.ApplicationId.SMSManager);
            // A stored value other than the luck number leaves the app in trial while the store
            // answers trial.
            Assert.True(SharedData.IsTrial);

            Common.Helpers.WriteToFile(Shared.USER_IDENTIFIER_FILE, Common.Helpers.Serialize(Shared.LUCK_NUMBER));
            ApplicationMode.CheckForTrialMode(Common.ApplicationId.SMSManager);
            // Storing Shared.LUCK_NUMBER switches to the full version even though the store still
            // answers trial.
            Assert.False(SharedData.IsTrial);
        }
    }
}
