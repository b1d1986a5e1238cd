/*
 * Mutable record for an event. It holds GUIDs linking it to replacing, replaced and related
 * events, start, end and modified times, a source, lists of data types and data values, and an
 * owner. Clear resets it so the instance can be reused.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Miberio
{
	public class RawEvent
	{
		public string replaced_by_guid { get; set; }
		public string replaces_guid { get; set; }
		public string related_to_guid { get; set; }
		public string guid { get; set; }
		public DateTime start_date { get; set; }
		public DateTime end_date { get; set; }
		public DateTime modified { get; set; }
		public string source { get; set; }
		public int id { get; set; }
        public List<string> data_types { get; set; }
        public List<Object> data { get; set; }
		public long owner { get; set; }

		/// <summary>
		/// Scalars go back to null, zero or DateTime.MinValue. The two lists are emptied in place
		/// rather than replaced, so any other reference to them also sees them emptied.
		/// </summary>
		public void Clear(){
			this.replaced_by_guid = null;
			this.replaces_guid = null;
			this.related_to_guid = null;
			this.guid = null;
			this.start_date = DateTime.MinValue;
			this.end_date = DateTime.MinValue;
			this.modified = DateTime.MinValue;
			this.source = null;
			this.id = 0;
			// data_types or data may be null, for example when
			// deserialized JSON omitted them.
			if (this.data_types != null) this.data_types.Clear ();
			if (this.data != null) this.data.Clear ();
			this.owner = 0; 
		}
	}	
}
