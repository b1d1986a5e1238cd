/*
 * Reports platform facts read from Android.OS.Build: the SDK level as an integer, and a guess at
 * whether the app runs on an emulator.
 */
using Xamarin.Forms;
using Miberio.Core.Interfaces;
using System;
using System.Linq;
using Android.OS;
using System.Net.NetworkInformation;
namespace Miberio.Android
{
    public class SystemInfoService : ISystemInfoService
    {
		public SystemInfoService()
		{
		}

        public int BaseOSVersion()
        {
            string stringVersion = Build.VERSION.Sdk;
            // Build.VERSION.Sdk holds the API level, for example "28". That string has no dot, so
            // components[0] is the whole string and 28 is returned.
            string[] components = stringVersion.Split(".".ToCharArray());
            int majorOsVersion = System.Convert.ToInt16(components[0]);
            return majorOsVersion;

        }

        public bool IsSimulator()
        {
            string fingerPrint = Build.Fingerprint;
            bool isEmulator = false;
            if (fingerPrint != null)
            {
                // A null fingerprint leaves the result false.
                isEmulator = fingerPrint.Contains("vbox") || fingerPrint.Contains("generic");
            }
            return isEmulator;
        }
    }
}
