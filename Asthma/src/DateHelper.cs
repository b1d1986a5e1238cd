using System;

namespace Asthma
{
	/// <summary>
	/// The first and the last given weekday of a month (as a monthly schedule rule names them).
	/// </summary>
	public static class DateHelper
	{
		public static DateTime FirstDayOfWeekInMonth (int year, int month, DayOfWeek day)
		{
			DateTime d = new DateTime (year, month, 1);
			return d.AddDays (((int)day - (int)d.DayOfWeek + 7) % 7);
		}

		public static DateTime LastDayOfWeekInMonth (int year, int month, DayOfWeek day)
		{
			DateTime d = new DateTime (year, month, DateTime.DaysInMonth (year, month));
			return d.AddDays (-(((int)d.DayOfWeek - (int)day + 7) % 7));
		}
	}
}
