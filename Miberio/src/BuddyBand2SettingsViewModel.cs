/*
 * Wraps one band's settings object for data binding: the constructor reads the settings once from
 * the band and collects the user's custom trackers, and every property reads or writes a field of
 * that object. Alarm days and notification kinds are single bits of ushort masks, read through
 * IsSet and changed through Set. Each setter ends in Changed, which sends the whole object to the
 * band and then raises PropertyChanged under the setter's own name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Miberio.Interfaces;
using Miberio.Model.Entities;

namespace Miberio
{
    /// <summary>
    /// The band's settings (BuddyBand2Data) as the BuddyBand2 settings screens show them: alarms by
    /// time and day, notification kinds, double-tap speed and the custom tracker a double tap counts
    /// on. Every change is written back to the band at once, as BuddyBandSettingsViewModel does.
    /// </summary>
    public class BuddyBand2SettingsViewModel : BindableObject
    {
        /// <summary>
        /// A tracker the double tap can count on: its type name (the key of the user's data types)
        /// and the name shown.
        /// </summary>
        public class CustomTrackerItem
        {
            /// <summary>
            /// The health tracker's key; it is also the key of CustomTrackerList and the value
            /// CustomTracker stores.
            /// </summary>
            public string TypeName { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Read once in the constructor and never reread; all properties share this one object, and
        /// each change sends it whole.
        /// </summary>
        BuddyBand2Data _settings;

        public BuddyBand2SettingsViewModel(IBuddyBand2 bb, IHealthDataService healthdata)
        {
            BuddyBand = bb;
            _settings = bb.GetSettings();

            // Built once; trackers added to the health data later do not appear until a new view
            // model is made.
            CustomTrackerList = new Dictionary<string, CustomTrackerItem>();
            var trackers = healthdata.GetHealthTrackers();
            // A null tracker list leaves CustomTrackerList empty rather than failing.
            if (trackers != null)
            {
                foreach (var tracker in trackers)
                {
                    // Only custom trackers are offered; a repeated key overwrites the earlier
                    // entry, so the last tracker with that key wins.
                    if (tracker.IsCustomTracker)
                        CustomTrackerList[tracker.Key] = new CustomTrackerItem { TypeName = tracker.Key, Description = tracker.Name };
                }
            }
        }

        public IBuddyBand2 BuddyBand { get; private set; }

        public Dictionary<string, CustomTrackerItem> CustomTrackerList { get; private set; }

        /// <summary>
        /// Holds a type name, meant as a key of CustomTrackerList; the setter does not check it
        /// against the list.
        /// </summary>
        public string CustomTracker { get { return _settings.CustomTrackerName; } set { _settings.CustomTrackerName = value; Changed(); } }

        /// <summary>
        /// Passed to the band as given; no range is checked here.
        /// </summary>
        public ushort DblTapMaxTap1Time { get { return _settings.DblTapMaxTap1Time; } set { _settings.DblTapMaxTap1Time = value; Changed(); } }
        public ushort DblTapMaxDelayTime { get { return _settings.DblTapMaxDelayTime; } set { _settings.DblTapMaxDelayTime = value; Changed(); } }

        /// <summary>
        /// Each setter sends the settings even when the value is unchanged, since Changed is called
        /// without comparing.
        /// </summary>
        public bool Alarm1Enable { get { return _settings.Alarm1Enable; } set { _settings.Alarm1Enable = value; Changed(); } }
        public bool Alarm2Enable { get { return _settings.Alarm2Enable; } set { _settings.Alarm2Enable = value; Changed(); } }
        public bool Alarm3Enable { get { return _settings.Alarm3Enable; } set { _settings.Alarm3Enable = value; Changed(); } }

        public TimeSpan Alarm1Time { get { return _settings.Alarm1Time; } set { _settings.Alarm1Time = value; Changed(); } }
        public TimeSpan Alarm2Time { get { return _settings.Alarm2Time; } set { _settings.Alarm2Time = value; Changed(); } }
        public TimeSpan Alarm3Time { get { return _settings.Alarm3Time; } set { _settings.Alarm3Time = value; Changed(); } }

        // The alarm masks hold one bit per day, Monday (1) to Sunday (64), as the band takes them.
        public bool Alarm1Monday { get { return IsSet(_settings.Alarm1Mask, 0); } set { _settings.Alarm1Mask = Set(_settings.Alarm1Mask, 0, value); Changed(); } }
        /// <summary>
        /// Bit n is day n counted from Monday, so Tuesday is bit 1, value 2; with a mask of 5
        /// (Monday and Wednesday), setting this true gives 7.
        /// </summary>
        public bool Alarm1Tuesday { get { return IsSet(_settings.Alarm1Mask, 1); } set { _settings.Alarm1Mask = Set(_settings.Alarm1Mask, 1, value); Changed(); } }
        public bool Alarm1Wednesday { get { return IsSet(_settings.Alarm1Mask, 2); } set { _settings.Alarm1Mask = Set(_settings.Alarm1Mask, 2, value); Changed(); } }
        public bool Alarm1Thursday { get { return IsSet(_settings.Alarm1Mask, 3); } set { _settings.Alarm1Mask = Set(_settings.Alarm1Mask, 3, value); Changed(); } }
        public bool Alarm1Friday { get { return IsSet(_settings.Alarm1Mask, 4); } set { _settings.Alarm1Mask = Set(_settings.Alarm1Mask, 4, value); Changed(); } }
        public bool Alarm1Saturday { get { return IsSet(_settings.Alarm1Mask, 5); } set { _settings.Alarm1Mask = Set(_settings.Alarm1Mask, 5, value); Changed(); } }
        public bool Alarm1Sunday { get { return IsSet(_settings.Alarm1Mask, 6); } set { _settings.Alarm1Mask = Set(_settings.Alarm1Mask, 6, value); Changed(); } }

        /// <summary>
        /// The second and third alarms use the same day bits on their own masks, so changing one
        /// alarm's day leaves the others untouched.
        /// </summary>
        public bool Alarm2Monday { get { return IsSet(_settings.Alarm2Mask, 0); } set { _settings.Alarm2Mask = Set(_settings.Alarm2Mask, 0, value); Changed(); } }
        public bool Alarm2Tuesday { get { return IsSet(_settings.Alarm2Mask, 1); } set { _settings.Alarm2Mask = Set(_settings.Alarm2Mask, 1, value); Changed(); } }
        public bool Alarm2Wednesday { get { return IsSet(_settings.Alarm2Mask, 2); } set { _settings.Alarm2Mask = Set(_settings.Alarm2Mask, 2, value); Changed(); } }
        public bool Alarm2Thursday { get { return IsSet(_settings.Alarm2Mask, 3); } set { _settings.Alarm2Mask = Set(_settings.Alarm2Mask, 3, value); Changed(); } }
        public bool Alarm2Friday { get { return IsSet(_settings.Alarm2Mask, 4); } set { _settings.Alarm2Mask = Set(_settings.Alarm2Mask, 4, value); Changed(); } }
        public bool Alarm2Saturday { get { return IsSet(_settings.Alarm2Mask, 5); } set { _settings.Alarm2Mask = Set(_settings.Alarm2Mask, 5, value); Changed(); } }
        public bool Alarm2Sunday { get { return IsSet(_settings.Alarm2Mask, 6); } set { _settings.Alarm2Mask = Set(_settings.Alarm2Mask, 6, value); Changed(); } }

        public bool Alarm3Monday { get { return IsSet(_settings.Alarm3Mask, 0); } set { _settings.Alarm3Mask = Set(_settings.Alarm3Mask, 0, value); Changed(); } }
        public bool Alarm3Tuesday { get { return IsSet(_settings.Alarm3Mask, 1); } set { _settings.Alarm3Mask = Set(_settings.Alarm3Mask, 1, value); Changed(); } }
        public bool Alarm3Wednesday { get { return IsSet(_settings.Alarm3Mask, 2); } set { _settings.Alarm3Mask = Set(_settings.Alarm3Mask, 2, value); Changed(); } }
        public bool Alarm3Thursday { get { return IsSet(_settings.Alarm3Mask, 3); } set { _settings.Alarm3Mask = Set(_settings.Alarm3Mask, 3, value); Changed(); } }
        public bool Alarm3Friday { get { return IsSet(_settings.Alarm3Mask, 4); } set { _settings.Alarm3Mask = Set(_settings.Alarm3Mask, 4, value); Changed(); } }
        public bool Alarm3Saturday { get { return IsSet(_settings.Alarm3Mask, 5); } set { _settings.Alarm3Mask = Set(_settings.Alarm3Mask, 5, value); Changed(); } }
        public bool Alarm3Sunday { get { return IsSet(_settings.Alarm3Mask, 6); } set { _settings.Alarm3Mask = Set(_settings.Alarm3Mask, 6, value); Changed(); } }

        // The notification mask holds one bit per notification category as the phone reports it
        // (other 0, incoming call 1, voicemail 3, social 4, schedule 5, email 6); the band is sent
        // the mask only while notifications are on, which they are while any kind is chosen.
        public bool OtherEnable { get { return IsSet(_settings.NotificationMask, 0); } set { SetNotification(0, value); } }
        /// <summary>
        /// Bit 2 has no property here, so whatever the settings hold there is kept through every
        /// Set.
        /// </summary>
        public bool IncomingCallEnable { get { return IsSet(_settings.NotificationMask, 1); } set { SetNotification(1, value); } }
        public bool VoiceMailEnable { get { return IsSet(_settings.NotificationMask, 3); } set { SetNotification(3, value); } }
        public bool SocialEnable { get { return IsSet(_settings.NotificationMask, 4); } set { SetNotification(4, value); } }
        public bool ScheduleEnable { get { return IsSet(_settings.NotificationMask, 5); } set { SetNotification(5, value); } }
        public bool EmailEnable { get { return IsSet(_settings.NotificationMask, 6); } set { SetNotification(6, value); } }

        /// <summary>
        /// The steps the band has counted are shown on the health data screen, the app's graphs.
        /// </summary>
        public void GoToHealthDataView()
        {
            // Switches the app to its top-level "graphs" page through the common app.
            CommonApp.CurrentCommonApp.TopLevel("graphs");
        }

        /// <summary>
        /// Carries its own CallerMemberName so the name raised is the calling property, such as
        /// EmailEnable, not SetNotification.
        /// </summary>
        void SetNotification(int bit, bool value, [CallerMemberName] string propertyName = null)
        {
            _settings.NotificationMask = Set(_settings.NotificationMask, bit, value);
            // Clearing the last chosen kind turns notifications off: a mask of 64 (email only)
            // with email cleared gives 0, so NotificationEnable becomes false; setting any bit
            // turns it back on.
            _settings.NotificationEnable = _settings.NotificationMask != 0;
            Changed(propertyName);
        }

        void Changed([CallerMemberName] string propertyName = null)
        {
            // The whole settings object is sent on every change, before PropertyChanged is raised
            // for the one property.
            BuddyBand.SetSettings(_settings);
            OnPropertyChanged(propertyName);
        }

        static bool IsSet(ushort mask, int bit)
        {
            // Example: mask 5 (binary 101), bit 2 gives 5 & 4 = 4, so true; bit 1 gives 5 & 2 = 0,
            // so false.
            return (mask & (1 << bit)) != 0;
        }

        static ushort Set(ushort mask, int bit, bool value)
        {
            // Sets or clears only the one bit: Set(5, 0, false) gives 5 & ~1 = 4, and Set(5, 1,
            // true) gives 5 | 2 = 7; the result fits in a ushort for the bits 0 to 6 used here.
            return (ushort)(value ? mask | (1 << bit) : mask & ~(1 << bit));
        }
    }
}
