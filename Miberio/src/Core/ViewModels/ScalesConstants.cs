/*
 * Holds the scales' Bluetooth service and characteristic GUIDs, plus the device type and value
 * indexes under which each scales reading is saved.
 */
using static SelviTro.BluetoothExtensions;
using System;

namespace Miberio.Core.ViewModels
{
	public class ScalesConstants
	{
		public ScalesConstants ()
		{
		}

		/// <summary>
		/// Short 16-bit UUIDs, expanded by AsGuid.
		/// </summary>
		public static Guid svc = "fff0".AsGuid ();
		public static Guid read_char = "fff4".AsGuid ();
		public static Guid write_char = "fff1".AsGuid ();

		// Data positions
		public static int ScalesDeviceType = 4;
		/// <summary>
		/// ScalesState_Wait saves weight in kg under index 1 and the other four values as
		/// percentages under indexes 2 to 5.
		/// </summary>
		public static int ScalesDataPos_Weight = 1;
		public static int ScalesDataPos_Fat = 2;
		public static int ScalesDataPos_Bone = 3;
		public static int ScalesDataPos_Muscle = 4;
		public static int ScalesDataPos_VisceralFat = 5;
    }
}
