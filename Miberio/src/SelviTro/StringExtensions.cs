/*
 * Small string helpers: capitalising the first letter, parsing ISO dates with failure as a return
 * value, and classifying a stored date against a cutoff.
 */
using System;

namespace SelviTro
{
    public static class StringExtensions
    {
        public static string Capitalize(this string str)
        {
            // An empty string makes Substring throw.
            return str.Substring(0, 1).ToUpper() + str.Substring(1);
        }

        public static bool TryDate(this string str, out DateTime date)
        {
            try
            {
                date = str.fromIsoString();
                // A parse that yields DateTime.MinValue counts as a failure, the same as an
                // exception.
                if (date > DateTime.MinValue)
                    return true;
            }
            catch { }
            date = DateTime.MinValue;
            return false;
        }

        /// <summary>
        /// Returns 0 for blank text or for a date earlier than tnc_date, -1 for unparseable text,
        /// and 1 otherwise; a date equal to tnc_date gives 1.
        /// </summary>
        public static int AsTnc(this string str, DateTime tnc_date)
        {
            if ( string.IsNullOrWhiteSpace(str) )
                return 0;

            DateTime date;
            if ( !str.TryDate(out date))
                return -1;

            if ( tnc_date > date )
                return 0;

            return 1;
        }
    }
}
