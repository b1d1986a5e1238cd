/*
 * Wraps a list of site locations, nested one level down under Locations.Location, together with
 * the time the list was fetched.
 */
using System;
using System.Collections.Generic;

namespace Miberio
{
	public class RawEnvSiteListLocations
	{
		public List<RawEnvSiteListLocation> Location { get; set; }
	}


	public class RawEnvSiteList
	{
		public DateTime FetchTime { get; set; }
		public RawEnvSiteListLocations Locations { get; set; }
	}
}
