using System;
using static SelviTro.BluetoothExtensions;
using Xamarin.Forms;
using Miberio.Interfaces;
using System.Reflection;

namespace Miberio
{
	public static class BuddyBand2Constants
	{
        /// <summary>
        /// Reads the bundled firmware for BUILTIN_FIRMWARE_VERSION from an embedded resource named
        /// "&lt;assembly&gt;.Firmware.buddyband2_&lt;version&gt;.bin", e.g. buddyband2_29.bin.
        /// </summary>
        public static byte[] GetBuiltinFirmware()
        {
            var firmwarefile = string.Format("buddyband2_{0}.bin",BUILTIN_FIRMWARE_VERSION);
            var assembly = typeof(BuddyBand2Constants).GetTypeInfo().Assembly;

            var path = string.Format("{0}.Firmware.{1}", assembly.GetName().Name, firmwarefile);
            using (var resource = assembly.GetManifestResourceStream(path))
            {
                // Assumes the resource exists and is read in one call; a renamed file or changed
                // version without the matching resource makes the stream null.
                var bytes = new byte[resource.Length];
                resource.Read(bytes,0,bytes.Length);
                return bytes;
            }
        }
        public static Guid buddy_svc = "0000FFE0-494C-4F47-4943-544543480000".AsGuid();
        public static Guid read_char = "0000FFE2-494C-4F47-4943-544543480000".AsGuid();
        public static Guid write_char = "0000FFE1-494C-4F47-4943-544543480000".AsGuid();

		public static int BuddyBand2DeviceType = 12;

		public static int BuddyBand2_Steps = 1;
		public static int BuddyBand2_Calories = 2;
		public static int BuddyBand2_Distance = 3;
		public static int BuddyBand2_Duration = 4;

        public static ServiceDescriptor svc1 = new ServiceDescriptor()
        {
            Service = buddy_svc,
            Characteristics = new Guid[] { 
                read_char, 
                write_char, 
            }
        };
        /// <summary>
        /// Settings keys; changing one orphans data already stored under the old key.
        /// </summary>
        public static string Settings_UUID = "BuddyBand2UUID";
        public static string Settings_DataRecords = "BuddyBand2Records8";
        public static string Settings_Configuration = "BuddyBand2Config";
        public static string Settings_LastTimestamp = "BuddyBand2LastTimeStamp15";
        public static string Settings_LastEvent = "BuddyBand2LastEvent";

        /// <summary>
        /// Allowed ranges for user profile values sent to the band; MAX_HEIGHT of 255 fits one
        /// byte.
        /// </summary>
        public static int MIN_WEIGHT = 10;
        public static int MAX_WEIGHT = 220;
    
        public static int MIN_AGE = 5;
        public static int MAX_AGE = 100; 

        public static int  MIN_HEIGHT = 5;
        public static int MAX_HEIGHT = 255;

        /// <summary>
        /// Double-tap speed choices; larger values are slower.
        /// </summary>
        public static ushort DBLTAP_FAST = 15;
		public static ushort DBLTAP_MED = 25;
        public static ushort DBLTAP_SLOW = 40;

        public static float POLL_INTERVAL = 1;                                                          // Seconds between polls (write data)

        /// <summary>
        /// Ticks are counted in poll intervals, so at one second per poll these are about six and
        /// three seconds.
        /// </summary>
        public static int RECONNECT1_TICKS = 6;                                                         // Start of reconnect sequence
        public static int RECONNECT2_TICKS = 6;                                                         // Time to wait to connect
        public static int RETRY_TICKS = 3;
        public static int CONNECT_TICKS = RECONNECT2_TICKS;                                             // Time to wait to connect
        public static int CONNECT_RETRY_TICKS = RETRY_TICKS;                                            // Wait after a failed connect

        /// <summary>
        /// Shake detection sent to the band (SETUP_SHAKER). The firmware's own tuning is not in the
        /// tree; these are the plainest values the message takes: no filtering, one shake in a
        /// one-unit window, the whole 16-bit integral range, one sample, no hysteresis.
        /// </summary>
        public static int SHAKER_FILTER_SHIFT = 0;
        public static int SHAKER_MIN_SHAKES = 1;
        public static int SHAKER_TIME_WINDOW = 1;
        public static int SHAKER_MIN_INTEGRAL = 0;
        public static int SHAKER_MAX_INTEGRAL = 0xFFFF;
        public static int SHAKER_COUNT_SAMPLES = 1;
        public static int SHAKER_HYSTERESIS = 0;

        /// <summary>
        /// Notification that only buzzes the device to pick it out. No code of its own is in the
        /// tree; it is the generic "other" category, 0.
        /// </summary>
        public const byte NOTIFICATION_BuzzDevice = 0;

        //Firmware Constants
        public static int BUILTIN_FIRMWARE_VERSION = 29;
    }
}
