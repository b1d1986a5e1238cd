/*
 * Tracker entity that adds units, decimal places, a min/max range, zones, device and data-position
 * fields and a current value to the members it inherits from CustomTrackerBase.
 */
using System.Collections.Generic;

namespace Miberio.Model.Entities
{
	public class CustomTracker : CustomTrackerBase
	{
		public CustomTracker()
		{

		}

		public bool IsHealthTracker { get; set; }

		/// <summary>
		/// Computed from DataType and never stored: it is true only while DataType equals 7.
		/// </summary>
		public bool IsCustomTracker
		{
			get { return DataType == 7; }
		}
		public string Units { get; set; }
		public int DecimalPlaces { get; set; }
		public decimal Min { get; set; }
		public decimal Max { get; set; }
		public string Infill { get; set; }
		public string Scale { get; set; }
		public int DataType { get; set; }
		public int DataPos { get; set; }
		public int DeviceType { get; set; }

		public double CurrentValue { get; set; }

		public List<TrackerZone> Zones { get; set; }

	}
}
