/*
 * Outgoing form of an event, written with Json.NET. Unlike RawEvent, it has no id, modified time
 * or replaced_by_guid.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Miberio
{
	public class RawEventUp
	{
		public string guid { get; set; }
		public DateTime start_date { get; set; }
		public DateTime end_date { get; set; }
		public string source { get; set; }
        public List<string> data_types { get; set; }
        public List<Object> data { get; set; }
		public long owner { get; set; }
		/// <summary>
		/// A null replaces_guid or related_to_guid is left out of the JSON rather than written as
		/// null.
		/// </summary>
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string replaces_guid { get; set; }
		[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
		public string related_to_guid { get; set; }
	}
}
