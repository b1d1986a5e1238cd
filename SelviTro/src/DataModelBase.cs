/*
 * Keeps one primary user's local database plus a set of per-caree databases, and routes every read
 * and write to the right one. Each UserData wraps one database. The primary one is created in the
 * constructor; caree ones are opened or deleted by SynchroniseCarees from the CareeRecord rows in
 * the primary database whose DataLoaded flag is set. Callers choose a database by user id
 * (PRIMARY_USER, DEF_USER for the current default user, or a real id), and RunAction and
 * RunWriteAction resolve that id through GetUserData or reuse a connection the caller already
 * holds. Typed parameter accessors, tracker queries over events and their numeric, JSON, text and
 * image rows, and writes that create or replace events by guid all sit on those helpers. The caree
 * map doubles as the lock for itself and default_user_, and the empty virtual Send* hooks are
 * called after changes so a subclass can publish them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Globalization;
using System.Text;
using SelviTro;

namespace SelviTro
{
	/// <summary>
	/// Holds no database code of its own: every query goes through a UserData's xRunAction or
	/// xRunWriteAction, and the notification hooks at the end are empty here.
	/// </summary>
	public class DataModelBase
	{
        /// <summary>
        /// User id meaning "whoever is the default user now". default_user_ also holds this value
        /// while the primary user is the default, and the primary UserData is created with it as
        /// its id.
        /// </summary>
        public const int DEF_USER = -1;
        /// <summary>
        /// User id that resolves to the primary user's data whatever the default user is, and even
        /// when nobody is logged in.
        /// </summary>
        public const int PRIMARY_USER = -2;

		/// <summary>
		/// Extension appended by DbName to every database file name it builds.
		/// </summary>
		private static readonly string DB_SUFFIX = ".a8db";

		/// <summary>
		/// These three services are handed unchanged to every UserData this class creates, primary
		/// and caree alike.
		/// </summary>
		private IBusyHandler busy_;
		public ILogger Logger;
		private IThread thread_;
		private IDataPaths paths_;
        /// <summary>
        /// True while syncing is off. It starts true when the primary database holds no login, and
        /// afterwards changes only through EnableSequencer and DisableSequencer, which notify only
        /// on a real change.
        /// </summary>
        private bool sync_disabled_;

        /// <summary>
        /// Ids of zero or below give the shared name, positive ids a per-user name. Example:
        /// DbName("main") gives "main.a8db" and DbName("main", 42) gives "main_42.a8db".
        /// </summary>
        public static string DbName(string db_prefix, long userid = -1)
        {
            if (userid <= 0)
            {
                return string.Format("{0}{1}", db_prefix, DB_SUFFIX);
            }
            else
            {
                return string.Format("{0}_{1}{2}", db_prefix, userid, DB_SUFFIX);
            }
        }

        /// <summary>
        /// The logged-in user's database. It is created once and never reassigned, so login and
        /// logout empty and refill it instead of swapping it.
        /// </summary>
        private UserData primary_user_data_;
        /// <summary>
        /// Loaded caree databases keyed by caree user id. The same instance is the lock for itself
        /// and for default_user_, so it is always cleared and refilled in place, never reassigned.
        /// </summary>
        private Dictionary<long, UserData> caree_user_data_;
        /// <summary>
        /// DEF_USER while the primary user is the default, otherwise the id of a caree that is in
        /// caree_user_data_. It is changed only under the caree lock.
        /// </summary>
        private long default_user_;
        
        /// <summary>
        /// Opens the primary database first, because IsLoggedIn and SynchroniseCarees both read
        /// through it. The sync flag is then derived from whether a login is already stored, and
        /// finally carees flagged as loaded get their own databases.
        /// </summary>
        public DataModelBase(IBusyHandler busy, ILogger logger, IThread thread, IDataPaths paths)
        {
			busy_ = busy;
			paths_ = paths;
			thread_ = thread;
			Logger = logger;            

            primary_user_data_ = new UserData(busy_, Logger, thread_, DEF_USER, paths_.getPrimaryDB(), false);
            caree_user_data_ = new Dictionary<long,UserData>();
            default_user_ = DEF_USER;
            
            if ( IsLoggedIn() )
            {
                sync_disabled_ = false;
            }
            else
            {
                sync_disabled_ = true;
            }
            // When nobody is logged in, this passes null and the freshly created map simply stays
            // empty.
            SynchroniseCarees();
        }

        /// <summary>
        /// Re-reads the stored login, rebuilds the caree map from the primary database, then tries
        /// to restore the requested default user without firing any hooks.
        /// </summary>
        public void ReloadFromDb(long default_user = -1)
        {
            primary_user_data_.RefreshLoginFromDb();
            SynchroniseCarees();
            // Reset before SetDefaultUser so that, if the requested caree is no longer loaded and
            // the call fails, the default is the primary user rather than a stale caree id.
            default_user_ = DEF_USER;
            SetDefaultUser(default_user, false);
        }

        /// <summary>
        /// Reads every CareeRecord through the primary database and hands the list to the private
        /// overload. The caree lock is taken inside that read action.
        /// </summary>
        public void SynchroniseCarees()
        {
            if (IsLoggedIn())
            {
                primary_user_data_.xRunAction<Boolean>("SynchroniseCarees", (RConnection db) =>
                {
                    List<CareeRecord> list = db.Query<CareeRecord>("select * from CareeRecord");
                    SynchroniseCarees(list);
                    return true;
                });
            }
            else
            {
                // Without a login there are no carees to keep, so every loaded caree is dropped
                // and its local data deleted.
                SynchroniseCarees(null);
            }
        }


        /// <summary>
        /// Makes the caree map match the records: carees flagged DataLoaded are kept or opened, and
        /// all others are removed with their data deleted. A null list removes every caree.
        /// </summary>
        private void SynchroniseCarees(List<CareeRecord> desired_carees)
        {
            lock (caree_user_data_)
            {                
                HashSet<long> desired = new HashSet<long>();
                // Works on a copy so the shared map is rewritten only once, after the new contents
                // are known.
                Dictionary<long, UserData> valid_content = new Dictionary<long, UserData>(caree_user_data_);
                if (desired_carees != null)
                {                    
                    foreach (var careerecord in desired_carees)
                    {
                        // Only records with DataLoaded set count as desired. A record without the
                        // flag is treated like a missing one, so an already open caree of that id
                        // is removed below.
                        if (careerecord.DataLoaded)
                        {
                            desired.Add(careerecord.UserId);
                            if (!valid_content.ContainsKey(careerecord.UserId))
                            {
                                // A caree already in the map keeps its existing UserData. Only new
                                // ids get one, opened on their own secondary database path.
                                UserData userdata = new UserData(busy_, Logger, thread_, careerecord.UserId, paths_.getSecondaryDB(careerecord.UserId), false);
                                valid_content.Add(careerecord.UserId, userdata);
                            }
                        }
                    }
                }
                // Loops over a snapshot of the keys because entries are removed inside the loop.
                foreach (var existing in new List<long>(valid_content.Keys))
                {
                    if (!desired.Contains(existing))
                    {
                        UserData value = valid_content[existing];
                        valid_content.Remove(existing);
                        // Removing a caree deletes all its local data, not just the in-memory
                        // object, so reloading it later needs LoadAuxilliaryUser again.
                        value.DeleteAllData(null);
                    }
                }
                // Refills the shared dictionary instead of assigning valid_content, so every
                // method keeps locking the same object. Example: the map holds 5 and 7, and the
                // records are 5 (loaded), 7 (not loaded) and 9 (loaded). Afterwards the map holds
                // 5 and 9, and the data for 7 has been deleted.
                caree_user_data_.Clear();
                foreach (var pair in valid_content)
                {
                    caree_user_data_.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Null when nobody is logged in, which is exactly the test IsLoggedIn makes.
        /// </summary>
        public Login PrimaryUser
        {
            get
            {
                return primary_user_data_.Login;
            }
        }

        /// <summary>
        /// Stores the credential on the primary user with no caller connection, then fires the
        /// sync-status hook.
        /// </summary>
        public void UpdateCredential(long userid, String token)
        {
            primary_user_data_.UpdateCredential(userid, token, null);
            SendSyncStatusChanged();
        }

        /// <summary>
        /// Returns a copy of the values, so callers may iterate it while carees are loaded or
        /// unloaded.
        /// </summary>
        public List<UserData> GetCareeData()
        {
            lock (caree_user_data_)
            {
                return new List<UserData>(caree_user_data_.Values);
            }
        }

        /// <summary>
        /// Reads the caree's record from the primary database and builds the item from the first
        /// match. It returns null when there is no record for that id.
        /// </summary>
        public CareeItem GetCaree(long uid)
        {
            return primary_user_data_.xRunAction<CareeItem>("GetCarees", (RConnection db) =>
            {
                List<CareeRecord> results = db.Query<CareeRecord>("select * from CareeRecord where UserId = ?", uid);
                foreach (var careerecord in results)
                {
                    // Subscription is the summary's asthmasub field. UserParams is the JSON params
                    // text parsed into a string dictionary.
                    SummaryData summary = JsonConvert.DeserializeObject<SummaryData>(careerecord.JsonDataSummary);
                    return new CareeItem()
                    {
                        UserId = careerecord.UserId,
                        AvatarUrl = careerecord.AvatarUrl,
                        AvatarData = careerecord.AvatarData,
                        Subscription = summary.asthmasub,
                        UserParams = JsonConvert.DeserializeObject(careerecord.JsonParams, typeof(Dictionary<string, string>)) as Dictionary<string, string>,
                        DataLoaded = careerecord.DataLoaded
                    };
                }
                return null;
            });
        }

        /// <summary>
        /// Lists every caree record in the primary database, loaded or not. DataLoaded on each item
        /// tells which carees currently have a local database.
        /// </summary>
        public List<CareeItem> GetCarees()
        {
            return primary_user_data_.xRunAction<List<CareeItem>>("GetCarees", (RConnection db) =>
            {
                List<CareeItem> items = new List<CareeItem>();
                List<CareeRecord> results = db.Query<CareeRecord>("select * from CareeRecord");
                foreach (var careerecord in results)
                {
                    SummaryData summary = JsonConvert.DeserializeObject<SummaryData>(careerecord.JsonDataSummary);
                    CareeItem item = new CareeItem()
                    {
                        UserId = careerecord.UserId,
                        AvatarUrl = careerecord.AvatarUrl,
                        AvatarData = careerecord.AvatarData,
                        Subscription = summary.asthmasub,
                        UserParams = JsonConvert.DeserializeObject(careerecord.JsonParams, typeof(Dictionary<string,string>)) as Dictionary<string,string>,
                        DataLoaded = careerecord.DataLoaded
                    };
                    items.Add(item);
                }
                return items;
            });
        }

        /// <summary>
        /// Lists the carer records stored in the current default user's database, which is either
        /// the primary's or a loaded caree's.
        /// </summary>
        public List<CarerItem> GetCarers()
        {
            UserData ud;
            lock (caree_user_data_)
            {
                // The UserData is chosen while holding the lock. The query itself runs after the
                // lock is released.
                if (default_user_ == DEF_USER)
                {
                    ud = primary_user_data_;
                }
                else if (!caree_user_data_.TryGetValue(default_user_, out ud))
                {
                    // A default caree id with no loaded entry gives an empty list rather than an
                    // exception.
                    return new List<CarerItem>();
                }
            }

            return ud.xRunAction<List<CarerItem>>("GetCarees", (RConnection db) =>
            {
                List<CarerItem> items = new List<CarerItem>();
                List<CarerRecord> results = db.Query<CarerRecord>("select * from CarerRecord");
                foreach (var carerrecord in results)
                {
                    SummaryData summary = JsonConvert.DeserializeObject<SummaryData>(carerrecord.JsonDataSummary);
                    CarerItem item = new CarerItem()
                    {
                        UserId = carerrecord.UserId,
                        AvatarUrl = carerrecord.AvatarUrl,
                        AvatarData = carerrecord.AvatarData,
                        Subscription = summary.asthmasub,
                        UserParams = JsonConvert.DeserializeObject(carerrecord.JsonParams, typeof(Dictionary<string, string>)) as Dictionary<string, string>
                    };
                    items.Add(item);
                }
                return items;
            });
        }

        /// <summary>
        /// Returns true when nobody is logged in, because there is nothing to unload. Returns false
        /// for the primary user's own id and for the current default user. Otherwise it clears the
        /// caree's loaded flag and deletes its local database contents.
        /// </summary>
        public bool UnloadAuxilliaryUser(long userid)
        {
            if (!IsLoggedIn())
            {
                return true;
            }

            if (primary_user_data_.UserId == userid)
            {
                return false;
            }
            return primary_user_data_.xRunWriteAction<bool>("UnloadAux1", (WConnection db) =>
            {
				// The caree lock is taken inside the primary write action. LoadAuxilliaryUser,
				// SetPrimaryUser and Logout use the same order.
				lock (caree_user_data_)
				{
					// The default user cannot be unloaded; callers must switch the default with
					// SetDefaultUser first.
					if (default_user_ == userid)
					{
						return false;
					}

					List<CareeRecord> results = db.Query<CareeRecord>("select * from CareeRecord where UserId = ?", userid);
					if (results.Count > 0)
					{
						CareeRecord record = results[0];
						// Clearing the flag stops later SynchroniseCarees calls from reopening
						// this caree.
						if (record.DataLoaded)
						{
							record.DataLoaded = false;
							db.Update(record);
						}
					}

					UserData usr;
					// True is still returned when no record or map entry exists, so a second
					// unload of the same id also succeeds.
					if (caree_user_data_.TryGetValue(userid, out usr))
					{
						caree_user_data_.Remove(userid);
						usr.DeleteAllData(null);
					}
				}
				return true;
            });
        }


        ///
        /// This function loads up a new user DB rather than starting from scratch 
        /// and installing their data but faster although more space
        /// We use this for caree's so that they have their own separate cache of data
        ///
        public bool LoadAuxilliaryUser(long userid, Action<WConnection> init_user)
        {
            if (!IsLoggedIn())
            {
                return false;
            }

            if (primary_user_data_.UserId == userid)
            {
                return true;
            }
            return primary_user_data_.xRunWriteAction<bool>("LoadAux1", (WConnection db) =>
            {
				lock (caree_user_data_)
				{
					List<CareeRecord> results = db.Query<CareeRecord>("select * from CareeRecord where UserId = ?", userid);
					if (results.Count == 0)
					{
						return false;
					}
					CareeRecord record = results[0];
					if (record.DataLoaded)
					{
						return true;
					}
					// If we are logged in then try to load an auxillary user
					UserData ud = new UserData(busy_, Logger, thread_, userid, paths_.getSecondaryDB(userid), true);
					// init_user fills the new caree database through that database's own write
					// connection. The record is flagged only after init_user returns.
					ud.xRunWriteAction<Boolean>("LoadAux2", (WConnection udb) =>
					{
						init_user(udb);
						return true;
					});
					// The flag is what SynchroniseCarees reads, so this caree is reopened by
					// ReloadFromDb and when a new model is constructed.
					record.DataLoaded = true;
					db.Update(record);
					caree_user_data_.Add(userid, ud);
					return true;
				}
            });
        }

        /// <summary>
        /// Accepts PRIMARY_USER, DEF_USER or a real user id. Each primary case is read from the
        /// stored login, and a caree's avatar from its CareeRecord.
        /// </summary>
        public byte[] GetAvatarData(long uid = -1)
        {
            lock (caree_user_data_)
            {
                if (uid == DataModelBase.PRIMARY_USER)
                {
                    if (primary_user_data_.Login != null)
                    {
                        return primary_user_data_.Login.AvatarData;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (uid == DataModelBase.DEF_USER)
                {
                    // Zero or below here means the primary user is the default. A positive default
                    // is a caree id, handled below outside the lock.
                    if (default_user_ <= 0)   // Default user
                    {
                        if (primary_user_data_.Login != null)
                        {
                            return primary_user_data_.Login.AvatarData;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        uid = default_user_;
                    }
                }
            }
            // A positive id matching the primary user is served from the login. Any other id,
            // including a default caree, goes to the CareeRecord in the primary database, and an
            // unknown id gives null.
            if ( uid > 0 && primary_user_data_.Login != null && uid == primary_user_data_.UserId)
            {
                return primary_user_data_.Login.AvatarData;
            }
            CareeItem ci = GetCaree(uid);
            if (ci != null)
            {
                return ci.AvatarData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Resolves an alias to a concrete id; for example, DEF_USER while caree 42 is default
        /// gives 42. DEF_USER comes back when nothing resolves, which needs throw_error false, or
        /// when the resolved UserData itself has that id.
        /// </summary>
        public long GetUserId(long userid = -1, bool throw_error = true)
        {
            UserData a = GetUserData(userid, throw_error);
            if (a == null)
            {
                return DataModelBase.DEF_USER;
            }
            return a.UserId;
        }

        /// <summary>
        /// Maps a user id to the UserData that owns its database. With throw_error set, an
        /// unresolved id raises NotLoggedInException; otherwise it gives null.
        /// </summary>
        public UserData GetUserData(long userid, bool throw_error = true)
        {
            // PRIMARY_USER and the primary's own positive id resolve before the login check, so
            // they work even when logged out.
            if (userid == PRIMARY_USER || (userid > 0 && userid == primary_user_data_.UserId))
            {
                return primary_user_data_;
            }
            if (!IsLoggedIn())
            {
                if (throw_error)
                {
                    throw new NotLoggedInException(String.Format("User Id {0} not logged in", userid));
                }
                return null;
            }
			lock (caree_user_data_)
			{
				// DEF_USER follows default_user_: to the primary when it is zero or below,
				// otherwise to that caree's entry.
				if (userid == DEF_USER)
				{
					if (default_user_ <= 0)
					{
						return primary_user_data_;
					}
					else
					{
						userid = default_user_;
					}
				}
				UserData ud;
				// Any other id, including 0 or another negative value, must be a currently loaded
				// caree.
				if (caree_user_data_.TryGetValue(userid, out ud))
				{
					return ud;
				}
				if (throw_error)
				{
					throw new NotLoggedInException(String.Format("User Id {0} not logged in", userid));
				}
				return null;
			}
        }

        /// <summary>
        /// Returns DEF_USER when the primary user is the default, otherwise a caree id. It is read
        /// without taking the caree lock.
        /// </summary>
        public long GetDefaultUser()
        {
            return default_user_;
        }

        ///
        /// Raw version of defaults setter to avoid recursive calls when used in action code
        ///
        private bool SetDefaultUserRaw(long user_id = DEF_USER)
        {
			// Example: 0, -1 or the primary's own id all set DEF_USER and return true. An id that
			// is not a loaded caree returns false and leaves the default unchanged.
			lock (caree_user_data_)
			{
				if (user_id <= 0 || user_id == primary_user_data_.UserId)
				{
					default_user_ = DataModelBase.DEF_USER;
					return true;
				}

				if (caree_user_data_.ContainsKey(user_id))
				{
					default_user_ = user_id;
					return true;
				}
			}
            return false;
        }

        /// <summary>
        /// With notify set, every hook fires, with null name sets and the full date range, because
        /// all visible data may now come from a different database. When the id is rejected, no
        /// hook fires.
        /// </summary>
        public bool SetDefaultUser(long user_id = DEF_USER, bool notify = true)
        {
            if (SetDefaultUserRaw(user_id))
            {
				if (notify)
				{
	                SendUserChangedEvent();
	                SendDataUpdated(null, null, DateTime.MinValue, DateTime.MaxValue);
					SendParametersUpdated(null);
					SendLocalParametersUpdated(null);
					SendAvatarUpdated();
				}
                return true;
            }
            return false;

        }

        /// <summary>
        /// Replaces whoever was logged in with the given login. All of it runs in one write action
        /// on the primary database under the caree lock. Sync is enabled and the user-changed hook
        /// fires afterwards.
        /// </summary>
        public void SetPrimaryUser(Login login, Action<WConnection> init_user)
        {
            Log("Logging In");
            // When we login we delete all data of the current primary user and carees that are loaded
            primary_user_data_.xRunWriteAction<Boolean>("RawLogin1", (WConnection db) =>
            {
                // Iterate over carees and close them
				lock (caree_user_data_)
				{
                    // Clearing first means init_user always starts from an empty primary database,
                    // even when the same user logs in again.
                    primary_user_data_.DeleteAllData(db);
					// Drops every loaded caree and deletes its data before the new user's caree
					// records exist.
					SynchroniseCarees(null);

                    // Once we have deleted all data update the user credential as we will start to run init_user as this users
                    db.UserData.UpdateCredential(login.UserId, login.Token, db);

                    // init_user gets the same write connection, so whatever it writes is visible
                    // to the CareeRecord query just below.
                    init_user(db);

                    List<CareeRecord> desired_carees = db.Query<CareeRecord>("select * from CareeRecord");
                    // Get the list of carees and create user data objects for each record that has DataLoaded set
                    SynchroniseCarees(desired_carees);
                    // A fresh login always starts with the primary user as the default.
                    default_user_ = DEF_USER;
				}
                return true;
            });
            // Called only after the write action has returned.
            EnableSequencer();
            SendUserChangedEvent();
        }

		/// <summary>
		/// Does nothing when no one is logged in. signal false suppresses only the user-changed
		/// hook; DisableSequencer can still fire the sync-status hook.
		/// </summary>
		public void Logout(bool signal = true)
		{
			if (primary_user_data_.Login != null)
			{

				Log("Logging Out");
				primary_user_data_.xRunWriteAction<Boolean>("Logout", (WConnection db) =>
				{
					lock (caree_user_data_)
					{
						// Drops and deletes every caree and resets the default while holding the
						// caree lock.
						SynchroniseCarees(null);
						default_user_ = DEF_USER;
					}
                    // Runs after the caree lock is released but still inside the primary write
                    // action.
                    primary_user_data_.DeleteAllData(db);
                    return true;
                });
                DisableSequencer();
				if (signal)
				{
					SendUserChangedEvent();
				}
			}
		}

		public bool IsLoggedIn()
        {
            return primary_user_data_.Login != null;
        }

        /// <summary>
        /// Flips the flag and fires the sync-status hook only when sync was enabled; repeated calls
        /// are silent.
        /// </summary>
        public void DisableSequencer()
        {
            if (!sync_disabled_)
            {
                sync_disabled_ = true;
                SendSyncStatusChanged();
            }
        }

        /// <summary>
        /// Counterpart of DisableSequencer; it notifies only when sync was disabled.
        /// </summary>
        public void EnableSequencer()
        {
            if (sync_disabled_)
            {
                sync_disabled_ = false;
                SendSyncStatusChanged();
            }
            
        }

        public Boolean isSyncDisabled()
        {
            return sync_disabled_;
        }

        /// <summary>
        /// A missing setting counts as metric. Any stored text other than exactly "metric" counts
        /// as not metric. Like the unit getters below, it reads the default user's parameters.
        /// </summary>
        public Boolean IsMetricBase()
        {
            return GetParameter("user-units", "metric") == "metric";
        }

        public String WeightUnitsRawBase()
        {
            return GetParameter("user-weight-units", "kg");
        }

        public String HeightUnitsRawBase()
        {
            return GetParameter("user-height-units", "cm");
        }

        public String GlucoseUnitsRawBase()
        {
            return GetParameter("user-glucose-units", "mmol/l");
        }

        /// <summary>
        /// Known unit strings map directly. Any other stored text falls back to the general
        /// user-units setting; for example, "xyz" with user-units "metric" gives METRIC.
        /// </summary>
        public ExtendedUnits GlucoseUnitsBase()
        {
            string unit = GlucoseUnitsRawBase();
            if (unit.Equals("mmol/l"))
            {
                return ExtendedUnits.METRIC;
            }
            else if (unit.Equals("mg/dl"))
            {
                return ExtendedUnits.IMPERIAL;
            }
            else if (IsMetricBase())
            {
                return ExtendedUnits.METRIC;
            }
            else
            {
                return ExtendedUnits.IMPERIAL;
            }
        }

        public String HbAc1UnitsRawBase()
        {
            return GetParameter("user-hbac1-units", "mmol/mol");
        }

        /// <summary>
        /// Same scheme: "mmol/mol" maps to METRIC, "%" to IMPERIAL, and anything else follows
        /// IsMetricBase.
        /// </summary>
        public ExtendedUnits HbAc1UnitsBase()
        {
            string unit = HbAc1UnitsRawBase();
            if (unit.Equals("mmol/mol"))
            {
                return ExtendedUnits.METRIC;
            }
            else if (unit.Equals("%"))
            {
                return ExtendedUnits.IMPERIAL;
            }
            else if (IsMetricBase())
            {
                return ExtendedUnits.METRIC;
            }
            else
            {
                return ExtendedUnits.IMPERIAL;
            }
        }

        /// <summary>
        /// Weight and height are the only settings with a third choice, ANTIQUE, used for "stone"
        /// here and "ft/in" for height. Unknown strings follow IsMetricBase, which never yields
        /// ANTIQUE.
        /// </summary>
        public ExtendedUnits WeightUnitsBase()
        {
            string unit = WeightUnitsRawBase();
            if (unit.Equals("kg"))
            {
                return ExtendedUnits.METRIC;
            }
            else if (unit.Equals("lb"))
            {
                return ExtendedUnits.IMPERIAL;
            }
            else if (unit.Equals("stone"))
            {
                return ExtendedUnits.ANTIQUE;
            }
            else if (IsMetricBase())
            {
                return ExtendedUnits.METRIC;
            }
            else
            {
                return ExtendedUnits.IMPERIAL;
            }
        }

        /// <summary>
        /// Same mapping shape as WeightUnitsBase: "cm" gives METRIC, "in" IMPERIAL, "ft/in"
        /// ANTIQUE, otherwise IsMetricBase decides.
        /// </summary>
        public ExtendedUnits HeightUnitsBase()
        {
            string unit = HeightUnitsRawBase();
            if (unit.Equals("cm"))
            {
                return ExtendedUnits.METRIC;
            }
            else if (unit.Equals("in"))
            {
                return ExtendedUnits.IMPERIAL;
            }
            else if (unit.Equals("ft/in"))
            {
                return ExtendedUnits.ANTIQUE;
            }
            else if (IsMetricBase())
            {
                return ExtendedUnits.METRIC;
            }
            else
            {
                return ExtendedUnits.IMPERIAL;
            }
        }

		/// <summary>
		/// Forwards the format string and arguments unchanged to the public Logger field.
		/// </summary>
		public void Log(String fmt, params object[] args)
		{
			Logger.Log(fmt, args);
		}

        /// <summary>
        /// Clears only the primary database's tracker cache; caree UserData caches are not touched
        /// here.
        /// </summary>
        virtual protected void InvalidateTrackerCache()
        {
            primary_user_data_.InvalidateTrackerCache();
        }

        /// <summary>
        /// Writes a device-only key/value with no Uploaded flag. It returns true only when a row
        /// was inserted or its value actually changed.
        /// </summary>
        public Boolean SetLocalParameter(String key, String value, long uid = DEF_USER, WConnection dmc = null)
		{
			// Null is stored as an empty string, so a later GetLocalParameter returns "" instead
			// of its default.
			if (value == null)
			{
				value = String.Empty;
			}

            // def_gen is null, so a user id that does not resolve throws NotLoggedInException. The
            // lambda's return value becomes changed.
            bool changed = RunWriteAction(uid, dmc, "SetLocalParameter", null, (WConnection db) =>
			{
				changed = false;
				List<LocalParameter> found = db.Query<LocalParameter>("select * from LocalParameter where id=?", key);
				if (found.Count > 0)
				{
					LocalParameter item = found[0];
					// Writing the value already stored touches nothing and reports no change.
					if (value.Equals(item.Value))
					{
                        return false;
					}
                    item.Value = value;
                    db.Update(item);
					changed = true;
				}
				else
				{
					LocalParameter item = new LocalParameter();
					item.Id = key;
					item.Value = value;
					db.Insert(item);
					changed = true;
				}
				return changed;
			});
			// A write made through a caller's connection fires no hook here.
			if (changed && dmc == null)
			{
				SendLocalParametersUpdated(new HashSet<string>{key});
			}

			return changed;
		}

        /// <summary>
        /// Writes a key/value together with whether the value has already been uploaded. It returns
        /// true only when the stored value was inserted or replaced.
        /// </summary>
        public Boolean SetParameter(String key, String value, Boolean uploaded, long uid = DEF_USER, WConnection dmc = null)
        {
            Boolean changed = false;
            if (value == null)
            {
                value = String.Empty;
            }
           
            // The void overload with ignore_not_logged_in false is used, so an unresolved user
            // throws. changed is set from inside the lambda.
            RunWriteAction(uid, dmc, "SetParameter", false, (WConnection db) =>
            {
                changed = false;
                List<Parameter> found = db.Query<Parameter>("select * from Parameter where id=?", key);
                if (found.Count > 0)
                {
                    Parameter item = found[0];
                    if (value.Equals(item.Value))
                    {
                        // For an identical value, the only possible update is promoting Uploaded
                        // from false to true. That does not count as a change and fires no hook.
                        if (uploaded && !item.Uploaded)
                        {
                            item.Uploaded = uploaded;
                            db.Update(item);
                        }
                        return;
                    }
                    // An uploaded value never replaces a different stored value that is still
                    // waiting to upload. Example: stored "kg" with Uploaded false, then a call
                    // with "lb" and uploaded true: nothing is written and the method returns
                    // false.
                    if (!item.Uploaded & uploaded)
                    {
                        return;
                    }
                    item.Value = value;
                    item.Uploaded = uploaded;
                    db.Update(item);
                    changed = true;
                }
                else
                {
                    Parameter item = new Parameter();
                    item.Id = key;
                    item.Value = value;
                    item.Uploaded = uploaded;
					db.Insert(item);
					changed = true;
                }
                // Reached only on insert or overwrite. This hook runs inside the write action,
                // even when the caller passed a connection.
                ParameterChanged(key, value);
            });
            if (changed && dmc == null)
            {
                SendParametersUpdated(new HashSet<string> { key });
            }

            return changed;
        }

        /// <summary>
        /// The def_gen returns def when the user id does not resolve, so a missing login gives def
        /// instead of an exception.
        /// </summary>
        public String GetParameter(String key, String def, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetParameter", () =>
            {
                return def;
            }, (RConnection db) =>
            {
                List<Parameter> found = db.Query<Parameter>("select * from Parameter where id=?", key);
                if (found.Count > 0)
                {
                    Parameter item = found[0];
                    return item.Value;
                }
                return def;
            });
        }

        /// <summary>
        /// Same as GetParameter but on the LocalParameter table that SetLocalParameter writes.
        /// </summary>
        public String GetLocalParameter(String key, String def, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetLocalParameter", () =>
            {
                return def;
            }, (RConnection db) =>
            {
                List<LocalParameter> found = db.Query<LocalParameter>("select * from LocalParameter where id=?", key);
                if (found.Count > 0)
                {
                    LocalParameter item = found[0];
                    return item.Value;
                }
                return def;
            });
        }

        /// <summary>
        /// Stores "yes" or "no", both of which the bool getters recognise.
        /// </summary>
        public Boolean SetBoolParameter(String key, Boolean value, Boolean uploaded, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetParameter(key, value ? "yes" : "no", uploaded, uid, dmc);
        }

		public Boolean SetBoolLocalParameter(String key, Boolean value, long uid = DEF_USER, WConnection dmc = null)
		{
			return SetLocalParameter(key, value ? "yes" : "no", uid, dmc);
		}


        public Boolean SetNumericParameter(String key, Double value, Boolean uploaded, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetParameter(key, Convert.ToString(value), uploaded, uid, dmc);
        }

        /// <summary>
        /// Stored as the text toIsoString produces, which GetDateParameter reads back with
        /// fromIsoString.
        /// </summary>
        public Boolean SetDateParameter(String key, DateTime value, Boolean uploaded, long uid = DEF_USER , WConnection dmc = null)
        {
            return SetParameter(key, value.toIsoString(), uploaded, uid, dmc);
        }

        /// <summary>
        /// A missing key or unparsable text returns def; for example, a stored "abc" gives def.
        /// </summary>
        public Double GetNumericParameter(String key, Double def, long uid = DEF_USER, RConnection dmc = null)
        {
            String v = GetParameter(key, null, uid, dmc);
            if (v == null)
            {
                return def;
            }
            try
            {
                return Convert.ToDouble(v);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// Same as GetNumericParameter but the fallback may be null, letting callers tell a missing
        /// value from a stored one.
        /// </summary>
        public Double? GetNumericParameterNoDefaults(String key, Double? def, long uid = DEF_USER, RConnection dmc = null)
        {
            String v = GetParameter(key, null, uid, dmc);
            if (v == null)
            {
                return def;
            }
            try
            {
                return Convert.ToDouble(v);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// A missing key is false. "1" is true, and so are "yes", "true" and "on" in any letter
        /// case; every other value is false.
        /// </summary>
        public Boolean GetBoolParameter(String key, long uid = DEF_USER, RConnection dmc = null)
        {
            String v = GetParameter(key, null, uid, dmc);
            if (v == null)
            {
                return false;
            }
            try
            {
                if (v.Equals("1"))
                {
                    return true;
                }
                if (v.Equals("yes", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (v.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (v.Equals("on", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

		/// <summary>
		/// Unlike GetBoolParameter, this also recognises false words ("0", and "no", "false", "off"
		/// in any case). It returns def for a missing key and for unrecognised text, so "maybe"
		/// gives def.
		/// </summary>
		public Boolean GetBoolLocalParameter(String key, Boolean def, long uid = DEF_USER, RConnection dmc = null)
		{
            String v = GetLocalParameter(key, null, uid, dmc);
            if (v == null)
            {
				return def;
            }
            try
            {
                if (v.Equals("yes"))
                {
                    return true;
                }
                if (v.Equals("1"))
                {
                    return true;
                }
                if (v.Equals("yes", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (v.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (v.Equals("on", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (v.Equals("no"))
                {
                    return false;
                }
                if (v.Equals("0"))
                {
                    return false;
                }
                if (v.Equals("no", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                if (v.Equals("false", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                if (v.Equals("off", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                return def;
            }
            catch
            {
                return def;
            }
		}

        /// <summary>
        /// Missing or unparsable text returns def converted to UTC. A stored value is returned as
        /// fromIsoString produces it.
        /// </summary>
        public DateTime GetDateParameter(String key, DateTime def, long uid = DEF_USER, RConnection dmc = null)
        {
            String v = GetParameter(key, null, uid, dmc);
            if (v == null)
            {
                return def.ToUniversalTime();
            }
            try
            {
                return v.fromIsoString();
            }
            catch
            {
                return def.ToUniversalTime();
            }
        }

        /// <summary>
        /// Numeric text goes into the local table using the current culture, the same culture
        /// GetNumericLocalParameter parses with.
        /// </summary>
        public Boolean SetNumericLocalParameter(String key, Double value, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetLocalParameter(key, Convert.ToString(value), uid, dmc);
        }

        public Boolean SetDateLocalParameter(String key, DateTime value, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetLocalParameter(key, value.toIsoString(), uid, dmc);
        }

        public Double GetNumericLocalParameter(String key, Double def, long uid = DEF_USER, RConnection dmc = null)
        {
            String v = GetLocalParameter(key, null, uid, dmc);
            if (v == null)
            {
                return def;
            }
            try
            {
                return Convert.ToDouble(v);
            }
            catch
            {
                return def;
            }
        }

		/// <summary>
		/// Local-table twin of GetDateParameter, with the same UTC fallback to def.
		/// </summary>
		public DateTime GetDateLocalParameter(String key, DateTime def, long uid = DEF_USER, RConnection dmc = null)
		{
			String v = GetLocalParameter(key, null, uid, dmc);
			if (v == null)
			{
				return def.ToUniversalTime();
			}
			try
			{
				return v.fromIsoString();
			}
			catch
			{
				return def.ToUniversalTime();
			}
		}

		/// <summary>
		/// Stored as JSON text; a null value serialises to the JSON literal null, which reads back
		/// as default(T).
		/// </summary>
		public Boolean SetObjectLocalParameter<T>(String key, T value, long uid = DEF_USER, WConnection dmc = null)
		{
			String v = JsonConvert.SerializeObject(value);
			return SetLocalParameter(key, v, uid, dmc);
		}

		/// <summary>
		/// A missing key gives default(T). Text that fails to deserialise is logged with its key
		/// and also gives default(T).
		/// </summary>
		public T GetObjectLocalParameter<T>(String key, long uid = DEF_USER, RConnection dmc = null)
		{

			String v = GetLocalParameter(key, null, uid, dmc);
			if (v == null)
			{
				return default(T);
			}
			try
			{
				return JsonConvert.DeserializeObject<T>(v);
			}
			catch (Exception e)
			{
				Log("Error reading {0}: {1}", key, e.Message);
				return default(T);
			}
		}

        /// <summary>
        /// Synced-table twin of SetObjectLocalParameter; the uploaded flag follows SetParameter's
        /// rules.
        /// </summary>
        public Boolean SetObjectParameter<T>(String key, T value, Boolean uploaded, long uid = DEF_USER, WConnection dmc = null)
        {
            String v = JsonConvert.SerializeObject(value);
            return SetParameter(key, v, uploaded, uid, dmc);
        }

        /// <summary>
        /// Missing or undeserialisable JSON gives default(T), the latter after logging the key and
        /// error message.
        /// </summary>
        public T GetObjectParameter<T>(String key, long uid = DEF_USER, RConnection dmc = null)
        {

            String v = GetParameter(key, null, uid, dmc);
            if (v == null)
            {
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(v);
            }
            catch (Exception e)
            {
                Log("Error reading {0}: {1}", key, e.Message);
                return default(T);
            }
        }

        /// <summary>
        /// Empty in this class. It is called after SetParameter, and by SetDefaultUser with null
        /// when every name may have changed.
        /// </summary>
        public virtual void SendParametersUpdated(ISet<string> names)
        {
        }

        /// <summary>
        /// Receives the trackers and sources touched plus the affected date span. Deletes and
        /// SetDefaultUser pass DateTime.MinValue to DateTime.MaxValue.
        /// </summary>
        public virtual void SendDataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
        }

		public virtual void SendUserChangedEvent()
		{
		}

		public virtual void SendLocalParametersUpdated(ISet<string> names)
		{
		}

        /// <summary>
        /// Called inside SetParameter's write action for each inserted or overwritten key,
        /// including writes through a caller's connection.
        /// </summary>
        public virtual void ParameterChanged(string key, string value)
        {
        }

        public virtual void SendSyncStatusChanged()
        {
        }

        public virtual void SendAvatarUpdated()
        {
        }

		/// <summary>
		/// Appends the names as a quoted SQL list, doubling any single quote and treating null as
		/// empty. Example: weight and it's give ('weight','it''s'); an empty collection gives ().
		/// </summary>
		private static void addTypeList(StringBuilder sb, ICollection<string> data_types)
		{
			sb.Append("(");
			// helped is true only before the first name, so commas go between names and never
			// before the first.
			bool helped = true;
			foreach (String type in data_types)
			{
				if (!helped)
				{
					sb.Append(",");
				}
				sb.Append("'");
				sb.Append((type ?? String.Empty).Replace("'", "''"));
				sb.Append("'");
				helped = false;
			}
			sb.Append(")");
		}

        /// <summary>
        /// Row shape for the query GetEventsForTrackers builds. Encoding is the literal 1 to 4 each
        /// union branch adds: numeric, JSON, text, image.
        /// </summary>
        class EventTmp
        {
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public String Guid { get; set; }
            public String Type { get; set; }
            public int Encoding { get; set; }
            public String Value { get; set; }
            public String Source { get; set; }
        }

		/// <summary>
		/// Returns every value of the requested trackers for the `limit` most recent days that have
		/// data before `to`, grouped by event and by calendar date. Returns null when nothing
		/// matches.
		/// </summary>
		public SortedDictionary<DateTime, SortedEventItems> GetEventsForTrackers(ICollection<string> data_types, DateTime to, int limit, long uid = -1, RConnection dmc = null)
		{
			to = to.ToUniversalTime();

			StringBuilder query = new StringBuilder();
			List<object> param = new List<object>();

			// Each tracker CTE repeats the same literal name list and binds one encoding string.
			// The param list must follow the order of the ? marks: four encodings, four copies of
			// `to`, then limit.
			query.Append(" with numeric_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
			addTypeList(query, data_types);
			param.Add("decimal");
			query.Append(" ),");

			query.Append(" json_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
			addTypeList(query, data_types);
			param.Add("json");
			query.Append(" ),");

			query.Append(" image_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
			addTypeList(query, data_types);
			param.Add("image");
			query.Append(" ),");

			query.Append(" string_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
			addTypeList(query, data_types);
			param.Add("text");
			query.Append(" ),");

			// Collects non-replaced events that start before `to` and carry a value for at least
			// one requested tracker, along with their start time for the day bucketing.
			query.Append(" events(eid,edate) as (");			
			query.Append(" select d.EventId as eid, e.StartDate as edate from NumericData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.ReplacedByGuid is null and d.Type in numeric_trackers");
			param.Add(to);
			query.Append(" union");
			query.Append(" select d.EventId as eid, e.StartDate as edate from JsonData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.ReplacedByGuid is null and d.Type in json_trackers");
			param.Add(to);
			query.Append(" union");
			query.Append(" select d.EventId as eid, e.StartDate as edate from StringData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.ReplacedByGuid is null and d.Type in string_trackers");
			param.Add(to);
			query.Append(" union");
			query.Append(" select d.EventId as eid, e.StartDate as edate from ImageData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.ReplacedByGuid is null and d.Type in image_trackers");
			param.Add(to);
			query.Append(" ),");

			// Turns each start time into a whole-day number: a fixed offset is subtracted, the
			// result is divided by 10,000,000 ticks per second and then by 86,400 seconds per day,
			// and it is rounded. Only the `limit` highest day numbers are kept. Example: events on
			// days 100, 100, 98, 95 with limit 2 keep days 100 and 98.
			query.Append(" byday(eday) as ( select distinct round(((edate-621355968000000000)/10000000)/86400) as eday from events order by eday desc limit ?),");
			param.Add(limit);

			// Keeps every event whose day number is one of those days, so a day is never cut part
			// way; in the example, all three events on days 100 and 98 survive.
			query.Append(" limited(eid) as ( select distinct eid as eid from events where round(((edate-621355968000000000)/10000000)/86400) in byday),");

			// Fetches every value row of the chosen events from the four data tables, tagged 1 to
			// 4. Values of trackers outside the requested list are included too, and image rows
			// supply d.Image as the value.
			query.Append(" data(EndDate,StartDate,Guid,Type,Encoding,Value,Source) as (");
			query.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,1 as Encoding,d.Value as Value, e.Source as Source from NumericData as d  JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id  where d.EventId in limited");
			query.Append(" union");
			query.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,2 as Encoding,d.Value as Value, e.Source as Source  from JsonData as d  JOIN Tracker as t ON t.Id = d.Type   join Event as e on d.EventId == e.Id where d.EventId in limited");
			query.Append(" union");
			query.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,3 as Encoding,d.Value as Value, e.Source as Source  from StringData as d   JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id  where d.EventId in limited");
			query.Append(" union");
			query.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,4 as Encoding,d.Image as Value, e.Source as Source from ImageData as d  JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id where d.EventId in limited");
			query.Append(")");
			query.Append("select * from data");

			String stmt = query.ToString();

			return GetEventList(param, stmt, uid, dmc);
		}

		/// <summary>
		/// Same query shape, but filtered to from &lt;= StartDate &lt; to with no day limit. Each
		/// events branch binds `to` then `from`, matching its "&lt; ?" before "&gt;= ?".
		/// </summary>
		public SortedDictionary<DateTime, SortedEventItems> GetEventsForTrackers(ICollection<string> data_types, DateTime from, DateTime to, long uid = -1, RConnection dmc = null)
		{
			to = to.ToUniversalTime();
			from = from.ToUniversalTime();

			StringBuilder query = new StringBuilder();
			List<object> param = new List<object>();

			query.Append(" with numeric_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
			addTypeList(query, data_types);
			param.Add("decimal");
			query.Append(" ),");

			query.Append(" json_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
			addTypeList(query, data_types);
			param.Add("json");
			query.Append(" ),");

			query.Append(" image_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
			addTypeList(query, data_types);
			param.Add("image");
			query.Append(" ),");

			query.Append(" string_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
			addTypeList(query, data_types);
			param.Add("text");
			query.Append(" ),");

			query.Append(" events(eid) as (");			
			query.Append(" select d.EventId as eid from NumericData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.StartDate >= ? AND e.ReplacedByGuid is null and d.Type in numeric_trackers");
			param.Add(to);
			param.Add(from);
			query.Append(" union");
			query.Append(" select d.EventId as eid from JsonData as d  join Event as e on d.EventId == e.Id where e.StartDate < ?  AND e.StartDate >= ? AND e.ReplacedByGuid is null and d.Type in json_trackers");
			param.Add(to);
			param.Add(from);
			query.Append(" union");
			query.Append(" select d.EventId as eid from StringData as d  join Event as e on d.EventId == e.Id where e.StartDate < ?  AND e.StartDate >= ? AND e.ReplacedByGuid is null and d.Type in string_trackers");
			param.Add(to);
			param.Add(from);
			query.Append(" union");
			query.Append(" select d.EventId as eid from ImageData as d  join Event as e on d.EventId == e.Id where e.StartDate < ?  AND e.StartDate >= ? AND e.ReplacedByGuid is null and d.Type in image_trackers");
			param.Add(to);
			param.Add(from);
			query.Append(" ),");

			query.Append(" limited(eid) as ( select distinct eid as eid from events ),");

			query.Append(" data(EndDate,StartDate,Guid,Type,Encoding,Value,Source) as (");
			query.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,1 as Encoding,d.Value as Value, e.Source as Source from NumericData as d  JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id  where d.EventId in limited");
			query.Append(" union");
			query.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,2 as Encoding,d.Value as Value, e.Source as Source  from JsonData as d  JOIN Tracker as t ON t.Id = d.Type   join Event as e on d.EventId == e.Id where d.EventId in limited");
			query.Append(" union");
			query.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,3 as Encoding,d.Value as Value, e.Source as Source  from StringData as d   JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id  where d.EventId in limited");
			query.Append(" union");
			query.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,4 as Encoding,d.Image as Value, e.Source as Source from ImageData as d  JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id where d.EventId in limited");
			query.Append(")");
			query.Append("select * from data");

			String stmt = query.ToString();

			return GetEventList(param, stmt, uid, dmc);
		}

		/// <summary>
		/// Runs the statement on the resolved user's database and folds the flat rows into one
		/// EventItem per event guid. Each item is filed under the local calendar date of its start.
		/// </summary>
		private SortedDictionary<DateTime, SortedEventItems> GetEventList(List<object> param, string stmt, long uid = -1, RConnection dmc = null)
		{
			// def_gen is null, so an unresolved user throws NotLoggedInException rather than
			// returning null.
			List<EventTmp> tmp = RunAction<List<EventTmp>>(uid, dmc, "GetEventList", null, (RConnection db) =>
			{
				return db.Query<EventTmp>(stmt, param.ToArray());
			});

			// No rows gives null, not an empty dictionary, so callers must check for null.
			if (tmp == null || tmp.Count == 0)
			{
				return null;
			}

            Dictionary<String, EventItem> guid_map = new Dictionary<string, EventItem>();
			// Keys are ordered by SaneDateComparerReverse.
			SortedDictionary<DateTime, SortedEventItems> sorted = new SortedDictionary<DateTime, SortedEventItems>(new SaneDateComparerReverse());

            foreach (EventTmp t in tmp)
            {
                EventItem item = null;
                // The first row of a guid creates the item and files it under its date; later rows
                // of the same guid only add values to it.
                if (!guid_map.TryGetValue(t.Guid, out item))
                {
                    item = new EventItem() 
                    { 
                        Guid = t.Guid,
                        StartDate = t.StartDate,
                        EndDate = t.EndDate,
                        Source = t.Source,
                        NumericItems = new Dictionary<String, Double>(),
                        StringItems = new Dictionary<String, String>(),
                        JsonItems = new Dictionary<String, String>(),
                        ImageItems = new Dictionary<String, String>()
                    };
                    guid_map.Add(item.Guid, item);
                    // The start is converted to local time before taking its date, so an event is
                    // grouped by the local calendar day.
                    DateTime shifted = item.StartDate.ToLocalTime();
                    DateTime cal_date = shifted.Date;
                    SortedEventItems events = null;
                    if (!sorted.TryGetValue(cal_date, out events))
                    {
                        events = new SortedEventItems();
                        sorted.Add(cal_date, events);
                    }
                    events.Add(item);
                }

                // Encodings outside 1 to 4 are skipped. A tracker name appearing twice for one
                // event makes Dictionary.Add throw.
                switch (t.Encoding)
                {
                    case 1:
                        // Numeric values are parsed with the invariant culture, unlike the
                        // parameter getters.
                        item.NumericItems.Add(t.Type, Convert.ToDouble(t.Value, CultureInfo.InvariantCulture));
                        break;
                    case 2:
                        item.JsonItems.Add(t.Type, t.Value);
                        break;
                    case 3:
                        item.StringItems.Add(t.Type, t.Value);
                        break;
                    case 4:
                        item.ImageItems.Add(t.Type, t.Value);
                        break;
                }
            }
            return sorted;
        }
		/// <summary>
		/// Counts numeric values of one tracker in [from, to) that are at least min and whose
		/// source equals `source` exactly. An unresolved user gives 0.
		/// </summary>
		public Double CountNumericDataForTracker(String data_type, DateTime from, DateTime to, Double min, String source, long uid = DEF_USER, RConnection dmc = null)
		{
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();

			return RunAction(uid, dmc, "CountNumericDataForTracker", () =>
			{
				return 0;
			}, (RConnection db) =>
			{
				List<NumericItem> result = db.Query<NumericItem>("SELECT COUNT(d.Value) as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND d.Value >= ? AND e.Source = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, min, source, from, to);
				if (result.Count > 0)
				{
					return result[0].Value;
				}
				return 0;
			});
		}

        /// <summary>
        /// NaN min and null sources mean no value floor and no source filter.
        /// </summary>
        public Double SmartSummedNumericDataForTracker(String data_type, DateTime from, DateTime to, long uid = DEF_USER, RConnection dmc = null)
        {
            return SmartSummedNumericDataForTracker(data_type, from, to, double.NaN, null, uid, dmc);
        }

		/// <summary>
		/// Sums one tracker's numeric values in [from, to), with optional floor and source
		/// prefixes. Instead of adding rows directly, it feeds them through an Overlayer and adds
		/// each value the Overlayer passes to its callback.
		/// </summary>
		public Double SmartSummedNumericDataForTracker(String data_type, DateTime from, DateTime to, Double min, String[] sources, long uid = DEF_USER, RConnection dmc = null)
		{
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();

			return RunAction(uid, dmc, "SummedNumericDataForTracker", () =>
			{
				return 0;
			}, (RConnection db) =>
			{
				// The tracker is looked up through the same connection. An unknown name gives 0
				// without reading any data rows.
				Tracker tr = GetTrackerForName(data_type, uid, db);
				if (tr == null)
				{
					return 0;
				}

				List<object> param = new List<object>();
				StringBuilder query = new StringBuilder();
				query.Append("SELECT d.Value as Value, e.StartDate as StartDate, e.Source as Source FROM NumericData AS d JOIN Event AS e ON d.EventId == e.Id WHERE d.Type = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ?");
				param.Add(tr.Id);
				param.Add(from);
				param.Add(to);
				// NaN is the "no minimum" marker, so no value filter is added.
				if (!Double.IsNaN(min))
				{
					query.Append(" AND d.Value >= ?");
					param.Add(min);
				}

                // Each source is a prefix match. Example: sources {"a","b"} append " AND (
                // e.Source LIKE ? OR e.Source LIKE ? )" bound to "a%" and "b%".
                if (sources != null && sources.Length > 0)
                {
                    Boolean conjuncted = false;
                    query.Append(" AND (");
                    foreach (string s in sources)
                    {
                        if (conjuncted)
                        {
                            query.Append(" OR");
                        }
                        query.Append(" e.Source LIKE ?");
                        param.Add(s + "%");
                        conjuncted = true;
                    }
                    query.Append(" )");
                }

                // Rows reach the Overlayer in start-time order.
                query.Append(" ORDER BY e.StartDate");

				String stmt = query.ToString();

				List<NumericItem> result = db.Query<NumericItem>(stmt, param.ToArray());

				Double total = 0;
				// The callback closes over total, so the sum is whatever the Overlayer emits, not
				// the raw row sum.
				Overlayer overlayer = new Overlayer(new OverlayCache(), (date, value) => { total += value; });
				foreach (var item in result)
				{
					overlayer.inject(item.Source, item.StartDate, item.Value);
				}
				// flush is called once every row has been injected, and total is read only after
				// it.
				overlayer.flush();
				return total;
			});
		}

		
		/// <summary>
		/// Same query as SmartSummedNumericDataForTracker. The callback adds 1 per value the
		/// Overlayer emits instead of the value itself, giving a count of emitted values rather
		/// than of rows read.
		/// </summary>
		public Double SmartCountNumericDataForTracker(String data_type, DateTime from, DateTime to, Double min, String[] sources, long uid = DEF_USER, RConnection dmc = null)
		{
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();

			return RunAction(uid, dmc, "SummedNumericDataForTracker", () =>
			{
				return 0;
			}, (RConnection db) =>
			{
				Tracker tr = GetTrackerForName(data_type, uid, db);
				if (tr == null)
				{
					return 0;
				}

				List<object> param = new List<object>();
				StringBuilder query = new StringBuilder();
				query.Append("SELECT d.Value as Value, e.StartDate as StartDate, e.Source as Source FROM NumericData AS d JOIN Event AS e ON d.EventId == e.Id WHERE d.Type = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ?");
				param.Add(tr.Id);
				param.Add(from);
				param.Add(to);
				if (!Double.IsNaN(min))
				{
					query.Append(" AND d.Value >= ?");
					param.Add(min);
				}

				if (sources != null && sources.Length > 0)
				{
					Boolean conjuncted = false;
					query.Append(" AND (");
					foreach (string s in sources)
					{
						if (conjuncted)
						{
							query.Append(" OR");
						}
						query.Append(" e.Source LIKE ?");
						param.Add(s + "%");
						conjuncted = true;
					}
					query.Append(" )");
				}

				query.Append(" ORDER BY e.StartDate");

				String stmt = query.ToString();

				List<NumericItem> result = db.Query<NumericItem>(stmt, param.ToArray());

				Double total = 0;
				Overlayer overlayer = new Overlayer(new OverlayCache(), (date, value) => { total += 1.0; });
				foreach (var item in result)
				{
					overlayer.inject(item.Source, item.StartDate, item.Value);
				}
				overlayer.flush();
				return total;
			});
		}

		/// <summary>
		/// Plain SQL SUM over one tracker's non-replaced values in [from, to), with no overlaying
		/// and no source or minimum filter. An unresolved user gives 0.
		/// </summary>
		public Double SummedNumericDataForTracker(String data_type, DateTime from, DateTime to, long uid = DEF_USER, RConnection dmc = null)
		{
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();

			return RunAction(uid, dmc, "SummedNumericDataForTracker", () =>
			{
				return 0;
			}, (RConnection db) =>
			{
				List<NumericItem> result = db.Query<NumericItem>("SELECT SUM(d.Value) as Value FROM NumericData AS d JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
				if (result.Count > 0)
				{
					return result[0].Value;
				}
				return 0;
			});
		}

		/// <summary>
		/// Streams numeric rows of the listed trackers whose LocalModified is strictly after
		/// `from`, oldest change first, at most `limit` rows. Replaced events are included, and
		/// their ReplacedByGuid is passed on. The receiver also gets the open connection.
		/// </summary>
		public void SweepOut(ICollection<string> data_types, DateTime from,int limit, Action<RConnection, String, DateTime, DateTime, DateTime, String, String, Double, String> receiver, long uid = DEF_USER, RConnection dmc = null)
		{
			from = from.ToUniversalTime();
			RunAction(uid, dmc, "NumericDataForTracker", false, (RConnection db) =>
			{
				StringBuilder query = new StringBuilder();
				query.Append("SELECT e.ReplacedByGuid as ReplacedByGuid, e.LocalModified as Modified,e.StartDate as StartDate,e.EndDate as EndDate,d.Value as Value,e.Source as Source,t.Name as Type,e.Guid as Guid FROM NumericData AS d ");
				query.Append(" JOIN Tracker as t ON t.Id = d.Type");
				query.Append(" JOIN Event AS e ON d.EventId == e.Id");
				query.Append(" WHERE t.Name in ");
				addTypeList(query, data_types);
				query.Append(" AND e.LocalModified > ?");
				query.Append(" ORDER BY e.LocalModified LIMIT ?");
				String stmt = query.ToString();
				// Because the filter is strictly greater and rows come in LocalModified order,
				// passing the last Modified value back as `from` continues after it.
				foreach (SweepItem item in db.Query<SweepItem>(stmt, from, limit))
				{
					receiver(db, item.Guid, item.StartDate, item.EndDate, item.Modified.ToUniversalTime(), item.Source, item.Type, item.Value, item.ReplacedByGuid);
				}
			});
		}

		/// <summary>
		/// Calls receiver once per non-replaced value of the tracker in [from, to), oldest first,
		/// while the read action is still open. An unresolved user throws.
		/// </summary>
		public void NumericDataForTracker(String data_type, DateTime from, DateTime to, Action<DateTime, Double> receiver, long uid = DEF_USER, RConnection dmc = null)
		{
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();
			RunAction(uid, dmc, "NumericDataForTracker", false, (RConnection db) =>
			{
				List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d " +
					" JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
				foreach (var item in result)
				{
					receiver(item.StartDate, item.Value);
				}
			});
		}

		/// <summary>
		/// As NumericDataForTracker, but the receiver also gets each event's source between the
		/// date and the value.
		/// </summary>
		public void NumericDataForTrackerWithSource(String data_type, DateTime from, DateTime to, Action<DateTime, String, Double> receiver, long uid = DEF_USER, RConnection dmc = null)
		{
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();
			RunAction(uid, dmc, "NumericDataForTracker", false, (RConnection db) =>
			{
				List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value,e.Source as Source FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
				foreach (var item in result)
				{
					receiver(item.StartDate, item.Source, item.Value);
				}
			});
		}

        /// <summary>
        /// The receiver gets (start, JSON text, event guid) in that order, oldest first within
        /// [from, to).
        /// </summary>
        public void JsonDataForTracker(String data_type, DateTime from, DateTime to, Action<DateTime, String, String> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();
			RunAction(uid, dmc, "JsonDataForTracker", false, (RConnection db) =>
            {
                List<JsonItem> result = db.Query<JsonItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d " +
                    " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
                foreach (var item in result)
                {
                    receiver(item.StartDate, item.Value, item.Guid);
                }
            });
        }

		/// <summary>
		/// As JsonDataForTracker, with the source appended as the fourth receiver argument.
		/// </summary>
		public void JsonDataForTrackerWithSource(String data_type, DateTime from, DateTime to, Action<DateTime, String, String, String> receiver, long uid = DEF_USER, RConnection dmc = null)
		{
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();
			RunAction(uid, dmc, "JsonDataForTracker", false, (RConnection db) =>
			{
				List<JsonItem> result = db.Query<JsonItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source FROM JsonData AS d " +
					" JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
				foreach (var item in result)
				{
					receiver(item.StartDate, item.Value, item.Guid, item.Source);
				}
			});
		}

        /// <summary>
        /// Matches the event's RelatedToGuid with no date filter and no ordering.
        /// </summary>
        public void JsonDataForTrackerByRelatedToGuid(String data_type, Guid guid, Action<DateTime, String, String> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            RunAction(uid, dmc, "JsonDataForTracker", false, (RConnection db) =>
            {
                List<JsonItem> result = db.Query<JsonItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND RelatedToGuid = ? AND e.ReplacedByGuid is null", data_type, guid);
                foreach (var item in result)
                {
                    receiver(item.StartDate, item.Value, item.Guid);
                }
            });
        }

        /// <summary>
        /// Counts the tracker's non-replaced JSON values related to guid in [from, to). An
        /// unresolved user gives 0.
        /// </summary>
        public int CountJsonDataForTrackerByRelatedToGuid(String data_type, DateTime from, DateTime to, String guid, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<int>(uid, dmc, "JsonDataForTracker", () =>
            {
                return 0;
            }, (RConnection db) =>
            {
                List<NumericItem> result = db.Query<NumericItem>("SELECT COUNT(d.Value) as Value FROM JsonData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND RelatedToGuid = ? AND e.ReplacedByGuid is null  AND e.StartDate >= ? AND e.StartDate < ?", data_type, guid, from, to);
                if (result != null && result.Count > 0)
                {
                    return (int)result[0].Value;
                }
                return 0;
            });
        }

		/// <summary>
		/// eid is matched against the event's ServerId, not its local Id.
		/// </summary>
		public void JsonDataForTrackerByEventID(String data_type, int eid , Action<DateTime, String, String> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
			RunAction(uid, dmc, "JsonDataForTracker", false, (RConnection db) =>
            {
				List<JsonItem> result = db.Query<JsonItem>("SELECT e.ServerId as Id, e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d " +
					" JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ServerId = ? AND e.ReplacedByGuid is null", data_type,eid);
                foreach (var item in result)
                {
                    receiver(item.StartDate, item.Value, item.Guid);
                }
            });
        }

		/// <summary>
		/// Matches the event's own guid; replaced events are excluded.
		/// </summary>
		public void JsonDataForTrackerByGuid(String data_type, Guid guid, Action<DateTime, String, String> receiver, long uid = DEF_USER, RConnection dmc = null)
		{
			RunAction(uid, dmc, "JsonDataForTracker", false, (RConnection db) =>
			{
				List<JsonItem> result = db.Query<JsonItem>("SELECT e.ServerId as Id, e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d " +
					" JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.Guid = ? AND e.ReplacedByGuid is null", data_type, guid);
				foreach (var item in result)
				{
					receiver(item.StartDate, item.Value, item.Guid);
				}
			});
		}


        /// <summary>
        /// def_gen is null, so an unresolved user throws NotLoggedInException; def covers only the
        /// case where the tracker has no value.
        /// </summary>
        public Double GetLatestNumericValueForType(String data_type, Double def, long uid = DEF_USER, RConnection dmc = null)
		{
			return RunAction(uid, dmc, "GetLatestNumericValueForType", null, (RConnection db) =>
			{
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
				if (result.Count > 0)
				{
					return result[0].Value;
				}
				return def;
			});
		}

        /// <summary>
        /// Same query, but the fallback may be null so callers can tell "no value" apart from a
        /// real number.
        /// </summary>
        public Double? GetLatestNumericValueForTypeNoDefaults(String data_type, Double? def, long uid = DEF_USER, RConnection dmc = null)
		{
			return RunAction(uid, dmc, "GetLatestNumericValueForType", null, (RConnection db) =>
			{
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
				if (result.Count > 0)
				{
					return result[0].Value;
				}
				return def;
			});
		}


		/// <summary>
		/// Only events starting strictly before `before` are considered; the newest of those wins.
		/// </summary>
		public Double GetLatestNumericValueForType(String data_type, DateTime before, Double def, long uid = DEF_USER, RConnection dmc = null)
		{
			before = before.ToUniversalTime();

			return RunAction(uid, dmc, "GetLatestNumericValueForType", null, (RConnection db) =>
			{
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate < ? ORDER BY e.StartDate DESC LIMIT 1", data_type, before);
				if (result.Count > 0)
				{
					return result[0].Value;
				}
				return def;
			});
		}

        /// <summary>
        /// Latest non-replaced numeric value from the source across all trackers, or null when the
        /// source has none.
        /// </summary>
        public NumericItem GetLatestNumericItemForSource(String data_source, long uid = -1, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetLatestNumericItemForSource", null, (RConnection db) =>
            {
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM NumericData AS d  JOIN Tracker " +
						" as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE e.Source = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_source);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

		/// <summary>
		/// Takes the source's latest non-replaced event and reports its start plus the type of its
		/// first numeric row, or failing that its first JSON row. Null when there is no event, or
		/// the event has neither kind of row.
		/// </summary>
		public Tuple<DateTime, String> GetLatestNumericOrJsonItemForSource(String data_source, long uid = -1, RConnection dmc = null)
		{
			return RunAction(uid, dmc, "GetLatestItemForSource", null, (RConnection db) =>
			{
				List<Event> result = db.Query<Event>("SELECT Id,StartDate FROM Event  WHERE Source = ? AND ReplacedByGuid is null ORDER BY StartDate DESC LIMIT 1", data_source);
				if (result.Count == 0)
				{
					return null;
				}
				Event ev = result[0];
				// The type is the data row's own Type column, which other queries join to
				// Tracker.Id; it is not Tracker.Name.
				List<NumericItem> result2 = db.Query<NumericItem>("SELECT Type from NumericData where EventId == ?",ev.Id);
				if (result2.Count != 0)
				{
					return new Tuple<DateTime,String>(ev.StartDate,result2[0].Type);
				}
				List<JsonItem> result3 = db.Query<JsonItem>("SELECT Type from JsonData where EventId == ?",ev.Id);
				if (result3.Count != 0)
				{
					return new Tuple<DateTime,String>(ev.StartDate,result3[0].Type);
				}
				return null;
			});
		}

        /// <summary>
        /// Latest non-replaced numeric value for both the exact source and the exact tracker name,
        /// or null.
        /// </summary>
        public NumericItem GetLatestNumericItemForSourceAndType(String data_source, String data_type, long uid = -1, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetLatestNumericItemForSourceAndType", null, (RConnection db) =>
            {
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM NumericData AS d  JOIN Tracker " +
                        " as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE e.Source = ? AND t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_source, data_type);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

        /// <summary>
        /// JSON counterpart of GetLatestNumericItemForSourceAndType.
        /// </summary>
        public JsonItem GetLatestJsonItemForSourceAndType(String data_source, String data_type, long uid = -1, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetLatestJsonItemForSourceAndType", null, (RConnection db) =>
            {
                List<JsonItem> result = db.Query<JsonItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker " +
                        " as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE e.Source = ? AND t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_source, data_type);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Latest non-replaced JSON value from the source whose tracker is not in data_types. The
        /// name list is built with addTypeList before the action runs and formatted into the SQL
        /// text.
        /// </summary>
        public JsonItem GetLatestJsonItemForSourceExcludingTypes(String data_source, ICollection<string> data_types, long uid = -1, RConnection dmc = null)
        {
            StringBuilder sb = new StringBuilder();
            addTypeList(sb, data_types);
            return RunAction(uid, dmc, "GetLatestJsonItemForSourceAndType", null, (RConnection db) =>
            {
                List<JsonItem> result = db.Query<JsonItem>(String.Format("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker " +
                        " as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE e.Source = ? AND t.Name NOT IN {0} AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", sb.ToString()), data_source);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Latest non-replaced JSON value of the tracker starting strictly before `before`, or
        /// null.
        /// </summary>
        public JsonItem GetLatestJsonItemForType(String data_type, DateTime before, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetLatestJsonItemForType", null, (RConnection db) =>
            {
                List<JsonItem> result = db.Query<JsonItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker " +
                        " as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE  t.Name = ? AND e.ReplacedByGuid is null " +
                        " AND e.StartDate < ? ORDER BY e.StartDate DESC LIMIT 1", data_type, before);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

		/// <summary>
		/// All non-replaced JSON values of the tracker before `before`, newest first. Null when
		/// there are none, never an empty list.
		/// </summary>
		public List<JsonItem> GetAllJsonItemsForType(String data_type, DateTime before, long uid = DEF_USER, RConnection dmc = null)
        {
			return RunAction<List<JsonItem>>(uid, dmc, "GetAllJsonItemsForType", null, (RConnection db) =>
            {
                List<JsonItem> result = db.Query<JsonItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker " +
						" as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE  t.Name = ? AND e.ReplacedByGuid is null " +
						" AND e.StartDate < ? ORDER BY e.StartDate DESC", data_type, before);
                if (result.Count > 0)
                {
                    return result;
                }
                return null;
            });
        }

		/// <summary>
		/// Calls receiver for every non-replaced JSON value of the tracker starting strictly after
		/// `after`, newest first.
		/// </summary>
		public void GetLatestJsonWeatherType(String data_type, DateTime after, Action<JsonItem> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
			RunAction(uid, dmc, "GetLatestWeatherType", false, (RConnection db) =>
              {
				  List<JsonItem> result = db.Query<JsonItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker " +
						  " as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE  t.Name = ? AND e.ReplacedByGuid is null " +
						  " AND e.StartDate > ? ORDER BY e.StartDate DESC", data_type, after);
                  foreach (var item in result)
                  {
                      receiver(item);
                  }
              });
        }

        /// <summary>
        /// Latest non-replaced numeric value of the tracker with its guid, source and name, or
        /// null.
        /// </summary>
        public NumericItem GetLatestNumericItemForType(String data_type, long uid = -1, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetLatestNumericItemForType", null, (RConnection db) =>
            {
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type " +
                        " JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }


        /// <summary>
        /// Earliest start on or after `after` among non-replaced numeric values of any tracker.
        /// Returns `after`, already in UTC, when none exists.
        /// </summary>
        public DateTime GetEarliestNumericDataDate(DateTime after, long uid = DEF_USER, RConnection dmc = null)
        {
			after = after.ToUniversalTime();
			return RunAction(uid, dmc, "GetEarliestNumericDataDate", null, (RConnection db) =>
				{
					List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d " +
						" JOIN Event AS e ON d.EventId == e.Id WHERE e.StartDate >= ? AND e.ReplacedByGuid is null ORDER BY e.StartDate LIMIT 1", after);
					if (result.Count > 0)
					{
						return result[0].StartDate;
					}
					return after;
			});
        }

		/// <summary>
		/// Passes the newest value to receiver and returns true; it returns false when the tracker
		/// has no value. An unresolved user throws.
		/// </summary>
		public Boolean GetLatestNumericValueForType(String data_type, Action<DateTime, double> receiver, long uid = DEF_USER, RConnection dmc = null)
		{
			return RunAction(uid, dmc, "GetLatestNumericValueForType", null, (RConnection db) =>
			{
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
				if (result.Count > 0)
				{
					receiver(result[0].StartDate, result[0].Value);
					return true;
				}
				return false;
			});
		}

		/// <summary>
		/// As the receiver overload above, restricted to starts strictly before `before`.
		/// </summary>
		public Boolean GetLatestNumericValueForType(String data_type, DateTime before, Action<DateTime, double> receiver, long uid = DEF_USER, RConnection dmc = null)
		{
			before = before.ToUniversalTime();

			return RunAction(uid, dmc, "GetLatestNumericValueForType", null, (RConnection db) =>
			{
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate < ? ORDER BY e.StartDate DESC LIMIT 1", data_type, before);
				if (result.Count > 0)
				{
					receiver(result[0].StartDate, result[0].Value);
					return true;
				}
				return false;
			});
		}

        /// <summary>
        /// Newest non-replaced numeric item of the tracker starting strictly before `before`, or
        /// null.
        /// </summary>
        public NumericItem GetLatestNumericItemForType(String data_type, DateTime before, long uid = -1, RConnection dmc = null)
        {
            before = before.ToUniversalTime();

            return RunAction(uid, dmc, "GetLatestNumericItemForType", null, (RConnection db) =>
            {
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM NumericData AS d  JOIN Tracker " +
                        " as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate < ? ORDER BY e.StartDate DESC LIMIT 1", data_type, before);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Earliest non-replaced JSON value of the tracker starting on or after `after`, or null.
        /// </summary>
        public JsonItem GetEarliestJsonItemForType(String data_type, DateTime after, long uid = -1, RConnection dmc = null)
        {
            after = after.ToUniversalTime();

            return RunAction(uid, dmc, "GetLatestJsonItemForType", null, (RConnection db) =>
            {
                List<JsonItem> result = db.Query<JsonItem>("SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker " +
                        " as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE  t.Name = ? AND e.ReplacedByGuid is null " +
                        " AND e.StartDate >= ? ORDER BY e.StartDate LIMIT 1", data_type, after);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Passes the earliest value on or after `after` to receiver and returns whether one
        /// existed.
        /// </summary>
        public Boolean GetEarliestNumericValueForType(String data_type, DateTime after, Action<DateTime, double> receiver, long uid = -1, RConnection dmc = null)
        {
            after = after.ToUniversalTime();

            return RunAction(uid, dmc, "GetEarliestNumericValueForType", null, (RConnection db) =>
            {
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null " +
                        " AND e.StartDate >= ? ORDER BY e.StartDate LIMIT 1", data_type, after);
                if (result.Count > 0)
                {
                    receiver(result[0].StartDate, result[0].Value);
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Same search as GetEarliestNumericValueForType, returning the item (start and value only)
        /// or null.
        /// </summary>
        public NumericItem GetEarliestNumericItemForType(String data_type, DateTime after, long uid = -1, RConnection dmc = null)
        {
            after = after.ToUniversalTime();

            return RunAction(uid, dmc, "GetEarliestNumericItemForType", null, (RConnection db) =>
            {
                List<NumericItem> result = db.Query<NumericItem>("SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null " +
                        " AND e.StartDate >= ? ORDER BY e.StartDate LIMIT 1", data_type, after);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Newest non-replaced image of the tracker with image, thumbnail and Base64 columns, or
        /// null.
        /// </summary>
        public ImageItem GetLatestImageValueForType(String data_type, long uid = -1, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetLatestImageValueForType", null, (RConnection db) =>
            {
                List<ImageItem> result = db.Query<ImageItem>("SELECT e.StartDate as StartDate, e.Guid as Guid, e.Source as Source, t.Name as Type, d.Image as Image, d.Thumb as Thumb, d.Base64 as Base64 FROM ImageData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Looks an image up by event guid without filtering out replaced events.
        /// </summary>
        public ImageItem GetImageByGuid(String guid, long uid = -1, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetLatestImageValueForType", null, (RConnection db) =>
            {
                List<ImageItem> result = db.Query<ImageItem>("SELECT e.StartDate as StartDate, e.Guid as Guid, e.Source as Source, t.Name as Type, d.Image as Image, d.Thumb as Thumb, d.Base64 as Base64 FROM ImageData AS d " +
                        " JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE Guid = ?", guid);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Replaced events are returned too; Replace depends on this to find the event it marks.
        /// </summary>
        public Event GetEventByGuid(String id, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetEventByGuid", null, (RConnection db) =>
            {
                List<Event> result = db.Query<Event>("SELECT * FROM Event WHERE Guid = ?", id);
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Returns 0 when no tracker has the name; AddNumericData treats any id of zero or below as
        /// unknown.
        /// </summary>
        public int GetTypeIdForName(String tracker, long uid = DEF_USER, RConnection dmc = null)
		{
			return RunAction(uid, dmc, "GetTypeIdForName", null, (RConnection db) =>
			{
				List<Tracker> result = db.Query<Tracker>("SELECT * FROM Tracker WHERE Name = ?", tracker);
				if (result.Count > 0)
				{
					return result[0].Id;
				}
                List<Tracker> result2 = db.Query<Tracker>("SELECT * from Tracker");
				return 0;
			});
		}

        /// <summary>
        /// Trackers with a ServerId other than 0, in ServerId order.
        /// </summary>
        public void GetCustomTrackers(Action<Tracker> receiver, long uid = DEF_USER, RConnection dmc = null)
		{
			RunAction(uid, dmc, "GetCustomTrackers", false, (RConnection db) =>
			{
				List<Tracker> result = db.Query<Tracker>("SELECT * FROM Tracker WHERE ServerId != ? order by ServerId", 0);
				foreach (var t in result)
				{
					receiver(t);
				}
			});
		}


		public Tracker GetTrackerForName(String tracker, long uid = DEF_USER, RConnection dmc = null)
		{
			return RunAction(uid, dmc, "GetTrackerForName", null, (RConnection db) =>
			{
				List<Tracker> result = db.Query<Tracker>("SELECT * FROM Tracker WHERE Name = ?", tracker);
				if (result.Count > 0)
				{
					return result[0];
				}
				return null;
			});
		}

		/// <summary>
		/// A ServerId of zero or below returns null without touching the database.
		/// </summary>
		public Tracker GetTrackerForServerId(int tracker,long uid = DEF_USER, RConnection dmc = null)
		{
			if (tracker <= 0)
			{
				return null;
			}
			return RunAction(uid, dmc, "GetTrackerForServerId", null, (RConnection db) =>
				{
					List<Tracker> result = db.Query<Tracker>("SELECT * FROM Tracker WHERE ServerId = ?", tracker);
					if (result.Count > 0)
					{
						return result[0];
					}
					return null;
				});
		}

        /// <summary>
        /// Delegates to the UserData bound to the connection, so the resolved user's mapping is
        /// used.
        /// </summary>
        public String GetUploadTypeNameForId(int tracker, long uid = DEF_USER, RConnection dmc = null)
		{
			return RunAction(uid, dmc, "GetTypeNameForId", null, (RConnection db) =>
			{
				return db.UserData.GetUploadTypeNameForIdx(tracker, db);
			});
		}

		public String GetTypeNameForServerId(int tracker, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction(uid, dmc, "GetTypeNameForId", null, (RConnection db) =>
            {
                return db.UserData.GetTypeNameForServerIdx(tracker, db);
            });
        }

        /// <summary>
        /// Creates one event with the given guid and one data row per value, each stored in the
        /// table matching its tracker's encoding. Returns null when logged out or when the guid
        /// already exists; otherwise it returns the new event.
        /// </summary>
        public Event SetData(String source, Guid guid, DateTime start_date, DateTime end_date, string replacesguid, IDictionary<string, object> values, Boolean signal, String relatedguid = null, long uid = -1, WConnection dmc = null, Boolean uploaded = false)
        {
            if (!IsLoggedIn())
            {
                return null;
            }
			String guids = guid.ToString();
            HashSet<string> changed_trackers = new HashSet<string>();
            HashSet<string> changed_sources = new HashSet<string>();
			start_date = start_date.ToUniversalTime();
			end_date = end_date.ToUniversalTime();


            Event ev = RunWriteAction(uid, dmc, "SetData", null, (WConnection db) =>
            {
                changed_trackers.Clear();
                // A guid that already exists makes the call a no-op returning null, so repeating a
                // write with the same guid adds nothing and fires no hook.
                if (db.Query<Event>("select * from Event where Guid = ?", guids).Count > 0)
                {
                    return null;
                }

                // The event is created first so its Id exists for the data rows. This also marks
                // the replacesguid event as replaced and collects its trackers and source.
                Event ev2 = CreateEvent(source, start_date, end_date, replacesguid, guids, ref changed_trackers, ref changed_sources, db, relatedguid);
                foreach (var kv in values)
                {
                    // -1 with db passed routes the lookup through this write connection, so uid
                    // does not matter here.
                    Tracker tr = GetTrackerForName(kv.Key,-1,db);
                    // Names with no tracker are logged and skipped; the rest of the values are
                    // still written.
                    if (tr == null)
                    {
                        Logger.Log("Skipping an unknown tracker type {0}", kv.Key);
                        continue;
                    }
                    // The encoding chooses the table: decimal to NumericData, text to StringData,
                    // image to ImageData as Base64, json to JsonData.
                    if (tr.Encoding.Equals("decimal"))
                    {
                        NumericData n = new NumericData();
                        n.EventId = ev2.Id;
                        n.Type = tr.Id;
                        n.Value = Convert.ToDouble(kv.Value);
                        db.Insert(n);
                        changed_trackers.Add(kv.Key);
                    }
                    else if (tr.Encoding.Equals("text"))
                    {
                        StringData s = new StringData();
                        s.EventId = ev2.Id;
                        s.Type = tr.Id;
                        s.Value = Convert.ToString(kv.Value);
                        db.Insert(s);
                        changed_trackers.Add(kv.Key);
                    }
                    else if (tr.Encoding.Equals("image"))
                    {
                        ImageData s = new ImageData();
                        s.EventId = ev2.Id;
                        s.Type = tr.Id;
                        s.Base64 = Convert.ToString(kv.Value);
                        db.Insert(s);
                        changed_trackers.Add(kv.Key);
                    }
                    else if (tr.Encoding.Equals("json"))
                    {
                        String v;
                        // JSON trackers store the serialised form of whatever object was given, so
                        // a string value is stored as a quoted JSON string.
                        v = JsonConvert.SerializeObject(kv.Value);
                        JsonData jd = new JsonData();
                        jd.EventId = ev2.Id;
                        jd.Type = tr.Id;
                        jd.Value = v;
                        db.Insert(jd);
                        changed_trackers.Add(kv.Key);
                    }
                    else
                    {
                        Logger.Log("Unknown encoding {0}", tr.Encoding);
                    }
                }
                if (uploaded)
                {
                    ev2.Uploaded = true;
                }
                return ev2;
            });
            // Hooks fire only for a new event, with signal set and no caller connection; the
            // upload-count cache is cleared first.
            if (dmc == null && ev != null && signal)
            {
				UserData udata = GetUserData(uid);
				if (udata != null)
				{
					udata.InvalidateUploadCountCache ();
				}
				SendDataUpdated(changed_trackers, changed_sources, start_date, end_date);
            }
            return ev;
        }

        /// <summary>
        /// Adds one numeric value as a new event with a random guid, starting and ending at `date`,
        /// optionally replacing another event.
        /// </summary>
        public void AddNumericData(String source, String tracker, Double value, DateTime date, String replacesguid = null, long uid = DEF_USER, WConnection dmc = null)
        {
            if (!IsLoggedIn())
            {
                return;
            }
			date = date.ToUniversalTime();
            // Seeded with the tracker name, so the update hook names it.
            HashSet<string> changed_trackers = new HashSet<string> { tracker };
            HashSet<string> changed_sources = new HashSet<string>();
            RunWriteAction(uid, dmc, "SetNumericData", false, (WConnection db) =>
                {
                    int tp = GetTypeIdForName(tracker,-1,db);
                    // An unknown tracker name writes nothing.
                    if (tp <= 0)
                    {
                        return;
                    }
                    Event ev = CreateEvent(source, date, date, replacesguid, null, ref changed_trackers, ref changed_sources, db);
                    NumericData n = new NumericData();
                    n.EventId = ev.Id;
                    n.Type = tp;
                    n.Value = value;
                    db.Insert(n);
                });
			// Without a caller connection, the upload-count cache is cleared and the update hook
			// fires for the single instant `date`.
			if (dmc == null)
			{
				UserData udata = GetUserData(uid);
				if (udata != null)
				{
					udata.InvalidateUploadCountCache ();
				}
	            SendDataUpdated(changed_trackers, changed_sources, date, date);
			}
        }

        /// <summary>
        /// Row shape for the tracker-name queries in LoadTrackers.
        /// </summary>
        class TrackerTmp
        {
            public String Name { get; set; }
        }


        /// <summary>
        /// Adds to changed_trackers the name of every tracker with a numeric, text, JSON or image
        /// value on the event.
        /// </summary>
        private void LoadTrackers(int eid, ref HashSet<string> changed_trackers, RConnection db)
        {
            // Add trackers that this event overlays as a replacement
            HashSet<string> tempupdate = new HashSet<string>();
            List<TrackerTmp> results = db.Query<TrackerTmp>("select t.Name as Name from NumericData as d join Tracker as t on t.Id = d.Type where d.EventId = ?", eid);
            foreach (var item in results)
            {
                tempupdate.Add(item.Name);
            }
            results = db.Query<TrackerTmp>("select t.Name as Name from StringData as d join Tracker as t on t.Id = d.Type where d.EventId = ?", eid);
            foreach (var item in results)
            {
                tempupdate.Add(item.Name);
            }
            results = db.Query<TrackerTmp>("select t.Name as Name from JsonData as d join Tracker as t on t.Id = d.Type where d.EventId = ?", eid);
            foreach (var item in results)
            {
                tempupdate.Add(item.Name);
            }
            results = db.Query<TrackerTmp>("select t.Name as Name from ImageData as d join Tracker as t on t.Id = d.Type where d.EventId = ?", eid);
            foreach (var item in results)
            {
                tempupdate.Add(item.Name);
            }
            foreach (string type in tempupdate)
            {
                changed_trackers.Add(type);
            }
        }

        /// <summary>
        /// Marks the event with guid `replaced` as replaced by `replaces`, and records its trackers
        /// and source as changed. A null or unknown guid does nothing.
        /// </summary>
        private void Replace(string replaced, string replaces, ref HashSet<string> changed_trackers, ref HashSet<string> changed_sources, WConnection dmc)
        {
            if ( replaced != null )
            {
                // DEF_USER is ignored because a connection is passed; the lookup uses that
                // connection's database.
                Event ev = GetEventByGuid(replaced,DEF_USER,dmc);
                if (ev != null)
                {
                    LoadTrackers(ev.Id, ref changed_trackers, dmc);
                    changed_sources.Add(ev.Source);
                    // Once ReplacedByGuid is set, every query filtering "ReplacedByGuid is null"
                    // hides the old event.
                    ev.ReplacedByGuid = replaces;
                    // Bumping LocalModified makes the replaced event reappear in SweepOut, which
                    // selects by LocalModified.
                    ev.LocalModified = DateTime.UtcNow;
                    dmc.Update(ev);
                }
            }
        }

        /// <summary>
        /// Inserts a new event and, when replacesguid is set, hides the event it replaces. A null
        /// guid gets a fresh random one.
        /// </summary>
        private Event CreateEvent(String source, DateTime start_date, DateTime end_date, string replacesguid, String guid, ref HashSet<string> changed_trackers, ref HashSet<string> changed_sources, WConnection db, String relatedguid = null)
        {
            if (guid == null)
            {
                guid = System.Guid.NewGuid().ToString();
            }

			DateTime now = DateTime.UtcNow;

			Event ev = new Event()
			{
				LocalModified = now,
				LocalCreated = now,
				Owner = db.UserId,
				StartDate = start_date,
				EndDate = end_date,
				Source = source,
				Uploaded = false,
				Guid = guid,
				ReplacedByGuid = null,
				ReplacesGuid = replacesguid,
				RelatedToGuid = relatedguid
			};
            // The new event is inserted before the old one is marked. Its own ReplacedByGuid
            // starts null, so it is the visible version.
            db.Insert(ev);
            Replace(replacesguid, guid, ref changed_trackers, ref changed_sources, db);
            changed_sources.Add(source);
            return ev;
        }

        /// <summary>
        /// Deletes each guid by inserting an Application-sourced event with no data rows that
        /// replaces it. Data queries join the data tables, so the marker never shows up as a value.
        /// </summary>
        public void DeleteEvents(IList<string> events, long uid = DEF_USER, WConnection dmc = null)
        {
            HashSet<string> changed_trackers = new HashSet<string>();
            // Seeded with the Application source because every marker event comes from it.
            HashSet<string> changed_sources = new HashSet<string> { SourceName.Application };
            RunWriteAction(uid, dmc, "DeleteEvents", false, (WConnection db) =>
            {
                foreach (String e in events)
                {
                    DateTime now = DateTime.UtcNow;

					Event ev = new Event()
					{
						LocalModified = now,
						LocalCreated = now,
						Owner = db.UserId,
						StartDate = DateTime.UtcNow,
						EndDate = DateTime.UtcNow,
						Source = SourceName.Application,
						Uploaded = false,
						Guid = System.Guid.NewGuid().ToString(),
						ReplacedByGuid = null,
						ReplacesGuid = e,
						RelatedToGuid = null
					};
                    db.Insert(ev);
                    // Each marker replaces one event; the old event's trackers and source go into
                    // the change sets.
                    Replace(e, ev.Guid, ref changed_trackers, ref changed_sources, db);
                }
            });
            if (dmc == null)
            {
				UserData udata = GetUserData(uid);
				if (udata != null)
				{
					udata.InvalidateUploadCountCache ();
				}
				// Deletion has no date span, so the hook gets the full range.
				SendDataUpdated(changed_trackers, changed_sources, DateTime.MinValue, DateTime.MaxValue);
            }
        }

        /// <summary>
        /// Single-guid form of DeleteEvents, using the same marker-event scheme.
        /// </summary>
        public void DeleteEvent(String eid, long uid = DEF_USER, WConnection dmc = null)
        {

            DateTime now = DateTime.UtcNow;
            HashSet<string> changed_trackers = new HashSet<string>();
            HashSet<string> changed_sources = new HashSet<string> { SourceName.Application };
            RunWriteAction(uid, dmc, "DeleteEvent", false, (WConnection db) =>
            {

                Event ev = new Event()
                {
                    LocalModified = now,
                    LocalCreated = now,
                    Owner = db.UserId,
                    StartDate = DateTime.UtcNow,
                    EndDate = DateTime.UtcNow,
                    Source = SourceName.Application,
                    Uploaded = false,
                    Guid = System.Guid.NewGuid().ToString(),
                    ReplacedByGuid = null,
                    ReplacesGuid = eid,
                    RelatedToGuid = null
                };
                db.Insert(ev);
                Replace(eid, ev.Guid, ref changed_trackers, ref changed_sources, db);
            });
            if (dmc == null)
            {
				UserData udata = GetUserData(uid);
				if (udata != null)
				{
					udata.InvalidateUploadCountCache ();
				}
				SendDataUpdated(changed_trackers, changed_sources, DateTime.MinValue, DateTime.MaxValue);
            }
        }

		/// <summary>
		/// Hides every non-replaced event with a value of the tracker in [from, to) by creating an
		/// Application marker event that replaces it. The whole event is hidden, including values
		/// of other trackers.
		/// </summary>
		public void DeleteNumericData(DateTime from, DateTime to, String data_type, long uid = DEF_USER, WConnection dmc = null)
		{
			from = from.ToUniversalTime();
			to = to.ToUniversalTime();
			HashSet<string> changed_trackers = new HashSet<string>();
			HashSet<string> changed_sources = new HashSet<string>();
			RunWriteAction(uid, dmc, "DeleteNumericData", false, (WConnection db) =>
			{
				List<Event> result = db.Query<Event>("SELECT e.* FROM NumericData AS d " +
					" JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
				foreach (var old in result)
				{
					// CreateEvent with the old guid as replacesguid marks the old event and adds
					// all its trackers to changed_trackers.
					CreateEvent(SourceName.Application, DateTime.UtcNow, DateTime.UtcNow, old.Guid, null, ref changed_trackers, ref changed_sources, db);
				}
			});
			if (dmc == null)
			{
				UserData udata = GetUserData(uid);
				if (udata != null)
				{
					udata.InvalidateUploadCountCache ();
				}
				SendDataUpdated(changed_trackers, changed_sources, from, to);
			}
		}

        /// <summary>
        /// With a caller connection, the action runs on that connection's own UserData and uid is
        /// ignored. Otherwise uid is resolved quietly, and def_gen supplies the result if nothing
        /// resolves; without def_gen, NotLoggedInException is thrown.
        /// </summary>
        public T RunWriteAction<T>(long uid, WConnection dmc, String name, Func<T> def_gen, Func<WConnection, T> action)
        {
			if (dmc != null)
			{
				return dmc.UserData.xRunWriteAction(name, action, dmc);
			}
            UserData udata = GetUserData(uid,false);
            if (udata == null)
            {
				if ( def_gen != null )
				{
					return def_gen();
				}
                throw new NotLoggedInException(String.Format("User Id {0} not logged in", uid));
            }
			return udata.xRunWriteAction(name, action, null);
        }

        /// <summary>
        /// Read counterpart of RunWriteAction&lt;T&gt; that also logs any call taking over 1000 ms.
        /// </summary>
        public T RunAction<T>(long uid, RConnection dmc, String name, Func<T> def_gen, Func<RConnection, T> action)
		{
			long start = DateTime.Now.Ticks;
            if (dmc != null)
            {
                T res = dmc.UserData.xRunAction(name, action, dmc);
				DateTime end = DateTime.Now;
				// Ticks elapsed are divided by ticks per millisecond in integer arithmetic; for
				// example, 15,000,000 ticks give 1500 ms, which is logged.
				float span = (end.Ticks - start)/ TimeSpan.TicksPerMillisecond;
				if (span > 1000)
				{
					Logger.Log("Ending run action took {0}ms", span);
				}
				return res;
            }
            UserData udata = GetUserData(uid, false);
            if (udata == null)
            {
				if ( def_gen != null )
				{
					return def_gen();
				}
                throw new NotLoggedInException(String.Format("User Id {0} not logged in", uid));
            }
            T res2 = udata.xRunAction(name, action, null);
			DateTime end2 = DateTime.Now;
			float span2 = (end2.Ticks - start)/ TimeSpan.TicksPerMillisecond;
			if (span2 > 1000)
			{
				Logger.Log("Ending run action took {0}ms", span2);
			}

			return res2;

		}

		/// <summary>
		/// Void read form: ignore_not_logged_in true turns an unresolved user into a silent return.
		/// Timing is logged only when the action actually ran.
		/// </summary>
		public void RunAction(long uid, RConnection dmc, String name, Boolean ignore_not_logged_in, Action<RConnection> action)
		{
			long start = DateTime.Now.Ticks;
			if (dmc != null)
			{
				dmc.UserData.xRunAction(name, action, dmc);
			}
			else
			{
			    UserData udata = GetUserData(uid, false);
				if (udata == null)
				{
					if (ignore_not_logged_in)
					{
						return;
					}
			        throw new NotLoggedInException(String.Format("User Id {0} not logged in", uid));
				}
			    udata.xRunAction(name, action, null);
			}
			DateTime end = DateTime.Now;
			float span = (end.Ticks - start)/ TimeSpan.TicksPerMillisecond;
			if (span > 1000)
			{
				Logger.Log("Ending run action took {0}ms", span);
			}
		}

		/// <summary>
		/// Void write form with the same routing as RunWriteAction&lt;T&gt;, but with no timing log
		/// and a silent return when ignore_not_logged_in is set.
		/// </summary>
		public void RunWriteAction(long uid, WConnection dmc, String name, Boolean ignore_not_logged_in, Action<WConnection> action)
		{
			if (dmc != null)
			{
				dmc.UserData.xRunWriteAction(name, action, dmc);
				return;
			}
		    UserData udata = GetUserData(uid,false);
		    if (udata == null)
		    {
				if (ignore_not_logged_in)
				{
					return;
				}
		        throw new NotLoggedInException(String.Format("User Id {0} not logged in", uid));
		    }
		    udata.xRunWriteAction(name, action, null);
		}
	}   
}
