/*
 * Reads, writes and clears puff clicker settings stored as the data model's local parameters. The
 * static helpers take either an explicit parameter name or a slot number, which they turn into the
 * desired- or working-settings name. An instance caches one slot's desired settings, reloads them
 * when that parameter changes, and only treats prescription and custom-tracker data as significant
 * while settings exist.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace SelviTro {
 public class PuffClickerProxy : BuddyBand2LikeProxy
 {
  private DataModelBase model_;
  private BuddyBand2Settings current_settings_;
  private string parm_name_;
  
  public PuffClickerProxy(DataModelBase model, int slot)
  {
   parm_name_ = LocalParameterName.PUFF_DESIRED_SETTINGS(slot);
   model_ = model;
   // Loads the cache at once so isActive and the change checks give correct answers before any
   // parameter change is reported.
   UpdateCurrentSettings();
  }

  public bool isActive()
  {
   return current_settings_ != null;
  }
  
  public static BuddyBand2Settings getSettings(DataModelBase model, string parm_name)
  {
    return model.GetObjectLocalParameter<BuddyBand2Settings>(parm_name);
  }

  public static void setSettings(DataModelBase model, string parm_name, BuddyBand2Settings settings)
  {
    model.SetObjectLocalParameter(parm_name, settings);
  }

  public static void setWorkingSettings(DataModelBase model, int slot, BuddyBand2Settings settings)
  {
   setWorkingSettings(model, LocalParameterName.PUFF_WORKING_SETTINGS(slot), settings);
  }

  public static void setWorkingSettings(DataModelBase model, string parm_name, BuddyBand2Settings settings)
  {
    model.SetObjectLocalParameter(parm_name, settings);
  }
  
  public static void setSettings(DataModelBase model, int slot, BuddyBand2Settings settings)
  {
    setSettings(model, LocalParameterName.PUFF_DESIRED_SETTINGS(slot), settings);
  }

  public static BuddyBand2Settings getSettings(DataModelBase model, int slot)
  {
    return getSettings(model, LocalParameterName.PUFF_DESIRED_SETTINGS(slot));
  }

  public static void clearSettings(DataModelBase model, string parm_name)
  {
   model.SetObjectLocalParameter<BuddyBand2Settings>(parm_name, null);
  }
  
  public static void clearSettings(DataModelBase model, int slot)
  {
   BuddyBand2Settings settings = getSettings(model, slot);
   if (settings == null)
    settings = new BuddyBand2Settings();
   settings.BluetoothID = Guid.Empty;
   settings.HardwareID = null;
   clearSettings(model, LocalParameterName.PUFF_DESIRED_SETTINGS(slot));
  }

  public void UpdateCurrentSettings()
  {
   current_settings_ = getSettings(model_, parm_name_);
  }
  
  public override bool LocalParmChangesSignificant(ISet<string> names)
  {
   // A null name set means anything may have changed, so the cache is reloaded and the change is
   // reported as significant.
   if (names == null || names.Contains(parm_name_))
   {
    UpdateCurrentSettings();    
    return true;
   }
   
   return base.LocalParmChangesSignificant(names);
  }

 public override bool DataChangesSignificantForSummary(ISet<string> names)
 {
  if (base.DataChangesSignificantForSummary(names))
   return true;
  // Dose data matters only once this slot has settings.
  if (current_settings_ != null && names.Contains("Prescription-Dose"))
   return true;
  // A custom tracker ID above zero is turned into its type name, and changes to that type count;
  // an ID with no known name gives null and is ignored.
  if (current_settings_ != null && current_settings_.CustomTrackerId > 0)
  {
   string tracker = model_.GetTypeNameForServerId(current_settings_.CustomTrackerId);
   if (tracker != null && names.Contains(tracker))
    return true;
  }

  return false;
 }
 
 public override bool DataChangesSignificantForConfig(ISet<string> names)
 {
  if (base.DataChangesSignificantForConfig(names))
   return true;
  // Schedule changes affect configuration only when this slot has settings.
  if (current_settings_ != null && names.Contains("Prescription-Schedule"))
   return true;
  return false;
 }
}

}
