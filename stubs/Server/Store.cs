// Stand-in for the app's REST server: what it holds (events, parameters, tokens, push registrations, images), kept in memory and optionally in a JSON file.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	/// <summary>
	/// An event as the client reads it (RawEvent); uploads (RawEventUp) are read into the same shape.
	/// </summary>
	public class Event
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
		public List<JToken> data { get; set; }
		public long owner { get; set; }
	}

	public class Param
	{
		public string id { get; set; }
		public string value { get; set; }
	}

	public class PushRegistration
	{
		public long User { get; set; }
		public JToken Info { get; set; }
	}

	public class Role
	{
		public long Carer;
		public long Caree;
		public bool Write;
	}

	public class Store
	{
		public List<Event> Events { get; set; } = new List<Event>();
		public int LastId { get; set; }
		public Dictionary<long, Dictionary<string, string>> Params { get; set; } = new Dictionary<long, Dictionary<string, string>>();
		/// <summary>token -> user id</summary>
		public Dictionary<string, long> Tokens { get; set; } = new Dictionary<string, long>();
		/// <summary>"fcm/TOKEN", "adm/TOKEN" or "apns/TOKEN" -> registration</summary>
		public Dictionary<string, PushRegistration> Push { get; set; } = new Dictionary<string, PushRegistration>();
		/// <summary>image path -> base64 bytes</summary>
		public Dictionary<string, string> Images { get; set; } = new Dictionary<string, string>();
		public DateTime LastStamp { get; set; }

		/// <summary>
		/// A UTC time later than every earlier one, so "modified since" queries neither miss nor repeat a change.
		/// </summary>
		public DateTime Stamp()
		{
			DateTime now = DateTime.UtcNow;
			if (now <= LastStamp)
				now = LastStamp.AddTicks(1);
			LastStamp = now;
			return now;
		}

		public Dictionary<string, string> ParamsOf(long user)
		{
			Dictionary<string, string> p;
			if (!Params.TryGetValue(user, out p))
				Params[user] = p = new Dictionary<string, string>();
			return p;
		}
	}
}
