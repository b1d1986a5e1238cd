/*
 * Keeps the app's per-user data model on top of DataModelBase. It caches unit settings and tracker
 * metadata per user id, writes server data (custom trackers, parameters, events, carers and
 * carees) into the local database, and sends named messages through MessageCenterUtils when things
 * change. Login and load both go through rest_.InitUser, whose callback passes the downloaded data
 * to InitUser inside the write connection of a primary or auxiliary user. The terms-and-conditions
 * state moves from NOT_CHECKED to CHECKED_VALID or CHECKED_INVALID in checkTandCValueInDate and is
 * reset on each login. The units and metadata caches are emptied by ParameterChanged and
 * InvalidateTrackerCache, and InsertEvent drops the cached pending-upload count.
 */
using System;
using SelviTro;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Linq;
using System.IO;
using NGraphics;
using System.Net.Http;
using SQLite;
using System.Xml.Linq;
using System.Net;

namespace Miberio
{
	public class DataModel : DataModelBase
	{
		/// <summary>
		/// Starts as NOT_CHECKED when the check is switched on in Urls, otherwise as DISABLED.
		/// resetTandCCheck leaves DISABLED alone, so only setTermsConditionCheck(true) turns the
		/// check back on.
		/// </summary>
		private TermsConditionsState tandc_state = Urls.EnableTermsConditionsCheck ? TermsConditionsState.NOT_CHECKED : TermsConditionsState.DISABLED;

		protected RestClient rest_;
		private IBusyHandler busy_;
		/// <summary>
		/// Unit settings keyed by the resolved user id. ParameterChanged empties the whole
		/// dictionary, for every user at once.
		/// </summary>
		private Dictionary<long, UnitsCache> units_cache_;
		/// <summary>
		/// Tracker metadata per resolved user id, filled lazily by GetMetadata and emptied by
		/// InvalidateTrackerCache.
		/// </summary>
		private Dictionary<long, Dictionary<string, MetaData>> meta_cache_;
		/// <summary>
		/// When set, IsUploadEnabled returns true even without WiFi and regardless of the
		/// wifi-only-upload setting.
		/// </summary>
		private bool upload_override_;
		private const int BATCH_SIZE_3G = 500;
		private const int BATCH_SIZE_WIFI = 500;
		private SequencerState state_;
		/// <summary>
		/// A fresh id for each instance, written to the log on creation and finalisation so one
		/// model's lifetime can be traced.
		/// </summary>
		private Guid dm_id_;
		public DataModel(IBusyHandler busy, ILogger logger, IThread threader, IDataPaths paths, IPrivateDataDelegate priv)
			: base(busy, logger, threader, paths, priv)
		{
			busy_ = busy;
			rest_ = new RestClient(busy, logger);
			units_cache_ = new Dictionary<long, UnitsCache>();
			meta_cache_ = new Dictionary<long, Dictionary<string, MetaData>>();
			state_ = SequencerState.DISABLED;
			dm_id_ = Guid.NewGuid();
			Log("DataModel {0} created", dm_id_);
		}

		~DataModel()
		{
			Log("DataModel {0} Finaliser", dm_id_);
		}

		public Guid DataModelId()
		{
			return dm_id_;
		}

		// Public for unit test - don't even think of calling this!
		public int GetUploadCountTotal(long uid, RConnection db)
		{
			// Serialises the check-then-fill of the cached count, so two threads on this instance
			// do not both run the count query and overwrite each other.
			lock(this)
			{
				var data = GetUserData(uid);
				var count = 0;
				// A value of -1 or lower means the cached count is missing or invalidated
				// (InsertEvent does this for the primary user). In that case the count is read
				// from the database and stored for the next call.
				if(data.upload_count > -1) {
					count = data.upload_count;
				} else {
					count = db.ExecuteScalar<int>("select count(*) from Event where Uploaded=0");
					data.upload_count = count;
				}
				return count;
			}
		}

		public int GetUploadCount(long uid = -1, RConnection dmc = null)
		{
			var start_time = DateTime.Now.Ticks;
			return RunAction(uid, dmc, "GetUploadCount", () => 0, (SelviTro.RConnection db) =>
			{

				var count = GetUploadCountTotal(uid, db);

				// The tick difference is divided as whole numbers before it becomes a float, so
				// the time is whole milliseconds. For example, 25,000 ticks gives 2 ms.
				float took = (DateTime.Now.Ticks - start_time) / TimeSpan.TicksPerMillisecond;
				Logger.Log("GetUploadCount took {0}ms", took);
				return count;
			});
		}

