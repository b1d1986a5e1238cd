/*
 * Static wrapper over the key-value store returned by CrossSettings.Current, holding login
 * details, chosen devices, the media picker choice, an upgrade notice flag, the last upload time
 * and per-tracker collapsed and zoomed flags. Each member reads or writes one fixed key, or for
 * trackers a key formatted from the tracker's key. Each read supplies a default that is returned
 * while the key has never been written. Nothing is cached here; every access goes to the store.
 */
using System;
using Refractored.Xam.Settings;
using Refractored.Xam.Settings.Abstractions;
using System.Collections.Generic;

namespace Miberio.Helpers
{
  /// <summary>
  /// This is the Settings static class that can be used in your Core solution or in any
  /// of your client applications. All settings are laid out the same exact way with getters
  /// and setters. 
  /// </summary>
  public static class Settings
  {
        /// <summary>
        /// A group's PrivacyRating as the server sends it.
        /// </summary>
        public enum GroupPrivacyRating { Public, Private, SemiPrivate }

        /// <summary>
        /// Stored key names; renaming one leaves values saved under the old name unread.
        /// </summary>
        private const string SettingsKey = "settings_key";
        private const string UsernameKey = "username_key";
        private const string PasswordKey = "password_key";
        private const string MediaPickerKey = "mediapicker_key";
        private const string BloodPressureDeviceKey = "bloodpressure_settings";
        private const string PeakFlowDeviceKey = "peakflow_settings";
        private const string LastUsernameKey = "lastvaliduser_key";
        /// <summary>
        /// Format pattern: tracker key "weight" becomes "$$tracker_weight", which holds the
        /// collapsed flag.
        /// </summary>
        private const string TrackerPrefixKey = "$$tracker_{0}";
        private const string LastUploadKey = "lastUploadKey";
        private const string BuddyBandSettingsKey = "buddyband_settings";
        private const string BuddyBandUUIDKey = "buddyband_uuid";
        private const string BuddyBandRecordsKey = "buddyband_records";

        /// <summary>
        /// Adds a suffix, so "weight" becomes "$$tracker_weight_zoomed", an entry separate from the
        /// collapsed flag.
        /// </summary>
        private const string TrackerZoomKey = "$$tracker_{0}_zoomed";

		private const string UpgradeNagShown = "upgrade_na";
        
        /// <summary>
        /// Default for string settings that were never written, so callers get an empty string
        /// rather than null.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;

    /// <summary>
    /// Fetched from CrossSettings on each access rather than kept in a field.
    /// </summary>
    public static ISettings AppSettings
    {
      get
      {
        return CrossSettings.Current;
      }
    }

    public static string GeneralSettings
    {
      get
      {
        return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
      }
      set
      {
        AppSettings.AddOrUpdateValue(SettingsKey, value);
      }
    }

        public static void SetTrackerCollapsed(string key, bool collapsed)
        {
            var settingKey = string.Format(TrackerPrefixKey, key);
            // Stored as a bool under the formatted key, replacing any earlier value.
            AppSettings.AddOrUpdateValue(settingKey, collapsed);
        }

        public static bool IsTrackerCollapsed(string key)
        {
            var settingKey = string.Format(TrackerPrefixKey, key);
            // A tracker with no stored flag counts as collapsed.
            return AppSettings.GetValueOrDefault(settingKey, true);
        }

		public static void SetTrackerZoomed(string key, bool zoomed)
		{
			var settingKey = string.Format(TrackerZoomKey, key);
			AppSettings.AddOrUpdateValue(settingKey, zoomed);
		}

		public static bool IsTrackerZoomed(string key)
		{
			var settingKey = string.Format(TrackerZoomKey, key);
			// A tracker with no stored flag counts as not zoomed.
			return AppSettings.GetValueOrDefault(settingKey, false);
		}

		public static void SetUpgradeShown(bool shown)
		{
			AppSettings.AddOrUpdateValue(UpgradeNagShown, shown);
		}

		public static bool IsUpgradeShown()
		{
			// Stays false until SetUpgradeShown(true) has stored the flag.
			return AppSettings.GetValueOrDefault(UpgradeNagShown, false);
		}

        public static string BloodPressureDevice
        {
            get
            {
                return AppSettings.GetValueOrDefault(BloodPressureDeviceKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(BloodPressureDeviceKey, value);
            }
        }

        public static string PeakFlowDevice
        {
            get
            {
                return AppSettings.GetValueOrDefault(PeakFlowDeviceKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(PeakFlowDeviceKey, value);
            }
        }

		public static string DefaultMediaPicker
		{
			// Reads "photo" while no choice is stored.
			get { return AppSettings.GetValueOrDefault(MediaPickerKey, "photo"); }
            set 
            { 
                // Writes only when the value differs from the stored value or "photo", so
                // assigning "photo" on a fresh store writes nothing and the key stays absent;
                // SetDefaultMediaPicker writes unconditionally.
                if (AppSettings.GetValueOrDefault(MediaPickerKey, "photo") != value)
                    AppSettings.AddOrUpdateValue(MediaPickerKey, value); 
            } 
		}

		public static void SetDefaultMediaPicker(string type)
		{
			// Writes under MediaPickerKey, the key DefaultMediaPicker reads.
			AppSettings.AddOrUpdateValue(MediaPickerKey, type);
		}

    /// <summary>
    /// Stored under its own key, apart from GeneralSettings.
    /// </summary>
    public static string Username
    {
      get
      {
        return AppSettings.GetValueOrDefault(UsernameKey, SettingsDefault);
      }
      set
      {
        AppSettings.AddOrUpdateValue(UsernameKey, value);
      }
    }

		public static string Password
		{
			get
			{
				return AppSettings.GetValueOrDefault(PasswordKey, SettingsDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(PasswordKey, value);
			}
		}

		public static string LastValidUsername
		{
			get
			{
				return AppSettings.GetValueOrDefault(LastUsernameKey, SettingsDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue(LastUsernameKey, value);
			}
		}

		public static DateTime LastUpload
		{
			get
			{
				// DateTime.MinValue comes back while no upload time is stored.
				return AppSettings.GetValueOrDefault(LastUploadKey, DateTime.MinValue);
			}
			set
			{
				AppSettings.AddOrUpdateValue(LastUploadKey, value);
			}
		}

	}
}
