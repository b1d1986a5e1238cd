/*
 * Keeps a cached copy of the band's settings, built from a data model that stores the settings
 * object as a shared parameter and the device ID as a local one. The static helpers read and write
 * these two parameters. An instance rebuilds its cache when it is constructed and whenever a
 * change notification names either key or passes null. It also reports data changes to the custom
 * tracker's type as significant for config.
 */
using System;
using System.Collections.Generic;

namespace SelviTro
{
    public class BuddyBand2Proxy : BuddyBand2LikeProxy
    {
        private DataModelBase model_;
        private BuddyBand2Settings current_settings_;

        public BuddyBand2Proxy(DataModelBase model)
        {
            model_ = model;
            UpdateCurrentSettings();
        }

        /// <summary>
        /// A band exists once one is paired: the settings always exist, the device ID only then.
        /// </summary>
        public bool isActive()
        {
            return current_settings_ != null && current_settings_.BluetoothID != Guid.Empty;
        }

        public static BuddyBand2Settings getSettings(DataModelBase model)
        {
            // The device ID from the local parameter always overwrites whatever ID the stored
            // settings object holds, and missing settings give a fresh default object.
            Guid btid = model.GetObjectLocalParameter<Guid>("bb2-device");
            var settings = model.GetObjectParameter<BuddyBand2Settings>("user-bb2-settings") ?? new BuddyBand2Settings();
            settings.BluetoothID = btid;
            return settings;
        }

        public static void clearSettings(DataModelBase model)
        {
            // Only the device ID is reset, so isActive turns false while getSettings still returns
            // the stored settings.
            model.SetObjectLocalParameter<Guid>("bb2-device", Guid.Empty);
        }

        public static void setWorkingSettings(DataModelBase model, BuddyBand2Settings settings)
        {
            model.SetObjectParameter("user-bb2-working", settings);
        }

        public static void setSettings(DataModelBase model, BuddyBand2Settings settings)
        {
            model.SetObjectParameter("user-bb2-settings", settings);
            model.SetObjectLocalParameter("bb2-device", settings.BluetoothID);
        }

        public void UpdateCurrentSettings()
        {
            current_settings_ = getSettings(model_);
        }

        public override bool LocalParmChangesSignificant(ISet<string> names)
        {
            // A null set is taken to mean anything may have changed, so the cache is rebuilt.
            if (names == null || names.Contains("bb2-device"))
            {
                UpdateCurrentSettings();
                return true;
            }
            else
            {
                return base.LocalParmChangesSignificant(names);
            }
        }

        public override bool ParmChangesSignificant(ISet<string> names)
        {
            if (names == null || names.Contains("user-bb2-settings"))
            {
                UpdateCurrentSettings();
                return true;
            }
            else
            {
                return base.ParmChangesSignificant(names);
            }
        }

        public override bool DataChangesSignificantForConfig(ISet<string> names)
        {
            if (base.DataChangesSignificantForConfig(names))
                return true;
            // A tracker ID of zero or less means no custom tracker, so only the base result
            // counts.
            if (current_settings_ != null && current_settings_.CustomTrackerId > 0)
            {
                string trackerType = model_.GetTypeNameForServerId(current_settings_.CustomTrackerId);
                if (trackerType != null && (names == null || names.Contains(trackerType)))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