		public bool HavePendingUploads(long uid = -1, RConnection dmc = null)
		{
			var start_time = DateTime.Now.Ticks;
			return RunAction(uid, dmc, "HavePendingUploads", () => false, (SelviTro.RConnection db) =>
			{
				var count = GetUploadCountTotal(uid, db);

				var took = (DateTime.Now.Ticks - start_time) / TimeSpan.TicksPerMillisecond;

				if(count > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			});
		}

		public SequencerState GetState()
		{
			return state_;
		}

		public static string LabelForState(SequencerState state)
		{
			// Each state maps to a localised label through Vernacular. Any state not listed,
			// including any added later, shows as "Upload Disabled".
			switch (state)
			{
				case SequencerState.DISABLED:
					return Vernacular.Catalog.GetString("Waiting to Start");
				case SequencerState.DOWNLOADING:
					return Vernacular.Catalog.GetString("Downloading Old Data");
				case SequencerState.REGISTERING:
					return Vernacular.Catalog.GetString("Registering");
				case SequencerState.IDLE:
					return Vernacular.Catalog.GetString("Idle");
				case SequencerState.UPDATING_PARMS:
					return Vernacular.Catalog.GetString("Downloading New Settings");
				case SequencerState.UPDATING_EVENTS:
					return Vernacular.Catalog.GetString("Downloading New Data");
				case SequencerState.UPDATING_AVATAR:
					return Vernacular.Catalog.GetString("Checking Avatar");
				case SequencerState.UPLOADING_EVENTS:
					return Vernacular.Catalog.GetString("Uploading Data");
				case SequencerState.UPLOADING_PARMS:
					return Vernacular.Catalog.GetString("Uploading Settings");
				case SequencerState.NOT_AUTHED:
					return Vernacular.Catalog.GetString("Password Required");
				case SequencerState.NETWORK_ERROR:
					return Vernacular.Catalog.GetString("Network Error - Retry Later");
				case SequencerState.TANDC_INVALID:
					return Vernacular.Catalog.GetString("Terms and conditions are out of date");
				default:
					return Vernacular.Catalog.GetString("Upload Disabled");
			}
		}

		public bool IsTandCValid()
		{
			// Only a completed check that found the terms out of date counts as invalid.
			// NOT_CHECKED, DISABLED and CHECKED_VALID all return true.
			if (tandc_state == TermsConditionsState.CHECKED_INVALID)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Builds the cache entry once per resolved user id from the *Base accessors. Later calls
		/// return the stored values until ParameterChanged clears the cache.
		/// </summary>
		private UnitsCache UpdateUnits(long uid)
		{
			var data = GetUserData(uid);
			UnitsCache ret = null;

			// The key is data.UserId and not uid, so a default uid of -1 and the explicit id of
			// the same user share one entry.
			if (!units_cache_.TryGetValue(data.UserId, out ret))
			{
				ret = new UnitsCache();
				ret.metric = IsMetricBase();
				ret.weight_units = WeightUnitsBase();
				ret.height_units = HeightUnitsBase();
				ret.glucose_units = GlucoseUnitsBase();
				ret.hbac1_units = HbAc1UnitsBase();
				ret.weight_units_raw = WeightUnitsRawBase();
				ret.height_units_raw = HeightUnitsRawBase();
				ret.glucose_units_raw = GlucoseUnitsRawBase();
				ret.hbac1_units_raw = HbAc1UnitsRawBase();
				units_cache_[data.UserId] = ret;
			}
			return ret;
		}

		public bool IsMetric(long uid = -1)
		{
			return UpdateUnits(uid).metric;
		}

		public ExtendedUnits WeightUnits(long uid = -1)
		{
			return UpdateUnits(uid).weight_units;
		}

		public ExtendedUnits HeightUnits(long uid = -1)
		{
			return UpdateUnits(uid).height_units;
		}

		public ExtendedUnits GlucoseUnits(long uid = -1)
		{
			return UpdateUnits(uid).glucose_units;
		}

		public ExtendedUnits HbAc1Units(long uid = -1)
		{
			return UpdateUnits(uid).hbac1_units;
		}

		public string WeightUnitsRaw(long uid = -1)
		{
			return UpdateUnits(uid).weight_units_raw;
		}

		public string HeightUnitsRaw(long uid = -1)
		{
			return UpdateUnits(uid).height_units_raw;
		}

		public string GlucoseUnitsRaw(long uid = -1)
		{
			return UpdateUnits(uid).glucose_units_raw;
		}

		public string HbAc1UnitsRaw(long uid = -1)
		{
			return UpdateUnits(uid).hbac1_units_raw;
		}

		public ImageSource GetAvatar(long uid = -1)
		{
			byte[] data = GetAvatarData(uid);
			if(data != null)
			{
				// The stream factory makes a new MemoryStream over the same bytes each time, so
				// the image can be loaded more than once.
				return ImageSource.FromStream(() => new MemoryStream(data));
			}
			else
			{
				return null;
			}
		}

		public MetaData FindCustom(int id, long uid = -1)
		{
			// Linear scan in dictionary order. The first custom entry whose CustomId matches wins,
			// and null means no match.
			foreach(var kv in GetMetadata(uid))
			{
				if(kv.Value.IsCustom && id == kv.Value.CustomId)
				{
					return kv.Value;
				}
			}
			return null;
		}

		public MetaData FindMetadata(string tracker, long uid = -1)
		{
			var metadata = GetMetadata(uid);
			MetaData ret = null;
			if(metadata.TryGetValue(tracker, out ret))
			{
				return ret;
			}
			else
			{
				return null;
			}
		}

		public MetaData FindMedsMetadata(string medType, long uid = -1)
		{
			foreach(var kv in GetMetadata(uid))
			{
				// Returns the first medication entry whose MedicationType equals medType exactly
				// (ordinal, case-sensitive), or null.
				if(kv.Value.IsMedication && kv.Value.MedicationType == medType)
				{
					return kv.Value;
				}
			}
			return null;
		}

		public IList<string> AllMetadataTypes(long uid = -1)
		{
			// Returns a copy of the keys, so the list does not change when the metadata cache is
			// later rebuilt.
			return new List<string>(GetMetadata(uid).Keys);
		}

		public override void ParameterChanged(string key, string value)
		{
			// A change to any of these five unit keys drops the cached units of every user. The
			// next unit accessor then re-reads them from the base class.
			if(key.Equals("user-units")
			   || key.Equals("user-height-units")
			   || key.Equals("user-weight-units")
			   || key.Equals("user-glucose-units")
			   || key.Equals("user-hbac1-units"))
			{
				units_cache_.Clear();
			}
		}

		private static bool HasChanged(ISet<string> changes, params string[] names)
		{
			// A null set means "unknown changes" and counts as a match for any name. An empty
			// names array with a non-null set gives false.
			if(changes == null)
			{
				return true;
			}
			for(int i = 0; i < names.Length; i++)
			{
				if(changes.Contains(names[i]))
				{
					return true;
				}
			}
			return false;
		}

		public override void SendDataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			MessageCenterUtils.SendDataUpdated(names, sources, min_date, max_date);
		}


		public override void SendUserChangedEvent()
		{
			Logger.Log("Sending User Changed Event");
			MessageCenterUtils.Send("UserChangedMessage");
		}

		public void SendTrackerImagesChangedEvent()
		{
			MessageCenterUtils.Send("TrackerImagesChanged");
		}

		public void SendAuthFailedEvent()
		{
			MessageCenterUtils.Send("AuthFailed");
		}

		public void SendSynchronisationCompleteEvent()
		{
			MessageCenterUtils.Send("SynchronisationComplete");
		}

		public void SendDownloadCompleteEvent()
		{
			MessageCenterUtils.Send("DownloadComplete");
		}

		public override void SendAvatarUpdated()
		{
			MessageCenterUtils.Send("AvatarChanged");
		}

		public void SendTandCRequiredEvent()
		{
			MessageCenterUtils.Send("TandCChanged");
		}

		public override void SendSyncStatusChanged()
		{
			MessageCenterUtils.Send("SyncStatusChanged");
		}

		public override void SendParametersUpdated(ISet<string> names)
		{
			MessageCenterUtils.Send("ParametersUpdatedMessage", names);
		}

		public override void SendLocalParametersUpdated(ISet<string> names)
		{
			MessageCenterUtils.Send("LocalParametersUpdatedMessage", names);
		}

		public async Task<RawEnvSiteList> RequestEnvSiteList(double lat, double lng)
		{
			return await rest_.RequestEnvSiteList(lat, lng);
		}

		public async Task<RawEnvSiteReport> RequestEnvLoc(string site_id)
		{
			return await rest_.RequestEnvLoc(site_id);
		}

		public async Task<RawAQI> RequestEnvAQI(double lat, double lng)
		{
			return await rest_.RequestEnvAQI(lat, lng);
		}

		public async Task<IEnumerable<RawPollen>> RequestPollen(string region)
		{
			return await rest_.GetPollen(PrimaryToken, region);
		}

		public async Task<HttpStatusCode> PostSubscription(string source, Dictionary<string, object> data, Guid guid, DateTime t)
		{
			return await rest_.PostSubscription(PrimaryUser.UserId, PrimaryToken, source, data, guid, t);
		}

		public async Task<bool> Login(string username, string password,
			Action<int, int, string> progress)
		{
			// Reports progress before the network call so the UI shows a status straight away. A
			// null login from the REST call is handled by RawLogin, which returns false.
			progress(0, 0, Vernacular.Catalog.GetString("Logging in"));
			var login = await rest_.Login(username, password).ConfigureAwait(false);
			return await RawLogin(login, progress);
		}

		public async Task<bool> ReLogin(string password)
		{
			var login = PrimaryUser;
			if(login == null) return false;

			// Runs under the busy handler. On success only the token is replaced, and
			// SyncStatusChanged is sent so listeners can leave the not-authenticated state.
			return await ApplicationEx.RunAsBusy(busy_, async () =>
			{
				var try_login = await rest_.ReLogin(login.UserId, password).ConfigureAwait(false);
				if (try_login == null)
				{
					return false;
				}

				SetPrimaryToken(try_login.token);
				SendSyncStatusChanged();
				return true;
			});
		}

		/// <summary>
		/// Asks the server whether the primary user's token is still taken, by reading the user's
		/// parameters: a refused token is AUTH_ERROR, any other failure NET_ERROR.
		/// </summary>
		public async Task<CheckAuthResult> CheckAuth()
		{
			var login = PrimaryUser;
			if (login == null) return CheckAuthResult.AUTH_ERROR;
			try
			{
				await rest_.GetParameters(PrimaryToken, login.UserId).ConfigureAwait(false);
				return CheckAuthResult.OK;
			}
			catch (NetworkAuthException)
			{
				return CheckAuthResult.AUTH_ERROR;
			}
			catch (Exception)
			{
				return CheckAuthResult.NET_ERROR;
			}
		}

		public bool IsUploadEnabled()
		{
			// Upload is allowed on WiFi or with the override set. Otherwise it is blocked only
			// when the local wifi-only-upload parameter is true, and that parameter defaults to
			// false.
			if (upload_override_
				|| CommonApp.CurrentCommonApp.isWifiConnected())
			{
				return true;
			}
			if (GetBoolLocalParameter("wifi-only-upload", false))
			{
				Log("Require WiFi to upload");
				return false;
			}
			return true;
		}

		public void resetTandCCheck()
		{
			// Returns the check to NOT_CHECKED so the next TermsConditionsInDate asks the server
			// again. Listeners are told so that a shown invalid-terms status clears.
			if (tandc_state != TermsConditionsState.DISABLED)
			{
				tandc_state = TermsConditionsState.NOT_CHECKED;
				SendSyncStatusChanged();
			}
		}

		public void setTermsConditionCheck(bool state)
		{
			if (state)
			{
				tandc_state = TermsConditionsState.NOT_CHECKED;
			}
			else
			{
				tandc_state = TermsConditionsState.DISABLED;
			}
		}

		/// <summary>
		/// A missing "user-tandc-accepted" parameter marks the terms invalid. Any failure while
		/// fetching or parsing is rethrown as it came (a refused token stays a NetworkAuthException)
		/// and leaves the state as it was, so a NOT_CHECKED state is retried on the next sync.
		/// </summary>
		public async Task checkTandCValueInDate(long user_id, string token)
		{
			bool param_found = false;
			try
			{
				var raw_params = await rest_.GetParameters(token, user_id);
				foreach (var p in raw_params)
				{
					if (p.id == "user-tandc-accepted")
					{

						// DateTime.Parse throws on a value it cannot read. The catch below logs
						// that and rethrows, leaving the state unchanged.
						var last_checked = DateTime.Parse(p.value);
						param_found = true;

						DateTime cur;
						var latest_version = await GetTermsConditionsVersion();
						// When the terms document cannot be fetched, comparison falls back to a
						// fixed built-in date instead of failing the check.
						if (latest_version == null)
						{
							cur = new DateTime(2018, 04, 23);
						}
						else
						{
							Log("Latest terms and conditions XML. Version: {0} Date: {1}", latest_version.version, latest_version.date);
							cur = latest_version.date;
						}

						// A stored acceptance date strictly earlier than the current terms date is
						// out of date. An equal or later date counts as valid.
						int comparison = DateTime.Compare(last_checked, cur);
						if (comparison < 0)
						{
							Log("Terms and conditions out of date. The user's date is {0} and current date is {1}", last_checked, cur);
							tandc_state = TermsConditionsState.CHECKED_INVALID;
						}
						else
						{
							tandc_state = TermsConditionsState.CHECKED_VALID;
						}
					}
				}
			}
			catch (Exception)
			{
				Log("Error while fetching terms and conditions information - will retry on next sync");
				throw;
			}

			if (!param_found)
			{
				tandc_state = TermsConditionsState.CHECKED_INVALID;
			}
		}

		private async Task<TermsConditionsVersion> GetTermsConditionsVersion()
		{
			try
			{
				var http = new HttpClient();
				// Reads the whole terms document as text and parses it as XML.
				var response_data = await http.GetAsync(Urls.TermsUrl).ConfigureAwait(false);
				var feedData = XDocument.Parse(await response_data.Content.ReadAsStringAsync());
		
				var versions = from versions_element in feedData.Descendants("version")
					select versions_element.Value;

				var dates = from dates_element in feedData.Descendants("date")
					select dates_element.Value;
				
				var versionData = new TermsConditionsVersion();
				// Takes the first date and version elements found anywhere in the document. If
				// either is missing, First throws and the catch below returns null, which makes
				// the caller use its built-in date.
				versionData.date = DateTime.Parse(dates.First());
				versionData.version = versions.First();
				return versionData;
			}
			catch
			{
				Log("Network error checking terms and conditions xml file");
				return null;
			}
		}

		public async Task TermsConditionsInDate()
		{
			// Only the NOT_CHECKED state triggers a server call, so a finished check (valid or
			// invalid) or DISABLED costs nothing on later syncs.
			if (tandc_state == TermsConditionsState.NOT_CHECKED)
			{
				await checkTandCValueInDate(PrimaryUser.UserId, PrimaryToken);
			}
		}

		private void InitUser(WConnection db, DateTime latest,
							  IEnumerable<RawCustomTracker> custom_trackers,
							  IEnumerable<RawParameter> new_parameters,
							  IEnumerable<RawEvent> new_events,
							  IEnumerable<RawUser> new_carers,
							  IEnumerable<RawUser> new_carees)
		{
			// Custom trackers are stored first because InsertEvent resolves each event's data
			// types through GetTrackerForName. An event naming a custom tracker that is not yet
			// stored would lose that value.
			foreach(var t in custom_trackers)
			{
				UpdateRawCustomTracker(t, db);
			}
			foreach(var p in new_parameters)
			{
				// NB Logged in at this point as no user id
				SetParameter(p.id, p.value, true, -1, db);
			}
			// Events from the initial download are marked as already uploaded, and no change sets
			// are collected since the whole user is new.
			foreach(var e in new_events)
			{
				InsertEvent(e, true, null, null, db);
			}
			List<CarerRecord> the_carers = new List<CarerRecord>();
			foreach(var c in new_carers)
			{
				CarerRecord thecarer = new CarerRecord();
				thecarer.UserId = c.id;
				thecarer.JsonDataSummary = JsonConvert.SerializeObject(c.data_summary);
				thecarer.JsonParams = JsonConvert.SerializeObject(c.user_params);
				thecarer.AvatarUrl = null;
				the_carers.Add(thecarer);
			}
			List<CareeRecord> the_carees = new List<CareeRecord>();
			foreach (var c in new_carees)
			{
				CareeRecord thecaree = new CareeRecord();
				thecaree.UserId = c.id;
				thecaree.JsonDataSummary = JsonConvert.SerializeObject(c.data_summary);
				thecaree.JsonParams = JsonConvert.SerializeObject(c.user_params);
				thecaree.AvatarUrl = null;
				the_carees.Add(thecaree);
			}
			// Carer and caree rows keep the server's data summary and parameters as JSON strings.
			// The avatar URL starts as null.
			db.InsertAll(the_carees, false);
			db.InsertAll(the_carers, false);
			// Both sync-time and load-time are set to the server's latest timestamp, which marks
			// the point later syncs can continue from.
			SetDateLocalParameter("sync-time", latest, -1, db);
			SetDateLocalParameter("load-time", latest, -1, db);
		}
						  
		public async Task<bool> RawLoad(long user_id, Action<int, int, string> progress)
		{
			// Loads another user's data with the primary user's token. The callback stores it
			// through LoadAuxilliaryUser and leaves the primary user unchanged.
			return await rest_.InitUser(user_id, PrimaryToken, progress,
				(DateTime latest, IEnumerable<RawCustomTracker> custom_trackers,
									  IEnumerable<RawParameter> new_parameters,
									  IEnumerable<RawEvent> new_events,
									  IEnumerable<RawUser> new_carers,
									  IEnumerable<RawUser> new_carees,
									  string avatar_url, byte[] avatar_data) =>
				{
					// Load an auxilliary user.
					LoadAuxilliaryUser(user_id, (db) =>
								{
									InitUser(db, latest, custom_trackers, new_parameters, new_events, new_carers, new_carees);
								});
				});
		}

		public async Task<bool> RawLogin(RawLogin new_login, Action<int, int, string> progress)
		{
			if (new_login == null) return false;
			// Get the parameters.
			return await rest_.InitUser(new_login.user_id, new_login.token, progress,
				(DateTime latest, IEnumerable<RawCustomTracker> custom_trackers,
									  IEnumerable<RawParameter> new_parameters,
									  IEnumerable<RawEvent> new_events,
									  IEnumerable<RawUser> new_carers,
									  IEnumerable<RawUser> new_carees,
									  string avatar_url, byte[] avatar_data) =>
				{
					Login data = new Login();
					data.UserId = new_login.user_id;
					data.Token = new_login.token;
					data.AvatarData = avatar_data;
					data.AvatarUrl = avatar_url;
					// Each login is a new user to the terms check, whichever way the last one
					// logged out, as the logout route resets it.
					resetTandCCheck();
					// Makes the new login the primary user, then fills that user's database
					// through InitUser inside the write connection passed in.
					SetPrimaryUser(data, (db) =>
					{
						InitUser(db, latest, custom_trackers, new_parameters, new_events, new_carers, new_carees);
					});
				});

		}

		protected override void InvalidateTrackerCache()
		{
			meta_cache_.Clear();
			// Clears the metadata of all users here, then calls the user data's own tracker cache
			// invalidation.
			GetUserData(-2L, true).InvalidateTrackerCache();
		}

		private NGraphics.Color getRagColor(string color)
		{
			try
			{
				// Known colour names match case-insensitively. Three specific hex strings also map
				// to RAG colours, and any other string is parsed as a colour.
				if (color.Equals("red", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.RAG_RED;
				}
				if (color.Equals("amber", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.RAG_ORANGE;
				}
				if (color.Equals("yellow", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.RAG_YELLOW;
				}
				if (color.Equals("green", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.RAG_GREEN;
				}
				if (color.Equals("#e9f1cb", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.RAG_GREEN;
				}
				if (color.Equals("#fff7da", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.RAG_ORANGE;
				}
				if (color.Equals("#ffd2d3", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.RAG_RED;
				}
				return new NGraphics.Color(color);
			}
			catch (Exception)
			{
				// A string NGraphics cannot parse, or a null colour (whose Equals call throws),
				// gives a fixed blue.
				return Colors.A8_BLUE_N;
			}
		}

		/// <summary>
		/// Same mapping as getRagColor, but returns the zone fill colours instead of the RAG
		/// colours.
		/// </summary>
		private NGraphics.Color getZoneColor(string color)
		{
			try
			{
				if (color.Equals("red", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.ZONE_RED;
				}
				if (color.Equals("amber", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.ZONE_ORANGE;
				}
				if (color.Equals("yellow", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.ZONE_YELLOW;
				}
				if (color.Equals("green", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.ZONE_GREEN;
				}
				if (color.Equals("#e9f1cb", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.ZONE_GREEN;
				}
				if(color.Equals("#fff7da", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.ZONE_ORANGE;
				}
				if(color.Equals("#ffd2d3", StringComparison.OrdinalIgnoreCase))
				{
					return DataColors.ZONE_RED;
				}
				return new NGraphics.Color(color);
			}
			catch (Exception)
			{
				return Colors.A8_BLUE_N;
			}
		}

		// Attempt to populate the metadata dictionary from tracker definitions.
		public Dictionary<string, MetaData> GetMetadata(long uid = -1)
		{
			Dictionary<string, MetaData> ret;
			var data = GetUserData(uid);
			// Returns the cached dictionary when present. The dictionary is only rebuilt after
			// InvalidateTrackerCache clears it.
			if(meta_cache_.TryGetValue(data.UserId, out ret)) return ret;

			ret = data.xRunAction("GetMetadata", (db) =>
			{
				var all = new Dictionary<string, MetaData>();
				// Built-in tracker types come first. Dictionary.Add throws if a custom tracker
				// name repeats a key already present.
				foreach(var tracker in MetaData.AllMetadataTypes())
				{
					all.Add(tracker, MetaData.find_builtin(tracker));
				}
				foreach(var tracker in db.Query<Tracker>("select * from Tracker where Name like '@%'"))
				{
					if(tracker.Encoding.Equals("decimal"))
					{
						// Whole-number format unless decimal places are set. For example,
						// DecimalPlaces 2 gives "F2", and a name "@Steps" gives the label "Steps".
						string fmt = "N0";
						string lbl = tracker.Name.Substring(1);
						if(tracker.DecimalPlaces > 0)
						{
							fmt = string.Format("F{0}", tracker.DecimalPlaces);
						}
                       
					    var meta = new MetaData()
						{
							Tracker = tracker.Name,
							Label = lbl,
							ShortLabel = lbl,
							IsContinuous = !tracker.Counted,
							MetricUnits = tracker.Units,
							ImperialUnits = tracker.Units,
							MetricFormat = fmt,
							ImperialFormat = fmt,
							IsBulk = false,
							IsCustom = true,
							CustomId = tracker.ServerId,
							Editor = () => new SingleUnitEditor(fmt, tracker.Units)
						};
						// Extra holds the serialised custom tracker settings written by
						// UpdateRawCustomTracker. A NaN maximum means no upper bound, and a NaN
						// minimum falls back to 0.
						var customInfo = JsonConvert.DeserializeObject<RawCustomTrackerMeta>(tracker.Extra);
						if (!double.IsNaN(customInfo.max))
						{
							meta.AbsMaximum = customInfo.max;
						}
						else
						{
							meta.AbsMaximum = null;
						}
						if (!double.IsNaN(customInfo.min))
						{
							meta.AbsMinimum = customInfo.min;
						}
						else
						{
							meta.AbsMinimum = 0;
						}
						// Hidden custom trackers are also left off graphs by default.
						meta.IsHidden = customInfo.hidden;
						meta.IsGraphedByDefault = !meta.IsHidden;
						if (!string.IsNullOrEmpty(tracker.ZoneInfo))
						{
							// Each zone's y range becomes a MetaDataZone, with both its zone and
							// RAG colours resolved from the same colour string.
							var zones = JsonConvert.DeserializeObject<List<RawCustomTrackerZone>>(tracker.ZoneInfo);
							foreach (var zone in zones)
							{
								meta.Zones.Add(new MetaDataZone()
								{
									Max = zone.yaxis.to,
									Min = zone.yaxis.from,
									Color = getZoneColor(zone.color),
									Rag = getRagColor(zone.color)
								});
							}
						}
						meta.DbIcon = tracker.ServerId;
						meta.PlainIcon = "tracker_icon_wellness";
						all.Add(tracker.Name, meta);
					}
				}
				return all;
			});
			meta_cache_[data.UserId] = ret;
			return ret;
		}

		private async Task<byte[]> DownloadImageForItem(ImageItem image)
		{
			// Embedded base64 data is used before any URL. Otherwise the thumbnail URL is
			// preferred over the full image, and the image is requested at 150 by 150. With no URL
			// at all the result is null.
			if(image.Base64 != null)
			{
				return Convert.FromBase64String(image.Base64);
			}
			string to_use = image.Image;
			if(!String.IsNullOrEmpty(image.Thumb))
			{
				to_use = image.Thumb;
			}
			if (String.IsNullOrEmpty(to_use))
			{
				return null;
			}
			return await rest_.GetImage(to_use, 150, 150);
		}

		public async Task<byte[]> GetImageFromGuid(ImageItem image, long uid = -1)
		{
			// The local persistent cache is checked first. A network fetch happens only on a miss,
			// and its result is stored under the image's Guid.
			var ret = RunAction(uid, null, "GetImageFromGuid", () =>
									  null, (db) =>
									  {
										  List<PersistentImageCache> results = db.Query<PersistentImageCache>(
										  "select * from PersistentImageCache where Guid = ?",
											  image.Guid);
										  if (results.Count > 0)
										  {
											  return results[0].Image;
										  }
										  return null;

									  });
			if (ret != null)
			{
				return ret;
			}

			ret = await DownloadImageForItem(image);
			// A failed or empty download is not cached, so the next call tries again.
			if (ret == null)
			{
				return null;
			}

			RunWriteAction(uid, null, "SetImageFromGuid", false, (db) =>
			 {
				 db.InsertOrReplace(new PersistentImageCache()
				 {
					 Image = ret,
					 Guid = image.Guid,
				 });
			 });
			return ret;
		}

		public void UpdateRawCustomTracker(RawCustomTracker tracker, WConnection db)
		{
			// Upserts by server id: an existing row is updated in place, otherwise a new row is
			// inserted with the server id set.
			List<Tracker> results = db.Query<Tracker>("select * from Tracker where ServerId = ?", tracker.id);
			Tracker theTracker = null;
			bool insert = false;
			if (results != null && results.Count > 0)
			{
				theTracker = results[0];
			}
			else
			{
				theTracker = new Tracker();
				theTracker.ServerId = tracker.id;
				insert = true;
			}
			theTracker.Name = tracker.name;
			theTracker.Encoding = tracker.encoding;
			// The numeric field is compared exactly, so only "Counted" sets Counted. GetMetadata
			// treats trackers that are not counted as continuous.
			theTracker.Counted = tracker.numeric.Equals("Counted");
			theTracker.Units = tracker.extra.units;
			if (string.IsNullOrEmpty(theTracker.Units))
			{
				theTracker.Units = "";
			}
			theTracker.DecimalPlaces = tracker.extra.GetDp();
			// ZoneInfo is only overwritten when the server sends zones, so an update without zones
			// keeps the stored ones.
			if (tracker.extra.zones != null)
			{
				theTracker.ZoneInfo = JsonConvert.SerializeObject(tracker.extra.zones);
			}
			if (tracker.extra != null)
			{
				theTracker.Extra = JsonConvert.SerializeObject(tracker.extra);
			}
			if (insert)
			{
				db.Insert(theTracker);
			}
			else
			{
				db.Update(theTracker);
			}
			List<TrackerImage> image_results = db.Query<TrackerImage>("select * from TrackerImage where Id = ?", tracker.id);
			// Image rows are reconciled as follows. A new URL inserts a row marked out of date, a
			// removed URL deletes the row, and a newer modified time (compared in UTC) replaces
			// the URL and marks the row out of date. Otherwise the row is left as it is.
			if (image_results == null || image_results.Count == 0)
			{
				if (!String.IsNullOrEmpty(tracker.image))
				{
					TrackerImage image = new TrackerImage();
					image.Id = tracker.id;
					image.Url = tracker.image;
					image.Image = null;
					image.Modified = tracker.modified;
					image.OutOfDate = true; // Not yet downloaded.
					db.Insert(image);
				}
			}
			else if (String.IsNullOrEmpty(tracker.image))
			{
				db.Delete(image_results[0]); // Seems to have been removed.
			}
			else if (tracker.modified.ToUniversalTime() > image_results[0].Modified.ToUniversalTime())
			{
				image_results[0].Url = tracker.image;
				image_results[0].Modified = tracker.modified;
				image_results[0].OutOfDate = true;
				db.Update(image_results[0]);
			}

			// Now invalidate the tracker cache.
			InvalidateTrackerCache();
		}

		public static bool CompareArrays(byte[] b1, byte[] b2)
		{
			// Two nulls are equal, one null is not, and otherwise the arrays are compared byte by
			// byte.
			if (b1 == null)
			{
				return b2 == null;
			}
			if (b2 == null)
			{
				return b1 == null;
			}
			return b1.SequenceEqual(b2);
		}

		public byte[] GetTrackerImage(int image_id, long uid = -1)
		{
			return RunAction(uid, null, "Get Image", () => null, (db) =>
			{
				List<TrackerImage> results = db.Query<TrackerImage>("select * from TrackerImage where Id=?",
					image_id);
				// A missing row or an image not yet downloaded (null or empty) both return null.
				if (results == null || results.Count == 0 ||
					results[0].Image == null || results[0].Image.Length == 0)
				{
					return null;
				}
				return results[0].Image;
			});
		}

		private bool CompareGuid(string guid1, string guid2)
		{
			// Null and empty count as the same "no guid", so a change between them does not count
			// as a change.
			if (String.IsNullOrEmpty(guid1))
			{
				if (String.IsNullOrEmpty(guid2))
				{
					return true;
				}
				return false;
			}
			else
			{
				if (String.IsNullOrEmpty(guid2))
				{
					return false;
				}
				return guid1.Equals(guid2);
			}
		}

		public void InsertEvent(RawEvent re, bool uploaded, ISet<string> changed_trackers,
								ISet<string> changed_sources, WConnection db)
		{
			List<Event> results = db.Query<Event>("select * from Event where Guid = ?", re.guid);
			Event ev;
			DateTime now = DateTime.UtcNow;
			// An event already present by Guid only gets its Uploaded flag and replacement link
			// refreshed. Its data rows are never rewritten.
			if (results.Count > 0)
			{
				// Update if changed, may be different if last upload died in mid-air
				ev = results[0];
				ev.Uploaded = uploaded;
				// LocalModified is bumped and the source reported only when the replacing guid
				// really changed.
				if (!CompareGuid(re.replaced_by_guid, ev.ReplacedByGuid))
				{
					ev.LocalModified = now;
					ev.ReplacedByGuid = String.IsNullOrEmpty(re.replaced_by_guid) ? null : re.replaced_by_guid;
					if (changed_sources != null)
					{
						changed_sources.Add(ev.Source);
					}
				}
				db.Update(ev);
				return;
			}

			// The source is reported for every newly inserted event, even if none of its data
			// types match a known tracker.
			if (changed_sources != null)
			{
				changed_sources.Add(re.source);
			}

			ev = new Event();
			ev.LocalModified = now;
			ev.LocalCreated = now;
			ev.ServerId = re.id;
			ev.StartDate = re.start_date;
			ev.EndDate = re.end_date;
			ev.Modified = re.modified;
			ev.Source = re.source;
			ev.Guid = re.guid;
			ev.Uploaded = uploaded;
			ev.Owner = re.owner;
			ev.ReplacedByGuid = String.IsNullOrEmpty(re.replaced_by_guid) ? null : re.replaced_by_guid;
			ev.ReplacesGuid = String.IsNullOrEmpty(re.replaces_guid) ? null : re.replaces_guid;
			ev.RelatedToGuid = String.IsNullOrEmpty(re.related_to_guid) ? null : re.related_to_guid;
			db.Insert(ev);
			// Relies on Insert having filled in the new row's Id, which links the data rows below
			// to the event.
			int ev_id = ev.Id;
			// data_types and data are parallel lists: entry i of data is the value for tracker
			// name i. Unknown tracker names and unknown encodings are skipped silently.
			for (int i = 0; i < re.data_types.Count; i++)
			{
				string name = re.data_types[i];
				object item = re.data[i];
				Tracker tracker = GetTrackerForName(name, -1, db);
				if (tracker != null)
				{
					if (tracker.Encoding.Equals("decimal"))
					{
						db.Insert(new NumericData
						{
							EventId = ev_id,
							Type = tracker.Id,
							Value = Convert.ToDouble(item)
						});
						if (changed_trackers != null)
						{
							changed_trackers.Add(name);
						}
					}
					else if (tracker.Encoding.Equals("json"))
					{
						db.Insert(new JsonData
						{
							EventId = ev_id,
							Type = tracker.Id,
							Value = JsonConvert.SerializeObject(item)
						});
						if (changed_trackers != null)
						{
							changed_trackers.Add(name);
						}
					}
					else if (tracker.Encoding.Equals("text"))
					{
						db.Insert(new StringData
						{
							EventId = ev_id,
							Type = tracker.Id,
							Value = Convert.ToString(item)
						});
						if (changed_trackers != null)
						{
							changed_trackers.Add(name);
						}
					}
					else if (tracker.Encoding.Equals("image"))
					{
						// Image values must arrive as a JSON array of [image, thumb]. Any other
						// shape is ignored.
						JArray if_array = item as JArray;
						if (if_array != null)
						{
							string image = Convert.ToString(if_array[0]);
							string thumb = if_array[1] != null ? Convert.ToString(if_array[1]) : null;
							db.Insert(new ImageData
							{
								EventId = ev_id,
								Type = tracker.Id,
								Image = image,
								Thumb = thumb
							});
							if (changed_trackers != null)
							{
								changed_trackers.Add(name);
							}
						}
					}
				}
			}
			// Only events owned by the primary user drop its cached upload count, so the next
			// GetUploadCountTotal recounts from the database.
			if(re.owner == CommonApp.CurrentCommonApp.getDataModel().PrimaryUser.UserId)
			{
				var data = GetUserData(re.owner);
				data.InvalidateUploadCountCache();
			}
		}
	}
}
