/*
 * Owns one user's SQLite database file and routes every access through xRunAction for reads and
 * xRunWriteAction for writes. Those open a connection per call, guard it with this instance's
 * reader/writer lock, run writes in a transaction, retry whenever SQLite reports Busy, and keep
 * the busy handler's counter raised meanwhile. Callers already inside an action pass their
 * connection on, which skips locking and reuses it. Around this sit login bookkeeping, a full
 * wipe, reseeding of the built-in tracker rows, and lazily built caches from tracker ids to names.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Text;

using SQLite;

namespace SelviTro
{
    public class UserData
    {
        private IBusyHandler busy_;
        private ILogger logger_;
        private IThread thread_;
        private Login login_;
        private long userid_;
        private string dbpath_;

        /// <summary>
        /// Lock waits in milliseconds: a first 10 s attempt, then, after logging who holds the
        /// lock, a further 120 s before LockException.
        /// </summary>
        public const int LOCK_TIMEOUT1 = 10000;
        public const int LOCK_TIMEOUT2 = 120000;

        /// <summary>
        /// These caches are built on first lookup and invalidated by setting them to null;
        /// RefreshBuiltinTypes, RefreshLoginFromDb and InvalidateTrackerCache clear them.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> tracker_by_id;
        public System.Collections.Generic.Dictionary<int, string> tracker_by_serverid;

        public long UserId { get { return userid_; } }
        public Login Login { get { return login_; } }

        /// <summary>
        /// -1 means unknown; InvalidateUploadCountCache sets it back to that.
        /// </summary>
        public int upload_count = -1;

        public UserData(IBusyHandler busy, ILogger logger, IThread thread, long uid, string dbpath, bool clear)
        {
            busy_ = busy;
            logger_ = logger;
            thread_ = thread;
            dbpath_ = dbpath;

            userid_ = uid;
            // Table creation, the wipe or reseed, and the login lookup all run under the write
            // lock in one transaction.
            xRunWriteAction("Create Tables", (db) =>
            {
                db.CreateTable<Event>();
                db.CreateTable<Login>();

                db.CreateTable<StringData>();
                db.CreateTable<NumericData>();
                db.CreateTable<JsonData>();
                db.CreateTable<ImageData>();
                db.CreateTable<Parameter>();
                db.CreateTable<LocalParameter>();
                db.CreateTable<Tracker>();
                db.CreateTable<TrackerImage>();
                db.CreateTable<PersistentImageCache>();
                db.CreateTable<CareeRecord>();
                db.CreateTable<CarerRecord>();
                db.CreateTable<DerivedData>();

                if (clear)
                {
                    DeleteAllData(db);
                }
                else
                {
                    RefreshBuiltinTypes(db);
                }

                // A negative uid means the user id is taken from the stored login row; with no
                // row, the negative value stays.
                if (uid < 0)
                {
                    login_ = db.Table<Login>().FirstOrDefault();
                    if (login_ != null)
                        uid = login_.UserId;
                }
                userid_ = uid;

                return true;
            });
        }

        /// <summary>
        /// debug_lock_ guards write_holder_ and read_holders_, which only feed the contention log
        /// messages. lock_ does not allow recursion by default, so a thread already inside an
        /// action must pass its connection rather than let a nested call lock again.
        /// </summary>
        object debug_lock_ = new object();
        string write_holder_ = string.Empty;
        ReaderWriterLockSlim lock_ = new ReaderWriterLockSlim();
        List<string> read_holders_ = new List<string>();

        public void RefreshLoginFromDb()
        {
            xRunAction("RefreshDb", (db) =>
            {
                login_ = db.Table<Login>().FirstOrDefault();
                if (login_ != null)
                {
                    userid_ = login_.UserId;
                }
            });
            // The tracker caches are dropped as well, so the next lookup rebuilds them from the
            // database.
            tracker_by_id = null;
            tracker_by_serverid = null;
        }

        public string MigrateToken()
        {
            if (login_ == null || string.IsNullOrEmpty(login_.Token))
                return string.Empty;

            // The token is captured before it is blanked in the database, so the caller receives
            // it once and later calls return an empty string.
            string rv = login_.Token;

            xRunWriteAction("UpdateCredentials", (db) =>
            {
                login_.Token = string.Empty;
                db.Update(login_);
                // Every tracker image is flagged OutOfDate in the same transaction as the token
                // change.
                db.Execute("update TrackerImage set OutOfDate = ?", true);
                return true;
            });
            return rv;
        }

        public void ResetModel(long userid, WConnection dmc = null)
        {
            // Every table is wiped and the built-in trackers reseeded before the new user id is
            // recorded.
            DeleteAllData(dmc);

            userid_ = userid;
            if (login_ != null)
            {
                login_.UserId = userid;
                xRunWriteAction("UpdateCredentials", (db) =>
                {
                    db.Update(login_);
                    return true;
                }, dmc);
            }
            else
            {
                // DeleteAllData has set login_ to null, so a fresh Login row for userid is
                // inserted, using the caller's connection when one was passed.
                login_ = new Login() { UserId = userid };
                xRunWriteAction("UpdateCredentials", (db) =>
                {
                    db.Insert(login_);
                    return true;
                }, dmc);
            }
        }

        public void DeleteAllData(WConnection dmc = null)
        {
            xRunWriteAction("Delete All Data", (db) =>
            {
                db.DeleteAll<Event>();
                db.DeleteAll<Login>();
                db.DeleteAll<StringData>();
                db.DeleteAll<NumericData>();
                db.DeleteAll<JsonData>();
                db.DeleteAll<ImageData>();
                db.DeleteAll<Parameter>();
                db.DeleteAll<LocalParameter>();
                db.DeleteAll<Tracker>();
                db.DeleteAll<TrackerImage>();
                db.DeleteAll<PersistentImageCache>();
                db.DeleteAll<CareeRecord>();
                db.DeleteAll<CarerRecord>();
                db.DeleteAll<DerivedData>();

                // Built-in tracker rows are reinserted right after the wipe, so they are present
                // again when the transaction ends.
                RefreshBuiltinTypes(db);

                // These fields are cleared inside the action, so they change only once the deletes
                // have run.
                userid_ = -1;
                login_ = null;

                return true;
            }, dmc);
        }

        public void Log(string fmt, params object[] args)
        {
            logger_.Log(fmt, args);
        }

        public void InvalidateTrackerCache()
        {
            tracker_by_id = null;
            tracker_by_serverid = null;
        }

        public void InvalidateUploadCountCache()
        {
            upload_count = -1;
        }

        public string GetUploadTypeNameForIdx(int tracker, RConnection db)
        {
            // The cache field is read once into a local, so a concurrent invalidation cannot set
            // it to null partway through the call.
            Dictionary<int, string> tids = tracker_by_id;
            if (tids == null)
            {
                List<Tracker> Trackers = db.Query<Tracker>("SELECT * FROM Tracker");
                tids = new Dictionary<int, string>();
                if (Trackers != null && Trackers.Count > 0)
                {
                    foreach (var t in Trackers)
                    {
                        // A tracker known to the server maps to "$" plus its server id, so
                        // ServerId 42 gives "$42"; a local-only tracker maps to its name.
                        if (t.ServerId > 0)
                            tids.Add(t.Id, string.Format("${0}", t.ServerId));
                        else
                            tids.Add(t.Id, t.Name);
                    }
                }
                tracker_by_id = tids;
            }

            string tname = null;
            // An unknown id returns null.
            return tids.TryGetValue(tracker, out tname) ? tname : null;
        }

        public string GetTypeNameForServerIdx(int tracker, RConnection db)
        {
            Dictionary<int, string> tids = tracker_by_serverid;
            if (tids == null)
            {
                List<Tracker> Trackers = db.Query<Tracker>("SELECT * FROM Tracker");
                tids = new Dictionary<int, string>();
                if (Trackers != null && Trackers.Count > 0)
                {
                    foreach (var t in Trackers)
                    {
                        // Only trackers with a server id are indexed; two trackers sharing a
                        // ServerId make Add throw.
                        if (t.ServerId > 0)
                            tids.Add(t.ServerId, t.Name);
                    }
                }
                tracker_by_serverid = tids;
            }

            string tname = null;
            return tids.TryGetValue(tracker, out tname) ? tname : null;
        }

        protected void RefreshBuiltinTypes(WConnection db)
        {
            foreach (var t in TrackerName.AllTypes)
            {
                string encoding = null;
                bool counted = false;

                // The checks run in order and later ones overwrite earlier ones, so a name in both
                // the numeric and json sets ends up as json; a name in none keeps a null encoding.
                if (TrackerName.AllNumericTypes.Contains(t))
                    encoding = "decimal";
                if (TrackerName.AllStringTypes.Contains(t))
                    encoding = "text";
                if (TrackerName.AllImageTypes.Contains(t))
                    encoding = "image";
                if (TrackerName.AllJsonTypes.Contains(t))
                    encoding = "json";
                if (TrackerName.AllCountedTypes.Contains(t))
                    counted = true;

                // Inserts or updates by name, using the first row when several match.
                var tl = db.Query<Tracker>("select * from Tracker where Name = ?", t);

                Tracker ti = null;
                bool newer = false;
                if (tl != null && tl.Count > 0)
                {
                    ti = tl[0];
                }
                else
                {
                    ti = new Tracker() { Name = t };
                    newer = true;
                }

                // Every refresh resets built-in rows to ServerId 0, empty units and zero decimal
                // places, overwriting stored values.
                ti.ServerId = 0;
                ti.Encoding = encoding;
                ti.Counted = counted;
                ti.Units = "";
                ti.DecimalPlaces = 0;

                if (newer)
                    db.Insert(ti);
                else
                    db.Update(ti);
            }

            // The cached maps may hold stale ids or names after these writes.
            InvalidateTrackerCache();
        }

        /// <summary>
        /// Adapts an Action to the generic overload, which supplies locking, the transaction and
        /// the retry.
        /// </summary>
        public void xRunWriteAction(string name, Action<WConnection> action, WConnection dmc = null)
        {
            xRunWriteAction(name, (db) =>
            {
                action(db);
                return true;
            }, dmc);
        }

        public void xRunAction(string name, Action<RConnection> action, RConnection dmc = null)
        {
            xRunAction<bool>(name, (db) =>
            {
                action(db);
                return true;
            }, dmc);
        }

        public T xRunWriteAction<T>(string name, Func<WConnection, T> action, WConnection dmc = null)
        {
            // incBusy's result is handed back to decBusy in the outer finally, on success and on
            // failure.
            bool decb = busy_.incBusy();
            bool wlock = false;
            T rv;

            try
            {
                // Without a connection, this call owns one and takes the write lock; with one, the
                // connection must belong to this instance, and the caller's lock covers it.
                if (dmc == null)
                {
                    dmc = new WConnection(dbpath_, this);
                    wlock = true;
                }
                else if (this != dmc.UserData)
                    throw new LockException("Invalid Connection for UserData");

                bool retried = false;
                while (true)
                {
                    if (wlock)
                    {
                        // After the first timeout the current holders are logged, then one longer
                        // wait is tried.
                        if (!lock_.TryEnterWriteLock(LOCK_TIMEOUT1))
                        {
                            lock (debug_lock_)
                            {
                                Log("Write lock for {0}, current write is {1} readers {2}", name, !string.IsNullOrEmpty(write_holder_) ? write_holder_ : "none", string.Join(",", read_holders_));
                            }
                            if (!lock_.TryEnterWriteLock(LOCK_TIMEOUT2))
                            {
                                throw new LockException("Write lock");
                            }

                            Log("Write lock for {0}, succeeded", name);
                        }
                        lock (debug_lock_)
                        {
                            write_holder_ = name;
                        }
                    }
                    try
                    {
                        rv = default(T);

                        // rv is assigned inside the lambda and returned once the transaction call
                        // completes.
                        dmc.RunInTransaction(() =>
                        {
                            rv = action(dmc);
                        });

                        if (retried)
                        {
                            Log("Db succeeded after retry");
                        }

                        return rv;
                    }
                    catch (SQLiteException exception)
                    {
                        // Only SQLite Busy is retried, with no limit on attempts; any other SQLite
                        // error propagates.
                        if (exception.Result != SQLite3.Result.Busy)
                        {
                            throw;
                        }
                    }
                    finally
                    {
                        // An owned connection and lock are released after every attempt, so a
                        // retry reopens the connection and takes the lock again; a borrowed
                        // connection is left to its owner.
                        if (wlock)
                        {
                            lock_.ExitWriteLock();
                            lock (debug_lock_)
                            {
                                write_holder_ = string.Empty;
                            }
                            dmc.Dispose();
                        }
                    }

                    Log("Db locked (write) - retrying");
                    retried = true;

                    // Sleeps briefly while not holding the lock, so the competing writer can
                    // finish.
                    thread_.SyncSleep(0.05);
                    if (wlock)
                        dmc = new WConnection(dbpath_, this);
                }
            }
            catch (Exception be)
            {
                // Logs and rethrows everything, including LockException and a failed ownership
                // check.
                Log("DB exception: {0}", be.Message);
                throw;
            }
            finally
            {
                busy_.decBusy(decb);
            }
        }

        /// <summary>
        /// The read counterpart of xRunWriteAction: it uses the same ownership check, timeouts and
        /// Busy retry, but takes the shared read lock and runs the action without a transaction.
        /// </summary>
        public T xRunAction<T>(string name, Func<RConnection, T> action, RConnection dmc = null)
        {
            bool decb = busy_.incBusy();
            bool rlock = false;
            T rv;

            try
            {
                if (dmc == null)
                {
                    dmc = new RConnection(dbpath_, this);
                    rlock = true;
                }
                else if (this != dmc.UserData)
                    throw new LockException("Invalid Connection for UserData");

                bool retried = false;
                while (true)
                {
                    if (rlock)
                    {
                        if (!lock_.TryEnterReadLock(LOCK_TIMEOUT1))
                        {
                            lock (debug_lock_)
                            {
                                Log("Read lock for {0}, current write is {1} readers {2}", name, !string.IsNullOrEmpty(write_holder_) ? write_holder_ : "none", string.Join(",", read_holders_));
                            }
                            if (!lock_.TryEnterReadLock(LOCK_TIMEOUT2))
                            {
                                throw new LockException("Read lock");
                            }
                        }
                        lock (debug_lock_)
                        {
                            // The name is recorded for the contention log; concurrent readers with
                            // the same name add duplicates, and Remove drops one of them.
                            read_holders_.Add(name);
                        }
                    }
                    try
                    {
                        rv = action(dmc);

                        if (retried)
                        {
                            Log("Db succeeded after retry");
                        }

                        return rv;
                    }
                    catch (SQLiteException exception)
                    {
                        if (exception.Result != SQLite3.Result.Busy)
                        {
                            throw;
                        }
                    }
                    finally
                    {
                        if (rlock)
                        {
                            lock_.ExitReadLock();
                            lock (debug_lock_)
                            {
                                read_holders_.Remove(name);
                            }
                            dmc.Dispose();
                        }
                    }

                    Log("Db locked (read) - retrying");
                    retried = true;

                    thread_.SyncSleep(0.05);
                    if (rlock)
                        dmc = new RConnection(dbpath_, this);
                }
            }
            catch (Exception be)
            {
                // Unlike the write path, this logs the full exception text, including the stack
                // trace.
                Log("DB exception: {0}", be.ToString());
                throw;
            }
            finally
            {
                busy_.decBusy(decb);
            }
        }
    }
}
