using System;

namespace Miberio
{
	/// <summary>
	/// One forecast site of the weather service's site list.
	/// </summary>
	public class RawEnvSiteListLocation
	{
		public string id { get; set; }
		public string name { get; set; }
		public string latitude { get; set; }
		public string longitude { get; set; }
	}
}
