/*
 * Defines the two tabs by factories, so each tab's page is created only when its factory is
 * called, not here.
 */
using System;
using System.Collections.Generic;
using Vernacular;

namespace Miberio
{
	/// <summary>
	/// Activity (steps, distance, duration, calories): Summary and Charts tabs.
	/// </summary>
	public class ActivityPage : TabLayout
	{
		public ActivityPage (DateTime? target_date = null, int initial_tab = 0)
		{
			var tabs = new List<TabLayout.TabDefinition> {
				new TabDefinition {
					Label = Catalog.GetString("Summary"),
					Factory = () => new ActivitySummary(target_date)
				},
				new TabDefinition {
					Label = Catalog.GetString("Charts"),
					Factory = () => new GraphPage(TrackerGroups.CreateTrackerListForActivity(TrackerGroups.ACTIVITY), "graph-activity", false, true)
				}
			};
			// initial_tab picks the tab first shown, 0 for Summary and 1 for Charts; target_date
			// reaches only the summary.
			SetTabs(tabs, initial_tab);
		}
	}
}
