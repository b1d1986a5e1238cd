/*
 * Two small records: an id and value string pair, and a pollen entry with a region, a date, a
 * level and one more string field.
 */
using System;

namespace Miberio
{
	public class RawParameter
	{
		public string id { get; set; }
        public string value { get; set; }
	}

	public class RawPollen
	{
		public string region { get; set; }
		public DateTime date { get; set; }
		public string level { get; set; }
		public string para { get; set; }
	}
}
