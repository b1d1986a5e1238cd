/*
 * Builds the sleep page as two tabs, each given as a label and a factory lambda that makes its
 * view. target_date reaches only the Summary tab, and initial_tab is passed with the list to
 * SetTabs.
 */
using System;
using System.Collections.Generic;
using Vernacular;

namespace Miberio
{
	/// <summary>
	/// Sleep: Summary and Charts tabs.
	/// </summary>
	public class SleepPage : TabLayout
	{
		public SleepPage (DateTime? target_date = null, int initial_tab = 0)
		{
			var tabs = new List<TabLayout.TabDefinition> {
				new TabDefinition {
					Label = Catalog.GetString("Summary"),
					Factory = () => new SleepSummary(target_date)
				},
				new TabDefinition {
					Label = Catalog.GetString("Charts"),
					Factory = () => new GraphPage(TrackerGroups.CreateTrackerListForActivity(TrackerGroups.SLEEP), "graph-sleep", false, true)
				}
			};
			SetTabs(tabs, initial_tab);
		}
	}
}
