using System;

namespace Miberio
{
	/// <summary>
	/// Dates put the way people say them ("Today", "Yesterday", "Monday", "3 Mar 2017").
	/// </summary>
	public static class PrettyDate
	{
		public static bool IsToday (DateTime date)
		{
			return date.Date == DateTime.Now.Date;
		}

		public static string InformalDate (DateTime date)
		{
			return InformalDateWithProvidedNow (date, DateTime.Now);
		}

		/// <summary>
		/// The day of date told relative to the day of now.
		/// </summary>
		public static string InformalDateWithProvidedNow (DateTime date, DateTime now)
		{
			int days = (int)(now.Date - date.Date).TotalDays;
			if (days == 0)
				return Vernacular.Catalog.GetString ("Today");
			if (days == 1)
				return Vernacular.Catalog.GetString ("Yesterday");
			if (days > 1 && days < 7)
				return date.ToString ("dddd");
			return date.ToString ("d MMM yyyy");
		}

		/// <summary>
		/// Like InformalDate, but minutes and hours for a time within the last day.
		/// </summary>
		public static string FineInformalDate (DateTime date)
		{
			var ago = DateTime.Now - date;
			if (ago.TotalMinutes >= 0 && ago.TotalMinutes < 1)
				return Vernacular.Catalog.GetString ("Just now");
			if (ago.TotalMinutes >= 1 && ago.TotalMinutes < 60)
				return string.Format (Vernacular.Catalog.GetPluralString ("{0} minute ago", "{0} minutes ago", (int)ago.TotalMinutes), (int)ago.TotalMinutes);
			if (ago.TotalHours >= 1 && ago.TotalHours < 24)
				return string.Format (Vernacular.Catalog.GetPluralString ("{0} hour ago", "{0} hours ago", (int)ago.TotalHours), (int)ago.TotalHours);
			return InformalDate (date);
		}
	}
}
