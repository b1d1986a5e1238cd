/*
 * Decides whether records from a source count as protected. A source starting with "glucometer"
 * always does. The BuddyBand2, puff clicker and phone step counter sources count only when the
 * keys include Steps, Distance, Calories or Duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelviTro
{
    public static class Protection
    {
        public static readonly HashSet<string> AllOverlayTypes = new HashSet<string>
        {
            "Steps", "Distance", "Calories", "Duration"
        };

        public static bool IsOverlaySource (string tracker)
        {
            if (tracker.StartsWith(SourceName.BUDDYBAND2, StringComparison.OrdinalIgnoreCase) ||
                tracker.StartsWith(SourceName.PUFFCLICKER_BASE, StringComparison.OrdinalIgnoreCase) ||
                tracker.StartsWith(SourceName.PHONE_STEP_COUNTER_ANDROID, StringComparison.OrdinalIgnoreCase) ||
                tracker.StartsWith(SourceName.PHONE_STEP_COUNTER_IOS, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        public static bool IsOverlayType(string type_name)
        {
            return AllOverlayTypes.Contains(type_name);
        }

        /// <summary>
        /// Source prefixes match case-insensitively, but key names match exactly. Example:
        /// "pedometer/phone/ios" with ["Steps"] is true, while the same source with ["Weight"] or
        /// with null keys is false.
        /// </summary>
        public static bool IsProtected(string source, ICollection<string> keys)
        {
            if (source.StartsWith("glucometer", StringComparison.OrdinalIgnoreCase))
                return true;
            if (IsOverlaySource(source) && keys != null && AllOverlayTypes.Overlaps(keys))
                return true;

            return false;
        }
    }
}
