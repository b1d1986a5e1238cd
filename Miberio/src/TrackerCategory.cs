/*
 * Named, keyed group of custom trackers, with a title and a key that the two-argument constructor
 * sets.
 */
using System.Collections.Generic;
using Miberio.Model.Entities;

namespace Miberio
{
	public class TrackerCategory
	{
		/// <summary>
		/// Starts as an empty list, so CustomTrackers is never null unless a caller assigns null
		/// through the setter.
		/// </summary>
		List<CustomTracker> _customTrackers = new List<CustomTracker>();

		public TrackerCategory(string title, string key)
		{
			Title = title;
			Key = key;
		}

		public TrackerCategory()
		{

		}

		public string Title { get; set; }
		public List<CustomTracker> CustomTrackers { get { return _customTrackers; } set { _customTrackers = value; } }
		public string Key { get; set; }
	}
}
