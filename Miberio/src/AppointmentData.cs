/*
 * Plain property containers for an appointment, with AppointmentData nesting
 * AppointmentTransportArgs in transport_args.
 */
using System;

namespace Miberio
{
	public class AppointmentTransportArgs
    {
		public string link { get; set; }
		public string platform { get; set; }
    }

	public class AppointmentData
	{
		public string description { get; set; }
		public string leader { get; set; }
		/// <summary>
		/// No ordering between next_date and current_date is enforced here.
		/// </summary>
		public DateTime next_date { get; set; }
		public DateTime current_date { get; set; }
		public string transport { get; set; }
		public AppointmentTransportArgs transport_args { get; set; }
		public string guid { get; set; }
		public string event_guid { get; set; }
	}
}
