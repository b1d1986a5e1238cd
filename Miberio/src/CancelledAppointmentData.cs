/*
 * Internal property container for a cancellation's reason, guid, start date and replaced_by value.
 */
using System;

namespace Miberio
{
   internal class CancelledAppointmentData
    {
		public string reason { get; set; }
		public string guid { get; set; }
		public DateTime start_date { get; set; }
		public string replaced_by { get; set; }
    }
}
