/*
 * Describes a custom tracker and its display metadata, which is read and written through
 * RawCustomTrackerMetaConverter. Defaults fill in unset values: empty units, decimal places "0",
 * no zones, NaN bounds, and a modified time equal to the time of creation.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Miberio
{
	public class RawCustomTrackerZoneLimit
	{
		/// <summary>
		/// Unless a zone's bounds are set, it spans from -1e10 to 1e10.
		/// </summary>
		public double to { get; set; } = 1e10;
		public double from { get; set; } = -1e10;
	}

	public class RawCustomTrackerZone
	{
        public string color { get; set; }
        public RawCustomTrackerZoneLimit yaxis { get; set; } = new RawCustomTrackerZoneLimit();
	}


	[JsonConverter(typeof(RawCustomTrackerMetaConverter))]
	public class RawCustomTrackerMeta
	{	
		public String units { get; set; } = "";
		public bool hidden { get; set; }
		public String decimal_places { get; set; } = "0";
		public List<RawCustomTrackerZone> zones = new List<RawCustomTrackerZone> ();
        public double min { get; set; } = Double.NaN;
        public double max { get; set; } = Double.NaN;

		/// <summary>
		/// Converts decimal_places to an int and returns 0 on any failure. For example, "2" gives
		/// 2, while "abc" or a number too large for an int gives 0.
		/// </summary>
		public int GetDp(){
			try{
				return Convert.ToInt32 (decimal_places);
			}
			catch{
				return 0;
			}
		}
	}

	public class RawCustomTracker
	{
		public String name { get; set; }
		[JsonProperty("base")]
		public String numeric { get; set; }
		public String encoding { get; set; }
		public RawCustomTrackerMeta extra { get; set; } = new RawCustomTrackerMeta ();
		public int id { get; set; }
		public String image { get; set; }
		public DateTime modified { get; set; } = DateTime.UtcNow;
	}
}
