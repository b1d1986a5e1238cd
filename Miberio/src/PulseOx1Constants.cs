using System;
using SelviTro;

namespace Miberio
{
	/// <summary>
	/// Constants for BerrymedPulseOx1/Contec
	/// </summary>
	public class PulseOx1Constants
	{
		// Service we are talking to
		public static Guid svc = "49535343-FE7D-4AE5-8FA9-9FAFD205E455".AsGuid();

		// Read characteristic
		public static Guid read_char = "49535343-1E4D-4BD9-BA61-23C647249616".AsGuid();

		// Data positions for the device
		public static int PulseOxDeviceType = 7;
		/// <summary>
		/// Positions of values within the device's saved data.
		/// </summary>
		public static int PulseOxDataPos_SPO2 = 1;
		public static int PulseOxDataPos_Pulse = 2;
		public static int PulseOxDataPos_SPO2_MIN = 3;
		public static int PulseOxDataPos_SPO2_MAX = 4;
		public static int PulseOxDataPos_Pulse_MIN = 5;
		public static int PulseOxDataPos_Pulse_MAX = 6;

		/// <summary>
		/// Descriptor passed to connectDevice; only the read characteristic is listed, and it is
		/// the one notifications start on.
		/// </summary>
		public static ServiceDescriptor svc1 = new ServiceDescriptor()
		{
			Service = svc,
			Characteristics = new Guid[]
			{
				read_char
			}
		};
	}
}
