/*
 * Holds the fixed string keys that name app-wide notifications: menu, user, group, upload, day,
 * week, health-data, band, reward, app-lifecycle, Bluetooth, notification and map events. A sender
 * and its listener must use the same field so the keys match exactly, because a single changed
 * character would keep them from matching. Every value in the list is distinct.
 */
namespace Miberio.Constants
{
    /// <summary>
    /// The class is not static, so it can be created, but an instance has no state because every
    /// key is a static field.
    /// </summary>
    public class Messages
    {
        public Messages()
        {
        }

        /// <summary>
        /// These are static readonly fields, not const, so they are set when the type is first
        /// used. They cannot serve as switch case labels or attribute arguments. The value
        /// "ViewChangingMessage" differs from the field name.
        /// </summary>
        public static readonly string MenuSelectionChangingMessage = "ViewChangingMessage";
        public static readonly string UserContextChangedMessage = "UserContextChangedMessage";
        /// <summary>
        /// Some values leave out the "Message" suffix, so refer to the field instead of building
        /// the string from its name.
        /// </summary>
        public static readonly string UserSettingsChangedMessage = "UserSettingsChanged";
        public static readonly string GroupContextChangedMessage = "GroupContextChangedMessage";
        public static readonly string GroupMessageContextChangedMessage = "GroupMessageContextChangedMessage";
        public static readonly string UploadStatusContextChangedMessage = "UploadStatusContextChangedMessage";
        public static readonly string UploadStatusStartedTaskMessage = "UploadStatusStartedTaskMessage";
        public static readonly string UploadStatusFinishedTaskMessage = "UploadStatusFinishedTaskMessage";
        public static readonly string DaySelectionChangedMessage = "DaySelectionChangedMessage";
        public static readonly string DayItemSelectionChangedMessage = "DayItemSelectionChangedMessage";
        public static readonly string WeekSelectionChangedMessage = "WeekSelectionChangedMessage";
        public static readonly string HealthDataSelectionChangedMessage = "HealthDataSelectionChangedMessage";
        /// <summary>
        /// Its value does not match its field name, which is another reason to compare through the
        /// field.
        /// </summary>
        public static readonly string HealthDataLastValuesChangedMessage = "HealthDataLastValuesChangedChangedMessage";
        public static readonly string HealthDataUpdatedMessage = "HealthDataUpdated";
        public static readonly string HealthDataZoomedMessage = "HealthDataZoomed";
        /// <summary>
        /// Each band generation and each band action has its own key, so a listener for one does
        /// not receive the others.
        /// </summary>
        public static readonly string BuddyBandStatusChanged = "BuddyBandStatusChanged";
        public static readonly string BuddyBand2StatusChanged = "BuddyBand2StatusChanged";
        public static readonly string BuddyBand2Disconnect = "BuddyBand2Disconnect";
        public static readonly string BuddyBand2Update = "BuddyBand2Update";
        public static readonly string BuddyBand2PairingHelp = "BuddyBand2PairingHelp";
        public static readonly string RewardsAndPointsChangedMessage = "RewardsAndPointsChangedMessage";
        /// <summary>
        /// These keys are for the app moving between background and foreground.
        /// </summary>
        public static readonly string AppDidEnterBackground = "AppDidEnterBackground";
        public static readonly string AppWillEnterForeground = "AppWillEnterForeground";
        public static readonly string BluetoothStatusChanged = "BluetoothStatusChanged";
        public static readonly string NotificationReceived = "NotificationReceived";
        public static readonly string MapClicked = "MapClicked";
        public static readonly string MapMoved = "MapMoved";
    }
}
