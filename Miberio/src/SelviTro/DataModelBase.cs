/*
 * Keeps one primary account, its loaded carees and a per-machine settings database behind a single
 * API. Each per-user method resolves a user id to a UserData store through GetUserData, where
 * DEF_USER means the current default user and PRIMARY_USER the account holder. It then runs a SQL
 * delegate through RunAction or RunWriteAction; machine-wide settings go through
 * RunMachineWriteAction instead. Passing an existing connection (dmc) makes a call join that
 * connection, and write methods then skip their change notifications. Replacing or deleting an
 * event here inserts a new Event and stamps the old one's ReplacedByGuid rather than removing
 * rows, so most queries filter on ReplacedByGuid being null. caree_user_data_ doubles as the lock
 * for the caree map and default_user_, and subclasses receive changes by overriding the empty
 * Send* hooks.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace SelviTro
{
    public class DataModelBase
    {
        /// <summary>
        /// Sentinel id -1. In GetUserData it resolves to the current default user, which is the
        /// primary unless SetDefaultUser picked a caree. It is also the value default_user_ holds
        /// when the primary is the default, and what GetUserId returns when no store is found.
        /// </summary>
        public const int DEF_USER = -1;
        /// <summary>
        /// Sentinel id -2. GetUserData returns the primary store for it before the logged-in check
        /// and ignores default_user_, so it reaches the account holder even while a caree is the
        /// default.
        /// </summary>
        public const int PRIMARY_USER = -2;
        /// <summary>
        /// Appended by DbName to every database file name it builds.
        /// </summary>
        private static readonly string DB_SUFFIX = ".a8db";

        /// <summary>
        /// Counter raised and lowered around each RunMachineWriteAction call; incBusy's return
        /// value is handed back to decBusy in the finally block.
        /// </summary>
        private IBusyHandler busy_;
        public ILogger Logger;
        private IThread thread_;


        private IDataPaths paths_;
        private string primary_token_;
        private UserData primary_user_data_;
        /// <summary>
        /// Maps caree user id to its UserData store. The dictionary instance is also the lock
        /// object for the map and for default_user_, which is why SetCarees refills it in place
        /// instead of replacing it.
        /// </summary>
        private Dictionary<long, UserData> caree_user_data_;
        /// <summary>
        /// Either DEF_USER or the id of a caree present in caree_user_data_; SetDefaultUserRaw only
        /// stores a positive id after checking the map, and logout or login resets it to DEF_USER.
        /// </summary>
        private long default_user_;
        /// <summary>
        /// Optional store for the keys listed in MachineParameterName.PrivateKeys; when it is null
        /// those keys are kept in the machine LocalParameter table like any other key.
        /// </summary>
        private IPrivateDataDelegate priv_;
        /// <summary>
        /// Read once in the constructor; RunMachineWriteAction opens a new MachineWConnection on
        /// this path for every call that does not bring its own connection.
        /// </summary>
        private string machinedbpath_;
        /// <summary>
        /// Starts true when the constructor finds no login and is changed only by EnableSequencer
        /// and DisableSequencer, which fire SendSyncStatusChanged on an actual flip.
        /// </summary>
        private bool sync_disabled_;

        /// <summary>
        /// Builds a database file name from a prefix. With prefix "x": machine true gives
        /// "x_app.a8db"; userid 0 or below, including the default -1, gives "x.a8db"; userid 42
        /// gives "x_42.a8db". The machine flag wins over any userid.
        /// </summary>
        public static string DbName(string db_prefix, bool machine, long userid = -1)
        {
            if(machine)
            {
                return string.Format("{0}_app{1}", db_prefix, DB_SUFFIX);
            }
            else if(userid <= 0)
            {
                // Any userid at or below zero, which covers both DEF_USER and PRIMARY_USER, maps
                // to the plain per-prefix name with no id part.
                return string.Format("{0}{1}", db_prefix, DB_SUFFIX);
            }
            else
            {
                return string.Format("{0}_{1}{2}", db_prefix, userid, DB_SUFFIX);
            }
        }

        public DataModelBase(IBusyHandler busy, ILogger logger, IThread thread, IDataPaths paths, IPrivateDataDelegate priv)
        {
            // The machine path must be set before the RunMachineWriteAction call below, which
            // opens its connection on this path.
            machinedbpath_ = paths.getMachineDB();

            busy_ = busy;
            paths_ = paths;
            thread_ = thread;
            Logger = logger;
            priv_ = priv;

            // The primary store is created with DEF_USER as its id; whether anyone is logged in is
            // decided later from its Login, see IsLoggedIn.
            primary_user_data_ = new UserData(busy_, Logger, thread_, DEF_USER, paths_.getPrimaryDB(), false);
            caree_user_data_ = new Dictionary<long, UserData>();
            default_user_ = DEF_USER;

            // The LocalParameter table must exist in the machine database before
            // MigratePrivateKeys and MigrateToken query it a few lines down.
            RunMachineWriteAction<bool>("Create Tables", delegate (MachineWConnection db)
            {
                db.CreateTable<LocalParameter>();
                return true;
            });

            // Private keys are moved to priv_ before MigrateToken reads primary_token through
            // GetMachineParameter, so if that key is one of the private keys its value is already
            // in priv_ when read.
            MigratePrivateKeys();
            MigrateToken();

            // Sync starts disabled exactly when no primary Login exists; SetPrimaryUser(Login,
            // ...) later enables it.
            sync_disabled_ = !IsLoggedIn();
            // Runs last because it needs the login state: with a login it loads the caree stores,
            // otherwise it clears them.
            SynchroniseCareesFromDb();
        }

        /// <summary>
        /// Moves a token found in the primary user database into machine storage, or else loads the
        /// token already held there.
        /// </summary>
        void MigrateToken()
        {
            // A non-empty result means the user database still had a token. It is copied to the
            // machine parameter and the method stops, so the machine value is not read in that
            // case.
            primary_token_ = primary_user_data_.MigrateToken();
            if (!string.IsNullOrEmpty(primary_token_))
            {
                Log("Migrated token to machine storage");
                SetMachineParameter("primary_token", primary_token_);
                return;
            }

            // Falls back to the stored machine value, with "" when none is stored, so
            // primary_token_ is never left null by this method.
            primary_token_ = GetMachineParameter("primary_token", "");
        }

        /// <summary>
        /// Re-reads the primary login and caree list, then reapplies the requested default user
        /// without firing notifications.
        /// </summary>
        public void ReloadFromDb(long default_user = DEF_USER)
        {
            primary_user_data_.RefreshLoginFromDb();
            SynchroniseCareesFromDb();
            // Reset first so that if SetDefaultUser below rejects the id (for example a caree no
            // longer loaded), the primary stays the default instead of a stale caree id.
            default_user_ = DEF_USER;
            SetDefaultUser(default_user, false);
        }

        /// <summary>
        /// Rebuilds caree_user_data_ from the primary user's CareeRecord table; dmc lets a caller
        /// holding a connection, as SetPrimaryUser does, run the read on that same connection.
        /// </summary>
        public void SynchroniseCareesFromDb(RConnection dmc = null)
        {
            if (IsLoggedIn())
            {
                // Time to sync carees
                primary_user_data_.xRunAction<bool>("SynchroniseCarees", delegate (RConnection db)
                {
                    // All caree records are read; SetCarees itself keeps only those flagged
                    // DataLoaded.
                    List<CareeRecord> careelist = db.Query<CareeRecord>("select * from CareeRecord");
                    SetCarees(careelist);
                    return true;
                }, dmc);

            }else
            {
                // When logged out every caree store is dropped, and SetCarees deletes each one's
                // data.
                SetCarees(null);
            }
        }

        // Call on database thread only !!!
        private void SetCarees(List<CareeRecord> desired_carees)
        {

            // Holding the map lock for the whole rebuild means GetUserData and the other readers
            // never see a half-updated set of stores.
            lock (caree_user_data_)
            {
                // flag as bad if not found
                HashSet<long> desired_ids = new HashSet<long>();

                // Work on a copy so stores that already exist keep their UserData instance; only
                // missing ones are created.
                Dictionary<long, UserData> new_map = new Dictionary<long, UserData>(caree_user_data_);

                // make new ones
                if (desired_carees != null)
                {
                    foreach (CareeRecord ci in desired_carees)
                    {
                        // Records without DataLoaded are ignored, so their ids are absent from
                        // desired_ids and any existing store for them is removed below.
                        if (ci.DataLoaded)
                        {
                            desired_ids.Add(ci.UserId);
                            // An id already present keeps its current store; a duplicate record
                            // for the same id is therefore harmless.
                            if (!new_map.ContainsKey(ci.UserId))
                            {
                                UserData ud = new UserData(busy_, Logger, thread_, ci.UserId, paths_.getSecondaryDB(ci.UserId), false);
                                new_map.Add(ci.UserId, ud);
                            }
                        }
                    }
                }

                // The keys are copied first because entries are removed from new_map inside the
                // loop.
                List<long> ids = new List<long>(new_map.Keys);
                foreach (long id in ids)
                {
                    if (!desired_ids.Contains(id))
                    {
                        UserData ud = new_map[id];
                        new_map.Remove(id);
                        // A dropped caree's data is deleted, not just unloaded from memory.
                        // Example: stores {5, 7} with desired [5 loaded, 9 loaded] leave stores
                        // {5, 9}, and 7's data is deleted.
                        ud.DeleteAllData(null);
                    }
                }

                // Update Db map
                caree_user_data_.Clear();
                // The same dictionary object is cleared and refilled because it is also the lock
                // object other methods synchronise on.
                foreach (KeyValuePair<long, UserData> kv in new_map)
                {
                    caree_user_data_.Add(kv.Key, kv.Value);
                }
            }
        }


        /// <summary>
        /// Null when no one is logged in, the same test IsLoggedIn uses.
        /// </summary>
        public Login PrimaryUser
        {
            get
            {
                return primary_user_data_.Login;
            }
        }


        /// <summary>
        /// Returns a snapshot list taken under the lock, so callers may iterate it while the map
        /// changes.
        /// </summary>
        public List<UserData> GetCareeData()
        {
            lock (caree_user_data_)
            {
                return new List<UserData>(caree_user_data_.Values);
            }
        }

        /// <summary>
        /// Looks up one caree record of the primary user and converts it to a CareeItem, or returns
        /// null when there is none.
        /// </summary>
        public CareeItem GetCareeOfPrimaryUserByUserId(long uid)
        {
            return primary_user_data_.xRunAction("GetCarees",
                delegate (RConnection db)
                {
                    List<CareeRecord> descs = db.Query<CareeRecord>("select * from CareeRecord where UserId = ?", uid);
                    foreach (CareeRecord br in descs)
                    {
                        // The summary and params columns hold JSON; asthmasub and activesub come
                        // from the summary, UserParams from a string-to-string dictionary.
                        SummaryData sm = JsonConvert.DeserializeObject<SummaryData>(br.JsonDataSummary);

                        CareeItem item = new CareeItem()
                        {
                            UserId = br.UserId,
                            AvatarUrl = br.AvatarUrl,
                            AvatarData = br.AvatarData,
                            asthmasub = sm.asthmasub,
                            activesub = sm.activesub,
                            UserParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(br.JsonParams),
                            DataLoaded = br.DataLoaded
                        };
                        // Returns on the first record, so with duplicate rows for one UserId only
                        // the first row the query yields is used.
                        return item;
                    }
                    return null;
                }, null);
        }

        public List<CareeItem> GetCarees()
        {
            return GetCareesForPrimaryUser();
        }

        /// <summary>
        /// Lists every caree record, loaded or not; DataLoaded is copied so callers can tell which
        /// ones have a store in caree_user_data_.
        /// </summary>
        public List<CareeItem> GetCareesForPrimaryUser()
        {
            return primary_user_data_.xRunAction("GetCarees",
                delegate (RConnection db)
                {
                    List<CareeItem> rv = new List<CareeItem>();
                    List<CareeRecord> descs = db.Query<CareeRecord>("select * from CareeRecord");
                    foreach (CareeRecord br in descs)
                    {
                        SummaryData sm = JsonConvert.DeserializeObject<SummaryData>(br.JsonDataSummary);

                        CareeItem item = new CareeItem()
                        {
                            UserId = br.UserId,
                            AvatarUrl = br.AvatarUrl,
                            AvatarData = br.AvatarData,
                            asthmasub = sm.asthmasub,
                            activesub = sm.activesub,
                            UserParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(br.JsonParams),
                            DataLoaded = br.DataLoaded
                        };
                        rv.Add(item);
                    }
                    return rv;
                }, null);
        }

        public List<CarerItem> GetCarers()
        {
            return GetCarersForUser(DEF_USER);
        }

        /// <summary>
        /// Lists the carers stored in the given user's database, with the primary account's own
        /// entry, if present, moved to the front.
        /// </summary>
        public List<CarerItem> GetCarersForUser(long uid, RConnection dmc = null)
        {
            // When the user cannot be resolved an empty list is returned instead of an exception.
            return RunAction<List<CarerItem>>(uid, dmc, "GetCarers", delegate ()
            {
                return new List<CarerItem>();
            }, delegate (RConnection db)
            {
                List<CarerItem> rv = new List<CarerItem>();
                CarerItem primary = null;
                List<CarerRecord> descs = db.Query<CarerRecord>("select * from CarerRecord");
                foreach (CarerRecord br in descs)
                {
                    SummaryData sm = JsonConvert.DeserializeObject<SummaryData>(br.JsonDataSummary);

                    CarerItem item = new CarerItem()
                    {
                        UserId = br.UserId,
                        AvatarUrl = br.AvatarUrl,
                        AvatarData = br.AvatarData,
                        asthmasub = sm.asthmasub,
                        activesub = sm.activesub,
                        UserParams = JsonConvert.DeserializeObject<Dictionary<string, string>>(br.JsonParams)
                    };
                    // Carer ids are compared with the primary account id. Example: rows for ids 8,
                    // 3, 12 with primary 3 give [3, 8, 12], the rest keeping query order.
                    if (br.UserId == primary_user_data_.UserId)
                    {
                        primary = item;
                    }else
                    {
                        rv.Add(item);
                    }
                }
                if(primary!=null)
                {
                    rv.Insert(0, primary);
                }
                return rv;
            });
        }


        /// <summary>
        /// Marks a caree as not loaded and deletes its local store. Returns true when logged out
        /// (nothing to unload), false for the primary account or the current default user, true
        /// otherwise.
        /// </summary>
        public bool UnloadAuxilliaryUser(long userid)
        {
            if (!IsLoggedIn())
            {
                return true;
            }
            if(primary_user_data_.UserId == userid)
            {
                return false;
            }
            return primary_user_data_.xRunWriteAction("UnloadAux1",
                delegate (WConnection db)
                {
                    lock (caree_user_data_)
                    {
                        // The current default user cannot be unloaded; SetDefaultUser to another
                        // user must come first. The check sits under the lock so default_user_
                        // cannot change in between.
                        if (default_user_ == userid)
                        {
                            return false;
                        }
                        List<CareeRecord> careerec = db.Query<CareeRecord>("select * from CareeRecord where UserId = ?", userid);
                        UserData ud = null;
                        if (careerec.Count > 0)
                        {
                            CareeRecord cr = careerec[0];
                            if (cr.DataLoaded)
                            {
                                cr.DataLoaded = false;
                                db.Update(cr);
                            }
                        }
                        // Even if the record was already unflagged, a store still in the map is
                        // removed and its data deleted.
                        if (caree_user_data_.TryGetValue(userid, out ud))
                        {
                            caree_user_data_.Remove(userid);
                            ud.DeleteAllData(null);
                        }
                    }
                    return true;
                });
        }

        /// <summary>
        /// Creates a store for a caree, lets init_user fill it, and flags the caree loaded. Returns
        /// false when logged out or the record is gone, true for the primary account or an already
        /// loaded caree.
        /// </summary>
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

            return primary_user_data_.xRunWriteAction("LoadAux1", delegate (WConnection db)
            {
                lock (caree_user_data_)
                {
                    List<CareeRecord> careerec = db.Query<CareeRecord>("select * from CareeRecord where UserId = ?", userid);
                    if (careerec.Count == 0)
                    {
                        // caree no longer exists
                        return false;
                    }
                    CareeRecord cr = careerec[0];
                    // An already flagged caree is not added to the map here; SetCarees adds stores
                    // for flagged records when carees are synchronised.
                    if (cr.DataLoaded)
                    {
                        // already loaded
                        return true;
                    }
                    // init_user runs in its own write action on the caree's database; only after
                    // it returns is the record flagged and the store registered, so an exception
                    // from it leaves the caree unflagged and out of the map.
                    UserData ud = new UserData(busy_, Logger, thread_, userid, paths_.getSecondaryDB(userid), true);
                    ud.xRunWriteAction("LoadAux2", delegate (WConnection udb)
                    {
                        init_user(udb);
                        return true;
                    });
                    cr.DataLoaded = true;
                    db.Update(cr);
                    caree_user_data_.Add(userid, ud);
                    return true;
                }
            });
        }

        /// <summary>
        /// Returns the avatar bytes for a user id, resolving DEF_USER and PRIMARY_USER first; null
        /// when there is no login or no matching caree record.
        /// </summary>
        public byte[] GetAvatarData(long uid = DEF_USER)
        {

            // The lock covers only reading default_user_; the database lookup below runs after it
            // is released.
            lock (caree_user_data_)
            {
                if (uid == PRIMARY_USER)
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

                if (uid == DEF_USER)
                {
                    if (default_user_ <= 0)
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
                        // A caree is the default, so its id is looked up below like any explicit
                        // id.
                        uid = default_user_;
                    }
                }
            }

            // A positive id equal to the primary account's id is served from the in-memory Login
            // without a query.
            if (uid > 0 && primary_user_data_.Login != null && uid == primary_user_data_.UserId)
            {
                return primary_user_data_.Login.AvatarData;
            }

            // Other ids are read from the primary user's CareeRecord table, which works for carees
            // whose data is not loaded.
            CareeItem ci = GetCareeOfPrimaryUserByUserId(uid);
            if (ci != null)
            {
                return ci.AvatarData;
            }

            return null;
        }

        /// <summary>
        /// Resolves an id, including the sentinels, to a concrete user id. With throw_error false,
        /// an unknown or logged-out user yields DEF_USER (-1).
        /// </summary>
        public long GetUserId(long userid = DEF_USER, bool throw_error = true)
        {
            UserData ud = GetUserData(userid, throw_error);
            if (ud == null)
            {
                return DEF_USER;
            }
            else
            {
                return ud.UserId;
            }
        }

        /// <summary>
        /// Resolution order: PRIMARY_USER or the primary's own id gives the primary store, even
        /// when logged out. Otherwise a login is required, DEF_USER maps to the primary or the
        /// default caree, and any other id must be in caree_user_data_. On failure it throws
        /// NotLoggedInException or returns null, depending on throw_error.
        /// </summary>
        public UserData GetUserData(long userid, bool throw_error = true)
        {
            if (userid == PRIMARY_USER || (userid > 0 && userid == primary_user_data_.UserId))
            {
                return primary_user_data_;
            }

            // From here on a login is required; PRIMARY_USER was already served above without this
            // check.
            if (!IsLoggedIn())
            {
                if (throw_error)
                {
                    throw new NotLoggedInException(string.Format("User Id {0} not logged in", userid));
                }
                return null;
            }
            lock (caree_user_data_)
            {
                // Example: with default_user_ = 42, DEF_USER becomes 42 and is looked up in the
                // caree map; with default_user_ = -1 the primary store is returned at once.
                if (userid == DEF_USER)
                {
                    if (default_user_ <= 0)
                    {
                        return primary_user_data_;
                    }
                    userid = default_user_;
                }
                UserData rv = null;
                if (caree_user_data_.TryGetValue(userid, out rv))
                {
                    return rv;
                }
                if(throw_error)
                {
                    throw new NotLoggedInException(string.Format("User Id {0} not logged in", userid));
                }

                return null;
            }
        }

        public long GetDefaultUser()
        {
            return default_user_;
        }


        /// <summary>
        /// Ids at or below zero and the primary's own id all mean the primary and store DEF_USER; a
        /// caree id is accepted only if its store is loaded.
        /// </summary>
        private bool SetDefaultUserRaw(long user_id = DEF_USER)
        {
            lock (caree_user_data_)
            {
                if (user_id <= 0 || (user_id == primary_user_data_.UserId))
                {
                    default_user_ = DEF_USER;
                    return true;
                }
                if (caree_user_data_.ContainsKey(user_id))
                {
                    default_user_ = user_id;
                    return true;
                }
            }
            // Reached for an unloaded or unknown caree id; default_user_ is left unchanged.
            return false;
        }

        /// <summary>
        /// On success and with notify set, listeners get a user-changed event and then full-range
        /// data, parameter, local parameter and avatar updates, since every per-user read now
        /// resolves to another store.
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


        public string PrimaryToken { get { return primary_token_; } }
        /// <summary>
        /// Keeps the in-memory token and the machine parameter in step; Logout calls this with an
        /// empty string.
        /// </summary>
        protected void SetPrimaryToken(string token)
        {
            primary_token_ = token;
            SetMachineParameter("primary_token", token);
        }

        /// <summary>
        /// Installs a new primary account in one write on the primary database. Existing carees are
        /// dropped, the model is reset for the new id, the token is stored, init_user runs, and
        /// carees are reloaded from what is now in the database.
        /// </summary>
        public void SetPrimaryUser(long userid, string token, Action<WConnection> init_user)
        {
            Log("Logging In");

            primary_user_data_.xRunWriteAction("RawLogin1", delegate (WConnection db)
            {
                lock (caree_user_data_)
                {
                    // Carees are cleared under the lock before the reset, so no store of the
                    // previous account stays reachable through GetUserData.
                    SetCarees(null);

                    // ResetModel receives the open write connection, so the reset and everything
                    // after it share one write action.
                    db.UserData.ResetModel(userid, db);

                    SetPrimaryToken(token);

                    // The caller's setup runs after the reset, so rows it writes land in the new
                    // account's data.
                    init_user(db);

                    // The same connection is passed so the caree read joins this write action. It
                    // only reads carees if IsLoggedIn is true at this point, that is, once the
                    // primary Login is set.
                    SynchroniseCareesFromDb(db);

                    // Any earlier caree default is discarded; the new primary account is the
                    // default.
                    default_user_ = DEF_USER;
                }

                return true;
            });
        }

        /// <summary>
        /// Installs the login (with its avatar) as the primary user, as SetPrimaryUser above, then
        /// turns sync on and tells listeners.
        /// </summary>
        public void SetPrimaryUser(Login login, Action<WConnection> init_user)
        {
            // The avatar from the supplied Login is written onto the freshly reset login row in
            // the same write, before the caller's own init_user runs.
            SetPrimaryUser(login.UserId, login.Token, delegate (WConnection db)
            {
                db.UserData.Login.AvatarData = login.AvatarData;
                db.UserData.Login.AvatarUrl = login.AvatarUrl;
                db.Update(db.UserData.Login);
                init_user(db);
            });
            // Sync is enabled and listeners told only after the whole login write has finished.
            EnableSequencer();
            SendUserChangedEvent();
        }

        /// <summary>
        /// Carees are removed before the primary data, then the token is cleared. Does nothing when
        /// not logged in. Sync is turned off; with signal false the user-changed event is left to
        /// the caller.
        /// </summary>
        public void Logout(bool signal = true)
        {
            // When no one is logged in nothing is deleted and no event fires, whatever signal is.
            if (IsLoggedIn())
            {
                Log("Logging Out");
                primary_user_data_.xRunWriteAction("Logout", delegate (WConnection db)
                {
                    lock (caree_user_data_)
                    {
                        SetCarees(null);

                        default_user_ = DEF_USER;
                    }

                    // The primary data is deleted on the same write connection that cleared the
                    // carees.
                    primary_user_data_.DeleteAllData(db);

                    SetPrimaryToken(string.Empty);

                    return true;
                });
                // Runs after the write finishes, so sync status listeners see the account already
                // removed.
                DisableSequencer();
                if (signal)
                {
                    SendUserChangedEvent();
                }
            }
        }

        /// <summary>
        /// Fires SendSyncStatusChanged only when the flag actually flips, so repeated calls are
        /// silent.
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
        /// Like DisableSequencer, signals only on an actual change from disabled to enabled.
        /// </summary>
        public void EnableSequencer()
        {
            if (sync_disabled_)
            {
                sync_disabled_ = false;
                SendSyncStatusChanged();
            }
        }

        public bool isSyncDisabled()
        {
            return sync_disabled_;
        }

        /// <summary>
        /// Login state is defined solely by the primary store having a Login row loaded.
        /// </summary>
        public bool IsLoggedIn()
        {
            return primary_user_data_.Login != null;
        }

        /// <summary>
        /// True when "user-units" is missing (the default is "metric") or exactly "metric"; any
        /// other stored string, for example "Metric", counts as not metric.
        /// </summary>
        public bool IsMetricBase()
        {
            string s = GetParameter("user-units", "metric");
            return s == "metric";
        }

        public string WeightUnitsRawBase()
        {
            string s = GetParameter("user-weight-units", "kg");
            return s;
        }
        public string HeightUnitsRawBase()
        {
            string s = GetParameter("user-height-units", "cm");
            return s;
        }
        public string GlucoseUnitsRawBase()
        {
            string s = GetParameter("user-glucose-units", "mmol/l");
            return s;
        }

        /// <summary>
        /// "mmol/l" maps to METRIC and "mg/dl" to IMPERIAL. A missing key yields "mmol/l", so the
        /// IsMetricBase fallback is reached only for a stored value that is neither, for example
        /// "MMOL/L", since Equals is case-sensitive.
        /// </summary>
        public ExtendedUnits GlucoseUnitsBase()
        {
            string s = GlucoseUnitsRawBase();
            if (s.Equals("mmol/l"))
            {
                return ExtendedUnits.METRIC;
            }
            if (s.Equals("mg/dl"))
            {
                return ExtendedUnits.IMPERIAL;
            }
            if (IsMetricBase())
            {
                return ExtendedUnits.METRIC;
            }
            else
            {
                return ExtendedUnits.IMPERIAL;
            }
        }


        public string HbAc1UnitsRawBase()
        {
            string s = GetParameter("user-hbac1-units", "mmol/mol");
            return s;
        }

        /// <summary>
        /// "mmol/mol" maps to METRIC and "%" to IMPERIAL; as with glucose, only an unrecognised
        /// stored string falls back to the general user-units setting.
        /// </summary>
        public ExtendedUnits HbAc1UnitsBase()
        {
            string s = HbAc1UnitsRawBase();
            if (s.Equals("mmol/mol"))
            {
                return ExtendedUnits.METRIC;
            }
            if (s.Equals("%"))
            {
                return ExtendedUnits.IMPERIAL;
            }
            if (IsMetricBase())
            {
                return ExtendedUnits.METRIC;
            }
            else
            {
                return ExtendedUnits.IMPERIAL;
            }
        }

        /// <summary>
        /// "kg", "lb" and "stone" map to METRIC, IMPERIAL and ANTIQUE. A missing key gives "kg" and
        /// so METRIC; only other strings fall back to IsMetricBase, which never yields ANTIQUE.
        /// </summary>
        public ExtendedUnits WeightUnitsBase()
        {
            string s = WeightUnitsRawBase();
            if (s.Equals("kg"))
            {
                return ExtendedUnits.METRIC;
            }
            if (s.Equals("lb"))
            {
                return ExtendedUnits.IMPERIAL;
            }
            if (s.Equals("stone"))
            {
                return ExtendedUnits.ANTIQUE;
            }

            if (IsMetricBase())
            {
                return ExtendedUnits.METRIC;
            }
            else
            {
                return ExtendedUnits.IMPERIAL;
            }
        }

        /// <summary>
        /// "cm", "in" and "ft/in" map to METRIC, IMPERIAL and ANTIQUE; unrecognised stored strings
        /// fall back to METRIC or IMPERIAL from user-units.
        /// </summary>
        public ExtendedUnits HeightUnitsBase()
        {
            string s = HeightUnitsRawBase();
            if (s.Equals("cm"))
            {
                return ExtendedUnits.METRIC;
            }
            if (s.Equals("in"))
            {
                return ExtendedUnits.IMPERIAL;
            }
            if (s.Equals("ft/in"))
            {
                return ExtendedUnits.ANTIQUE;
            }

            if (IsMetricBase())
            {
                return ExtendedUnits.METRIC;
            }
            else
            {
                return ExtendedUnits.IMPERIAL;
            }
        }

        public void Log(string fmt, params object[] args)
        {
            Logger.Log(fmt, args);
        }

        /// <summary>
        /// Only the primary store's tracker cache is cleared by this base implementation.
        /// </summary>
        protected virtual void InvalidateTrackerCache()
        {
            primary_user_data_.InvalidateTrackerCache();
        }


        /// <summary>
        /// The value is stored as its JSON text, so a null value becomes the string "null" and
        /// reads back as default(T) through GetObjectMachineParameter.
        /// </summary>
        public bool SetObjectMachineParameter<T>(string key, T value, MachineWConnection dmc = null)
        {
            string s = JsonConvert.SerializeObject(value);
            return SetMachineParameter(key, s, dmc);
        }


        /// <summary>
        /// Writes a per-user local parameter and returns true only if the stored text changed. A
        /// null value is stored as "", and an unresolved user throws because no default generator
        /// is passed.
        /// </summary>
        public bool SetLocalParameter(string key, string value, long uid = DEF_USER, WConnection dmc = null)
        {

            if (value == null)
            {
                value = "";
            }

            bool changed = RunWriteAction<bool>(uid, dmc, "SetLocalParameter", null, delegate (WConnection db)
            {
                changed = false;
                // Matches on the key column; an existing row is updated in place and a missing one
                // inserted, so each key keeps one row.
                List<LocalParameter> v = db.Query<LocalParameter>("select * from LocalParameter where id=?", key);
                if (v.Count > 0)
                {
                    LocalParameter p = v[0];
                    if (value.Equals(p.Value))
                    {
                        return false;
                    }
                    p.Value = value;
                    db.Update(p);
                    changed = true;
                }
                else
                {
                    db.Insert(new LocalParameter { Id = key, Value = value });
                    changed = true;
                }

                return changed;
            });
            // Listeners are told only when the call opened its own write; a caller passing dmc
            // gets no event from here.
            if (changed && dmc == null)
            {
                SendLocalParametersUpdated(new HashSet<string>() { key });
            }
            return changed;
        }

        /// <summary>
        /// Writes a per-user parameter together with an uploaded flag and returns true when the
        /// value was changed or inserted. An unresolved user throws from RunWriteAction.
        /// </summary>
        public bool SetParameter(string key, string value, bool uploaded = false, long uid = DEF_USER, WConnection dmc = null)
        {
            bool changed = false;

            if (value == null)
            {
                value = "";
            }


            RunWriteAction(uid, dmc, "SetParameter", false, delegate (WConnection db)
            {
                changed = false;
                List<Parameter> v = db.Query<Parameter>("select * from Parameter where id=?", key);
                if (v.Count > 0)
                {
                    Parameter p = v[0];
                    // Same value: only a promotion of Uploaded from false to true is saved, and
                    // changed stays false, so no event fires.
                    if (value.Equals(p.Value))
                    {
                        if (uploaded && !p.Uploaded)
                        {
                            p.Uploaded = uploaded;
                            db.Update(p);
                        }
                        return;
                    }
                    // A stored value not yet uploaded is not overwritten by an incoming uploaded
                    // one. Example: stored "5" with Uploaded false and incoming "6" with uploaded
                    // true returns false and keeps "5".
                    if (!p.Uploaded & uploaded)
                    {
                        return;
                    }
                    p.Value = value;
                    p.Uploaded = uploaded;
                    db.Update(p);
                    changed = true;
                }
                else
                {
                    db.Insert(new Parameter { Id = key, Value = value, Uploaded = uploaded });
                    changed = true;
                }

                // Reached only after an insert or a real update; the hook runs inside the write,
                // before the commit.
                ParameterChanged(key, value);
            });

            // As in SetLocalParameter, no event is sent when the caller supplied the connection.
            if (changed && dmc == null)
            {
                SendParametersUpdated(new HashSet<string>() { key });
            }
            return changed;
        }


        /// <summary>
        /// Returns the stored text or def when the key is missing; an unresolved user also yields
        /// def instead of throwing.
        /// </summary>
        public string GetParameter(string key, string def = null, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<string>(uid, dmc, "GetParameter", delegate ()
            {
                return def;
            }, delegate (RConnection db)
            {
                List<Parameter> v = db.Query<Parameter>("select * from Parameter where id=?", key);
                if (v.Count > 0)
                {
                    return v[0].Value;
                }
                return def;
            });
        }


        /// <summary>
        /// Same lookup as GetParameter but on the LocalParameter table, again with def for an
        /// unresolved user.
        /// </summary>
        public string GetLocalParameter(string key, string def = null, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<string>(uid, dmc, "GetLocalParameter", delegate ()
            {
                return def;
            }, delegate (RConnection db)
            {
                List<LocalParameter> v = db.Query<LocalParameter>("select * from LocalParameter where id=?", key);
                if (v.Count > 0)
                {
                    return v[0].Value;
                }
                return def;
            });
        }

        /// <summary>
        /// Booleans are stored as "yes" or "no", both of which GetBoolParameter and
        /// GetBoolLocalParameter recognise.
        /// </summary>
        public bool SetBoolParameter(string key, bool value, bool uploaded, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetParameter(key, value ? "yes" : "no", uploaded, uid, dmc);
        }


        public bool SetBoolLocalParameter(string key, bool value, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetLocalParameter(key, value ? "yes" : "no", uid, dmc);
        }

        public bool SetNumericParameter(string key, double value, bool uploaded, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetParameter(key, Convert.ToString(value), uploaded, uid, dmc);
        }

        /// <summary>
        /// Stored through the toIsoString extension so GetDateParameter can parse it with
        /// fromIsoString.
        /// </summary>
        public bool SetDateParameter(string key, DateTime value, bool uploaded, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetParameter(key, value.toIsoString(), uploaded, uid, dmc);
        }

        /// <summary>
        /// Returns def when the key is missing or the text does not parse. Example: stored "abc"
        /// gives def; stored "2.5" gives 2.5 under a culture using "." as its decimal separator.
        /// </summary>
        public double GetNumericParameter(string key, double def, long uid = DEF_USER, RConnection dmc = null)
        {
            string s = GetParameter(key, null, uid, dmc);
            if (s == null)
            {
                return def;
            }
            try
            {
                return Convert.ToDouble(s);
            }
            catch
            {
                return def;
            }
        }

        /// <summary>
        /// Same as GetNumericParameter but with a nullable default, so a caller can pass null to
        /// tell "missing or unparsable" from a real number.
        /// </summary>
        public double? GetNumericParameterNoDefaults(string key, double? def, long uid = DEF_USER, RConnection dmc = null)
        {
            string s = GetParameter(key, null, uid, dmc);
            if (s == null)
            {
                return def;
            }
            try
            {
                return Convert.ToDouble(s);
            }
            catch
            {
                return def;
            }
        }


        /// <summary>
        /// True only for "1" or, ignoring case, "yes", "true" or "on". Everything else, including a
        /// missing key or "no", gives false, so there is no caller default here.
        /// </summary>
        public bool GetBoolParameter(string key, long uid = DEF_USER, RConnection dmc = null)
        {
            string s = GetParameter(key, null, uid, dmc);
            if (s == null)
            {
                return false;
            }
            try
            {
                if (s.Equals("1"))
                {
                    return true;
                }
                if (s.Equals("yes", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (s.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (s.Equals("on", StringComparison.OrdinalIgnoreCase))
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
        /// Unlike GetBoolParameter this has both a true and a false list. Example: "Off" gives
        /// false, "ON" gives true, and "maybe" or a missing key give def.
        /// </summary>
        public bool GetBoolLocalParameter(string key, bool def, long uid = DEF_USER, RConnection dmc = null)
        {
            string s = GetLocalParameter(key, null, uid, dmc);
            if (s == null)
            {
                return def;
            }
            try
            {
                if (s.Equals("yes"))
                {
                    return true;
                }
                if (s.Equals("1"))
                {
                    return true;
                }
                if (s.Equals("yes", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (s.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (s.Equals("on", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (s.Equals("no"))
                {
                    return false;
                }
                if (s.Equals("0"))
                {
                    return false;
                }
                if (s.Equals("no", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                if (s.Equals("false", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                if (s.Equals("off", StringComparison.OrdinalIgnoreCase))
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
        /// Missing or unparsable values return def converted to UTC, so every result is meant to be
        /// in UTC.
        /// </summary>
        public DateTime GetDateParameter(string key, DateTime def, long uid = DEF_USER, RConnection dmc = null)
        {
            string s = GetParameter(key, null, uid, dmc);
            if (s == null)
            {
                return def.ToUniversalTime();
            }
            try
            {
                return s.fromIsoString();
            }
            catch
            {
                return def.ToUniversalTime();
            }
        }

        public bool SetNumericLocalParameter(string key, double value, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetLocalParameter(key, Convert.ToString(value), uid, dmc);
        }

        public bool SetDateLocalParameter(string key, DateTime value, long uid = DEF_USER, WConnection dmc = null)
        {
            return SetLocalParameter(key, value.toIsoString(), uid, dmc);
        }

        public double GetNumericLocalParameter(string key, double def, long uid = DEF_USER, RConnection dmc = null)
        {
            string s = GetLocalParameter(key, null, uid, dmc);
            if (s == null)
            {
                return def;
            }
            try
            {
                return Convert.ToDouble(s);
            }
            catch
            {
                return def;
            }
        }

        public DateTime GetDateLocalParameter(string key, DateTime def, long uid = DEF_USER, RConnection dmc = null)
        {
            string s = GetLocalParameter(key, null, uid, dmc);
            if (s == null)
            {
                return def.ToUniversalTime();
            }
            try
            {
                return s.fromIsoString();
            }
            catch
            {
                return def.ToUniversalTime();
            }
        }

        public bool SetObjectLocalParameter<T>(string key, T value, long uid = DEF_USER, WConnection dmc = null)
        {
            string s = JsonConvert.SerializeObject(value);
            return SetLocalParameter(key, s, uid, dmc);
        }

        /// <summary>
        /// Missing key gives default(T); unreadable JSON is logged with the key and also gives
        /// default(T), so the caller cannot tell the two apart.
        /// </summary>
        public T GetObjectMachineParameter<T>(string key, MachineWConnection dmc = null)
        {
            string s = GetMachineParameter(key, null, dmc);
            if (s == null)
            {
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(s);
            }
            catch (Exception e)
            {
                Log("Error reading {0}: {1}", key, e.Message);
                return default(T);
            }
        }

        /// <summary>
        /// Per-user local parameter counterpart of GetObjectMachineParameter with the same
        /// fallbacks.
        /// </summary>
        public T GetObjectLocalParameter<T>(string key, long uid = DEF_USER, RConnection dmc = null)
        {
            string s = GetLocalParameter(key, null, uid, dmc);
            if (s == null)
            {
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(s);
            }
            catch (Exception e)
            {
                Log("Error reading {0}: {1}", key, e.Message);
                return default(T);
            }
        }


        /// <summary>
        /// Serialises to JSON and stores through SetParameter, so the uploaded rules and events
        /// there apply.
        /// </summary>
        public bool SetObjectParameter<T>(string key, T value, bool uploaded = false, long uid = DEF_USER, WConnection dmc = null)
        {
            string s = JsonConvert.SerializeObject(value);
            return SetParameter(key, s, uploaded, uid, dmc);
        }

        /// <summary>
        /// Reads text through GetParameter and deserialises it, returning default(T) when missing
        /// or when the JSON does not parse.
        /// </summary>
        public T GetObjectParameter<T>(string key, long uid = DEF_USER, RConnection dmc = null)
        {
            string s = GetParameter(key, null, uid, dmc);
            if (s == null)
            {
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(s);
            }
            catch (Exception e)
            {
                Log("Error reading {0}: {1}", key, e.Message);
                return default(T);
            }
        }

        /// <summary>
        /// Empty hook; subclasses override it to publish changes. A null names set, as
        /// SetDefaultUser sends, stands for all parameters.
        /// </summary>
        public virtual void SendParametersUpdated(ISet<string> names)
        {
        }

        /// <summary>
        /// Empty hook. Write methods call it after their own write with the changed tracker names,
        /// changed sources and the affected date range.
        /// </summary>
        public virtual void SendDataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {

        }

        public virtual void SendUserChangedEvent()
        {
        }

        public virtual void SendMachineParametersUpdated(ISet<string> names)
        {
        }

        public virtual void SendLocalParametersUpdated(ISet<string> names)
        {
        }

        /// <summary>
        /// Called from SetParameter while its write action is still open, so an override runs
        /// inside that write.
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
        /// Row shape of the query built by the GetEventsForTrackers overloads. Encoding is the 1 to
        /// 4 tag that GetEventList uses to choose the numeric, JSON, string or image dictionary.
        /// </summary>
        class EventTmp
        {
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            public string Guid { get; set; }
            public string Type { get; set; }
            public int Encoding { get; set; }
            public string Value { get; set; }
            public string Source { get; set; }
        }

        /// <summary>
        /// Single-column row used by LoadTrackers to read tracker names.
        /// </summary>
        class TrackerTmp
        {
            public string Name { get; set; }
        }



        /// <summary>
        /// Appends a parenthesised SQL list of quoted strings, doubling single quotes. Example:
        /// ["a", "b'c"] gives ('a','b''c'); an empty collection gives (); a null element gives ''.
        /// </summary>
        static void addTypeList(StringBuilder sb, ICollection<string> data_types)
        {
            sb.Append("(");
            bool first = true;
            foreach (String dt in data_types)
            {
                if(!first)
                {
                    sb.Append(",");
                }
                sb.Append("'");
                sb.Append(dt?.Replace("'", "''"));
                sb.Append("'");
                first = false;
            }
            sb.Append(")");
        }

        /// <summary>
        /// Returns every value of the events that fall on the newest `limit` distinct days before
        /// `to`, grouped by day and event. Each value is routed to the data table that matches its
        /// tracker's encoding.
        /// </summary>
        public SortedDictionary<DateTime, SortedEventItems> GetEventsForTrackers(ICollection<string> data_types, DateTime to, int limit, long uid = DEF_USER, RConnection dmc = null)
        {
            to = to.ToUniversalTime();
            StringBuilder use_this = new StringBuilder();

            List<object> param = new List<object>();

            // Four id sets are built, one per encoding, so each data table below is only searched
            // for trackers stored in that table; the encoding names are bound as parameters in the
            // same order as the ? marks.
            use_this.Append(" with numeric_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
            addTypeList(use_this, data_types);
            param.Add("decimal");
            use_this.Append(" ),");
            use_this.Append(" json_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
            addTypeList(use_this, data_types);
            param.Add("json");
            use_this.Append(" ),");
            use_this.Append(" image_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
            addTypeList(use_this, data_types);
            param.Add("image");
            use_this.Append(" ),");
            use_this.Append(" string_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
            addTypeList(use_this, data_types);
            param.Add("text");
            use_this.Append(" ),");


            // Collects current (not replaced) events before `to` from all four data tables; union
            // removes duplicate event rows.
            use_this.Append(" events(eid,edate) as (");
            use_this.Append(" select d.EventId as eid, e.StartDate as edate from NumericData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.ReplacedByGuid is null and d.Type in numeric_trackers");
            param.Add(to);
            use_this.Append(" union");
            use_this.Append(" select d.EventId as eid, e.StartDate as edate from JsonData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.ReplacedByGuid is null and d.Type in json_trackers");
            param.Add(to);
            use_this.Append(" union");
            use_this.Append(" select d.EventId as eid, e.StartDate as edate from StringData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.ReplacedByGuid is null and d.Type in string_trackers");
            param.Add(to);
            use_this.Append(" union");
            use_this.Append(" select d.EventId as eid, e.StartDate as edate from ImageData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.ReplacedByGuid is null and d.Type in image_trackers");
            param.Add(to);
            use_this.Append(" ),");
            // The arithmetic treats StartDate as a tick count and turns it into a whole day
            // number. Only the newest `limit` distinct days are kept. Example: events on days D,
            // D-1, D-1, D-5, D-9 with limit 3 keep days D, D-1 and D-5.
            use_this.Append(" byday(eday) as ( select distinct round(((edate-621355968000000000)/10000000)/86400) as eday from events order by eday desc limit ?),");
            // Every event falling on a kept day is included, so the number of events returned is
            // not bounded by limit.
            use_this.Append(" limited(eid) as ( select distinct eid as eid from events where round(((edate-621355968000000000)/10000000)/86400) in byday),");
            param.Add(limit);

            // The data rows are not filtered by tracker again, so a selected event returns all its
            // values, including those of trackers not in data_types.
            use_this.Append(" data(EndDate,StartDate,Guid,Type,Encoding,Value,Source) as (");
            use_this.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,1 as Encoding,d.Value as Value, e.Source as Source from NumericData as d  JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id  where d.EventId in limited");
            use_this.Append(" union");
            use_this.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,2 as Encoding,d.Value as Value, e.Source as Source  from JsonData as d  JOIN Tracker as t ON t.Id = d.Type   join Event as e on d.EventId == e.Id where d.EventId in limited");
            use_this.Append(" union");
            use_this.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,3 as Encoding,d.Value as Value, e.Source as Source  from StringData as d   JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id  where d.EventId in limited");
            use_this.Append(" union");
            use_this.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,4 as Encoding,d.Image as Value, e.Source as Source from ImageData as d  JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id where d.EventId in limited");
            use_this.Append(")");

            use_this.Append("select * from data");

            string stmt = use_this.ToString();

            // Parameter order matters: the four encoding names, then `to` four times, then limit,
            // matching the ? marks as they appear in the statement.
            return GetEventList(param, stmt, uid, dmc);

        }

        /// <summary>
        /// Same shape as the limit overload but selects current events with StartDate in [from, to)
        /// and no day limit.
        /// </summary>
        public SortedDictionary<DateTime, SortedEventItems> GetEventsForTrackers(ICollection<string> data_types, DateTime from, DateTime to, long uid = DEF_USER, RConnection dmc = null)
        {
            to = to.ToUniversalTime();
            from = from.ToUniversalTime();
            StringBuilder use_this = new StringBuilder();

            List<object> param = new List<object>();

            use_this.Append(" with numeric_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
            addTypeList(use_this, data_types);
            param.Add("decimal");
            use_this.Append(" ),");
            use_this.Append(" json_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
            addTypeList(use_this, data_types);
            param.Add("json");
            use_this.Append(" ),");
            use_this.Append(" image_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
            addTypeList(use_this, data_types);
            param.Add("image");
            use_this.Append(" ),");
            use_this.Append(" string_trackers(tid) as (select t.Id from Tracker as t where t.Encoding = ? and t.Name in ");
            addTypeList(use_this, data_types);
            param.Add("text");
            use_this.Append(" ),");

            use_this.Append(" events(eid) as (");
            // The clause lists `to` before `from`, so each branch adds its two parameters in that
            // order.
            use_this.Append(" select d.EventId as eid from NumericData as d  join Event as e on d.EventId == e.Id where e.StartDate < ? AND e.StartDate >= ? AND e.ReplacedByGuid is null and d.Type in numeric_trackers");
            param.Add(to);
            param.Add(from);
            use_this.Append(" union");
            use_this.Append(" select d.EventId as eid from JsonData as d  join Event as e on d.EventId == e.Id where e.StartDate < ?  AND e.StartDate >= ? AND e.ReplacedByGuid is null and d.Type in json_trackers");
            param.Add(to);
            param.Add(from);
            use_this.Append(" union");
            use_this.Append(" select d.EventId as eid from StringData as d  join Event as e on d.EventId == e.Id where e.StartDate < ?  AND e.StartDate >= ? AND e.ReplacedByGuid is null and d.Type in string_trackers");
            param.Add(to);
            param.Add(from);
            use_this.Append(" union");
            use_this.Append(" select d.EventId as eid from ImageData as d  join Event as e on d.EventId == e.Id where e.StartDate < ?  AND e.StartDate >= ? AND e.ReplacedByGuid is null and d.Type in image_trackers");
            param.Add(to);
            param.Add(from);
            use_this.Append(" ),");
            use_this.Append(" limited(eid) as ( select distinct eid as eid from events ),");

            use_this.Append(" data(EndDate,StartDate,Guid,Type,Encoding,Value,Source) as (");
            use_this.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,1 as Encoding,d.Value as Value, e.Source as Source from NumericData as d  JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id  where d.EventId in limited");
            use_this.Append(" union");
            use_this.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,2 as Encoding,d.Value as Value, e.Source as Source  from JsonData as d  JOIN Tracker as t ON t.Id = d.Type   join Event as e on d.EventId == e.Id where d.EventId in limited");
            use_this.Append(" union");
            use_this.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,3 as Encoding,d.Value as Value, e.Source as Source  from StringData as d   JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id  where d.EventId in limited");
            use_this.Append(" union");
            use_this.Append(" select e.EndDate as EndDate,e.StartDate as StartDate,e.Guid as Guid,t.Name as Type,4 as Encoding,d.Image as Value, e.Source as Source from ImageData as d  JOIN Tracker as t ON t.Id = d.Type  join Event as e on d.EventId == e.Id where d.EventId in limited");
            use_this.Append(")");

            use_this.Append("select * from data");

            string stmt = use_this.ToString();

            return GetEventList(param, stmt, uid, dmc);

        }

        /// <summary>
        /// Runs the statement for the user and folds its rows into events grouped by local date.
        /// Returns null when nothing matches; an unresolved user throws, since no default generator
        /// is passed.
        /// </summary>
        SortedDictionary<DateTime, SortedEventItems> GetEventList(List<object> param, string stmt, long uid = DEF_USER, RConnection dmc = null)
        {
            List<EventTmp> objs = RunAction<List<EventTmp>>(uid, dmc, "GetEventList", null, delegate (RConnection db)
            {
                return db.Query<EventTmp>(stmt, param.ToArray());
            });
            if (objs == null || objs.Count == 0)
            {
                return null;
            }

            Dictionary<string, EventItem> guid_to_events = new Dictionary<string, EventItem>();

            // The map is ordered by SaneDateComparerReverse and each day holds a SortedEventItems
            // collection.
            SortedDictionary<DateTime, SortedEventItems> rv = new SortedDictionary<DateTime, SortedEventItems>(new SaneDateComparerReverse());


            foreach (EventTmp et in objs)
            {
                EventItem ei = null;
                // Several rows share one Guid, one per tracker value, so the event is created once
                // and then filled.
                if (!guid_to_events.TryGetValue(et.Guid, out ei))
                {
                    ei = new EventItem()
                    {
                        Guid = et.Guid,
                        StartDate = et.StartDate,
                        EndDate = et.EndDate,
                        Source = et.Source,
                        NumericItems = new Dictionary<string, double>(),
                        StringItems = new Dictionary<string, string>(),
                        JsonItems = new Dictionary<string, string>(),
                        ImageItems = new Dictionary<string, string>()
                    };
                    guid_to_events.Add(ei.Guid, ei);

                    // Days are keyed by the local calendar date of the start. Example: a UTC start
                    // late in the evening can land on the next local date in a zone ahead of UTC.
                    DateTime date = ei.StartDate.ToLocalTime().Date;

                    SortedEventItems sei = null;
                    if (!rv.TryGetValue(date, out sei))
                    {
                        sei = new SortedEventItems();
                        rv.Add(date, sei);
                    }
                    sei.Add(ei);
                }
                switch (et.Encoding)
                {
                    case 1:
                        // Numeric values are parsed with the invariant culture. Dictionary.Add
                        // throws if one event yields two different values for the same tracker and
                        // encoding.
                        ei.NumericItems.Add(et.Type, Convert.ToDouble(et.Value, System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case 2:
                        ei.JsonItems.Add(et.Type, et.Value);
                        break;
                    case 3:
                        ei.StringItems.Add(et.Type, et.Value);
                        break;
                    case 4:
                        ei.ImageItems.Add(et.Type, et.Value);
                        break;
                }
            }
            return rv;

        }

        /// <summary>
        /// Returns up to `count` derived items at or before `to`, newest first, or null when the
        /// user cannot be resolved.
        /// </summary>
        public List<DerivedItem> GetDerivedUpToDate(string data_type, DateTime to, int count, long uid = DEF_USER, RConnection dmc = null)
        {
            to = to.ToUniversalTime();
            return RunAction<List<DerivedItem>>(uid, dmc, "GetDerivedUpToDate", delegate ()
            {
                return null;
            }, delegate (RConnection db)
            {
                List<DerivedData> data = db.Query<DerivedData>(
                    "SELECT * FROM DerivedData as e WHERE e.DataType = ? and e.StartDate <= ? ORDER BY e.StartDate DESC LIMIT ?", data_type, to, count);
                List<DerivedItem> rv = new List<DerivedItem> { };
                foreach (DerivedData claim in data)
                {
                    rv.Add(new DerivedItem { Bucket = claim.Bucket, StartDate = claim.StartDate, EndDate = claim.EndDate, Data = claim.Data, Source = claim.Source, Guid = claim.Guid, Complete = claim.Complete, ModifiedDate = claim.Modified });
                }
                return rv;
            });
        }


        /// <summary>
        /// Counts current values at or above `min` from exactly this source with StartDate in
        /// [from, to); 0 when the user cannot be resolved.
        /// </summary>
        public double CountNumericDataForTracker(string data_type, DateTime from, DateTime to, double min, string source, long uid = DEF_USER, RConnection dmc = null)
        {
            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            return RunAction<double>(uid, dmc, "CountNumericDataForTracker", delegate ()
            {
                return 0;
            }, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT COUNT(d.Value) as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND d.Value >= ? AND e.Source = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, min, source, from, to);
                if (vals.Count > 0)
                {
                    return vals[0].Value;
                }
                return 0;
            });
        }
        /// <summary>
        /// NaN as min and null sources switch both filters off in the overload below.
        /// </summary>
        public double SmartSummedNumericDataForTracker(string data_type, DateTime from, DateTime to, long uid = DEF_USER, RConnection dmc = null, Func<RConnection, DateTime, DateTime, IEnumerator<OverlayIterator.Output>> extra = null)
        {
            return SmartSummedNumericDataForTracker(data_type, from, to, double.NaN, null, uid, dmc, extra);
        }

        /// <summary>
        /// Sums the value of every output the overlay pass produces, so the result depends on
        /// Overlayer and not on a plain SQL SUM.
        /// </summary>
        public double SmartSummedNumericDataForTracker(string data_type, DateTime from, DateTime to, double min, string[] sources,
            long uid = DEF_USER, RConnection dmc = null, Func<RConnection, DateTime, DateTime, IEnumerator<OverlayIterator.Output>> extra = null)
        {
            double total = 0;
            Action<OverlayIterator.Output> receiver = delegate (OverlayIterator.Output p)
            {
                total += p.value;
            };
            SmartSummedNumericEventsForTracker(data_type, from, to, min, sources, receiver, uid, dmc, extra);
            return total;
        }

        /// <summary>
        /// Counts overlay outputs instead of summing them, using the same filters and extra stream.
        /// </summary>
        public double SmartCountNumericDataForTracker(string data_type, DateTime from, DateTime to, double min, string[] sources,
            long uid = DEF_USER, RConnection dmc = null, Func<RConnection, DateTime, DateTime, IEnumerator<OverlayIterator.Output>> extra = null)
        {
            double total = 0;
            Action<OverlayIterator.Output> receiver = delegate (OverlayIterator.Output p)
            {
                total += 1;
            };
            SmartSummedNumericEventsForTracker(data_type, from, to, min, sources, receiver, uid, dmc, extra);
            return total;
        }

        /// <summary>
        /// Streams current numeric values of one tracker in [from, to), merged with an optional
        /// extra stream, through an Overlayer that hands results to consumer. With an unresolved
        /// user or unknown tracker nothing reaches consumer.
        /// </summary>
        public void SmartSummedNumericEventsForTracker(string data_type, DateTime from, DateTime to, double min, string[] sources,
            Action<OverlayIterator.Output> consumer,
            long uid = DEF_USER, RConnection dmc = null, Func<RConnection, DateTime, DateTime, IEnumerator<OverlayIterator.Output>> extra = null)
        {
            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            RunAction(uid, dmc, "SummedNumericDataForTracker", true, delegate (RConnection db)
            {

                // With db supplied, the lookup runs on this connection and uid has no further
                // effect.
                Tracker tr = GetTrackerForName(data_type, uid, db);
                if (tr == null)
                {
                    return;
                }

                List<object> param = new List<object> { };

                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT d.Value as Value, e.StartDate as StartDate, e.EndDate as EndDate, e.Source as Source FROM NumericData AS d JOIN Event AS e ON d.EventId == e.Id WHERE d.Type = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ?");
                param.Add(tr.Id);
                param.Add(from);
                param.Add(to);
                // NaN means no minimum, since no comparison with NaN could be used as a filter.
                if (!double.IsNaN(min))
                {
                    sb.Append(" AND d.Value >= ?");
                    param.Add(min);
                }
                // Sources match by prefix through LIKE, which in SQLite ignores ASCII case.
                // Example: ["watch"] adds AND ( e.Source LIKE 'watch%' ) and matches "Watch-2".
                if (sources != null && sources.Length > 0)
                {
                    bool need_or = false;
                    sb.Append(" AND (");
                    foreach (string s in sources)
                    {
                        if (need_or)
                        {
                            sb.Append(" OR");
                        }
                        sb.Append(" e.Source LIKE ?");
                        param.Add(s + "%");
                        need_or = true;
                    }
                    sb.Append(" )");
                }
                sb.Append(" ORDER BY e.StartDate");

                List<NumericItem> vals = db.Query<NumericItem>(sb.ToString(), param.ToArray());

                // Each call builds a fresh OverlayCache, so nothing carries over between calls.
                Overlayer overlayer = new Overlayer(new OverlayCache(), consumer, false);

                IEnumerator<OverlayIterator.Output> extra_its = null;
                // The extra stream is advanced past items starting before `from`; extra_its
                // becomes null when the stream is exhausted.
                if (extra != null)
                {
                    extra_its = extra(db, from, to);
                    if (extra_its.MoveNext())
                    {
                        while (extra_its != null && extra_its.Current.start_date < from)
                        {
                            if (!extra_its.MoveNext())
                            {
                                extra_its = null;
                            }
                        }
                    }
                    else
                    {
                        extra_its = null;
                    }
                }

                foreach (NumericItem v in vals)
                {
                    // Extra items are injected in start order before each database row whose start
                    // is at or after theirs. Example: extras at 9:00 and 11:00 with rows at 10:00
                    // inject 9:00, then the 10:00 row, with 11:00 left for later.
                    while (extra_its != null && extra_its.Current.start_date <= v.StartDate)
                    {
                        overlayer.inject(extra_its.Current.guid, extra_its.Current.source, extra_its.Current.start_date, extra_its.Current.end_date, extra_its.Current.value);
                        if (!extra_its.MoveNext())
                        {
                            extra_its = null;
                        }
                    }

                    // Database rows are injected with a null guid; only extra items carry their
                    // own guid.
                    overlayer.inject(null, v.Source, v.StartDate, v.EndDate, v.Value);
                }
                    
                // Extra items after the last database row are injected while they start before
                // `to`.
                while (extra_its != null && extra_its.Current.start_date < to)
                {
                    overlayer.inject(extra_its.Current.guid, extra_its.Current.source, extra_its.Current.start_date, extra_its.Current.end_date, extra_its.Current.value);
                    if (!extra_its.MoveNext())
                    {
                        extra_its = null;
                    }
                }


                // Flushed only after all input is injected, so output still held by the overlayer
                // reaches consumer.
                overlayer.flush();
            });
        }

        /// <summary>
        /// Plain SQL SUM over current values in [from, to), independent of source and without
        /// overlay handling; 0 when the user cannot be resolved.
        /// </summary>
        public double SummedNumericDataForTracker(string data_type, DateTime from, DateTime to, long uid = DEF_USER, RConnection dmc = null)
        {
            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            return RunAction(uid, dmc, "SummedNumericDataForTracker", delegate ()
            {
                return 0;
            }, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT SUM(d.Value) as Value FROM NumericData AS d JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
                if (vals.Count > 0)
                {
                    return vals[0].Value;
                }
                return 0;
            });
        }

        /// <summary>
        /// Empty or null sources fall back to the unfiltered sum above.
        /// </summary>
        public double SummedNumericDataForTracker(string data_type, DateTime from, DateTime to, string[] sources, long uid = DEF_USER, RConnection dmc = null)
        {
            if(sources==null || sources.Length<1)
            {
                return SummedNumericDataForTracker(data_type, from, to, uid, dmc);
            }

            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            return RunAction(uid, dmc, "SummedNumericDataForTracker", delegate ()
            {
                return 0;
            }, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT SUM(d.Value) as Value, e.Source as Source FROM NumericData AS d JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? GROUP BY e.Source", data_type, from, to);
                if (vals.Count > 0)
                {
                    double total = 0;
                    foreach (NumericItem ni in vals)
                    {
                        foreach (string s in sources)
                        {
                            // Substring match, unlike the prefix LIKE in
                            // SmartSummedNumericEventsForTracker, and each source group is added
                            // at most once. Example: groups {"phone.app": 10, "watch": 5, null: 3}
                            // with sources ["app", "watch"] give 15.
                            if (ni.Source != null && ni.Source.Contains(s))
                            {
                                total += ni.Value;
                                break;
                            }
                        }
                    } 
                    return total;
                }
                return 0;
            });
        }

        /// <summary>
        /// Passes numeric rows of the given trackers whose LocalModified is after `from`, oldest
        /// change first and at most `limit` rows, to receiver. Replaced events are included, with
        /// ReplacedByGuid passed through.
        /// </summary>
        public void SweepOut(ICollection<string> data_types, DateTime from, int limit, Action<RConnection, string, DateTime, DateTime, DateTime , string, string, double, string> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            from = from.ToUniversalTime();
            RunAction(uid, dmc, "NumericDataForTracker", false, delegate (RConnection db)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT e.ReplacedByGuid as ReplacedByGuid, e.LocalModified as Modified,e.StartDate as StartDate,e.EndDate as EndDate,d.Value as Value,e.Source as Source,t.Name as Type,e.Guid as Guid FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name in ");
                addTypeList(sb, data_types);
                sb.Append(" AND e.LocalModified > ? ORDER BY e.LocalModified LIMIT ?");
                string s = sb.ToString();
                // Tracker names are inlined by addTypeList, so only `from` and `limit` are bound,
                // in that order.
                List<SweepItem> vals = db.Query<SweepItem>(s, from, limit); // NB:  Param order!
                foreach (SweepItem v in vals)
                {
                    receiver(db, v.Guid, v.StartDate, v.EndDate, v.Modified.ToUniversalTime(), v.Source, v.Type, v.Value, v.ReplacedByGuid);
                }
            });
        }

        /// <summary>
        /// Passes start date and value of each current numeric row in [from, to) in start order;
        /// throws if the user cannot be resolved.
        /// </summary>
        public void NumericDataForTracker(string data_type, DateTime from, DateTime to, Action<DateTime, double> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            RunAction(uid, dmc, "NumericDataForTracker", false, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
                foreach (NumericItem v in vals)
                {
                    receiver(v.StartDate, v.Value);
                }
            });
        }


        /// <summary>
        /// As NumericDataForTracker, but receiver also gets source and end date.
        /// </summary>
        public void NumericDataForTrackerWithSource(string data_type, DateTime from, DateTime to, Action<string, DateTime, DateTime, double> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            RunAction(uid, dmc, "NumericDataForTracker", false, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate,e.EndDate as EndDate, d.Value as Value,e.Source as Source FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
                foreach (NumericItem v in vals)
                {
                    receiver(v.Source, v.StartDate, v.EndDate, v.Value);
                }
            });
        }

        /// <summary>
        /// Unlike the other JSON readers this keeps replaced events and passes their
        /// ReplacedByGuid, which is null for current ones.
        /// </summary>
        public void JsonDataForTrackerWithDeleted(string data_type, DateTime from, DateTime to, Action<DateTime, string, string, string> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            RunAction(uid, dmc, "JsonDataForTracker", false, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.ReplacedByGuid as ReplacedByGuid  FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
                foreach (JsonItem v in vals)
                {
                    receiver(v.StartDate, v.Value, v.Guid, v.ReplacedByGuid);
                }
            });
        }

        /// <summary>
        /// Passes each current JSON value of the tracker in [from, to) with its start date and
        /// event Guid.
        /// </summary>
        public void JsonDataForTracker(string data_type, DateTime from, DateTime to, Action<DateTime, string, string> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            RunAction(uid, dmc, "JsonDataForTracker", false, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
                foreach (JsonItem v in vals)
                {
                    receiver(v.StartDate, v.Value, v.Guid);
                }
            });
        }

        /// <summary>
        /// Passes current JSON items of any listed tracker in [from, to), in start order. An empty
        /// collection returns before any query.
        /// </summary>
        public void JsonDataForTrackers(ICollection < string > data_type, DateTime from, DateTime to, Action<JsonItem> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            if (data_type.Count == 0)
            {
                return;
            }

            List<object> param = new List<object> { };
            List<string> t_clause = new List<string> { };

            // One placeholder per tracker. Example: ["a", "b"] gives (t.Name = ? OR t.Name = ?)
            // with parameters a, b, from, to.
            foreach (string d in data_type)
            {
                t_clause.Add(string.Format("t.Name = ?"));
                param.Add(d);
            }

            param.Add(from.ToUniversalTime());
            param.Add(to.ToUniversalTime()); 

            string q = string.Format("SELECT t.Name as Type, e.ReplacedByGuid as ReplacedByGuid, e.RelatedToGuid as RelatedToGuid, e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE ({0}) AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate",String.Join(" OR ", t_clause));
            RunAction(uid, dmc, "JsonDataForTrackers", false, delegate (RConnection db)
            {
                foreach (JsonItem v in db.Query<JsonItem>(q, param.ToArray()))
                {
                    receiver(v);
                }
            });
        }

        /// <summary>
        /// Same as JsonDataForTracker but receiver also gets the event source.
        /// </summary>
        public void JsonDataForTrackerWithSource(string data_type, DateTime from, DateTime to, Action<DateTime, string, string, string> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            RunAction(uid, dmc, "JsonDataForTracker", false, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
                foreach (JsonItem v in vals)
                {
                    receiver(v.StartDate, v.Value, v.Guid, v.Source);
                }
            });
        }

        /// <summary>
        /// Finds current JSON values of the tracker whose event is related to the given Guid; there
        /// is no date filter.
        /// </summary>
        public void JsonDataForTrackerByRelatedToGuid(string data_type, Guid guid, Action<DateTime, string, string, string> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            RunAction(uid, dmc, "JsonDataForTracker", false, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Source as Source, e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND RelatedToGuid = ? AND e.ReplacedByGuid is null", data_type, guid);
                foreach (JsonItem v in vals)
                {
                    if (v != null)
                    {
                        receiver(v.StartDate, v.Value, v.Guid, v.Source);
                    }
                }
            });
        }

        /// <summary>
        /// Same query as JsonDataForTrackerByRelatedToGuid, handing each whole JsonItem to
        /// receiver.
        /// </summary>
        public void JsonItemForTrackerByRelatedToGuid(string data_type, Guid guid, Action<JsonItem> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            RunAction(uid, dmc, "JsonDataForTracker", false, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Source as Source, e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND RelatedToGuid = ? AND e.ReplacedByGuid is null", data_type, guid);
                foreach (JsonItem v in vals)
                {
                    if (v != null)
                    {
                        receiver(v);
                    }
                }
            });
        }

        /// <summary>
        /// Counts current related JSON rows in [from, to) and returns the count as an int; 0 when
        /// the user cannot be resolved.
        /// </summary>
        public int CountJsonDataForTrackerByRelatedToGuid(string data_type, DateTime from, DateTime to, string guid, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<int>(uid, dmc, "JsonDataForTracker", delegate ()
            {
                return 0;
            }, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT COUNT(d.Value) as Value FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND RelatedToGuid = ? AND e.ReplacedByGuid is null  AND e.StartDate >= ? AND e.StartDate < ?", data_type, guid, from, to);
                if (vals != null && vals.Count > 0)
                {
                    return (int)vals[0].Value;
                }
                else
                {
                    return 0;
                }
            });
        }

        /// <summary>
        /// Matches the event's ServerId, not its local Id.
        /// </summary>
        public void JsonDataForTrackerByEventID(string data_type, int eid, Action<DateTime, string, string> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            RunAction(uid, dmc, "JsonDataForTracker", false, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.ServerId as Id, e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ServerId = ? AND e.ReplacedByGuid is null", data_type, eid);
                foreach (JsonItem v in vals)
                {
                    receiver(v.StartDate, v.Value, v.Guid);
                }
            });
        }

        /// <summary>
        /// Matches the event Guid and still requires ReplacedByGuid to be null, so a replaced event
        /// yields no call.
        /// </summary>
        public void JsonDataForTrackerByGuid(string data_type, Guid guid, Action<DateTime, string, string> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            RunAction(uid, dmc, "JsonDataForTracker", false, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.ServerId as Id, e.Guid as Guid, e.StartDate as StartDate,d.Value as Value FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.Guid = ? AND e.ReplacedByGuid is null", data_type, guid);
                foreach (JsonItem v in vals)
                {
                    receiver(v.StartDate, v.Value, v.Guid);
                }
            });
        }

        /// <summary>
        /// def is returned only when no row exists; an unresolved user throws, since the default
        /// generator is null.
        /// </summary>
        public double GetLatestNumericValueForType(string data_type, double def = 0, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<double>(uid, dmc, "GetLatestNumericValueForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
                if (vals.Count > 0)
                {
                    return vals[0].Value;
                }
                return def;
            });
        }

        /// <summary>
        /// Nullable variant, so a caller can pass null as def to detect the no-data case.
        /// </summary>
        public double? GetLatestNumericValueForTypeNoDefaults(string data_type, double? def, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<double?>(uid, dmc, "GetLatestNumericValueForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
                if (vals.Count > 0)
                {
                    return vals[0].Value;
                }
                return def;
            });
        }

        /// <summary>
        /// Newest current value strictly before `before`, or def when there is none.
        /// </summary>
        public double GetLatestNumericValueForType(string data_type, DateTime before, double def, long uid = DEF_USER, RConnection dmc = null)
        {
            before = before.ToUniversalTime();
            return RunAction<double>(uid, dmc, "GetLatestNumericValueForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate < ? ORDER BY e.StartDate DESC LIMIT 1", data_type, before);
                if (vals.Count > 0)
                {
                    return vals[0].Value;
                }
                return def;
            });
        }

        /// <summary>
        /// Newest current numeric item from exactly this source, any tracker, or null.
        /// </summary>
        public NumericItem GetLatestNumericItemForSource(string data_source, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<NumericItem>(uid, dmc, "GetLatestNumericItemForSource", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,e.EndDate as EndDate,d.Value as Value,e.Source as Source, t.Name as Type FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE e.Source = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_source);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Finds the newest current event from the source, then reports its start date and the Type
        /// column of its first numeric row, or else of its first JSON row.
        /// </summary>
        public Tuple<DateTime,string> GetLatestNumericOrJsonItemForSource(string data_source, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<Tuple<DateTime, string>>(uid, dmc, "GetLatestItemForSource", null, delegate (RConnection db)
            {
                List<Event> evs = db.Query<Event>(
                    "SELECT Id,StartDate FROM Event  WHERE Source = ? AND ReplacedByGuid is null ORDER BY StartDate DESC LIMIT 1", data_source);
                if (evs.Count == 0)
                {
                    return null;
                }
                Event ev = evs[0];
                // Type is read straight from the data row's Type column, which other queries join
                // to Tracker.Id, so it holds that id rather than a tracker name.
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT Type from NumericData where EventId == ?", ev.Id);
                if (vals.Count != 0)
                {
                    return new Tuple<DateTime, string>(ev.StartDate, vals[0].Type);
                }
                List<JsonItem> valj = db.Query<JsonItem>(
                    "SELECT Type from JsonData where EventId == ?", ev.Id);
                if (valj.Count != 0)
                {
                    return new Tuple<DateTime, string>(ev.StartDate, valj[0].Type);
                }
                return null;
            });
        }

        /// <summary>
        /// Newest current numeric item from exactly this source for the named tracker, or null.
        /// </summary>
        public NumericItem GetLatestNumericItemForSourceAndType(string data_source, string data_type, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<NumericItem>(uid, dmc, "GetLatestNumericItemForSourceAndType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE e.Source = ? AND t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_source, data_type);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }


        /// <summary>
        /// JSON counterpart of GetLatestNumericItemForSourceAndType.
        /// </summary>
        public JsonItem GetLatestJsonItemForSourceAndType(string data_source, string data_type, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<JsonItem>(uid, dmc, "GetLatestJsonItemForSourceAndType", null, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE e.Source = ? AND t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_source, data_type);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }
        /// <summary>
        /// Newest current JSON item from the source whose tracker is not in data_types; the names
        /// are inlined by addTypeList before the query runs.
        /// </summary>
        public JsonItem GetLatestJsonItemForSourceExcludingTypes(string data_source, ICollection<string> data_types, long uid = DEF_USER, RConnection dmc = null)
        {
            StringBuilder sb = new StringBuilder();
            addTypeList(sb, data_types);
            return RunAction<JsonItem>(uid, dmc, "GetLatestJsonItemForSourceAndType", null, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(string.Format(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE e.Source = ? AND t.Name NOT IN {0} AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1",sb.ToString()), data_source);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }
        /// <summary>
        /// Newest current JSON item of the tracker strictly before `before`, or null.
        /// </summary>
        public JsonItem GetLatestJsonItemForType(string data_type, DateTime before, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<JsonItem>(uid, dmc, "GetLatestJsonItemForType", null, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE  t.Name = ? AND e.ReplacedByGuid is null  AND e.StartDate < ? ORDER BY e.StartDate DESC LIMIT 1", data_type, before);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Returns every current item before `before`, newest first, or null rather than an empty
        /// list when there are none.
        /// </summary>
        public List<JsonItem> GetAllJsonItemsForType(string data_type, DateTime before, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<List<JsonItem>>(uid, dmc, "GetAllJsonItemsForType", null, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value, e.RelatedToGuid as RelatedToGuid, e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE  t.Name = ? AND e.ReplacedByGuid is null  AND e.StartDate < ? ORDER BY e.StartDate DESC", data_type, before);
                if (vals.Count > 0)
                {
                    return vals;
                }
                return null;
            });
        }

        /// <summary>
        /// Passes every current item of the tracker starting after `after` to receiver, newest
        /// first; nothing happens when the user cannot be resolved.
        /// </summary>
        public void GetLatestJsonWeatherType(string data_type, DateTime after, Action<JsonItem> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            RunAction(uid, dmc, "GetLatestWeatherType", false, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE  t.Name = ? AND e.ReplacedByGuid is null  AND e.StartDate > ? ORDER BY e.StartDate DESC", data_type, after);
                foreach (JsonItem v in vals)
                {
                    receiver(v);
                }
            });
        }


        /// <summary>
        /// Newest current numeric item of the tracker, or null.
        /// </summary>
        public NumericItem GetLatestNumericItemForType(string data_type, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<NumericItem>(uid, dmc, "GetLatestNumericItemForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Newest current JSON item of the tracker, or null.
        /// </summary>
        public JsonItem GetLatestJsonItemForType(string data_type, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<JsonItem>(uid, dmc, "GetLatestJsonItemForType", null, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Newest current text item of the tracker, read from StringData, or null.
        /// </summary>
        public StringItem GetLatestTextItemForType(string data_type, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<StringItem>(uid, dmc, "GetLatestStringItemForType", null, delegate (RConnection db)
            {
                List<StringItem> vals = db.Query<StringItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM StringData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Returns the newest item whose source matches any entry, but only among the 10 newest
        /// current items of the tracker; a match older than those is not found.
        /// </summary>
        public NumericItem GetLatestNumericItemForType(string data_type, string[] sources, long uid = DEF_USER, RConnection dmc = null, bool strict = false)
        {
            if (sources==null || sources.Length<1)
            {
                return GetLatestNumericItemForType(data_type, uid, dmc);
            }

            return RunAction<NumericItem>(uid, dmc, "GetLatestNumericItemForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 10", data_type);
                if (vals.Count > 0)
                {
                    foreach (NumericItem v in vals)
                    {
                        foreach (string s in sources)
                        {
                            // strict needs equal text, otherwise a substring is enough. Example:
                            // source "phone.app" matches "app" only when strict is false.
                            if ((!strict && v.Source.Contains(s)) || (strict && v.Source==s))
                            {
                                return v;
                            }
                        }
                    }
                }
                return null;
            });
        }

        /// <summary>
        /// Earliest current event of any kind at or after `after`; with none, `after` itself is
        /// returned, converted to UTC.
        /// </summary>
        public DateTime GetEarliestDataDate(DateTime after, long uid = DEF_USER, RConnection dmc = null)
        {
            after = after.ToUniversalTime();
            return RunAction<DateTime>(uid, dmc, "GetEarliestDataDate", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate FROM Event as e WHERE e.StartDate >= ? AND e.ReplacedByGuid is null ORDER BY e.StartDate LIMIT 1", after);
                if (vals.Count > 0)
                {
                    return vals[0].StartDate;
                }
                return after;
            });
        }


        /// <summary>
        /// Same as GetEarliestDataDate but only for events that have numeric data.
        /// </summary>
        public DateTime GetEarliestNumericDataDate(DateTime after, long uid = DEF_USER, RConnection dmc = null)
        {
            after = after.ToUniversalTime();
            return RunAction<DateTime>(uid, dmc, "GetEarliestNumericDataDate", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d JOIN Event AS e ON d.EventId == e.Id WHERE e.StartDate >= ? AND e.ReplacedByGuid is null ORDER BY e.StartDate LIMIT 1", after);
                if (vals.Count > 0)
                {
                    return vals[0].StartDate;
                }
                return after;
            });
        }

        /// <summary>
        /// Calls receiver with the newest value and returns true, or returns false without calling
        /// it when there is no row.
        /// </summary>
        public bool GetLatestNumericValueForType(string data_type, Action<DateTime, double> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<bool>(uid, dmc, "GetLatestNumericValueForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
                if (vals.Count > 0)
                {
                    receiver(vals[0].StartDate, vals[0].Value);
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// As above, restricted to StartDate strictly before `before`.
        /// </summary>
        public bool GetLatestNumericValueForType(string data_type, DateTime before, Action<DateTime, double> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            before = before.ToUniversalTime();
            return RunAction<bool>(uid, dmc, "GetLatestNumericValueForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate < ? ORDER BY e.StartDate DESC LIMIT 1", data_type, before);
                if (vals.Count > 0)
                {
                    receiver(vals[0].StartDate, vals[0].Value);
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Newest current numeric item before `before`, with guid, source and tracker name.
        /// </summary>
        public NumericItem GetLatestNumericItemForType(string data_type, DateTime before, long uid = DEF_USER, RConnection dmc = null)
        {
            before = before.ToUniversalTime();
            return RunAction<NumericItem>(uid, dmc, "GetLatestNumericItemForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate < ? ORDER BY e.StartDate DESC LIMIT 1", data_type, before);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Oldest current JSON item at or after `after`, or null.
        /// </summary>
        public JsonItem GetEarliestJsonItemForType(string data_type, DateTime after, long uid = DEF_USER, RConnection dmc = null)
        {
            after = after.ToUniversalTime();
            return RunAction<JsonItem>(uid, dmc, "GetLatestJsonItemForType", null, delegate (RConnection db)
            {
                List<JsonItem> vals = db.Query<JsonItem>(
                    "SELECT e.Guid as Guid, e.StartDate as StartDate,d.Value as Value,e.Source as Source, t.Name as Type FROM JsonData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE  t.Name = ? AND e.ReplacedByGuid is null  AND e.StartDate >= ? ORDER BY e.StartDate LIMIT 1", data_type, after);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }


        /// <summary>
        /// Calls receiver with the earliest value at or after `after` and returns whether one was
        /// found.
        /// </summary>
        public bool GetEarliestNumericValueForType(string data_type, DateTime after, Action<DateTime, double> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            after = after.ToUniversalTime();
            return RunAction<bool>(uid, dmc, "GetEarliestNumericValueForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? ORDER BY e.StartDate LIMIT 1", data_type, after);
                if (vals.Count > 0)
                {
                    receiver(vals[0].StartDate, vals[0].Value);
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Only StartDate and Value are selected, so the other fields of the returned item are not
        /// filled from the query.
        /// </summary>
        public NumericItem GetEarliestNumericItemForType(string data_type, DateTime after, long uid = DEF_USER, RConnection dmc = null)
        {
            after = after.ToUniversalTime();
            return RunAction<NumericItem>(uid, dmc, "GetEarliestNumericItemForType", null, delegate (RConnection db)
            {
                List<NumericItem> vals = db.Query<NumericItem>(
                    "SELECT e.StartDate as StartDate,d.Value as Value FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? ORDER BY e.StartDate LIMIT 1", data_type, after);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Newest current image of the tracker, including its image, thumbnail and Base64 columns.
        /// </summary>
        public ImageItem GetLatestImageValueForType(string data_type, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<ImageItem>(uid, dmc, "GetLatestImageValueForType", null, delegate (RConnection db)
            {
                List<ImageItem> vals = db.Query<ImageItem>(
                    "SELECT e.StartDate as StartDate, e.Guid as Guid, e.Source as Source, t.Name as Type, d.Image as Image, d.Thumb as Thumb, d.Base64 as Base64 FROM ImageData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null ORDER BY e.StartDate DESC LIMIT 1", data_type);
                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }


        /// <summary>
        /// No ReplacedByGuid filter, so an image whose event was replaced is still returned.
        /// </summary>
        public ImageItem GetImageByGuid(String guid, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<ImageItem>(uid, dmc, "GetLatestImageValueForType", null, delegate (RConnection db)
            {
                List<ImageItem> vals = db.Query<ImageItem>(
                    "SELECT e.StartDate as StartDate, e.Guid as Guid, e.Source as Source, t.Name as Type, d.Image as Image, d.Thumb as Thumb, d.Base64 as Base64 FROM ImageData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE Guid = ?", guid);

                if (vals.Count > 0)
                {
                    return vals[0];
                }
                return null;
            });
        }


        /// <summary>
        /// Returns the event even if it has been replaced; Replace relies on that to stamp it.
        /// </summary>
        public Event GetEventByGuid(string id, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<Event>(uid, dmc, "GetEventByGuid", null, delegate (RConnection db)
            {
                List<Event> events = db.Query<Event>("SELECT * FROM Event WHERE Guid = ?", id);
                if (events.Count > 0)
                {
                    return events[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Returns the local tracker id, or 0 when the name is unknown, which AddNumericData treats
        /// as "skip".
        /// </summary>
        public int GetTypeIdForName(string tracker, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<int>(uid, dmc, "GetTypeIdForName", null, delegate (RConnection db)
            {
                List<Tracker> types = db.Query<Tracker>("SELECT * FROM Tracker WHERE Name = ?", tracker);
                if (types.Count > 0)
                {
                    return types[0].Id;
                }
                else
                {
                    db.Query<Tracker>("SELECT * from Tracker");
                    return 0;
                }
            });
        }

        /// <summary>
        /// Passes every tracker with the open connection, so receiver can run further queries on
        /// it.
        /// </summary>
        public void GetAllTrackers(Action<Tracker, RConnection> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            RunAction(uid, dmc, "GetCustomTrackers", false, delegate (RConnection db)
            {
                List<Tracker> ctrackers = db.Query<Tracker>("SELECT * FROM Tracker");
                foreach (Tracker t in ctrackers)
                {
                    receiver(t, db);
                }
            });
        }

        /// <summary>
        /// Only trackers with a non-zero ServerId, in ServerId order.
        /// </summary>
        public void GetCustomTrackers(Action<Tracker> receiver, long uid = DEF_USER, RConnection dmc = null)
        {
            RunAction(uid, dmc, "GetCustomTrackers", false, delegate (RConnection db)
            {
                List<Tracker> ctrackers = db.Query<Tracker>("SELECT * FROM Tracker WHERE ServerId != ? order by ServerId", 0);
                foreach (Tracker t in ctrackers)
                {
                    receiver(t);
                }
            });
        }

        public Tracker GetTrackerForName(string tracker, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<Tracker>(uid, dmc, "GetTrackerForName", null, delegate (RConnection db)
            {
                List<Tracker> ctrackers = db.Query<Tracker>("SELECT * FROM Tracker WHERE Name = ?", tracker);
                if (ctrackers.Count > 0)
                {
                    return ctrackers[0];
                }
                return null;
            });
        }

        /// <summary>
        /// Ids of 0 or below return null without a query.
        /// </summary>
        public Tracker GetTrackerForServerId(int tracker, long uid = DEF_USER, RConnection dmc = null)
        {
            if (tracker <= 0)
            {
                return null;
            }
            return RunAction<Tracker>(uid, dmc, "GetTrackerForServerId", null, delegate (RConnection db)
            {
                List<Tracker> ctrackers = db.Query<Tracker>("SELECT * FROM Tracker WHERE ServerId = ?", tracker);
                if (ctrackers.Count > 0)
                {
                    return ctrackers[0];
                }

                return null;
            });
        }

        /// <summary>
        /// Delegates to GetUploadTypeNameForIdx on the store that owns the connection.
        /// </summary>
        public string GetUploadTypeNameForId(int tracker, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<string>(uid, dmc, "GetTypeNameForId", null, delegate (RConnection db)
             {
                 return db.UserData.GetUploadTypeNameForIdx(tracker, db);
             });
        }

        /// <summary>
        /// Delegates to GetTypeNameForServerIdx on the store that owns the connection.
        /// </summary>
        public string GetTypeNameForServerId(int tracker, long uid = DEF_USER, RConnection dmc = null)
        {
            return RunAction<string>(uid, dmc, "GetTypeNameForId", null, delegate (RConnection db)
            {
                return db.UserData.GetTypeNameForServerIdx(tracker, db);
            });
        }



        /// <summary>
        /// Writes one event with one row per known tracker in values. Returns the new Event, or
        /// null when logged out or when an event with this Guid already exists.
        /// </summary>
        public Event SetData(string source, Guid guid, DateTime start_date, DateTime end_date, string replacesguid, IDictionary<string, object> values,
            bool signal = true, string relatedguid = null, long uid = DEF_USER, WConnection dmc = null, bool uploaded = false)
        {
            if (!IsLoggedIn())
            {
                return null;
            }
            string guids = guid.ToString();
            HashSet<string> changed_trackers = new HashSet<string>();
            HashSet<string> changed_sources = new HashSet<string>();
            start_date = start_date.ToUniversalTime();
            end_date = end_date.ToUniversalTime();
            Event ev = RunWriteAction<Event>(uid, dmc, "SetData", null, delegate (WConnection db)
            {
                // Cleared at the start of the delegate, so the set holds only the trackers written
                // by this run.
                changed_trackers.Clear();
                // The Guid check makes repeated delivery of the same event a no-op that returns
                // null and sends no event.
                List<Event> existing_e = db.Query<Event>("select * from Event where Guid = ?", guids);
                if (existing_e.Count > 0)
                {
                    // We already have this
                    return null;
                }
                Event new_e = CreateEvent(source, start_date, end_date, replacesguid, guids, ref changed_trackers, ref changed_sources, db, relatedguid);
                foreach (KeyValuePair < string, object > kv in values)
                {
                    // With db supplied the lookup uses this connection's store, so DEF_USER here
                    // does not redirect to another user.
                    Tracker t = GetTrackerForName(kv.Key, DEF_USER, db);
                    if (t == null)
                    {
                        Logger.Log("Skipping an unknown tracker type {0}", kv.Key);
                        continue;
                    }

                    // The tracker's encoding selects the table: "decimal" to NumericData, "text"
                    // to StringData, "image" to ImageData with the value as Base64, "json" to
                    // JsonData.
                    if (t.Encoding.Equals("decimal"))
                    {
                        NumericData nd = new NumericData { EventId = new_e.Id, Type = t.Id, Value = Convert.ToDouble(kv.Value) };
                        db.Insert(nd);
                        changed_trackers.Add(kv.Key);
                    }
                    else if (t.Encoding.Equals("text"))
                    {
                        StringData sd = new StringData { EventId = new_e.Id, Type = t.Id, Value = Convert.ToString(kv.Value) };
                        db.Insert(sd);
                        changed_trackers.Add(kv.Key);
                    }
                    else if (t.Encoding.Equals("image"))
                        {
                            ImageData sd = new ImageData { EventId = new_e.Id, Type = t.Id, Base64 = Convert.ToString(kv.Value) };
                            db.Insert(sd);
                            changed_trackers.Add(kv.Key);
                    }
                    else if (t.Encoding.Equals("json"))
                    {
                        // JSON trackers take any object and store its serialised text; a string
                        // value is therefore stored as a quoted JSON string.
                        string jval = JsonConvert.SerializeObject(kv.Value);
                        JsonData jd = new JsonData { EventId = new_e.Id, Type = t.Id, Value = jval };
                        db.Insert(jd);
                        changed_trackers.Add(kv.Key);
                    }
                    else
                    {
                        Logger.Log("Unknown encoding {0}", t.Encoding);
                    }
                }
                if (uploaded)
                {
                    new_e.Uploaded = true;
                }
                return new_e;
            });
            // Notification needs a fresh event, no caller connection and signal set; the upload
            // count cache of the user is cleared first.
            if (dmc == null && ev != null && signal)
            {
                GetUserData(uid).InvalidateUploadCountCache();
                SendDataUpdated(changed_trackers, changed_sources, start_date, end_date);
            }
            return ev;
        }

        /// <summary>
        /// Records one numeric value as an event starting and ending at `date`; logged out, it does
        /// nothing.
        /// </summary>
        public void AddNumericData(string source, string tracker, double value,
            DateTime date, string replacesguid = null, long uid = DEF_USER, WConnection dmc = null)
        {
            if (!IsLoggedIn())
            {
                return;
            }
            date = date.ToUniversalTime();
            HashSet<string> changed_trackers = new HashSet<string>() { tracker };
            HashSet<string> changed_sources = new HashSet<string>();
            RunWriteAction(uid, dmc, "SetNumericData", false, delegate (WConnection db)
            {
                // An unknown tracker makes the write do nothing, but the notification below still
                // runs with that tracker name.
                int tid = GetTypeIdForName(tracker, DEF_USER, db);
                if (tid <= 0)
                {
                    return;
                }
                Event ev = CreateEvent(source, date, date, replacesguid, null, ref changed_trackers, ref changed_sources, db);
                NumericData nd = new NumericData { EventId = ev.Id, Type = tid, Value = value };
                db.Insert(nd);
            });

            // The store is looked up again here, so an unresolved uid throws after the write.
            if (dmc == null)
            {
                GetUserData(uid).InvalidateUploadCountCache();
                SendDataUpdated(changed_trackers, changed_sources, date, date);
            }
        }

        /// <summary>
        /// Adds to changed_trackers the names of every tracker that has a row for the event in any
        /// of the four data tables.
        /// </summary>
        private void LoadTrackers(int eid, ref HashSet<string> changed_trackers, RConnection db)
        {
            HashSet<string> tmptype = new HashSet<string>();
            List<TrackerTmp> vals;
            vals = db.Query<TrackerTmp>("select t.Name as Name from NumericData as d join Tracker as t on t.Id = d.Type where d.EventId = ?", eid);
            foreach (TrackerTmp v in vals)
            {
                tmptype.Add(v.Name);
            }
            vals = db.Query<TrackerTmp>("select t.Name as Name from StringData as d join Tracker as t on t.Id = d.Type where d.EventId = ?", eid);
            foreach (TrackerTmp v in vals)
            {
                tmptype.Add(v.Name);
            }
            vals = db.Query<TrackerTmp>("select t.Name as Name from JsonData as d join Tracker as t on t.Id = d.Type where d.EventId = ?", eid);
            foreach (TrackerTmp v in vals)
            {
                tmptype.Add(v.Name);
            }
            vals = db.Query<TrackerTmp>("select t.Name as Name from ImageData as d join Tracker as t on t.Id = d.Type where d.EventId = ?", eid);
            foreach (TrackerTmp v in vals)
            {
                tmptype.Add(v.Name);
            }

            foreach (String s in tmptype)
            {
                changed_trackers.Add(s);
            }
        }

        /// <summary>
        /// Marks the event `replaced` as superseded by `replaces`. Its trackers and source are
        /// added to the change sets so listeners refresh what it used to show. A null or unknown
        /// guid changes nothing.
        /// </summary>
        private void Replace(string replaced, string replaces, ref HashSet<string> changed_trackers, ref HashSet<string> changed_sources, WConnection dmc)
        {
            // Just update all of the existing records
            if (replaced != null)
            {
                Event ev = GetEventByGuid(replaced, DEF_USER, dmc);
                if (ev != null)
                {
                    LoadTrackers(ev.Id, ref changed_trackers, dmc);
                    changed_sources.Add(ev.Source);
                    ev.ReplacedByGuid = replaces;
                    // LocalModified is updated so SweepOut, which reads by LocalModified, picks up
                    // the replacement.
                    ev.LocalModified = DateTime.UtcNow;
                    dmc.Update(ev);
                }
            }
        }

        /// <summary>
        /// Inserts a new event, generating a Guid when none is given, then stamps the event it
        /// replaces if any. Callers use new_e.Id right after, which relies on Insert filling in the
        /// key.
        /// </summary>
        private Event CreateEvent(string source, DateTime start_date, DateTime end_date, string replacesguid, string guid,
            ref HashSet<string> changed_trackers, ref HashSet<string> changed_sources, WConnection db, string relatedguid = null)
        {
            if (guid == null)
            {
                guid = Guid.NewGuid().ToString();
            }

            DateTime now = DateTime.UtcNow;
            Event new_e = new Event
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
            db.Insert(new_e);
            // Runs after the insert, so the old event is stamped only once the event it points to
            // exists in this write.
            Replace(replacesguid, guid, ref changed_trackers, ref changed_sources, db);
            changed_sources.Add(source);
            return new_e;
        }

        /// <summary>
        /// Deletion here is a replacement: each guid gets its own empty Application event that
        /// replaces it, and the old rows stay in place with ReplacedByGuid set.
        /// </summary>
        public void DeleteEvents(IList<String> events, long uid = DEF_USER, WConnection dmc = null)
        {
            HashSet<string> changed_trackers = new HashSet<string>();
            HashSet<string> changed_sources = new HashSet<string>() { SourceName.Application };
            RunWriteAction(uid, dmc, "DeleteEvents", false, delegate (WConnection db)
            {
                foreach (String e in events)
                {
                    DateTime now = DateTime.UtcNow;
                    // Each replacing event has no data rows, so queries filtering on
                    // ReplacedByGuid show nothing for the deleted guid.
                    Event new_e = new Event
                    {
                        LocalModified = now,
                        LocalCreated = now,
                        Owner = db.UserId,
                        StartDate = DateTime.UtcNow,
                        EndDate = DateTime.UtcNow,
                        Source = SourceName.Application,
                        Uploaded = false,
                        Guid = Guid.NewGuid().ToString(),
                        ReplacedByGuid = null,
                        ReplacesGuid = e,
                        RelatedToGuid = null
                    };
                    db.Insert(new_e);
                    Replace(e, new_e.Guid, ref changed_trackers, ref changed_sources, db);
                }
            });
            if (dmc == null)
            {
                GetUserData(uid).InvalidateUploadCountCache();
                SendDataUpdated(changed_trackers, changed_sources, DateTime.MinValue, DateTime.MaxValue);
            }
        }

        /// <summary>
        /// Single-event form of DeleteEvents; the timestamps are taken once, before the write
        /// starts.
        /// </summary>
        public void DeleteEvent(string eid, long uid = DEF_USER, WConnection dmc = null)
        {
            DateTime now = DateTime.UtcNow;

            HashSet<string> changed_trackers = new HashSet<string>();
            HashSet<string> changed_sources = new HashSet<string>() { SourceName.Application };
            RunWriteAction(uid, dmc, "DeleteEvent", false, delegate (WConnection db)
            {
                Event new_e = new Event
                {
                    LocalModified = now,
                    LocalCreated = now,
                    Owner = db.UserId,
                    StartDate = DateTime.UtcNow,
                    EndDate = DateTime.UtcNow,
                    Source = SourceName.Application,
                    Uploaded = false,
                    Guid = Guid.NewGuid().ToString(),
                    ReplacedByGuid = null,
                    ReplacesGuid = eid,
                    RelatedToGuid = null
                };
                db.Insert(new_e);
                Replace(eid, new_e.Guid, ref changed_trackers, ref changed_sources, db);
            });
            if (dmc == null)
            {
                GetUserData(uid).InvalidateUploadCountCache();
                SendDataUpdated(changed_trackers, changed_sources, DateTime.MinValue, DateTime.MaxValue);
            }
        }

        /// <summary>
        /// Replaces every current event of the tracker in [from, to) with an empty Application
        /// event.
        /// </summary>
        public void DeleteNumericData(DateTime from, DateTime to, string data_type, long uid = DEF_USER, WConnection dmc = null)
        {
            from = from.ToUniversalTime();
            to = to.ToUniversalTime();
            HashSet<string> changed_trackers = new HashSet<string>();
            HashSet<string> changed_sources = new HashSet<string>();
            RunWriteAction(uid, dmc, "DeleteNumericData", false, delegate (WConnection db)
            {
                List<Event> evs = db.Query<Event>(
                    "SELECT e.* FROM NumericData AS d  JOIN Tracker as t ON t.Id = d.Type JOIN Event AS e ON d.EventId == e.Id WHERE t.Name = ? AND e.ReplacedByGuid is null AND e.StartDate >= ? AND e.StartDate < ? ORDER BY e.StartDate", data_type, from, to);
                foreach (Event e in evs)
                {
                    // Replace marks whole events, so other trackers' values in the same events
                    // disappear too, and LoadTrackers adds those trackers to changed_trackers.
                    CreateEvent(SourceName.Application, DateTime.UtcNow, DateTime.UtcNow, e.Guid, null, ref changed_trackers, ref changed_sources, db);
                }
            });
            if (dmc == null)
            {
                GetUserData(uid).InvalidateUploadCountCache();
                SendDataUpdated(changed_trackers, changed_sources, from, to);
            }
        }


        /// <summary>
        /// With dmc, runs on that connection's own store and uid is not used. Otherwise the user is
        /// resolved without throwing; if that fails, def_gen supplies the result, and with no
        /// def_gen NotLoggedInException is thrown.
        /// </summary>
        public T RunWriteAction<T>(long uid, WConnection dmc, string name, Func<T> def_gen, Func<WConnection, T> action)
        {
            if (dmc != null)
            {
                return dmc.UserData.xRunWriteAction<T>(name, action, dmc);
            }
            UserData ud = GetUserData(uid, false);
            if (ud == null)
            {
                if (def_gen != null)
                {
                    return def_gen();
                }
                throw new NotLoggedInException(string.Format("User Id {0} not logged in", uid));
            }
            return ud.xRunWriteAction<T>(name, action);
        }

        /// <summary>
        /// Read path with the same dmc and def_gen rules as RunWriteAction, plus a log line when a
        /// call takes over a second. A null def_gen means an unresolved user throws.
        /// </summary>
        public T RunAction<T>(long uid, RConnection dmc, string name, Func<T> def_gen, Func<RConnection, T> action)
        {

            long starttick = System.DateTime.Now.Ticks;
            if (dmc != null)
            {
                T rv = dmc.UserData.xRunAction<T>(name, action, dmc);
                System.DateTime time = System.DateTime.Now;
                long ticks = time.Ticks;
                // Ticks are 100 ns, so dividing by 10000 gives whole milliseconds. Example:
                // 12,345,678 ticks give 1234 ms, which is logged.
                float delta = (ticks - starttick) / 10000L;
                if (delta > 1000)
                {
                    Logger.Log("Ending run action took {0}ms", delta);
                }
                return rv;
            }

            UserData ud = GetUserData(uid, false);
            if (ud == null)
            {
                if (def_gen != null)
                {
                    return def_gen();
                }
                throw new NotLoggedInException(string.Format("User Id {0} not logged in", uid));
            }
            T result = ud.xRunAction<T>(name, action);
            System.DateTime t = System.DateTime.Now;
            long t1 = t.Ticks;
            float d = (t1 - starttick) / 10000L;

            if (d > 1000)
            {
                Logger.Log("Ending run action took {0}ms", d);
            }
            return result;
        }

        /// <summary>
        /// void read path. ignore_not_logged_in true makes an unresolved user a silent no-op; false
        /// makes it throw.
        /// </summary>
        public void RunAction(long uid, RConnection dmc, string name, bool ignore_not_logged_in, Action<RConnection> action)
        {
            long starttick = System.DateTime.Now.Ticks;
            if (dmc != null)
            {
                dmc.UserData.xRunAction(name, action, dmc);
            }
            else
            {

                UserData ud = GetUserData(uid, false);
                if (ud == null)
                {
                    if (ignore_not_logged_in)
                    {
                        return;
                    }
                    throw new NotLoggedInException(string.Format("User Id {0} not logged in", uid));
                }
                ud.xRunAction(name, action);
            }
            System.DateTime time = System.DateTime.Now;
            long ticks = time.Ticks;
            float delta = (ticks - starttick) / 10000L;

            if (delta > 1000)
            {
                Logger.Log("Ending run action took {0}ms", delta);
            }
        }


        /// <summary>
        /// void write path with the same rule as the void read path, but without timing.
        /// </summary>
        public void RunWriteAction(long uid, WConnection dmc, string name, bool ignore_not_logged_in, Action<WConnection> action)
        {
            if (dmc != null)
            {
                dmc.UserData.xRunWriteAction(name, action, dmc);
                return;
            }
            UserData ud = GetUserData(uid, false);
            if (ud == null)
            {
                if (ignore_not_logged_in)
                {
                    return;
                }
                throw new NotLoggedInException(string.Format("User Id {0} not logged in", uid));
            }
            ud.xRunWriteAction(name, action);
        }

        /// <summary>
        /// Moves every private key still in the machine LocalParameter table into priv_, deleting
        /// each row after handing it over. All moves share one machine write.
        /// </summary>
        private void MigratePrivateKeys(MachineWConnection dmc = null)
        {
            if (priv_ == null)
            {
                return;
            }

            RunMachineWriteAction<bool>("MigratePrivateKeys", delegate (MachineWConnection db)
            {
                foreach (String k in MachineParameterName.PrivateKeys)
                {
                    List<LocalParameter> v = db.Query<LocalParameter>("select * from LocalParameter where id=?", k);
                    if (v.Count > 0)
                    {
                        // Deleted only after SetPrivateValue returns, so an exception there leaves
                        // the row in the table.
                        priv_.SetPrivateValue(k, v[0].Value);
                        db.Delete<LocalParameter>(k);
                    }
                }

                return true;
            }, dmc);

        }


        /// <summary>
        /// Only the key is logged, never the value.
        /// </summary>
        public string GetMachineParameter(string key, string def, MachineWConnection dmc = null)
        {


            string s = GetMachineParameterInner(key, def, dmc);
            Log("Get Machine Parameter: {0}", key);
            return s;
        }

        /// <summary>
        /// Private keys are read from priv_ when it exists. Everything else is read from the
        /// machine table through the write path, so reads also take the exclusive lock and run in a
        /// transaction.
        /// </summary>
        private string GetMachineParameterInner(string key, string def, MachineWConnection dmc = null)
        {
            if (priv_ != null && MachineParameterName.PrivateKeys.Contains(key))
            {
                return priv_.GetPrivateValue(key, def);
            }
            return RunMachineWriteAction<string>("GetLocalParameter", delegate (MachineWConnection db)
            {
                List<LocalParameter> v = db.Query<LocalParameter>("select * from LocalParameter where id=?", key);
                if (v.Count > 0)
                {
                    return v[0].Value;
                }
                return def;
            }, dmc);
        }

        /// <summary>
        /// Logs the key only, then stores the value as in SetMachineParameterInner.
        /// </summary>
        public bool SetMachineParameter(string key, string value, MachineWConnection dmc = null)
        {
            Log("Setting Machine Parameter {0}", key);
            return SetMachineParameterInner(key, value, dmc);
        }

        /// <summary>
        /// Null becomes "". Private keys go to priv_, whose result decides the event; other keys
        /// use the machine table. Returns true only on a real change.
        /// </summary>
        private bool SetMachineParameterInner(string key, string value, MachineWConnection dmc = null)
        {
            if (value == null)
            {
                value = "";
            }
            // These keys never reach the machine table while priv_ exists.
            if (priv_ != null && MachineParameterName.PrivateKeys.Contains(key))
            {
                bool b = priv_.SetPrivateValue(key, value);
                if (b)
                {
                    SendMachineParametersUpdated(new HashSet<string>() { key });
                }
                return b;
            }

            bool changed = RunMachineWriteAction<bool>("SetLocalParameter", delegate (MachineWConnection db)
            {
                changed = false;
                List<LocalParameter> v = db.Query<LocalParameter>("select * from LocalParameter where id=?", key);
                if (v.Count > 0)
                {
                    LocalParameter p = v[0];
                    if (value.Equals(p.Value))
                    {
                        return false;
                    }
                    p.Value = value;
                    db.Update(p);
                    changed = true;
                }
                else
                {
                    db.Insert(new LocalParameter { Id = key, Value = value });
                    changed = true;
                }

                return changed;
            }, dmc);
            if (changed && dmc == null)
            {
                SendMachineParametersUpdated(new HashSet<string>() { key });
            }
            return changed;
        }



        /// <summary>
        /// Runs action in a transaction on the machine database and returns its result. Without
        /// dmc, it opens a connection, holds the write lock while running and disposes the
        /// connection afterwards. A supplied dmc must belong to this model and is used without
        /// locking or disposing.
        /// </summary>
        public T RunMachineWriteAction<T>(string name, Func<MachineWConnection, T> action, MachineWConnection dmc = null)
        {
            bool took_busy_ctr = busy_.incBusy();
            bool do_write = false;

            try
            {
                if (dmc == null)
                {
                    dmc = new MachineWConnection(machinedbpath_, this);
                    do_write = true;
                }
                else if(this!=dmc.DataModel)
                {
                    // A connection opened by another DataModelBase is refused, since this model's
                    // lock would not cover it.
                    throw new LockException("Invalid Connection for Model");
                }
                bool flag_retry = false;
                while (true)
                {
                    if (do_write)
                    {
                        // Waits 10 s, logs which action holds the lock, then waits up to 120 s
                        // more before giving up with LockException.
                        if (!machinedblock_.TryEnterWriteLock(10 * 1000))
                        {
                            lock (machinedbdebuglock_)
                            {
                                Log("Write lock for {0}, current write is {1}", name, string.IsNullOrEmpty(machinedbwriteholder_) ? "none" : machinedbwriteholder_);
                            }
                            if (!machinedblock_.TryEnterWriteLock(120 * 1000))
                            {
                                throw new LockException("Write lock");
                            }
                            Log("Write lock for {0}, succeeded", name);
                        }
                        lock (machinedbdebuglock_)
                        {
                            machinedbwriteholder_ = name;
                        }
                    }
                    try
                    {
                        T rv = default(T);
                        // The result is captured inside the transaction delegate, so rv stays
                        // default(T) if the transaction throws.
                        dmc.RunInTransaction(() => rv = action(dmc));
                        if (flag_retry)
                        {
                            Log("Db succeeded after retry");
                        }
                        return rv;
                    }
                    catch (SQLiteException se)
                    {
                        // Only restart for busy
                        if (se.Result != SQLite3.Result.Busy)
                        {
                            // Only a SQLite Busy result is retried; any other SQLite error goes to
                            // the outer catch, is logged and rethrown.
                            throw;
                        }
                    }
                    finally
                    {
                        // The lock is released and the connection disposed on every pass, whether
                        // it succeeded or failed, so a retry re-locks and reopens.
                        if (do_write)
                        {
                            machinedblock_.ExitWriteLock();
                            lock (machinedbdebuglock_)
                            {
                                machinedbwriteholder_ = "";
                            }
                            dmc.Dispose();
                        }
                    }
                    // Reached only after a Busy error; a caller-supplied connection is reused for
                    // the retry.
                    Log("Db locked (write) - retrying");
                    if (do_write)
                    {
                        dmc = new MachineWConnection(machinedbpath_, this);
                    }
                    flag_retry = true;
                    // Short pause between retries. The loop has no retry count, so it repeats as
                    // long as the database reports Busy.
                    thread_.SyncSleep(0.05);
                }
            }
            catch (Exception e)
            {
                Log("DB exception: {0}", e.Message);
                throw;
            }
            finally
            {
                // Balances incBusy even when the action throws.
                busy_.decBusy(took_busy_ctr);
            }
        }

        /// <summary>
        /// Guards machinedbwriteholder_, which is written while the lock is held and read by a
        /// thread waiting for it.
        /// </summary>
        readonly object machinedbdebuglock_ = new object();
        /// <summary>
        /// Name of the action holding the machine write lock, or "" when none; used only in the
        /// wait log message.
        /// </summary>
        string machinedbwriteholder_ = "";
        /// <summary>
        /// Only its write lock is used, so machine actions run one at a time.
        /// </summary>
        ReaderWriterLockSlim machinedblock_ = new ReaderWriterLockSlim();


    }
}
