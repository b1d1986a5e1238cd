/*
 * Wraps one HttpClient to talk to the application's REST API, whose base path comes from
 * Urls.ApiUrl, and also reaches image, weather and air-quality hosts through full URLs.
 * PostGeneric, PutGeneric, DelGeneric and GetGenericStream do the HTTP work: they add a "token"
 * Authorization header when a token is given and turn failure status codes into
 * NetworkAuthException or NetworkException. GetGeneric and GetObjectList sit on GetGenericStream
 * and pass the body to decoders supplied by the caller. The typed helpers build paths and query
 * arguments and collect results through captured locals. Each request sits between app_.incBusy
 * and a matching decBusy in a finally block, so InitUser and the environment calls nest busy marks
 * around the requests they make.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;
using SelviTro;
using System.Net;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace Miberio {
    public class RestClient {
        /// <summary>
        /// Base for every relative API path. It ends in a slash, so GetGenericStream("events")
        /// requests ServerUrl + "events/" and Login posts to ServerUrl + "token/".
        /// </summary>
        public string ServerUrl { get; private set; }
        /// <summary>
        /// Each request hands the flag returned by incBusy back to decBusy in a finally block, so
        /// the mark is released on success, failure and cancellation alike.
        /// </summary>
        IBusyHandler app_;
        /// <summary>
        /// Shared by all requests, so AbortRequests cancels whatever any method here has in flight.
        /// </summary>
        HttpClient client_;
        ILogger logger_;

        /// <summary>
        /// Sent as query-string keys to the air-quality and Met Office weather services rather than
        /// as Authorization headers.
        /// </summary>
        static readonly string WAQI_TOKEN = "YOUR_WAQI_TOKEN";
        static readonly string MET_TOKEN = "YOUR_MET_OFFICE_KEY";

        /// <summary>
        /// logger_ receives every Log line written here, and app_ receives the incBusy/decBusy
        /// pairs.
        /// </summary>
        public RestClient(IBusyHandler app, ILogger logger) {
            ServerUrl = Urls.ApiUrl + "/api/0.1/";
            client_ = new HttpClient();
            app_ = app;
            logger_ = logger;
            client_.CancelPendingRequests ();
        }

        /// <summary>
        /// Cancels every request still pending on the shared client. The awaiting callers see
        /// TaskCanceledException, which Login and ReLogin turn into null, and the client stays
        /// usable for later requests.
        /// </summary>
        public void AbortRequests() {
            client_.CancelPendingRequests ();
        }

        void Log(string fmt, params object[] args) {
            logger_.Log(fmt, args);
        }

        /// <summary>
        /// Trades a username and password for a RawLogin by posting them as a JSON object to the
        /// token endpoint. Returns null instead of throwing on a non-success status, on
        /// cancellation and on any other exception, so callers need only a null check.
        /// </summary>
        public async Task<RawLogin> Login(string username, string password) {
            var values = new Dictionary<string, string> {
                { "username", username },
                { "password", password }
            };

            Uri url = new Uri(string.Format("{0}token/", ServerUrl));
            string json = JsonConvert.SerializeObject(values);

            bool busy = app_.incBusy();
            try {
                var response = await client_.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).ConfigureAwait(false);
                Log("Login {0} Response is {1}", username, response.StatusCode);
                if(!response.IsSuccessStatusCode) {
                    return null;
                }
                // Only 2xx responses reach the deserializer. Error bodies are never parsed.
                return JsonConvert.DeserializeObject<RawLogin>(await response.Content.ReadAsStringAsync());
            }
            catch(TaskCanceledException) {
                // Cancellation, whether from AbortRequests or the client timeout, returns null
                // without the log line that the general catch writes.
                return null;
            }
            catch(Exception) {
                Log("Login {0} error", username);
                return null;
            }
            finally{
                app_.decBusy(busy);
            }
        }

        /// <summary>
        /// Same flow as Login, but names the user by numeric id, sent as a decimal string under
        /// "userid", to the token-id endpoint. The null-on-failure rules match Login.
        /// </summary>
        public async Task<RawLogin> ReLogin(long user_id, string password) {
            var values = new Dictionary<string, string>{
                { "userid", Convert.ToString(user_id) },
                { "password", password }
            };

            Uri url = new Uri(string.Format("{0}token-id/", ServerUrl));
            string json = JsonConvert.SerializeObject(values);

            bool busy = app_.incBusy();
            try {
                var response = await client_.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).ConfigureAwait(false);
                Log("Login {0} Response is {1}", user_id, response.StatusCode);
                if(!response.IsSuccessStatusCode) {
                    return null;
                }
                return JsonConvert.DeserializeObject<RawLogin>(await response.Content.ReadAsStringAsync());
            } catch(TaskCanceledException) {
                return null;
            } catch {
                Log("Login {0} threw error", user_id);
                return null;
            } finally{
                app_.decBusy(busy);
            }
        }

        /// <summary>
        /// Posts a JSON body to ServerUrl + api + "/". Completes normally only on a 2xx status. 403
        /// logs the body and throws NetworkAuthException, and any other status throws
        /// NetworkException naming the code. Transport errors from SendAsync pass through
        /// unchanged.
        /// </summary>
        public async Task PostGeneric(string token, string api, string content) {
            string url = string.Format("{0}{1}/", ServerUrl, api);
            Uri uri = new Uri(url);
            bool busy = app_.incBusy();

            try {
                using (var message = new HttpRequestMessage(HttpMethod.Post, uri)) {
                    // A null token sends the request with no Authorization header. Otherwise the
                    // header reads "token <value>".
                    if(token != null) {
                        message.Headers.Authorization = new AuthenticationHeaderValue("token", token);
                    }
                    message.Content = new StringContent(content, Encoding.UTF8, "application/json");

                    // The figure is the string length in characters. The UTF-8 payload is longer
                    // when the JSON holds non-ASCII text.
                    Log("POST {0} <- {1} bytes", url, content.Length);
                    var response = await client_.SendAsync(message).ConfigureAwait(false);
                    try {
                        Log("POST {0} -> {1}", url, response.StatusCode);

                        if(response.IsSuccessStatusCode) {
                            return;
                        }
                        // Writes map only 403 to the auth exception. GetGenericStream maps 401
                        // instead.
                        if(response.StatusCode == HttpStatusCode.Forbidden) {
                            Log("Forbidden Post: content {0}", content);
                            throw new NetworkAuthException();
                        }
                        throw new NetworkException(string.Format("Status Code {0}", response.StatusCode));
                    }
                    finally {
                        // Placed in finally so the response is also disposed on both throwing
                        // branches above.
                        response?.Dispose();
                    }
                }
            } finally {
                app_.decBusy(busy);
            }
        }

        /// <summary>
        /// Sends a DELETE with no body to ServerUrl + api + "/". Uses the same token header and
        /// status mapping as PostGeneric: 2xx returns, 403 throws NetworkAuthException, and
        /// anything else throws NetworkException.
        /// </summary>
        public async Task DelGeneric(string token, string api) {
            string url = string.Format("{0}{1}/", ServerUrl, api);
            Uri uri = new Uri(url);
            bool busy = app_.incBusy();

            try {
                var message = new HttpRequestMessage(HttpMethod.Delete, uri);

                if(token != null) {
                    message.Headers.Authorization = new AuthenticationHeaderValue("token", token);
                }

                Log("PUT {0}", url);
                var response = await client_.SendAsync(message).ConfigureAwait(false);
                Log("PUT {0} -> {1}", url, response.StatusCode);

                if(response.IsSuccessStatusCode) {
                    return;
                }
                if(response.StatusCode == HttpStatusCode.Forbidden) {
                    throw new NetworkAuthException();
                }
                throw new NetworkException(string.Format("Status Code {0}", response.StatusCode));
            }
            finally
            {
                app_.decBusy(busy);
            }
        }

        /// <summary>
        /// Sends a JSON body by PUT to ServerUrl + api + "/". Status handling mirrors PostGeneric,
        /// so the push-registration and UploadParameters callers see NetworkAuthException on 403
        /// and NetworkException on other failures.
        /// </summary>
        public async Task PutGeneric(string token, string api, string content) {
            string url = string.Format("{0}{1}/", ServerUrl, api);
            Uri uri = new Uri(url);
            bool busy = app_.incBusy();

            try {
                var message = new HttpRequestMessage(HttpMethod.Put, uri);

                if(token != null) {
                    message.Headers.Authorization = new AuthenticationHeaderValue("token", token);
                }
                message.Content = new StringContent(content, Encoding.UTF8, "application/json");

                Log("PUT {0} <- {1} bytes", url, content.Length);
                var response = await client_.SendAsync(message).ConfigureAwait(false);
                Log("PUT {0} -> {1}", url, response.StatusCode);

                if(response.IsSuccessStatusCode) {
                    return;
                }
                if(response.StatusCode == HttpStatusCode.Forbidden) {
                    throw new NetworkAuthException();
                }
                throw new NetworkException(string.Format("Status Code {0}", response.StatusCode));
            } finally {
                app_.decBusy(busy);
            }
        }

        /// <summary>
        /// Streams a JSON array from a GET into a pool of preallocated objects that the caller
        /// owns, rather than building a list. Each element is populated into items[index]. When the
        /// pool fills, decoder receives the count and the slots are reused from index 0, so decoder
        /// must use or copy the items before it returns. Returns the response headers.
        /// </summary>
        public async Task<HttpResponseHeaders> GetObjectList<T>(string token, string api, IDictionary<string, string> query_args, T[] items, Action<int> decoder, Func<T, bool> filter = null) {
            HttpResponseHeaders headers = null;
            await GetGenericStream(token, api, query_args, (stream, arg2) => {
                int returned = 0;
                int index = 0;
                // Captured so the headers can be returned after GetGenericStream completes.
                headers = arg2;
                 
                using(StreamReader sr = new StreamReader(stream))
                using(JsonReader reader = new JsonTextReader(sr)) {
                    JsonSerializer serialiser = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

                    // A body that is not a JSON array is skipped: decoder is never called and the
                    // log reports 0 objects.
                    if(reader.Read() && reader.TokenType == JsonToken.StartArray) {
                        while(reader.Read()) {
                            if(reader.TokenType == JsonToken.EndArray) {
                                break;
                            }
                            // Populate sets only properties present in this element, and
                            // NullValueHandling.Ignore skips JSON nulls. Fields missing or null
                            // here keep the values left by the previous object that used this
                            // slot.
                            serialiser.Populate(reader, items[index]);
                            // A rejected element leaves index where it was, so the next element
                            // overwrites the same slot, and it is not counted in returned.
                            if (filter == null || filter(items[index])) {
                                ++index;
                                ++returned;
                                // Example: with items.Length 100 and 250 accepted elements,
                                // decoder gets 100 here, 100 again, then 50 from the call after
                                // the loop.
                                if(index == items.Length) {
                                    decoder(index);
                                    index = 0;
                                }
                            }
                        }
                        // Flushes the partly filled last batch. When the accepted count is an
                        // exact multiple of the pool size, index is 0 here and no empty call is
                        // made.
                        if(index > 0) {
                            decoder(index);
                        }
                    }
                }

                return string.Format("{0} objects read", returned);
            });
            return headers;
        }

        /// <summary>
        /// Reads the whole successful body as a string and gives it, with the headers, to decoder
        /// before the returned task completes. Error statuses throw before decoder is called.
        /// </summary>
        public Task GetGeneric(string token, string api, IDictionary<string, string> query_args, Action<string, HttpResponseHeaders> decoder) {
            return GetGenericStream(token, api, query_args, (stream, headers) => {
                using(StreamReader sr = new StreamReader(stream)) {
                    string data = sr.ReadToEnd();
                    decoder (data, headers);
                    return string.Format("{0} bytes", data.Length);
                }
            });
        }

        /// <summary>
        /// Core GET path. An api that starts with "http" in any case is used as a full URL, which
        /// is how the image, weather and air-quality calls reach other hosts. Anything else becomes
        /// ServerUrl + api + "/". decoder gets the open body stream and the headers, and returns a
        /// summary string for the log.
        /// </summary>
        public async Task GetGenericStream(string token, string api, IDictionary<string, string> query_args, Func<Stream, HttpResponseHeaders, string> decoder) {
            string url = api;
            if(!api.StartsWith("http", StringComparison.OrdinalIgnoreCase)) {
                url = string.Format("{0}{1}/", ServerUrl, api);
            }

            // A value may hold several entries separated by '|'. Each non-blank piece becomes its
            // own pair under the same key, and blank values and pieces are dropped. Example: {
            // "roles", "a|b" } appends "?roles=a&roles=b". Only values are URL-encoded, not keys.
            if (query_args != null && query_args.Count > 0) {
                bool first = true;
                foreach(var entry in query_args) {
                    if(!string.IsNullOrWhiteSpace(entry.Value)) {
                        foreach(var item in entry.Value.Split(new char[] {'|'})) {
                            if(!string.IsNullOrWhiteSpace(item)) {
                                // The first pair opens the query with '?' and later ones use '&'.
                                // When query_args is non-empty, the base URL must not already
                                // carry a query.
                                url += (first ? "?" : "&") + entry.Key + "=" + WebUtility.UrlEncode(item);
                                first = false;
                            }
                        }
                    }
                }
            }
            Uri uri = new Uri(url);
            bool busy = app_.incBusy();
            try {
                using(var message = new HttpRequestMessage(HttpMethod.Get, uri)) {
                    if(token != null) {
                        message.Headers.Authorization = new AuthenticationHeaderValue("token", token);
                    }

                    Log("GET {0}", url);
                    using(var response = await client_.SendAsync(message).ConfigureAwait(false)) {
                        Log("GET {0} -> {1}", url, response.StatusCode);
                        if(!response.IsSuccessStatusCode) {
                            // On GET, only 401 maps to NetworkAuthException. Every other non-2xx
                            // status becomes NetworkException with the code in its message.
                            if(response.StatusCode == HttpStatusCode.Unauthorized) {
                                throw new NetworkAuthException();
                            }
                            throw new NetworkException(string.Format("Status Code {0}", response.StatusCode));
                        }

                        // The stream is valid only inside decoder, because it and the response are
                        // disposed as soon as decoder returns.
                        using(var stream = await response.Content.ReadAsStreamAsync()) {
                            string rstr = decoder(stream, response.Headers);
                            Log("GET {0} -> {1}", url, rstr);
                            return;
                        }
                    }
                }
            }
            catch(Exception e) {
                // Logs and rethrows, so the caller sees the original exception, including any
                // thrown by decoder. The finally below still releases the busy mark.
                Log("Network Exception {0}", e.Message);
                throw;
            }
            finally {
                app_.decBusy(busy);
            }
        }

        /// <summary>
        /// Registers a push token by PUTting name, version, platform and a sandbox flag to
        /// apns/&lt;token&gt;. The flag is always sent as false.
        /// </summary>
        public Task RegisterAPNS(string token, string app_name, string app_version, string platform, string apns_token) {
            bool sandbox = false;
            var req = new Dictionary<string, object> {
                { "name", app_name },
                { "version", app_version },
                { "platform", platform },
                { "sandbox", sandbox }
            };
            return PutGeneric(token, string.Format("apns/{0}", apns_token), JsonConvert.SerializeObject(req));
        }

        /// <summary>
        /// Deletes the same apns/&lt;token&gt; resource that RegisterAPNS creates.
        /// </summary>
        public Task UnregisterAPNS(string token, string apns_token) {
            return DelGeneric(token, string.Format("apns/{0}", apns_token));
        }

        /// <summary>
        /// Same request shape as RegisterAPNS, sent to fcm/&lt;token&gt;.
        /// </summary>
        public Task RegisterFCM(string token, string app_name, string app_version, string platform, string fcm_token) {
            bool sandbox = false;
            var req = new Dictionary<string, object> {
                { "name", app_name },
                { "version", app_version },
                { "platform", platform },
                { "sandbox", sandbox }
            };
            return PutGeneric(token, string.Format("fcm/{0}", fcm_token), JsonConvert.SerializeObject(req));
        }

        /// <summary>
        /// Counterpart of RegisterFCM, deleting fcm/&lt;token&gt;.
        /// </summary>
        public Task UnregisterFCM(string token, string fcm_token) {
            return DelGeneric(token, string.Format("fcm/{0}", fcm_token));
        }

        /// <summary>
        /// Same request shape again, sent to adm/&lt;token&gt;.
        /// </summary>
        public Task RegisterADM(string token, string app_name, string app_version, string platform, string adm_token) {
            bool sandbox = false;
            var req = new Dictionary<string, object> {
                { "name", app_name },
                { "version", app_version },
                { "platform", platform },
                { "sandbox", sandbox }
            };
            return PutGeneric(token, string.Format("adm/{0}", adm_token), JsonConvert.SerializeObject(req));
        }

        /// <summary>
        /// Counterpart of RegisterADM, deleting adm/&lt;token&gt;.
        /// </summary>
        public Task UnregisterADM(string token, string adm_token) {
            return DelGeneric(token, string.Format("adm/{0}", adm_token));
        }

        /// <summary>
        /// PUTs the whole serialised parameter list to users/&lt;id&gt;/params, the same resource
        /// GetParameters reads.
        /// </summary>
        public Task UploadParameters(string token, long userid, List<RawParameter> parms) {
            return PutGeneric(token, string.Format("users/{0}/params", userid), JsonConvert.SerializeObject(parms));
        }

        /// <summary>
        /// Posts the whole batch as one JSON array to the events collection. PostSubscription sends
        /// a one-element batch of the same shape.
        /// </summary>
        public Task UploadEvents(string token, List<RawEventUp> events) {
            return PostGeneric(token, "events", JsonConvert.SerializeObject(events));
        }

        /// <summary>
        /// Returns whatever the body deserialises to, which is null for a JSON null. Network and
        /// status failures propagate as exceptions.
        /// </summary>
        public async Task<IEnumerable<RawParameter>> GetParameters(string token, long userid) {
            IEnumerable<RawParameter> resp = null;
            await GetGeneric(token, string.Format("users/{0}/params", userid), null, (string result, HttpResponseHeaders headers) => {
                resp = JsonConvert.DeserializeObject<List<RawParameter>>(result);
            });
            return resp;
        }

        /// <summary>
        /// Finds users who hold the role "carer-of__&lt;userid&gt;" by filtering the users list on
        /// roles. Example: userid 42 queries users?roles=carer-of__42.
        /// </summary>
        public async Task<IEnumerable<RawUser>> GetCarers(string token, long userid) {
            IEnumerable<RawUser> resp = null;
            await GetGeneric(token, "users", new Dictionary<string, string> { 
                { "roles", string.Format("carer-of__{0}", userid) }
            }, (string result, HttpResponseHeaders headers) => {
                resp = JsonConvert.DeserializeObject<List<RawUser>>(result);
            });
            return resp;
        }

        /// <summary>
        /// Queries "rroles" with the same role string, then keeps only users with a role whose u1
        /// equals userid and whose extra.allow_write is "true". The result can be a subset of what
        /// the server returned.
        /// </summary>
        public async Task<IEnumerable<RawUser>> GetCarees(string token, long userid) {
            var resp = new List<RawUser>();
            await GetGeneric(token, "users", new Dictionary<string, string> { 
                { "rroles", string.Format("carer-of__{0}", userid) }
            }, (string result, HttpResponseHeaders headers) => {
                var users = JsonConvert.DeserializeObject<List<RawUser>>(result);
                foreach(var user in users) {
                    bool write = false;

                    foreach(var role in user.roles) {
                        // The comparison is ordinal and case-sensitive, so only the exact string
                        // "true" counts. One matching role is enough.
                        if(role.u1 == userid && !string.IsNullOrEmpty(role.extra.allow_write) && role.extra.allow_write == "true") {
                            write = true;
                        }
                    }
                    if(write) {
                        resp.Add(user);
                    }
                }
            });
            return resp;
        }

        /// <summary>
        /// Lists the user's datatypes and keeps only those whose name starts with '@'. InitUser
        /// turns each kept tracker's id into a "$&lt;id&gt;" type key.
        /// </summary>
        public async Task<IEnumerable<RawCustomTracker>> GetCustomTrackers(string token, long userid) {
            var resp = new List<RawCustomTracker>();
            await GetGeneric(token, string.Format("datatypes"), new Dictionary<string, string> { 
                    { "user", Convert.ToString(userid) }
            }, (string result, HttpResponseHeaders headers) => {
                var trackers = JsonConvert.DeserializeObject<List<RawCustomTracker>>(result);
                foreach (var tracker in trackers) {
                    if(tracker.name.IndexOf('@') == 0) {
                        resp.Add(tracker);
                    }
                }
            });
            return resp;
        }

        /// <summary>
        /// Downloads Urls.ImgUrl + url with no token, copies the whole body into memory and asks
        /// CommonApp.CurrentCommonApp.ResizeImage for a width by height version. Returns the
        /// resized bytes, or null when ResizeImage returns null. Network failures throw. If the
        /// joined URL does not start with "http", GetGenericStream treats it as a path under
        /// ServerUrl.
        /// </summary>
        public async Task<byte[]> GetImage(string url, float width, float height) {
            byte[] resp = null;
            string img_url = Urls.ImgUrl + url;

            await GetGenericStream(null, img_url, null, (stream, headers) => {
                using(MemoryStream ms = new MemoryStream()) {
                    stream.CopyTo(ms);
                    byte[] orig = ms.ToArray();
                    byte[] image = CommonApp.CurrentCommonApp.ResizeImage(orig, width, height);
                    if (image != null) {
                        resp = image;
                        return string.Format("{0}->{1} bytes", orig.Length, image.Length);
                    }
                    return "Invalid image";
                }
            });

            return resp;
        }

        /// <summary>
        /// Pages backwards in time. Asks for up to batch_size events of the given types owned by
        /// userid, newest start_date first, ending at load_time, and streams them through
        /// GetObjectList into batch. "fast" is "1" for batch_size 1000 and up. Types are joined
        /// with commas into one data_types value, so they are not split on '|'.
        /// </summary>
        public async Task GetBacklog(string token, long userid, IEnumerable<string> types, DateTime load_time, RawEvent[] batch, Action<int> decoder, int batch_size) {
            await GetObjectList<RawEvent>(token, "events", new Dictionary<string, string> {
                { "owner", Convert.ToString(userid) },
                { "data_types", string.Join(",", types) },
                { "order_by", "-start_date" },
                { "end_date", load_time.toIsoString() },
                { "count", batch_size.ToString(CultureInfo.InvariantCulture) },
                { "fast", batch_size >= 1000 ? "1" : "0" }
            }, batch, decoder);
        }

        /// <summary>
        /// Fetches events modified since sync_time, including deleted ones, in order of
        /// modification and capped at batch_size. Returns them with the Server-Time response header
        /// converted to UTC, so the time comes from the server clock, not the device.
        /// </summary>
        public async Task<Tuple<DateTime, IEnumerable<RawEvent>>> GetUpdates(string token, long userid, IEnumerable<string> types, DateTime sync_time, int batch_size) {
            DateTime resultserver_time = DateTime.UtcNow;
            List<RawEvent> resultevents = new List<RawEvent>();
            await GetGeneric(token, "events", new Dictionary<string, string> {
                { "owner", Convert.ToString(userid) },
                { "data_types", string.Join(",", types) },
                { "order_by", "modified" },
                { "modified", sync_time.toIsoString() },
                { "deleted", "1" },
                { "count", batch_size.ToString(CultureInfo.InvariantCulture) }
            }, (string result, HttpResponseHeaders headers) => {
                // First() takes the first Server-Time value. GetValues throws if the header is
                // missing, and GetGenericStream logs and rethrows that.
                string server_time = headers.GetValues("Server-Time").First();
                var settings = new JsonSerializerSettings { 
                    NullValueHandling = NullValueHandling.Ignore 
                };
                // RoundtripKind keeps a Z or offset from the header so ToUniversalTime converts
                // correctly. A value without zone information is Unspecified, and ToUniversalTime
                // then treats it as local time.
                resultserver_time = DateTime.Parse(server_time, null, DateTimeStyles.RoundtripKind).ToUniversalTime();
                resultevents = JsonConvert.DeserializeObject<List<RawEvent>>(result, settings);
            });
            return new Tuple<DateTime, IEnumerable<RawEvent>>(resultserver_time, resultevents);
        }

        /// <summary>
        /// Fetches events newest first. A positive days adds a start_date bound from local midnight
        /// that many days ago, converted to UTC and written with "s", which has no zone suffix.
        /// Zero or fewer days sends no bound. Example: days 1 bounds from the start of yesterday,
        /// local time.
        /// </summary>
        public async Task<Tuple<DateTime, IEnumerable<RawEvent>>> GetRecentCounted(string token, long userid, IEnumerable<string> types, int days) {
            DateTime server_time = DateTime.MinValue;
            var events = new List<RawEvent>();
            var args = new Dictionary<string, string> { 
                { "owner", Convert.ToString(userid) },
                { "data_types", string.Join(",", types) },
                { "order_by", "-start_date" }
            };
            if (days > 0) {
                args.Add("start_date", (DateTime.Now.Date.AddDays(-days).ToUniversalTime()).ToString("s", CultureInfo.InvariantCulture));
            }
            await GetGeneric(token, "events", args, (string result, HttpResponseHeaders headers) => {
                string ts = headers.GetValues("Server-Time").First();
                var settings = new JsonSerializerSettings { 
                    NullValueHandling = NullValueHandling.Ignore 
                };
                DateTime st = DateTime.Parse(ts, null, DateTimeStyles.RoundtripKind).ToUniversalTime();
                var fetched = JsonConvert.DeserializeObject<List<RawEvent>>(result, settings);
                events.AddRange(fetched);
                if(server_time == DateTime.MinValue) {
                    server_time = st;
                }
            });
            return new Tuple<DateTime, IEnumerable<RawEvent>>(server_time, events);
        }

        /// <summary>
        /// Like GetRecentCounted, but limits by number of events instead of days. A count of zero
        /// or more is sent as "count", and a negative count leaves it out, so all matching events
        /// come back.
        /// </summary>
        public async Task<Tuple<DateTime, IEnumerable<RawEvent>>> GetRecentNonCounted(string token, long userid, IEnumerable<string> types, int count) {
            DateTime server_time = DateTime.MinValue;
            var events = new List<RawEvent>();
            var args = new Dictionary<string, string> { 
                { "owner", Convert.ToString(userid) },
                { "data_types", string.Join(",", types) },
                { "order_by", "-start_date" }
            };
            if(count >= 0) {
                args.Add("count", count.ToString(CultureInfo.InvariantCulture));
            }
            await GetGeneric(token, "events", args, (string result, HttpResponseHeaders headers) => {
                string ts = headers.GetValues("Server-Time").First();
                var settings = new JsonSerializerSettings { 
                    NullValueHandling = NullValueHandling.Ignore 
                };
                DateTime st = DateTime.Parse(ts, null, DateTimeStyles.RoundtripKind).ToUniversalTime();
                var fetched = JsonConvert.DeserializeObject<List<RawEvent>>(result, settings);
                events.AddRange(fetched);
                if (server_time == DateTime.MinValue) {
                    server_time = st;
                }
            });
            return new Tuple<DateTime, IEnumerable<RawEvent>>(server_time, events);
        }

        /// <summary>
        /// Fetches the user's single newest "Member-Image" event and looks up its entry in the
        /// parallel data_types and data lists. The entry must be a JArray holding the original path
        /// at index 0 and a smaller one at index 1. Returns the smaller path when it is non-empty,
        /// else the original. Returns null when there is no event, no matching entry, or the entry
        /// is not an array.
        /// </summary>
        public async Task<string> FetchAvatarUrl(string token, long userid) {
            RawEvent fetched_new_avatar_event = null;
            await GetGeneric(token, "events", new Dictionary<string, string> {
                { "owner", Convert.ToString(userid) },
                { "data_types", "Member-Image" },
                { "order_by", "-start_date" },
                { "count", "1" }
            }, (string result, HttpResponseHeaders headers) => {
                var settings = new JsonSerializerSettings { 
                    NullValueHandling = NullValueHandling.Ignore 
                };
                var events = JsonConvert.DeserializeObject<List<RawEvent>>(result, settings);
                if (events != null) {
                    fetched_new_avatar_event = events.FirstOrDefault();
                }
            });

            if (fetched_new_avatar_event == null) {
                return null;
            }

            object d = null;
            // data_types[i] names the value at data[i]. The loop stops at the first match.
            for(int i = 0; i < fetched_new_avatar_event.data_types.Count; ++i) {
                if (fetched_new_avatar_event.data_types[i].Equals("Member-Image")) {
                    d = fetched_new_avatar_event.data[i];
                    break;
                }
            }

            if (d == null || !(d is JArray)) {
                return null;
            }
            JArray arr = d as JArray;
            string orig = Convert.ToString(arr[0]);
            string small = Convert.ToString(arr[1]);

            if(!string.IsNullOrEmpty(small)) {
                return small;
            }
            return orig;
        }

        /// <summary>
        /// Reads forecast/pollen/&lt;region&gt; and returns the decoded list, or null for a JSON
        /// null body.
        /// </summary>
        public async Task<IEnumerable<RawPollen>> GetPollen(string token, string region) {
            IEnumerable<RawPollen> resp = null;
            await GetGeneric (token, string.Format("forecast/pollen/{0}", region), null, (string result, HttpResponseHeaders headers) => {
                resp = JsonConvert.DeserializeObject<List<RawPollen>>(result);
            });
            return resp;
        }

        /// <summary>
        /// Wraps data in one RawEventUp whose start and end are both t, with each key as a data
        /// type and its value as the datum, then posts it to events. Any failure is logged through
        /// CommonApp and reported as BadRequest instead of thrown. Success returns OK, so the
        /// result is not the server's own status code.
        /// </summary>
        public async Task<HttpStatusCode> PostSubscription(long uid, string token, string source, Dictionary<string, object> data, Guid guid, DateTime t) {
            var l = new List<RawEventUp> ();
            var re = new RawEventUp {
                source = source,
                guid = guid.ToString(),
                start_date = t,
                end_date = t,
                owner = uid,
                data_types = new List<string>(),
                replaces_guid = null,
                related_to_guid = null,
                data = new List<object>()
            };

            // A Dictionary's Keys and Values enumerate in matching order, so data_types[i] stays
            // paired with data[i], the layout FetchAvatarUrl reads.
            foreach (var obj in data.Keys) {
                re.data_types.Add(obj);
            }
            foreach (var obj in data.Values) {
                re.data.Add(obj);
            }
            l.Add (re);

            try {
                await PostGeneric(token, "events", JsonConvert.SerializeObject(l));
            } catch (Exception ex) {
                CommonApp.CurrentCommonApp.Log ("Failed to send subscription to the API server. Reason: {0}", ex);
                return HttpStatusCode.BadRequest;
            }

            return HttpStatusCode.OK;
        }
    
        /// <summary>
        /// Loads everything a newly signed-in user needs and hands it to install in one call.
        /// Built-in types are split by TrackerName.AllCountedTypes. Custom trackers join as
        /// ("$&lt;id&gt;", name) pairs, placed by whether numeric equals "Counted". Each type is
        /// fetched with its own request while progress reports the stage, the total and a display
        /// name. Returns false after logging if any step throws, and install is then not called.
        /// </summary>
        public async Task<bool> InitUser(long user_id, string token, Action<int, int, string> progress, Action<DateTime, IEnumerable<RawCustomTracker>, IEnumerable<RawParameter>, IEnumerable<RawEvent>, IEnumerable<RawUser>, IEnumerable<RawUser>, string, byte[]> install) {
            bool busy = app_.incBusy();
            try {
                // Tuple items are the type key sent to the server and the label passed to
                // progress. The sets drop repeated pairs.
                HashSet<Tuple<string, string>> initial_counted = new HashSet<Tuple<string, string>>(), initial_noncounted = new HashSet<Tuple<string, string>>();
                byte[] image = null;
                foreach(string type in TrackerName.AllTypes) {
                    if (TrackerName.AllCountedTypes.Contains (type)) {
                        initial_counted.Add (Tuple.Create(type, type));
                    } else {
                        initial_noncounted.Add (Tuple.Create(type, type));
                    }
                }
                var custom_trackers = await GetCustomTrackers(token, user_id);
                foreach(RawCustomTracker e in custom_trackers) {
                    var rep = string.Format("${0}", e.id);
                    if (e.numeric.Equals("Counted")) {
                        initial_counted.Add(Tuple.Create(rep, e.name));
                    } else {
                        initial_noncounted.Add(Tuple.Create(rep, e.name));
                    }
                }
                var new_carers = await GetCarers(token, user_id);
                var new_carees = await GetCarees(token, user_id);
                List<RawEvent> new_events = new List<RawEvent>();
                DateTime latest = DateTime.MinValue;
                // One stage per type, so progress runs from 1 to stages. Parameter, avatar and
                // image loads are not counted. Example: 10 counted and 5 non-counted types report
                // 1/15 through 15/15.
                int stage = 1, stages = initial_counted.Count + initial_noncounted.Count;
                foreach(var desc in initial_counted) {
                    // Important counted types get -1, meaning no date bound. The others get one
                    // day of history.
                    int limit = TrackerName.ImportantTypes.Contains(desc.Item1) ? -1 : 1;
                    if (progress != null) {
                        progress(stage, stages, desc.Item2);
                    }
                    var events = await GetRecentCounted(token, user_id, new List<string> { desc.Item1 }, limit);
                    // latest keeps the newest Server-Time seen across all per-type requests and is
                    // passed to install. It stays DateTime.MinValue if there were no types.
                    if (events.Item1 > latest) {
                        latest = events.Item1;
                    }
                    new_events.AddRange(events.Item2);
                    ++stage;
                }
                foreach(var desc in initial_noncounted) {
                    // Important non-counted types get -1, which leaves out the count. The others
                    // keep only the 2 newest events.
                    int limit = TrackerName.ImportantTypes.Contains(desc.Item1) ? -1 : 2;
                    if (progress != null) {
                        progress(stage, stages, desc.Item2);
                    }

                    var events = await GetRecentNonCounted(token, user_id, new List<string> { desc.Item1 }, limit);
                    if (events.Item1 > latest) {
                        latest = events.Item1;
                    }
                    new_events.AddRange(events.Item2);
                    ++stage;
                }

                var new_parameters = await GetParameters(token, user_id);

                string avatar_url = await FetchAvatarUrl(token, user_id);
                // An empty or missing avatar URL leaves image null, and install still runs.
                if (!string.IsNullOrEmpty(avatar_url)) {
                    image = await GetImage(avatar_url, 128f, 128f);
                }
                install(latest, custom_trackers, new_parameters, new_events, new_carers, new_carees, avatar_url, image);
                return true;
            }
            catch {
                Log("Login failure: Network Exception");
                return false;
            }
            finally {
                app_.decBusy(busy);
            }
        }

        /// <summary>
        /// Returns null without any request when both coordinates are exactly 0. Otherwise fetches
        /// the Met Office forecast site list by full URL, without an Authorization header. The
        /// coordinates themselves are not sent. Failures propagate as exceptions after the busy
        /// mark is released.
        /// </summary>
        public async Task<RawEnvSiteList> RequestEnvSiteList(double lat, double lng) {
            bool busy = app_.incBusy();

            try {
                if (lat == 0 && lng == 0) {
                    return null;
                }
                RawEnvSiteList r = new RawEnvSiteList();
                string url = string.Format ("http://datapoint.metoffice.gov.uk/public/data/val/wxfcs/all/json/sitelist?key={0}", MET_TOKEN);
                await GetGeneric (null, url, null, 
                    (string result, HttpResponseHeaders headers) => {
                        r = JsonConvert.DeserializeObject<RawEnvSiteList>(result);
                    }
                );
                return r;
            }
            finally {
                app_.decBusy(busy);
            }
        }

        /// <summary>
        /// Fetches the daily forecast for one site by putting site_id into the path. There is no
        /// location guard here, so a request is always made.
        /// </summary>
        public async Task<RawEnvSiteReport> RequestEnvLoc(string site_id) {
            bool busy = app_.incBusy();
            try {
                RawEnvSiteReport r = new RawEnvSiteReport();
                string url = string.Format ("http://datapoint.metoffice.gov.uk/public/data/val/wxfcs/all/json/{0}?res=daily&key={1}", site_id, MET_TOKEN);
                await GetGeneric (null, url, null, 
                    (string result, HttpResponseHeaders headers) => {
                        r = JsonConvert.DeserializeObject<RawEnvSiteReport>(result);
                    }
                );
                return r;
            }
            finally {
                app_.decBusy(busy);
            }
        }

        /// <summary>
        /// Requests air-quality data for lat;lng, formatted with the invariant culture so the
        /// decimal separator is always '.'. Uses the same (0, 0) short-circuit as
        /// RequestEnvSiteList and returns the decoded RawAQI.
        /// </summary>
        public async Task<RawAQI> RequestEnvAQI(double lat, double lng) {
            bool busy = app_.incBusy();
            try {
                if (lat == 0 && lng == 0) {
                    return null;
                }
                RawAQI r = new RawAQI();
                string url = string.Format (CultureInfo.InvariantCulture, "https://api.waqi.info/feed/geo:{0};{1}/?token={2}", lat, lng, WAQI_TOKEN);
                await GetGeneric (null, url, null, 
                    (string result, HttpResponseHeaders headers) => {
                        r = JsonConvert.DeserializeObject<RawAQI>(result);
                    }
                );
                return r;
            }
            finally {
                app_.decBusy(busy);
            }
        }
    }
}
