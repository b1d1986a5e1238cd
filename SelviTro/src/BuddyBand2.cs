/*
 * Declares the unit choices and the contracts for a band device: status, reboot, raw filing and
 * change callbacks.
 */
using Newtonsoft.Json;
using SQLite;

namespace SelviTro {
 public enum ExtendedUnits : int
 {
  METRIC = 0,
  IMPERIAL = 1,
  ANTIQUE = 2, //US
 }
 
 public interface IBuddyBand2
 {
  BuddyBand2Status GetStatus();
  void Reboot();
  void FileRaw(int steps, string comment);
 }

 public interface IBuddyBand2Delegate
 {
  void BuddyBand2StatusChanged();
 }

}
