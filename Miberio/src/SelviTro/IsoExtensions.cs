/*
 * Converts dates to and from ISO 8601 text and normalises both directions to UTC; output uses the
 * round-trip "O" format, and input is parsed culture-invariantly.
 */
using System;
using System.Globalization;

namespace SelviTro
{
    public static class IsoExtensions
    {
        public static string toIsoString(this DateTime date)
        {
            return date.ToUniversalTime().ToString("O", CultureInfo.InvariantCulture);
        }
        public static DateTime fromIsoString(this String date)
        {
            return DateTime.Parse(date, CultureInfo.InvariantCulture).ToUniversalTime();
        }
    }
}
