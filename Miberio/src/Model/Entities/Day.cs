/*
 * Base data holder giving a day a date and a title.
 */
using System;

namespace Miberio.Model.Entities
{
	public class Day
	{
		public Day ()
		{
		}

		public DateTime Date { get; set; }
		public string Title { get; set; }
	}
}
