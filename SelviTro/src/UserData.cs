/*
 * Owns one user's SQLite database: it creates the tables, keeps the stored login and user ID, and
 * caches tracker name lookups. Database access goes through xRunAction or xRunWriteAction, which
 * open a fresh connection when none is passed, guard it with this instance's reader/writer lock,
 * retry on SQLite busy errors and keep the busy counter balanced. Passing an existing connection
 * lets nested calls reuse the caller's connection and lock. The tracker caches are reset to null
 * and the upload count to -1 to force a reload.
 */
using SQLite;
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace SelviTro
{
 public class UserData
 {
  /// <summary>
  /// Milliseconds: the first wait is 10 s, after which the lock holders are logged, then up to 120
  /// s more before LockException.
  /// </summary>
  public const int LOCK_TIMEOUT1 = 10000;
  public const int LOCK_TIMEOUT2 = 120000;

  private IBusyHandler busy_;
  private ILogger logger_;
  private IThread thread_;
  private Login login_;
  private long userid_;
  private string dbpath_;
  
  /* Caches */
  public Dictionary<int, string> tracker_by_id;
  public Dictionary<int, string> tracker_by_serverid;
  
  public long UserId
  {
   get { return userid_; }
  }
  
  public Login Login
  {
   get { return login_; }
  }

  /// <summary>
  /// -1 marks the count as unknown.
  /// </summary>
  public int upload_count = -1;

  /// <summary>
  /// Guards write_holder_ and read_holders_, which are used only for the lock-timeout log messages.
  /// </summary>
  private object debug_lock_ = new object();
  private string write_holder_ = string.Empty;
  private List<string> read_holders_ = new List<string>();
  
  /// <summary>
  /// With default construction a thread cannot take this lock again while it holds it, which is why
  /// nested calls must pass their connection.
  /// </summary>
  private ReaderWriterLockSlim lock_ = new ReaderWriterLockSlim();
  
  public UserData(IBusyHandler busy, ILogger logger, IThread thread, long uid, string dbpath, bool clear)
  {
   busy_ = busy;
   logger_ = logger;
   thread_ = thread;
   dbpath_ = dbpath;
   userid_ = uid;
   
   // Runs as one write transaction, so table creation and the clear or refresh all apply or all
   // roll back.
   xRunWriteAction("Create Tables", delegate (WConnection db)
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
    // Passing db makes DeleteAllData join this transaction; taking the write lock a second time
    // would fail.
    if (clear)
     DeleteAllData(db);
    else
     RefreshBuiltinTypes(db);
    // A negative uid means the ID is taken from the stored login, if there is one; otherwise it
    // stays negative.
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
 
  public void RefreshLoginFromDb()
  {
    xRunAction("RefreshDb", delegate (RConnection db)
    {
     login_ = db.Table<Login>().FirstOrDefault();
     if (login_ != null)
      userid_ = login_.UserId;
    });
    // Drops the tracker caches so the next lookup reads the table again for the reloaded user.
    tracker_by_id = null;
    tracker_by_serverid = null;
  }

  /// <summary>
  /// Updates the loaded login row, or inserts a new one when none is loaded; dmc lets a caller run
  /// this inside its own write transaction.
  /// </summary>
  public void
  UpdateCredential(long userid, string token, WConnection dmc = null)
  {
   userid_ = userid;
   if (login_ != null)
   {
    login_.Token = token;
    login_.UserId = userid;
    xRunWriteAction("UpdateCredentials", delegate (WConnection db)
    {
     db.Update(login_);
     return true;
    }, dmc);
   }
   else
   {
    login_ = new Login() { Token = token, UserId = userid };
    xRunWriteAction("UpdateCredentials", delegate (WConnection db)
    {
     db.Insert(login_);
     return true;
    }, dmc);
   }
  }

  public void 
  DeleteAllData(WConnection dmc = null)
  {
   xRunWriteAction("Delete All Data", delegate (WConnection db)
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
    RefreshBuiltinTypes(db);
    // The identity is reset, so UserId reads -1 until a login is stored again.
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
  
  /* get name for something we are going to upload */
  public string GetUploadTypeNameForIdx(int tracker, RConnection db)
  {
   // Reads the field once into a local, so a concurrent invalidation cannot null the map in the
   // middle of a lookup; a new map is published only when complete.
   Dictionary<int, string> type_map = tracker_by_id;
   if (type_map == null)
   {
    List<Tracker> list = db.Query<Tracker>("SELECT * FROM Tracker");
    type_map = new Dictionary<int, string>();
    if (list != null && list.Count > 0)
    {
     foreach (Tracker t in list)
     {
      // Trackers with a server ID map to "$" plus that ID, so server ID 42 gives "$42"; local-only
      // trackers map to their name.
      if (t.ServerId > 0)
       type_map.Add(t.Id, string.Format("${0}", t.ServerId));
      else
       type_map.Add(t.Id, t.Name);
     }
    }
    tracker_by_id = type_map;
   }
   string rv = null;
   if (type_map.TryGetValue(tracker, out rv))
    return rv;
   return null;
  }
  
  public string GetTypeNameForServerIdx(int tracker, RConnection db)
  {
   Dictionary<int, string> type_map = tracker_by_serverid;
   if (type_map == null)
   {
    List<Tracker> list = db.Query<Tracker>("SELECT * FROM Tracker");
    type_map = new Dictionary<int, string>();
    if (list != null && list.Count > 0)
    {
     foreach (Tracker t in list)
     {
      // Trackers without a server ID are left out, so looking them up returns null.
      if (t.ServerId > 0)
       type_map.Add(t.ServerId, t.Name);
     }
    }
    tracker_by_serverid = type_map;
   }
   string rv = null;
   if (type_map.TryGetValue(tracker, out rv))
    return rv;
   return null;
  }
  
  /// <summary>
  /// Makes sure each built-in type exists with its encoding and counted flag, and resets ServerId,
  /// units and decimal places; a type listed under several encodings keeps the last match, json
  /// over image over text over decimal.
  /// </summary>
  protected void RefreshBuiltinTypes(WConnection db)
  {
   foreach (string t in TrackerName.AllTypes)
   {
    string encoding = null;
    bool counted = false;
    if (TrackerName.AllNumericTypes.Contains(t)) encoding = "decimal";
    if (TrackerName.AllStringTypes.Contains(t)) encoding = "text";
    if (TrackerName.AllImageTypes.Contains(t)) encoding = "image";
    if (TrackerName.AllJsonTypes.Contains(t)) encoding = "json";
    if (TrackerName.AllCountedTypes.Contains(t)) counted = true;
    // Updates the first row with that name, or inserts a new row when there is none.
    List<Tracker> li = db.Query<Tracker>("select * from Tracker where Name = ?", t);
    Tracker td = null;
    bool insert = false;
    if (li != null && li.Count > 0)
    {
     td = li[0];
    }
    else
    {
     td = new Tracker() { Name = t };
     insert = true;
    }
    td.ServerId = 0;
    td.Encoding = encoding;
    td.Counted = counted;
    td.Units = "";
    td.DecimalPlaces= 0;
    if (insert)
     db.Insert(td);
    else
     db.Update(td);
   }
   // Rows may have been inserted or their server IDs reset, so the cached maps are dropped.
   InvalidateTrackerCache();
  }
  
  /* Read/write action for when we don't need a value out */
  public void xRunWriteAction(string name, Action<WConnection> action, WConnection dmc = null)
  {
   // Runs the void action and returns true, so the generic version handles locking and retries.
   xRunWriteAction(name, delegate(WConnection db)
   {
    action(db);
    return true;
   }, dmc);
  }

  public void xRunAction(string name, Action<RConnection> action, RConnection dmc = null)
  {
   xRunAction(name, delegate(RConnection db)
   {
    action(db);
    return true;
   }, dmc);
  }

  /* write action */
  public T xRunWriteAction<T>(string name, Func<WConnection,T> action, WConnection dmc = null)
  {
   // The value from incBusy is handed back to decBusy in the outer finally, so the busy state is
   // restored even when an exception is thrown.
   bool wasbusy = busy_.incBusy();
   bool mine = false;
   try
   {
    // Only a connection opened here takes the lock and is disposed here; a passed-in connection
    // must belong to this UserData.
    if (dmc == null)
    {
     dmc = new WConnection(dbpath_, this);
     mine = true;
    }
    else if (this != dmc.UserData)
    {
     throw new LockException("Invalid Connection for UserData");
    }
    bool didretry = false;
    while (true)
    {
     // The finally disposed the previous connection after the busy error, so the retry opens a new
     // one.
     if (mine && didretry)
      dmc = new WConnection(dbpath_, this);
     if (mine)
     {
      if (!lock_.TryEnterWriteLock(LOCK_TIMEOUT1))
      {
       lock (debug_lock_)
        Log("Write lock for {0}, current write is {1} readers {2}", name, string.IsNullOrEmpty(write_holder_) ? "none" : write_holder_, string.Join(",", read_holders_));
       if (!lock_.TryEnterWriteLock(LOCK_TIMEOUT2))
        throw new LockException("Write lock");
       Log("Write lock for {0}, succeeded", name);
      }
      lock (debug_lock_) write_holder_ = name;
     }
     try
     {
      T rv = default(T);
      // RunInTransaction returns nothing, so the action's result is captured in rv.
      dmc.RunInTransaction(delegate () {
       rv = action(dmc);
      });
      if (didretry)
       Log("Db succeeded after retry");
      return rv;
     }
     catch (SQLiteException e)
     {
      // Only SQLite busy errors are retried; any other error propagates after the finally releases
      // the lock.
      if (e.Result != SQLite3.Result.Busy) throw;
     }
     finally {
      // The lock is released and the connection disposed before the retry sleep, so other threads
      // can proceed meanwhile.
      if (mine)
      {
       lock_.ExitWriteLock();
       lock (debug_lock_) write_holder_ = string.Empty;
       dmc.Dispose();
      }
     }
     Log("Db locked (write) - retrying");
     didretry = true;
     // Retries every 50 ms, with no limit, for as long as SQLite reports busy.
     thread_.SyncSleep(0.05);
    };
   }
   catch (Exception e)
   {
    // Logs the message and rethrows, including lock timeouts and the wrong-connection error.
    Log("DB exception: {0}", e.Message);
    throw;
   }
   finally
   {
    busy_.decBusy(wasbusy);
   }
  }

  /* read action */
  public T xRunAction<T>(string name, Func<RConnection, T> action, RConnection dmc = null)
  {
   // Same pattern as the write path, but with the shared read lock and no transaction, so several
   // readers can run at once.
   bool wasbusy = busy_.incBusy();
   bool mine = false;
   try
   {
    if (dmc == null)
    {
     dmc = new RConnection(dbpath_, this);
     mine = true;
    }
    else if (this != dmc.UserData)
    {
     throw new LockException("Invalid Connection for UserData");
    }
    bool didretry = false;
    while (true)
    {
     if (mine && didretry)
      dmc = new RConnection(dbpath_, this);
     if (mine)
     {
      if (!lock_.TryEnterReadLock(LOCK_TIMEOUT1))
      {      
       lock (debug_lock_)
        Log("Read lock for {0}, current write is {1} readers {2}", name, string.IsNullOrEmpty(write_holder_) ? "none" : write_holder_, string.Join(",", read_holders_));      
       if (!lock_.TryEnterReadLock(LOCK_TIMEOUT2))
        throw new LockException("Read lock");
      }
      // List.Remove drops one matching entry, so two readers with the same name are both tracked
      // correctly.
      lock (debug_lock_) read_holders_.Add(name);
     }
     try
     {
      T rv = action(dmc);
      if (didretry)
       Log("Db succeeded after retry");
      return rv;
     }
     catch (SQLiteException e)
     {
      if (e.Result != SQLite3.Result.Busy) throw;
     }
     finally
     {
      if (mine)
      {
       lock_.ExitReadLock();
       lock (debug_lock_) read_holders_.Remove(name);
       dmc.Dispose();
      }
     }
     Log("Db locked (read) - retrying");
     didretry = true;
     thread_.SyncSleep(0.05);
    };
   }
   catch (Exception e)
   {
    Log("DB exception: {0}", e.ToString());
    throw;
   }
   finally
   {
    busy_.decBusy(wasbusy);
   }
  }

   
 }
}
