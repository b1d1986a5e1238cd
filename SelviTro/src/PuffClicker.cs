/*
 * Adapts the band-like base device to a puff clicker bound to a numbered slot. Each slot has its
 * own desired-settings, working-settings and last-sync local parameter names, built once in the
 * constructor and passed to the static PuffClickerProxy helpers. Status changes are forwarded with
 * the slot number to a weakly held delegate. Event Guids are built from the hardware ID and whole
 * seconds since the base class's origin, so the same device and timestamp give the same Guid.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using SQLite;

namespace SelviTro {
 public interface IPuffClickerDelegate
 {
  void PuffClickerStatusChanged(int slot);
 }

 public class PuffClicker : BuddyBand2LikeDevice
 {  
  private WeakReference<IPuffClickerDelegate> delegate_;
  /* parameters */
 
  private string desired_settings_parm_name_;
  private string working_settings_parm_name_;
  private string sync_parm_name_;

  private int slot_;
  
  public PuffClicker(DataModelBase model, IThread thread, ILogger logger, IBluetoothManager bt, int slot, IPuffClickerDelegate d, bool lockout)
   : base(model, thread, logger, bt, string.Format("PuffClicker {0}", slot), lockout)
  {
   slot_ = slot;
   desired_settings_parm_name_ = LocalParameterName.PUFF_DESIRED_SETTINGS(slot_);
   working_settings_parm_name_ = LocalParameterName.PUFF_WORKING_SETTINGS(slot_);
   sync_parm_name_ = LocalParameterName.PUFF_SYNC(slot_);

   // Held weakly so this device does not keep its listener alive; StatusChanged skips the callback
   // once the target is gone.
   delegate_ = new WeakReference<IPuffClickerDelegate>(d);
  }
  
  public override void SetWorkingSettings(BuddyBand2Settings settings)
  {
    PuffClickerProxy.setWorkingSettings(DataModel, working_settings_parm_name_, settings);
  }

  public override BuddyBand2Settings GetCurrentSettings()
  {
    return PuffClickerProxy.getSettings(DataModel, desired_settings_parm_name_);
  }
  
  public override void ClearCurrentDevice()
  {
    PuffClickerProxy.clearSettings(DataModel, desired_settings_parm_name_);
  }
  
/* these are all overrides/implementations */
 
 public override void
 StatusChanged()
 {
   IPuffClickerDelegate s;
   if (delegate_.TryGetTarget(out s) && s != null)
    s.PuffClickerStatusChanged(slot_);
 }

 public override string
 CalculateSourceName()
 {
  byte[] rv = GetHardwareID();
  if (rv == null)
   return null;   
  StringBuilder text = new StringBuilder();
  text.Append("puffclicker/puffclicker1");
  text.Append('/');
  // Appends the first six hardware ID bytes as two uppercase hex digits each, so bytes 0x0A,
  // 0x1B... give "0A1B...", twelve characters after the slash.
  for (int i = 0; i < 6; i++)
   text.AppendFormat("{0:X2}", (int) rv[i]);
  return text.ToString();
 }
 
 public override void Reset()
 {
  base.Reset();
 }
 
 public override Guid
 GetStepsGuid(DateTime timestamp)
 {
  byte[] hwid = GetHardwareID();
  if (hwid == null)
   return Guid.Empty;

  // Floors the UTC offset from origin to whole seconds, so 2.9 seconds after origin gives 2.
  TimeSpan t = timestamp.ToUniversalTime() - origin;
  UInt32 seconds = (UInt32) Math.Floor(t.TotalSeconds);
  // Layout: hardware ID bytes 0-3, a fixed marker, 0xAA 0xAA for steps, the seconds little-endian
  // (258 gives 02 01 00 00), then hardware ID bytes 4 and 5.
  return new Guid(new byte[] { hwid[0], hwid[1], hwid[2], hwid[3], 0xAD, 0xDE, 0xEF, 0xBE, 0xAA, 0xAA,
   (byte) (seconds & 255u),
   (byte) ((seconds >> 8) & 255u),
   (byte) ((seconds >> 16) & 255u),
   (byte) ((seconds >> 24) & 255u),hwid[4], hwid[5] });
 }

 public override Guid
 GetSleepGuid(DateTime timestamp)
 {
  // Always empty, in line with IsSleepEnabled returning false.
  return Guid.Empty;
 }
 
 public override Guid
 GetCustomEventGuid(DateTime timestamp, int subsecond)
 {
  byte[] hwid = GetHardwareID();
  if (hwid == null)
   return Guid.Empty;  
  TimeSpan t = timestamp.ToUniversalTime() - origin;
  UInt32 seconds = (UInt32) Math.Floor(t.TotalSeconds);
  // Caps subsecond at 15 so it fits the low nibble; 20 becomes 15, giving byte 0xFF.
  if (subsecond > 15) subsecond = 15;
  // Bytes 8 and 9 (0xFF, 0xFn) set custom events apart from steps (0xAA 0xAA) and hardware events
  // (0xEE, 0xEn) built the same way.
  return new Guid(new byte[] { hwid[0], hwid[1], hwid[2], hwid[3], 0xAD, 0xDE, 0xEF, 0xBE, 0xFF, (byte)(0xF0 | subsecond),
   (byte) (seconds & 255u),
   (byte) ((seconds >> 8) & 255u),
   (byte) ((seconds >> 16) & 255u),
   (byte) ((seconds >> 24) & 255u),hwid[4], hwid[5] });
 }

 public override Guid
 GetHardwareEventGuid(DateTime timestamp, int subsecond)
 {
  byte[] hwid = GetHardwareID();
  if (hwid == null)
   return Guid.Empty;   
  TimeSpan t = timestamp.ToUniversalTime() - origin;
  UInt32 seconds = (UInt32) Math.Floor(t.TotalSeconds);
  if (subsecond > 15) subsecond = 15;
  return new Guid(new byte[] { hwid[0], hwid[1], hwid[2], hwid[3], 0xAD, 0xDE, 0xEF, 0xBE, 0xEE, (byte)(0xE0 | subsecond),
   (byte) (seconds & 255u),
   (byte) ((seconds >> 8) & 255u),
   (byte) ((seconds >> 16) & 255u),
   (byte) ((seconds >> 24) & 255u),hwid[4], hwid[5] });
 }
     
 public override bool
 IsSleepEnabled()
 {
  return false;
 }

 public override bool
 IsStepsEnabled()
 {
  return Settings.StepsEnabled;
 }

 public override void
 SetLastSyncTime(DateTime timestamp)
 {
  // Stores the sync time under this slot's own parameter as an ISO-formatted string.
  DataModel.SetLocalParameter(sync_parm_name_, timestamp.toIsoString());
 }
 }

}
