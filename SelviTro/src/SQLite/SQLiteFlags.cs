/*
 * Bit-flag enums for creating tables and opening connections, plus the kinds of table change.
 */
using System;

namespace SQLite
{

 [Flags]
 public enum CreateFlags : int
 {
  None = 0,
  ImplicitPK = 1,
  ImplicitIndex = 2,
  AllImplicit = 3,
  AutoIncPK = 4,
  FullTextSearch3 = 0x100,
  FullTextSearch4 = 0x200
 }

 public enum NotifyTableChangedAction : int
 {
  Insert = 0,
  Update = 1,
  Delete = 2
 }

 [Flags]
 public enum SQLiteOpenFlags : int
 {
  ReadOnly = 1,
  ReadWrite = 2,
  Create = 4,
  NoMutex = 0x8000,
  FullMutex = 0x10000,
  SharedCache = 0x20000,
  PrivateCache = 0x40000,
  ProtectionComplete = 0x100000,
  ProtectionCompleteUnlessOpen = 0x200000,
  /// <summary>
  /// This value is the two previous protection bits combined, so test it by equality, because
  /// HasFlag(ProtectionComplete) is also true for it.
  /// </summary>
  ProtectionCompleteUntilFirstUserAuthentication = 0x300000,
  ProtectionNone = 0x400000
 }

}
