/*
 * A Day plus its meals, held in a list created at construction.
 */
using System.Collections.Generic;

using Miberio.Model.Enums;

namespace Miberio.Model.Entities
{
	public class DayDiaryEntry : Day
	{
		public DayDiaryEntry ()
		{
		}

		private List<MealDayEntry> _mealEntries = new List<MealDayEntry>();

		public List<MealDayEntry> Meals
		{
			get { return _mealEntries; }
		}
	}
}
