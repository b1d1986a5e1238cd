/*
 * Static helpers that give whole-year age from a birth date and convert meters to miles.
 */
using System;

namespace Miberio.Helpers
{
	public static class Converters {

		/// <summary>
		/// Subtracting the yyyyMMdd integers and dividing by 10000 counts a year only once the
		/// month and day are reached.
		/// </summary>
		public static int CalculateAge(DateTime birthday) {
			// Save today's date.
			var today = DateTime.Today;
			// Calculate the age.
			int age = (int.Parse(today.ToString("yyyyMMdd")) - int.Parse(birthday.ToString("yyyyMMdd"))) / 10000;
			return age;
		}

		/// <summary>
		/// Non-positive distances return 0.
		/// </summary>
		public static double ToMiles(this double meters)
		{
			return meters > 0 ? meters / 1609.344 : 0;
		}

	}

}
