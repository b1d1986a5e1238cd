using SQLite;
using System;
using System.Linq;

namespace SelviTro {
 /* Class to represent a connection when reading from the database */
 public class RConnection : SQLiteConnection
 {
  public long UserId { get; private set; }
  public UserData UserData { get; private set; }
  
  /// <summary>
  /// NoMutex leaves thread safety to UserData's lock, so each connection is used by one action at a
  /// time.
  /// </summary>
  public RConnection(string path, UserData uid) : base(path, SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.NoMutex, true)
  {
   // Waits up to 30 seconds on a busy database before sqlite reports Busy.
   BusyTimeout = TimeSpan.FromSeconds(30);
   UserId = uid.UserId;
   UserData = uid;
  }
 }

 /* Class to represent a connection when writing to the database */
 public class WConnection : RConnection
 {
  public WConnection(string path, UserData uid) : base(path, uid)
  {
  }
 }

 public class LockException : Exception
 {
  public LockException(string msg) : base(msg) { }
 }

 public class NotLoggedInException : Exception
 {
  public NotLoggedInException(string msg) : base(msg) { }
 }

 public interface IBusyHandler
 {
  bool incBusy();
  void decBusy(bool bv);
  bool IsBusy();
 }

}
