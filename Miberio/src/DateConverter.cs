using System;

namespace Miberio
{
	/// <summary>
	/// Unix epoch seconds (as the server sends and takes them) to and from DateTime (UTC).
	/// </summary>
	public static class DateConverter
	{
		static readonly DateTime Epoch = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime EpochSecondsToDateTime (string seconds)
		{
			return Epoch.AddSeconds (double.Parse (seconds, System.Globalization.CultureInfo.InvariantCulture));
		}

		public static long DateTimeToEpochSeconds (DateTime date)
		{
			return (long)(date.ToUniversalTime () - Epoch).TotalSeconds;
		}
	}
}
