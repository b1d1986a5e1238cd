/*
 * Contracts that the shared code uses for data points, per-user database paths, logging and raw
 * filing, and thread identity, sleeping and starting.
 */
using System;
using System.Collections.Generic;

namespace SelviTro
{

 public interface DataPoint
 {
  int GetDataType();
 }

 public interface IDataPaths
 {
  string getPrimaryDB();
  string getSecondaryDB(long userid);
 }

 public interface ILogger
 {
  void Log(string msg, params object[] args);
  List<string> Load();
  void FileRaw(int steps, BuddyBand2RawDataSet data, string text);
 }

 public interface IThread
 {
  long ThreadId();
  void SyncSleep(double seconds);
  void ResetThreads();
  void StartThread(string name, Action thread);
 }

}
