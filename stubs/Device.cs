// Stand-in of the Windows Phone 7.1 platform: Microsoft.Phone.Marketplace and Microsoft.Phone.Info.
// The store answers trial (unpaid); only the tests may change that answer. This machine is the device.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Phone.Marketplace
{
    public sealed class LicenseInformation
    {
        internal static bool StoreAnswersTrial = true;

        public bool IsTrial()
        {
            return StoreAnswersTrial;
        }
    }
}

namespace Microsoft.Phone.Info
{
    public static class UserExtendedProperties
    {
        // The ANID's 32 hex digits come from this machine's name, so they are the same on every run.
        public static object GetValue(string propertyName)
        {
            if (propertyName != "ANID")
            {
                return null;
            }
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
            return "A=" + Convert.ToHexString(hash) + "&E=000&W=0";
        }
    }

    public static class DeviceStatus
    {
        public static string DeviceManufacturer
        {
            get { return "StandIn"; }
        }

        public static string DeviceName
        {
            get { return Environment.MachineName; }
        }
    }
}
