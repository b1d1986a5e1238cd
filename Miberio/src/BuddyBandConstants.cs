/*
 * Shared BuddyBand constants: short characteristic ids turned into Guids by AsGuid, a service
 * descriptor grouping them, settings keys, weight and age limits and the poll interval.
 */
using System;
using static SelviTro.BluetoothExtensions;
using Miberio.Interfaces;

namespace Miberio
{
	using System;

	public static class BuddyBandConstants
	{ 

		public static Guid buddy_svc = "ff01".AsGuid();
		public static Guid step_char = "f003".AsGuid();
		public static Guid time_char = "f006".AsGuid();
		public static Guid user_char = "f002".AsGuid();
		public static Guid leds_char = "f004".AsGuid();
		public static Guid name_char = "f005".AsGuid();
		public static Guid alarm_char = "f001".AsGuid();
		public static int BuddyBandDeviceType = 12;
		public static int BuddyBand_Steps = 1;

		/// <summary>
		/// svc1 lists the six ff01 characteristics; BuddyBandUUIDs.svc2 holds the same service and
		/// list, while BuddyBandUUIDs.svc1 is the alert service.
		/// </summary>
		public static ServiceDescriptor svc1 = new ServiceDescriptor { Service = buddy_svc, 
			Characteristics = new Guid[]{step_char, time_char, user_char,  alarm_char, leds_char,  name_char} };




		public static string Settings_UUID = "BuddybandUUID";
		public static string Settings_DataRecords = "BuddybandRecords";
		public static string Settings_Configuration = "BuddybandConfig";
		public static int MIN_WEIGHT = 10;
		public static int MAX_WEIGHT = 220;
		public static int MIN_AGE = 5;
		public static int MAX_AGE = 100;
		public static float POLL_INTERVAL = 15.0f; // default 15 seconds
	}
}
