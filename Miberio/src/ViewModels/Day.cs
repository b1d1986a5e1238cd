/*
 * Holds one selectable day: its date and the label shown for it.
 */
using System;

namespace Miberio.ViewModels
{
	public class Day
	{
		public DateTime Date { get; set; }

		public string Title { get; set; }
	}
}
