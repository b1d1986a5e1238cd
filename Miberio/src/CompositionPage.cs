using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SelviTro;

namespace Miberio
{
	public class CompositionPage : TabLayout
	{
		public CompositionPage(int initial_tab = 0, DateTime? target_date=null)
		{
			bool hide_analysis = false;

			// With no stored date of birth the user is treated as thirty, so analysis stays
			// visible.
			DateTime dob = CommonApp.CurrentCommonApp.getDataModel().GetDateParameter("user-dateofbirth", DateTime.Now.AddYears(-30));
			// Approximate age using 365-day years; leap days are ignored, so someone just turning
			// sixteen may still count as under sixteen for a day or so.
			double age_in_years = (DateTime.Now.ToLocalTime () - dob.ToLocalTime ()).TotalDays / 365.0;

			// The age check only applies when the app does not allow body analysis for
			// under-sixteens.
			if (!CommonApp.CurrentCommonApp.AllowBodyAnalysisforU16())
			{
				if ( age_in_years < 16.0)
				{
					hide_analysis = true;
				}
			}

			// create and intialize the tab list
			var tabs = new List<TabDefinition> {
				new TabDefinition {
					Label = Vernacular.Catalog.GetString ("Summary"),
					Factory = () => {
						// Tab factories capture hide_analysis, so the age decision is fixed when
						// the page is built.
						return new CompositionSummary(target_date, hide_analysis);
					}
				},

				new TabDefinition {
					Label = Vernacular.Catalog.GetString ("Charts"),
					Factory = () => {
						List<string> tracker_list;

						if (hide_analysis)
						{
							tracker_list = TrackerGroups.CreateTrackerListForActivity("composition-under16");
						}
						else
						{
							tracker_list = TrackerGroups.CreateTrackerListForActivity("composition");
						}

						return new GraphPage(tracker_list, "graph-composition", false, true);
					}
				},

				new TabDefinition {
					Label = Vernacular.Catalog.GetString ("Measure"),
					Factory = () => {
						return new BluetoothSmartScalesView( MeasureDone );
					}
				}
			};

			SetTabs (tabs, initial_tab);
		}

		// This is here as the public interface that is more typical of the other sensors. Just bringing up the tab
		// in the base class wasn't quite doing it in the same way.
		private Action<IList<string>,string> external_measure_done_;

		public static CompositionPage Measure (Action<IList<string>,string> measure_done)
		{
			// Index 2 is the Measure tab, the third entry in the tab list.
			return new CompositionPage(2) { external_measure_done_ = measure_done };

		}
		
		public void MeasureDone (IList<string> trackers, string source)
		{
			// Invokation of callback is encased in a try...catch
			// This has been added to guard against crashes from buggy consuming code (e.g. JSON marshalling errors). 
			if (external_measure_done_ != null) {
				try {
					external_measure_done_ (trackers, source);
				} catch (Exception ex) {
				}
			}
			// After every measurement, even when the callback throws, return to the Summary tab.
			JumpToPage (0);
		}

		public Action HelpAction
		{
			get {
				return () => CommonApp.CurrentCommonApp.PushDirect (WebFactory.MakeWebPage ("help/#/asthma/composition_drilldown", Vernacular.Catalog.GetString (String.Format ("{0} Help", Title))),Direction.RightToLeft);
			}
		}
	}	
}
