using System;
using Xamarin.Forms;
using SelviTro;
using Newtonsoft.Json.Linq;
using Vernacular;
using System.Collections.Generic;

namespace Miberio
{
	public class GlucosePage : TabLayout
	{
		/// <summary>
		/// Set only through Measure; null when the page is opened normally.
		/// </summary>
		System.Action<IList<string>, string> external_measure_done_ = null;

		public GlucosePage (int initial_tab = 0, DateTime? target_date = null)
		{
			var tabs = new List<TabLayout.TabDefinition> {
				new TabDefinition { 
					Label = Catalog.GetString("Summary"),
					Factory = () => new GlucoseSummary(target_date)
				},
				new TabDefinition{
					Label = Catalog.GetString("Charts"),
					Factory = () => new GraphPage(TrackerGroups.CreateTrackerListForActivity("biomarkers"),
						"graph-glucose", false, true)
				}
			};

			// Both flags must hold: the local beta setting defaults to false when unset.
			// The Measure tab is also added when it is requested as the initial tab.
			if (initial_tab == 2 || (CommonApp.CurrentCommonApp.getDataModel().GetBoolLocalParameter("enable-beta-features", false) && CommonApp.CurrentCommonApp.getDataModel().GetBoolParameter("user-a84-betatester"))) {
				tabs.Add (new TabDefinition{
					Label = Catalog.GetString("Measure"),
					Factory = () => new BlueoothGlucoseView(MeasureDone)
				});
			}

			SetTabs(tabs, initial_tab);
		}

		public static GlucosePage Measure(System.Action<IList<string>, string> measure_done) {
			// Index 2 is the Measure tab; the constructor adds it whenever it is the initial tab.
			var page = new GlucosePage (2);
			page.external_measure_done_ = measure_done;
			return page;
		}


		public void MeasureDone(IList<string> trackers, string source) {
			if (external_measure_done_ != null) {
				// Exceptions from the caller's callback are swallowed so the page still returns to
				// the Summary tab.
				try {
					external_measure_done_ (trackers, source);
				} catch (Exception) {
				}
			}
			JumpToPage (0); 
		}

		public System.Action HelpAction{
			get { return () => { CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/glucometer_drilldown", 
				Catalog.GetString(String.Format("{0} Help", this.Title)), null, null, null, null, null), Direction.RightToLeft);}; }
		}
	}
}
