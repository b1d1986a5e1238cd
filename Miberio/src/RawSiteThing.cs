/*
 * Nested data shapes for a site report. The chain runs SiteRep, then DV, then Location, and
 * Location holds a list of periods. Each period has a value, a type and a list of Rep entries.
 * Every Rep field is kept as a string, so callers must parse any numbers themselves.
 */
using System;
using System.Collections.Generic;

namespace Miberio
{
	public class RawEnvSiteReportPeriodRep
	{
		public string D { get; set; }
		public string Dm { get; set; }
		public string Nm { get; set; }
		public string FDm { get; set; }
		public string FNm { get; set; }
		public string Gn { get; set; }
		public string Gm { get; set; }
		public string Hn { get; set; }
		public string Hm { get; set; }
		public string PPd { get; set; }
		public string PPn { get; set; }
		public string S { get; set; }
		public string U { get; set; }
		public string V { get; set; }
		public string W { get; set; }
	}

	public class RawEnvSiteReportPeriod
	{
		public string value { get; set; }
		public string type { get; set; }
		public List<RawEnvSiteReportPeriodRep> Rep { get; set; }
	}

	public class RawEnvSiteReportLocation
	{
		public List<RawEnvSiteReportPeriod> Period { get; set; }
	}

	public class RawEnvSiteReportDV
	{


		public RawEnvSiteReportLocation Location { get; set; }
	}

	public class RawEnvSiteReportRep
	{
		public RawEnvSiteReportDV DV { get; set; }
	}

	public class RawEnvSiteReport
	{
		/// <summary>
		/// FetchTime and siteId sit at the top level, outside the nested SiteRep tree.
		/// </summary>
		public DateTime FetchTime { get; set; }
		public string siteId { get; set; }
		public RawEnvSiteReportRep SiteRep { get; set; }
	}
}
