using System.Collections.Generic;

namespace SelviTro
{
    public sealed class ModelConstants
    {
        public ModelConstants()
        {
        }

        /// <summary>
        /// Molar mass of glucose, g/mol.
        /// </summary>
        public const double MOLAR_MASS_GLUCOSE = 180.1558;

        /// <summary>
        /// Molar mass of Sodium 3-OH Butyrate, g/mol.
        /// </summary>
        public const double MOLAR_MASS_BETAKETONE = 104.11;
    }

    /// <summary>
    /// These strings are stored in Event.Source. Several are prefixes of others, and prefix checks
    /// depend on that.
    /// </summary>
    public sealed class SourceName
    {
        public const string APP = "app";

        /// <summary>
        /// Returns the same value as APP, for callers that need a property instead of a constant.
        /// </summary>
        public static string Application => APP;

        public const string BLUETOOTH_SCALES = "scales/body-analyser";            // Scales
        public const string BLUETOOTH_BLOODPRESSURE = "bloodpressure";            // A&D Blood Pressure Monitor UA-767 PBT
        public const string BLUETOOTH_BLOODPRESSURE2 = "bloodpressure/bloodpressure2";   // // Beurer BM58
        public const string BUDDYBAND1 = "pedometer/buddyband";                 // Beurer AS80/AS81
        public const string BUDDYBAND2 = "pedometer/buddyband2";                // BuddyBand
        public const string BLUETOOTH_PEAKFLOW = "peakflow/smartone";           // Medisana SmartOne N
        public const string BLUETOOTH_PULSEOX2 = "pulseox/jumper";              // CONTEC CMS50FW
        public const string BLUETOOTH_PULSEOX1 = "pulseox";                     // Beurer PO80
        public const string BLUETOOTH_THERMOMETER = "thermometer";              // Microlife thermometer
        public const string GENERIC_PEDOMETER = "pedometer";                    // Phone pedometer and calories
        public const string PERSONAL = "pedometer/personal";                    // Personal entries as distinct from data
        public const string GLUCOMETER = "glucometer/caresens-dual";               // SD Codefree
        public const string PUFFCLICKER_BASE = "puffclicker/puffclicker1";           // puff clicker on the device

        // new source values for subscription type trackers
        public const string SUBSCRIPTION_APPLE = "subscription/apple";                 
        public const string SUBSCRIPTION_AMAZON = "subscription/amazon";                 
        public const string SUBSCRIPTION_GOOGLE = "subscription/google";                 
    }

    /// <summary>
    /// Protected events are those whose values come from a device and must not be overlaid by other
    /// data.
    /// </summary>
    public static class Protection
    {
        /// <summary>
        /// Membership is case-sensitive because this is a default HashSet, unlike the source checks
        /// below, which ignore case.
        /// </summary>
        public static readonly HashSet<string> AllOverlayTypes = new HashSet<string>
        {
            { TrackerName.STEPS },
            { TrackerName.DISTANCE },
            { TrackerName.CALORIES },
            { TrackerName.DURATION }
        };

        /// <summary>
        /// This is a case-insensitive prefix match. "pedometer/buddyband2/x" matches, but
        /// "pedometer/buddyband" does not, because it is shorter than BUDDYBAND2. The argument must
        /// be non-null.
        /// </summary>
        public static bool IsOverlaySource(string tracker)
        {
            if (tracker.StartsWith(SourceName.BUDDYBAND2, System.StringComparison.OrdinalIgnoreCase))
                return true;
            if (tracker.StartsWith(SourceName.PUFFCLICKER_BASE, System.StringComparison.OrdinalIgnoreCase))
                return true;
            return false;
        }

        public static bool IsOverlayType(string type_name)
        {
            return AllOverlayTypes.Contains(type_name);
        }


        /// <summary>
        /// Any source starting with "glucometer" is protected whatever its values are. e.Source
        /// must be non-null.
        /// </summary>
        public static bool IsProtected(EventItem e)
        {
            if (e.Source.StartsWith("glucometer", System.StringComparison.OrdinalIgnoreCase))
                return true;

            // An overlay source with no numeric items is not protected.
            if (IsOverlaySource(e.Source) && e.NumericItems != null)
            {
                // Overlay only if any interfering values are present.
                if (AllOverlayTypes.Overlaps(e.NumericItems.Keys))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
