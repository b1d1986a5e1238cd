/*
 * Builds a two-tab page, with a summary for an optional target date and charts of the
 * "composition" trackers, and exposes a help action that pushes a web help page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;

namespace Miberio
{
    public class HeightPage : TabLayout
    {
        public HeightPage(int initial_tab, DateTime? target_date = null)
        {
            // Each tab pairs a localized label with a factory delegate; the summary factory
            // captures target_date and passes it on as given, null included.
            var captions = new List<TabLayout.TabDefinition>
            {
                new TabLayout.TabDefinition() { Label = Vernacular.Catalog.GetString("Summary"), Factory = () => { return new HeightSummary(target_date); }  },
                new TabLayout.TabDefinition() { Label = Vernacular.Catalog.GetString("Charts"), Factory = () =>
                    {
                        // Chart data comes from the "composition" activity trackers.
                        return new GraphPage(TrackerGroups.CreateTrackerListForActivity("composition"), "graph-composition", false, true);
                    }
                },
            };

            SetTabs(captions, initial_tab);
        }

        public Action HelpAction
        {
            get
            {
                // The title is formatted from the page's Title before the catalog lookup, so the
                // looked-up string contains that title text.
                return () => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage(page: "help/#/composition_drilldown", title: Vernacular.Catalog.GetString(string.Format("{0} Help", Title))), Direction.RightToLeft);
            }
        }
    }
}
