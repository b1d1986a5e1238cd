/*
 * Static helpers that turn values into user-facing text: a list of field names into one sentence,
 * empty strings into "0", and a past DateTime into a relative phrase measured against the local
 * clock. The two date methods bucket days the same way from day one onward. Only GetPrettyDate
 * splits the current day into seconds, minutes and hours.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Miberio.Helpers
{
    public static class Formatting
    {
        /// <summary>
        /// The names are joined with commas, and the last one is joined with "&amp;". For
        /// ["name","email","phone"] the result is "Please provide a valid name, email &amp; phone."
        /// and for ["a","b"] it is "Please provide a valid a &amp; b." An empty list returns the
        /// prefix alone.
        /// </summary>
        public static string FormatErrorsAsFriendlyString(List<string> errors, string defaultPrefix = "Please provide a valid")
        {
            StringBuilder sb = new StringBuilder(defaultPrefix);
            var i = 0;
            if (errors.Count == 1)
            {
                sb.Append(String.Format(" {0}.", errors[0]));
            }
            else
            {
                foreach (var error in errors)
                {
                    i++;

                    sb.Append(" ");
                    // The counter is 1-based, so i == errors.Count marks the final element, which
                    // gets the "&" and the closing period.
                    if (i == errors.Count)
                    {
                        sb.Append(String.Format("& {0}", error));
                    }
                    else
                    {
                        sb.Append(error);
                    }
                    // The item just before the last gets no comma, so it reads "email & phone"
                    // instead of "email, & phone".
                    if (i == errors.Count - 1)
                    {
                    }
                    else if (i == errors.Count)
                    {
                        sb.Append(".");
                    }
                    else
                    {
                        sb.Append(",");
                    }
                }
            }

            return sb.ToString();
        }

        public static string ConvertToZeroIfNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? "0" : value;
        }

        public static string GetPrettyDate(DateTime d)
        {
            // Casting TotalDays truncates, so a date 47 hours back gives dayDiff 1 and
            // "yesterday".
            TimeSpan t = DateTime.Now.Subtract(d);
            int dayDiff = (int)t.TotalDays;
            int secDiff = (int)t.TotalSeconds;

            if (dayDiff < 0)
            {
                // Callers get null rather than text for a future date.
                return null; // date is in the future
            }

            if (dayDiff == 0)
            { // same day
                if (secDiff < 60)
                {
                    return "just now";
                }
                else if (secDiff < 120)
                {
                    return "1 minute ago";
                }
                else if (secDiff < 3600)
                {
                    // For example, 150 seconds gives Floor(2.5) = 2 and "2 minutes ago".
                    return String.Format("{0} minutes ago", Math.Floor((double)secDiff / 60));
                }
                else if (secDiff < 7200)
                {
                    return "1 hour ago";
                }
                else if (secDiff < 86400)
                {
                    return String.Format("{0} hours ago", Math.Floor((double)secDiff / 3600));
                }
            }
            if (dayDiff == 1)
            {
                return "yesterday";
            }
            if (dayDiff < 7)
            {
                return String.Format("{0} days ago", dayDiff);
            }
            // For 7 to 56 days, weeks are rounded up: 10 days gives Ceiling(1.43) = 2 and "2 weeks
            // ago".
            if (dayDiff < 57)
            {
                return String.Format("{0} weeks ago", Math.Ceiling((double)dayDiff / 7));
            }

            // For 57 days or more, months count as 31 days and are rounded up: 57 days gives
            // Ceiling(1.84) = 2 and "about 2 months ago".
            return String.Format("about {0} months ago", Math.Ceiling((double)dayDiff / 31));
        }

        /// <summary>
        /// Gives day-level text only, with capitalised "Today" and "Yesterday", and otherwise the
        /// same buckets and null-for-future rule as GetPrettyDate.
        /// </summary>
        public static string GetPrettySimpleDate(DateTime d)
        {
            TimeSpan t = DateTime.Now.Subtract(d);
            int dayDiff = (int)t.TotalDays;
            int secDiff = (int)t.TotalSeconds;

            if (dayDiff < 0)
            {
                return null; // date is in the future
            }

            if (dayDiff == 0)
            { // same day
                return "Today";
            }
            if (dayDiff == 1)
            {
                return "Yesterday";
            }
            if (dayDiff < 7)
            {
                return String.Format("{0} days ago", dayDiff);
            }
            if (dayDiff < 57)
            {
                return String.Format("{0} weeks ago", Math.Ceiling((double)dayDiff / 7));
            }

            return String.Format("about {0} months ago", Math.Ceiling((double)dayDiff / 31));
        }
    }
}
