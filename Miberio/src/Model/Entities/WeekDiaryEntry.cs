/*
 * Holds a week's DayDiaryEntry objects in a list created at construction, with no setter.
 */
using System.Collections.Generic;

namespace Miberio.Model.Entities
{
	public class WeekDiaryEntry
	{
		public WeekDiaryEntry ()
		{
		}

		private List<DayDiaryEntry> _dayEntries = new List<DayDiaryEntry>();

		public List<DayDiaryEntry> DayEntries
		{
			get { return _dayEntries; }
		}
	}
}
