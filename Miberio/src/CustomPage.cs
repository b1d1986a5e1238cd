/*
 * Builds a two-tab page. The first tab is a summary for an optional target date, and the second
 * graphs the custom trackers found in the data model's metadata. Each tab is created by a factory
 * lambda, so the tracker list reflects the metadata at the moment the Charts factory runs.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Miberio
{
    public class CustomPage : TabLayout
    {
        public CustomPage(int initial_tab, DateTime? target_date = null)
        {
            var tabs = new List<TabDefinition>
            {
                new TabDefinition() { Label = Vernacular.Catalog.GetString("Summary"), Factory = () => { return new CustomSummary(target_date); } },
                new TabDefinition() { Label = Vernacular.Catalog.GetString("Charts"), Factory = () => 
                {
                    var trackers = new List<string>();
                    var metadata = CommonApp.CurrentCommonApp.getDataModel().GetMetadata(-1L);
                    foreach (var predicate in metadata)
                    {
                        // A tracker is added only if its entry is both custom and not hidden, in
                        // metadata enumeration order.
                        if (predicate.Value.IsCustom && !predicate.Value.IsHidden) trackers.Add(predicate.Value.Tracker);
                    }

                    return new GraphPage(trackers, "graph-custom", false, true); 
                    } }
            };

            SetTabs(tabs, initial_tab);
        }
        /// <summary>
        /// Index 0 is the Summary tab, the first entry in the list.
        /// </summary>
        public void MeasureDone() { JumpToPage(0); }
        public Action HelpAction
        {
            // The title is interpolated before the catalog lookup, so the lookup key changes with
            // each title.
            get { return () => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/custom_drilldown", Vernacular.Catalog.GetString($"{Title} Help")), Direction.RightToLeft); }
        }
    }
}
