/*
 * Holds the Bluetooth UUIDs of the pulse oximeter service and its read characteristic, parsed with
 * AsGuid, plus the device type and data position numbers that the collecting state passes to
 * RecordNewData for each stored value.
 */
using System;
using static SelviTro.BluetoothExtensions;

namespace Miberio.Core.ViewModels
{
	public class PulseOx2Constants
	{
		public PulseOx2Constants()
		{
		}

		public static Guid svc = "CDEACB80-5235-4C07-8846-93A37EE6B86D".AsGuid();
		public static Guid read_char = "CDEACB81-5235-4C07-8846-93A37EE6B86D".AsGuid();

		public static int PulseOxDeviceType = 7;
		public static int PulseOxDataPos_SPO2 = 1;
		public static int PulseOxDataPos_Pulse = 2;
		public static int PulseOxDataPos_SPO2_MIN = 3;
		public static int PulseOxDataPos_SPO2_MAX = 4;
		public static int PulseOxDataPos_Pulse_MIN = 5;
		public static int PulseOxDataPos_Pulse_MAX = 6;		
	}
}
