/*
 * Guids for the Bluetooth connect step: svc1 is the alert service with its one characteristic, and
 * svc2 is the band's own service with six characteristics. WaitForConnect passes both to
 * connectDevice and writes alert_char.
 */
using static SelviTro.BluetoothExtensions;
using System;
using Miberio.Interfaces;


namespace Miberio.Core.ViewModels
{
	public class BuddyBandUUIDs
	{
		public BuddyBandUUIDs()
		{
		}
		/// <summary>
		/// Each four-digit hex string becomes a Guid through AsGuid.
		/// </summary>
		public static Guid alert_svc = "1802".AsGuid();
		public static Guid alert_char = "2a06".AsGuid();
		public static Guid buddy_svc = "ff01".AsGuid();
		public static Guid step_char = "f003".AsGuid();
		public static Guid time_char = "f006".AsGuid();
		public static Guid user_char = "f002".AsGuid();
		public static Guid leds_char = "f004".AsGuid();
		public static Guid name_char = "f005".AsGuid();
		public static Guid alarm_char = "f001".AsGuid();
		public static ServiceDescriptor svc2 = new ServiceDescriptor
		{
			Service = buddy_svc, 
			Characteristics = new Guid[]{step_char, time_char, user_char,  alarm_char, leds_char,  name_char} 
		};
		public static ServiceDescriptor svc1 = new ServiceDescriptor { Service = alert_svc, Characteristics = new Guid[]{alert_char}};

	}
}
