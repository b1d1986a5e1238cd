/*
 * Data shapes for an air-quality reading: the index held as a string, city coordinates, and the
 * time it was fetched.
 */
using System;

namespace Miberio
{
	public class RawAQIData
	{
		public string aqi { get; set; }
		public RawAQICity city { get; set; }
	}

	public class RawAQICity
	{
		public double[] geo { get; set; }
	}

	public class RawAQI
	{
		public RawAQIData data { get; set; }
		public DateTime fetchDate { get; set; }
	}
}
