/*
 * Holds the oximeter's Bluetooth service and read characteristic ids, plus the numbers that the
 * collecting state passes to RecordNewData: a device type and one slot for each stored value.
 */
using static SelviTro.BluetoothExtensions;
using System;

namespace Miberio.Core.ViewModels
{
	public class PulseOxConstants
	{
		public PulseOxConstants ()
		{
		}

		public static Guid svc = "49535343-FE7D-4AE5-8FA9-9FAFD205E455".AsGuid();
		public static Guid read_char = "49535343-1E4D-4BD9-BA61-23C647249616".AsGuid();

		// Data positions
		public static int PulseOxDeviceType = 7;
		public static int PulseOxDataPos_SPO2 = 1;
		public static int PulseOxDataPos_Pulse = 2;
		public static int PulseOxDataPos_SPO2_MIN = 3;
		public static int PulseOxDataPos_SPO2_MAX = 4;
		public static int PulseOxDataPos_Pulse_MIN = 5;
		public static int PulseOxDataPos_Pulse_MAX = 6;
    }
}
