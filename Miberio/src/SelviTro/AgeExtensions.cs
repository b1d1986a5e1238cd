/*
 * Computes the whole years from a date to today, in local time, as for an age; a date in the
 * current year gives zero, and one in a future year gives a negative number.
 */
using System;

namespace SelviTro
{
    public static class AgeExtensions
    {
        public static int AsAge(this DateTime date)
        {
            DateTime today = DateTime.Today;
            date = date.ToLocalTime();
            int years = today.Year - date.Year;
            if (years > 0)
            {
                // The count drops by one when this year's anniversary is still ahead, e.g. a birth
                // date of 10 June on 1 June gives one year less.
                if (today.Date < date.Date.AddYears(years))
                {
                    years--;
                }
            }
            return years;
        }
    }
}
