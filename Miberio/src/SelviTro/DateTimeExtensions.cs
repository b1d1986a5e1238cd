/*
 * Builds a custom .NET format string piece by piece from the weekday, month and time options, then
 * renders the date in local time using the current UI culture.
 */
using System;

using System.Globalization;

namespace SelviTro
{
    public static class DateTimeExtensions
    {
        public static string ToLocaleDateString(this DateTime date, bool showTime = false, WeekDayFormat day = WeekDayFormat.NONE, MonthFormat month = MonthFormat.LONG)
        {
            var now = DateTime.Now;

            string format = "";
            if (day != WeekDayFormat.NONE)
                format += "dd" + new string('d', (int)day) + ", ";

            format += "dd ";

            if (month != MonthFormat.NONE)
                format += new string('M', (int)month);

            // The year appears only when it differs from the current year, and that test uses the
            // date as passed, before the local conversion.
            if (now.Year != date.Year)
                format += " yyyy";

            if (showTime)
                format += ", h:mm tt";

            return date.ToLocalTime().ToString(format, CultureInfo.CurrentUICulture);
        }
    }
}
