using System;
using System.Collections.Generic;

namespace Miberio
{
	/// <summary>
	/// Graph settings.
	/// </summary>
	public class GraphSettings
	{
		/// <summary>
		/// The graph mode.
		/// </summary>
		public enum GraphMode
		{
			ALL_DATA,
			DAY,
			DAY7,
			DAY30,
			DAY90,
			DAY365,
			ALL_BY_WEEK,
			ALL_BY_MONTH,
			ALL_BY_DAY,
			D360_BY_WEEK,
			D360_BY_MONTH,
			D360_BY_DAY,
			D90_BY_WEEK,
			D90_BY_MONTH,
			D90_BY_DAY
		};

		/// <summary>
		/// Gets or sets the mode.
		/// </summary>
		/// <value>The mode.</value>
		public GraphMode Mode { get; set; }
		/// <summary>
		/// Gets or sets the ids of selected trackers.
		/// </summary>
		/// <value>The ids of selected trackers.</value>
		public IList<string> Selected { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Miberio.GraphSettings"/> is big.
		/// </summary>
		/// <value><c>true</c> if is big; otherwise, <c>false</c>.</value>
		public Boolean IsBig { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Miberio.GraphSettings"/> is metric.
		/// </summary>
		/// <value><c>true</c> if is metric; otherwise, <c>false</c>.</value>
		public Boolean IsMetric { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Miberio.GraphSettings"/> is colored.
		/// </summary>
		/// <value><c>true</c> if is colored; otherwise, <c>false</c>.</value>
		public Boolean IsColored { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Miberio.GraphSettings"/> is standard.
		/// </summary>
		/// <value><c>true</c> if is standard; otherwise, <c>false</c>.</value>
		public Boolean IsStandard { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Miberio.GraphSettings"/> is fitted.
		/// </summary>
		/// <value><c>true</c> if is fitted; otherwise, <c>false</c>.</value>
		public Boolean IsFitted { get; set; }

		/// <summary>
		/// Determines whether the _n_ mode is RangeMode.
		/// </summary>
		/// <returns>Returns true if the specified mode is in RangeMode, false - otherwise.</returns>
		/// <param name="mode">Mode.</param>
		public static bool IsRangeMode(GraphMode mode) {
			// Windowed modes (all data, one day, 7/30/90/365 days) return true; bucketed
			// BY_DAY/WEEK/MONTH modes return false.
			if (mode == GraphMode.ALL_DATA)
				return true;
			if (mode == GraphMode.DAY)
				return true;
			if (mode == GraphMode.DAY7)
				return true;
			if (mode == GraphMode.DAY30)
				return true;
			if (mode == GraphMode.DAY90)
				return true;
			if (mode == GraphMode.DAY365)
				return true;
			if (mode == GraphMode.ALL_BY_MONTH)
				return false;
			if (mode == GraphMode.ALL_BY_WEEK)
				return false;
			if (mode == GraphMode.ALL_BY_DAY)
				return false;
			if (mode == GraphMode.D90_BY_MONTH)
				return false;
			if (mode == GraphMode.D90_BY_WEEK)
				return false;
			if (mode == GraphMode.D90_BY_DAY)
				return false;
			if (mode == GraphMode.D360_BY_MONTH)
				return false;
			if (mode == GraphMode.D360_BY_WEEK)
				return false;
			if (mode == GraphMode.D360_BY_DAY)
				return false;

			// Any enum value not listed above, including undefined casts, counts as a range mode.
			return true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Miberio.GraphSettings"/> class.
		/// </summary>
		/// <param name="trackers">Trackers.</param>
		public GraphSettings(IList<string> trackers = null)
		{
			// New settings default to a 30-day window with every display flag off.
			Mode = GraphMode.DAY30;
			IsBig = false;
			IsMetric = false;
			IsColored = false;
			IsStandard = false;
			IsFitted = false;
			if (trackers != null)
				Selected = new List<string> (trackers);
			else
				Selected = new List<String> ();
		}

		/// <summary>
		/// Clone this instance.
		/// </summary>
		public GraphSettings Clone() {
			// Uses the parameterless constructor, then overwrites every property it sets.
			var result = new GraphSettings ();

			result.Mode = Mode;
			result.IsBig = IsBig;
			result.IsColored = IsColored;
			result.IsMetric = IsMetric;
			result.IsStandard = IsStandard;
			result.IsFitted = IsFitted;
			// Copies Selected so the clone's list is independent; throws if Selected was set to
			// null.
			result.Selected = new List<string> (Selected);

			return result;
		}
	}
}
