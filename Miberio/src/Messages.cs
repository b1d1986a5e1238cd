/*
 * Holds the string keys that publishers and subscribers of the messaging centre share. A sender
 * and a receiver only meet when both use the same string value, so changing a value cuts off every
 * listener on the old one. Most older keys carry Obsolete. Several values differ from their
 * constant's name, so a search for the name does not find literal uses of the value.
 */
using System;
using System.Linq;

namespace Miberio
{
    /*
    * Message flags used by the messaging centre for unassociated publish/subscribe
    * between model, view, controller objects
    */
    public static class Messages
    {
        // WifiReachability

        [Obsolete]
        public const String WifiChanged = "WifiReachabilityChanged";

        /// <summary>
        /// Obsolete without the error flag still compiles; each use only raises a compiler warning.
        /// </summary>
        [Obsolete]
        public const String BB2VersionChanged = "BB2VersionChanged";

        [Obsolete]
        public const String DayChanged = "DayChanged";

        /// <summary>
        /// This value alone is lowercase and hyphenated, and key strings are compared exactly, so
        /// case and hyphens must match.
        /// </summary>
        public const String HealthKitStatusChangedMessage = "healthkit-status-changed";

        /// <summary>
        /// Its value, "BuddyBand2StatusUpdated", differs from BuddyBand2StatusChanged below, so a
        /// subscriber on one key receives nothing posted under the other.
        /// </summary>
        [Obsolete]
        public const String BB2StatusChangedMessage = "BuddyBand2StatusUpdated";

        [Obsolete]
        public const String UserChangedMessage = "UserChangedMessage";

        /// <summary>
        /// The value is "UserUpdatedMessage" although the constant is named DataUpdatedMessage; a
        /// literal string in a sender or receiver must use that value.
        /// </summary>
        [Obsolete]
        public const String DataUpdatedMessage = "UserUpdatedMessage";

        [Obsolete]
        public const String ParametersUpdatedMessage = "ParametersUpdatedMessage";

        [Obsolete]
        public const String LocalParametersUpdatedMessage = "LocalParametersUpdatedMessage";

        [Obsolete]
        public const String UploadStatusChangedMessage = "UploadStatusChanged";

        [Obsolete]
        public const String SynchronisationCompleteMessage = "SynchronisationComplete";
        /// <summary>
        /// Unlike SynchronisationCompleteMessage above it, this key carries no Obsolete attribute.
        /// </summary>
        public const String DownloadCompleteMessage = "DownloadComplete";

        /*
        * Emitted when we receive a 401 'Unauthorised' from the backend
        */
        public const String AuthFailedMessage = "AuthFailed";

        [Obsolete]
        public const String TrackerImagesChangedMessage = "TrackerImagesChanged";

        [Obsolete]
        public const String AvatarChangedMessage = "AvatarChanged";

        [Obsolete]
        public const String MessageBadgeChangedMessage = "MessageBadgeChanged";

        [Obsolete]
        public const String ApplicationBadgeChangedMessage = "ApplicationBadgeChanged";

        [Obsolete]
        public const String ThemeChanged = "ThemeChanged";

        [Obsolete]
        public const String SyncStatusChanged = "SyncStatusChanged";

        /// <summary>
        /// These four keys carry no Obsolete attribute, and their names match the methods of
        /// ICarerChangedSubscriber, ICareeChangedSubscriber, ITandCRequiredSubscriber and
        /// ISubscriptionItemUpdateSubscriber.
        /// </summary>
        public const String CarersChanged = "CarersChanged";

        public const String CareesChanged = "CareesChanged";

        /// <summary>
        /// The value is "TandCChanged", not "TandCRequired", and listeners match on the value.
        /// </summary>
        public const String TandCRequired = "TandCChanged";

        public const String SubscriptionItemUpdate = "SubscriptionItemUpdate";

        // Keys of the MVVM screens (their copy, Constants/Messages.cs, is not built).
        public const String MenuSelectionChangingMessage = "ViewChangingMessage";
        public const String UserContextChangedMessage = "UserContextChangedMessage";
        public const String UserSettingsChangedMessage = "UserSettingsChanged";
        public const String GroupContextChangedMessage = "GroupContextChangedMessage";
        public const String AlertUserMessage = "AlertUserMessage";
        public const String UploadStatusContextChangedMessage = "UploadStatusContextChangedMessage";
        public const String UploadStatusFinishedTaskMessage = "UploadStatusFinishedTaskMessage";
        public const String DaySelectionChangedMessage = "DaySelectionChangedMessage";
        public const String DayItemSelectionChangedMessage = "DayItemSelectionChangedMessage";
        public const String WeekSelectionChangedMessage = "WeekSelectionChangedMessage";
        public const String HealthDataSelectionChangedMessage = "HealthDataSelectionChangedMessage";
        /// <summary>
        /// The value contains "ChangedChanged", so senders and receivers should both use this
        /// constant rather than typing the string.
        /// </summary>
        public const String HealthDataLastValuesChangedMessage = "HealthDataLastValuesChangedChangedMessage";
        /// <summary>
        /// The value, "HealthDataUpdated", drops the Message suffix that the constant's name
        /// carries.
        /// </summary>
        public const String HealthDataUpdatedMessage = "HealthDataUpdated";
        public const String HealthDataZoomedMessage = "HealthDataZoomed";
        public const String BuddyBandStatusChanged = "BuddyBandStatusChanged";
        /// <summary>
        /// This value differs from the obsolete BB2StatusChangedMessage value, so the two keys
        /// reach separate sets of subscribers.
        /// </summary>
        public const String BuddyBand2StatusChanged = "BuddyBand2StatusChanged";
        public const String BuddyBand2Disconnect = "BuddyBand2Disconnect";
        public const String BuddyBand2Update = "BuddyBand2Update";
        public const String BuddyBand2PairingHelp = "BuddyBand2PairingHelp";
        public const String RewardsAndPointsChangedMessage = "RewardsAndPointsChangedMessage";
        /// <summary>
        /// From here to the end, each value equals its constant's name.
        /// </summary>
        public const String AppDidEnterBackground = "AppDidEnterBackground";
        public const String AppWillEnterForeground = "AppWillEnterForeground";
        public const String NotificationReceived = "NotificationReceived";
        public const String MapClicked = "MapClicked";
        public const String MapMoved = "MapMoved";
        public const String InvalidConnectionMessage = "InvalidConnectionMessage";
        public const String UnhandledErrorMessage = "UnhandledErrorMessage";
    }
}
