/*
 * User record with an id, a summary dictionary and its status map, and string parameters read from
 * the JSON key "params". It also has a list of roles, each with a role name and extra data that
 * holds allow_write as a string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Miberio
{
	public class RawUser
	{
		public int id { get; set; }
		public Dictionary<string,Object> data_summary { get; set; }
		public Dictionary<string,string> data_summary_status { get; set; }
		[JsonProperty("params")]
		public Dictionary<string,string> user_params { get; set; }
		[JsonProperty("roles")]
		public List<RawUserRoles> roles { get; set; }
	}

	public class RawUserRoles
	{
		public int u1 { get; set; }
		public string role { get; set; }
		public RawUserRolesExtra extra { get; set; }
	}

	public class RawUserRolesExtra
	{
		public string allow_write { get; set; }
	}
}
