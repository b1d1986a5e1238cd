// Stand-in for the app's REST server: HttpListener on 127.0.0.1 serving api/0.1/ as Miberio.RestClient calls it, and a placeholder page for each page of the web app (app/...).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class HttpError : Exception
	{
		public int Status;
		public HttpError(int status) : base("HTTP " + status) { Status = status; }
	}

	public class Program
	{
		const string ApiPath = "/api/0.1/";
		static readonly JsonSerializerSettings json_ = new JsonSerializerSettings {
			DateTimeZoneHandling = DateTimeZoneHandling.Utc,
			DateParseHandling = DateParseHandling.None,
			NullValueHandling = NullValueHandling.Ignore
		};
		static readonly Dictionary<string, long> user_ids_ = new Dictionary<string, long>();
		static readonly Dictionary<long, string> passwords_ = new Dictionary<long, string>();
		static readonly List<Role> roles_ = new List<Role>();
		static Store store_ = new Store();
		static string data_file_;
		static string terms_file_ = Path.Combine(AppContext.BaseDirectory, "terms_management.xml");

		public static int Main(string[] args)
		{
			int port = 8000;
			for (int i = 0; i + 1 < args.Length; i += 2) {
				string[] v = args[i + 1].Split(new char[] { ':' }, 3);
				if (args[i] == "--port") {
					port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
				} else if (args[i] == "--data") {
					data_file_ = args[i + 1];
				} else if (args[i] == "--user" && v.Length >= 2) {
					long id = user_ids_.Count + 1;
					user_ids_[v[0]] = id;
					passwords_[id] = args[i + 1].Substring(v[0].Length + 1);
				} else if (args[i] == "--carer" && v.Length >= 2 && user_ids_.ContainsKey(v[0]) && user_ids_.ContainsKey(v[1])) {
					roles_.Add(new Role { Carer = user_ids_[v[0]], Caree = user_ids_[v[1]], Write = v.Length > 2 && v[2] == "write" });
				} else {
					Console.Error.WriteLine("usage: Server [--port N] [--data FILE] [--user NAME:PASSWORD]... [--carer CARER:CAREE[:write]]...");
					return 2;
				}
			}
			if (data_file_ != null && File.Exists(data_file_))
				store_ = JsonConvert.DeserializeObject<Store>(File.ReadAllText(data_file_), json_);

			var listener = new HttpListener();
			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			listener.Start();
			Console.WriteLine("Listening on http://127.0.0.1:{0}/ with {1} user(s)", port, user_ids_.Count);
			while (true)
				Handle(listener.GetContext());
		}

		static void Handle(HttpListenerContext ctx)
		{
			var req = ctx.Request;
			var resp = ctx.Response;
			string path = req.Url.AbsolutePath;
			byte[] body = new byte[0];
			resp.ContentType = "application/json";
			try {
				string b64;
				if (path.StartsWith(ApiPath)) {
					string text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
					object answer = Api(req, path.Substring(ApiPath.Length).Trim('/').Split('/'), text);
					body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer, json_));
					if (req.HttpMethod != "GET" && data_file_ != null)
						File.WriteAllText(data_file_, JsonConvert.SerializeObject(store_, json_));
				} else if (req.HttpMethod == "GET" && path == "/terms_management.xml") {
					resp.ContentType = "application/xml";
					body = File.ReadAllBytes(terms_file_);
				} else if (req.HttpMethod == "GET" && path.StartsWith("/app/")) {
					// The web app itself is not part of this stand-in: each of its pages is a plain page naming its path.
					resp.ContentType = "text/html";
					body = Encoding.UTF8.GetBytes("<html><body><p>" + WebUtility.HtmlEncode(path) + "</p></body></html>");
				} else if (req.HttpMethod == "GET" && store_.Images.TryGetValue(path, out b64)) {
					resp.ContentType = "image/jpeg";
					body = Convert.FromBase64String(b64);
				} else {
					throw new HttpError(404);
				}
				resp.StatusCode = 200;
			} catch (HttpError e) {
				resp.StatusCode = e.Status;
			} catch (Exception e) when (e is JsonException || e is FormatException || e is OverflowException || e is NullReferenceException || e is InvalidCastException) {
				resp.StatusCode = 400;
			}
			resp.Headers["Server-Time"] = store_.Stamp().ToString("O", CultureInfo.InvariantCulture);
			Console.WriteLine("{0} {1} -> {2}", req.HttpMethod, req.Url.PathAndQuery, resp.StatusCode);
			try {
				resp.ContentLength64 = body.Length;
				resp.OutputStream.Write(body, 0, body.Length);
				resp.Close();
			} catch (Exception e) {
				Console.WriteLine("write failed: {0}", e.Message);
			}
		}

		static object Api(HttpListenerRequest req, string[] p, string text)
		{
			string method = req.HttpMethod;
			NameValueCollection q = req.QueryString;
			if ((p[0] == "token" || p[0] == "token-id") && p.Length == 1 && method == "POST") {
				JObject o = JObject.Parse(text);
				long id = 0;
				if (p[0] == "token")
					user_ids_.TryGetValue((string)o["username"] ?? "", out id);
				else
					id = Convert.ToInt64((string)o["userid"], CultureInfo.InvariantCulture);
				string password;
				if (!passwords_.TryGetValue(id, out password) || password != (string)o["password"])
					throw new HttpError(400);
				string token = store_.Tokens.Where(t => t.Value == id).Select(t => t.Key).FirstOrDefault();
				if (token == null) {
					token = Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
					store_.Tokens[token] = id;
				}
				return new { user_id = id, token = token };
			}

			long me = Auth(req);
			if (p[0] == "events" && p.Length == 1 && method == "GET")
				return QueryEvents(me, q);
			if (p[0] == "events" && p.Length == 1 && method == "POST")
				return PostEvents(me, JsonConvert.DeserializeObject<List<Event>>(text, json_));
			if (p[0] == "users" && p.Length == 1 && method == "GET")
				return Users(me, q);
			if (p[0] == "users" && p.Length == 3 && p[2] == "params" && (method == "GET" || method == "PUT")) {
				long user = long.Parse(p[1], CultureInfo.InvariantCulture);
				Check(me, user, method != "GET");
				var stored = store_.ParamsOf(user);
				if (method == "PUT") {
					foreach (var np in JsonConvert.DeserializeObject<List<Param>>(text, json_))
						stored[np.id] = np.value;
				}
				return stored.Select(kv => new Param { id = kv.Key, value = kv.Value }).ToList();
			}
			if (p[0] == "datatypes" && p.Length == 1 && method == "GET")
				return new object[0];
			if ((p[0] == "fcm" || p[0] == "adm" || p[0] == "apns") && p.Length == 2 && (method == "PUT" || method == "DELETE")) {
				string key = p[0] + "/" + p[1];
				if (method == "PUT")
					store_.Push[key] = new PushRegistration { User = me, Info = text.Length > 0 ? JToken.Parse(text) : null };
				else
					store_.Push.Remove(key);
				return new { };
			}
			if (p[0] == "forecast" && p.Length == 3 && p[1] == "pollen" && method == "GET")
				return new object[0];
			throw new HttpError(404);
		}

		/// <summary>
		/// The user of the "Authorization: token X" header; a missing or unknown token is 401 for GET and 403 otherwise, as the client expects.
		/// </summary>
		static long Auth(HttpListenerRequest req)
		{
			string h = req.Headers["Authorization"] ?? "";
			long id;
			if (h.StartsWith("token ", StringComparison.OrdinalIgnoreCase) && store_.Tokens.TryGetValue(h.Substring(6).Trim(), out id))
				return id;
			throw new HttpError(req.HttpMethod == "GET" ? 401 : 403);
		}

		/// <summary>
		/// A user reaches their own data and that of the users they care for (writing needs the write grant).
		/// </summary>
		static void Check(long me, long owner, bool write)
		{
			if (me != owner && !roles_.Any(r => r.Carer == me && r.Caree == owner && (r.Write || !write)))
				throw new HttpError(403);
		}

		static DateTime Date(string s)
		{
			return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
		}

		static List<Event> QueryEvents(long me, NameValueCollection q)
		{
			long owner = q["owner"] != null ? long.Parse(q["owner"], CultureInfo.InvariantCulture) : me;
			Check(me, owner, false);
			IEnumerable<Event> r = store_.Events.Where(e => e.owner == owner);
			if (q["data_types"] != null) {
				var types = new HashSet<string>(q["data_types"].Split(','));
				r = r.Where(e => e.data_types.Any(types.Contains));
			}
			if (q["start_date"] != null) {
				DateTime t = Date(q["start_date"]);
				r = r.Where(e => e.start_date >= t);
			}
			if (q["end_date"] != null) {
				// Strictly before, so that a backlog page ending at the oldest start date seen does not fetch it again.
				DateTime t = Date(q["end_date"]);
				r = r.Where(e => e.start_date < t);
			}
			if (q["modified"] != null) {
				DateTime t = Date(q["modified"]);
				r = r.Where(e => e.modified > t);
			}
			// Replaced events count as deleted: they are only sent when asked for with deleted=1.
			if (q["deleted"] != "1")
				r = r.Where(e => e.replaced_by_guid == null);
			switch (q["order_by"]) {
			case "-start_date": r = r.OrderByDescending(e => e.start_date).ThenByDescending(e => e.id); break;
			case "start_date": r = r.OrderBy(e => e.start_date).ThenBy(e => e.id); break;
			case "-modified": r = r.OrderByDescending(e => e.modified); break;
			case "modified": r = r.OrderBy(e => e.modified); break;
			}
			if (q["count"] != null)
				r = r.Take(int.Parse(q["count"], CultureInfo.InvariantCulture));
			return r.ToList();
		}

		/// <summary>
		/// Stores each uploaded event by guid (a known guid is updated in place), marks the event it replaces
		/// as replaced, and keeps uploaded images ({"image": base64, ...}) as [image, thumb] paths.
		/// </summary>
		static List<Event> PostEvents(long me, List<Event> ups)
		{
			var stored = new List<Event>();
			foreach (Event up in ups) {
				if (string.IsNullOrEmpty(up.guid))
					throw new HttpError(400);
				if (up.owner == 0)
					up.owner = me;
				Check(me, up.owner, true);
				Event ev = store_.Events.FirstOrDefault(e => e.guid == up.guid);
				if (ev == null) {
					ev = new Event { id = ++store_.LastId, guid = up.guid };
					store_.Events.Add(ev);
				} else {
					Check(me, ev.owner, true);
				}
				ev.owner = up.owner;
				ev.start_date = up.start_date;
				ev.end_date = up.end_date;
				ev.source = up.source;
				ev.replaces_guid = up.replaces_guid;
				ev.related_to_guid = up.related_to_guid;
				ev.data_types = up.data_types ?? new List<string>();
				ev.data = up.data ?? new List<JToken>();
				for (int i = 0; i < ev.data.Count; i++) {
					JObject o = ev.data[i] as JObject;
					if (o != null && o["image"] != null && o["image"].Type == JTokenType.String) {
						string img = string.Format("/media/{0}/{1}.jpg", Uri.EscapeDataString(ev.guid), i);
						store_.Images[img] = Convert.ToBase64String(Convert.FromBase64String((string)o["image"]));
						ev.data[i] = new JArray(img, img);
					}
				}
				ev.modified = store_.Stamp();
				Event old = up.replaces_guid == null ? null : store_.Events.FirstOrDefault(e => e.guid == up.replaces_guid && e.owner == ev.owner);
				if (old != null) {
					old.replaced_by_guid = ev.guid;
					old.modified = store_.Stamp();
				}
				stored.Add(ev);
			}
			return stored;
		}

		/// <summary>
		/// roles=carer-of__ID lists the carers of ID; rroles=carer-of__ID lists the users ID cares for. Each
		/// carries the role with u1 = ID, as GetCarees reads it.
		/// </summary>
		static List<object> Users(long me, NameValueCollection q)
		{
			bool reverse = q["roles"] == null;
			string spec = q["roles"] ?? q["rroles"];
			if (spec == null || !spec.StartsWith("carer-of__"))
				return new List<object>();
			long id = long.Parse(spec.Substring("carer-of__".Length), CultureInfo.InvariantCulture);
			Check(me, id, false);
			return roles_.Where(r => reverse ? r.Carer == id : r.Caree == id).Select(r => (object)new {
				id = reverse ? r.Caree : r.Carer,
				data_summary = new Dictionary<string, object>(),
				data_summary_status = new Dictionary<string, string>(),
				@params = store_.ParamsOf(reverse ? r.Caree : r.Carer),
				roles = new[] { new { u1 = id, role = "carer-of", extra = new { allow_write = r.Write ? "true" : "false" } } }
			}).ToList();
		}
	}
}
