/*
 * Builds a three-tab lung-function screen: a summary for an optional date, peak-flow charts, and a
 * Bluetooth measuring view. When a measurement finishes, the page returns to the summary tab and
 * hands the trackers and source to the callback that Measure stored.
 */
using System;
using System.Collections.Generic;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;


namespace Miberio
{
    public class SpirometryPage : TabLayout
    {
        bool display_action_btn = false;
        Action<IList<string>, string> measure_done_action;

        /// <summary>
        /// initial_tab follows the list order below: 0 Summary, 1 Charts, 2 Measure.
        /// </summary>
        public SpirometryPage(int initial_tab, DateTime? target_date = null, bool show_measure_ack = false)
        {

			List<TabLayout.TabDefinition> tabs = new List<TabDefinition>() {
                new TabDefinition() {
                    Label = Catalog.GetString("Summary"),
                    Factory = () => new SpirometrySummary(target_date)
                },
                new TabDefinition() {
                    Label = Catalog.GetString("Charts"),
					Factory = () => new GraphPage(TrackerGroups.CreateTrackerListForActivity("lungfunc"), "graph-peakflow", false, true)
                },
                new TabDefinition() {
                    Label = Catalog.GetString("Measure"),
                    Factory = () => new BluetoothPeakFlow2View(MeasureDone, ChangeDevice)
                }
            };
			SetTabs(tabs, initial_tab);
        }

        void ChangeDevice()
        {
            CommonApp.CurrentCommonApp.PushDirect(new PeakFlow2Reset(), Direction.TopToBottom);
        }

        public static SpirometryPage Measure(Action<IList<string>, string> measure_done, bool show_action_btn = false)
        {
            // Index 2 opens the Measure tab; assigning the callback after construction works
            // because MeasureDone reads the field only when a measurement ends.
            var page = new SpirometryPage(2);
            page.measure_done_action = measure_done;
            page.display_action_btn = show_action_btn;
            return page;
        }

        public void MeasureDone(IList<string> trackers, string source)
        {
            // With no callback stored, as after the public constructor, this only switches tabs.
            JumpToPage(0);
            measure_done_action?.Invoke(trackers, source);
        }

        public Action HelpAction
        {
            get
            {
                // Title is read each time the action runs, not when the getter is called.
                return () => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/active/lungfunction_drilldown", Catalog.GetString($"{Title} Help")), Direction.RightToLeft);
            }
        }
    }
}
