/*
 * Builds the peak flow tab page. Its Measure tab shows the meter the user picked earlier or, if
 * none is stored, a chooser whose three buttons save the pick and swap in that meter's view in
 * place. Every meter view reports through MeasureDone, which passes the result to a callback given
 * to Measure and then returns to the Summary tab.
 */
using System;
using System.Collections.Generic;
using Vernacular;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// Peak flow: Summary, Charts and Measure tabs. The Measure tab offers the choice of meter
	/// (SmartOne, spirometer or manual entry) until one is stored in "user-peakflow-choice".
	/// </summary>
	public class PeakFlowPage : TabLayout
	{
		System.Action<IList<string>, string> external_measure_done_ = null;

		public PeakFlowPage (int initial_tab = 0, DateTime? target_date = null, bool show_measure_ack = false)
		{
			var tabs = new List<TabLayout.TabDefinition> {
				new TabDefinition {
					Label = Catalog.GetString("Summary"),
					Factory = () => new PeakFlowSummary(target_date)
				},
				new TabDefinition {
					Label = Catalog.GetString("Charts"),
					Factory = () => new GraphPage(TrackerGroups.CreateTrackerListForActivity("lungfunc"), "graph-peakflow", false, true)
				},
				new TabDefinition {
					Label = Catalog.GetString("Measure"),
					Factory = () => MakeMeasureView()
				}
			};
			SetTabs(tabs, initial_tab);
		}

		public static PeakFlowPage Measure (System.Action<IList<string>, string> measure_done)
		{
			// Tab index 2 is Measure, the third tab in the list the constructor builds.
			var page = new PeakFlowPage (2);
			page.external_measure_done_ = measure_done;
			return page;
		}

		View MakeMeasureView ()
		{
			string choice = CommonApp.CurrentCommonApp.getDataModel().GetParameter("user-peakflow-choice", "");
			View chosen = MakeDeviceView(choice);
			// An empty or unknown stored choice gives null, so the chooser is shown; the holder
			// lets Choose replace it without rebuilding the tab.
			if (chosen != null)
				return chosen;

			var holder = new ContentView ();
			holder.Content = new PeakflowManualBluetoothChoice(MeasureDone,
				() => Choose(holder, "peakflow/smartone"),
				() => Choose(holder, "spirometer/contec-sp80b"),
				() => Choose(holder, "peakflow/manual"));
			return holder;
		}

		View MakeDeviceView (string choice)
		{
			switch (choice) {
			case "peakflow/smartone":
				return new BluetoothPeakFlowView(MeasureDone);
			case "spirometer/contec-sp80b":
				return new BluetoothPeakFlow2View(MeasureDone, ChangeDevice);
			case "peakflow/manual":
				return new ManualPeakFlow(MeasureDone, ChangeDevice);
			}
			return null;
		}

		void Choose (ContentView holder, string choice)
		{
			// The choice is saved before the view is swapped, so the next Measure tab built goes
			// straight to this meter.
			CommonApp.CurrentCommonApp.getDataModel().SetParameter("user-peakflow-choice", choice, false);
			holder.Content = MakeDeviceView(choice);
		}

		void ChangeDevice ()
		{
			CommonApp.CurrentCommonApp.PushDirect(new PeakFlowReset(), Direction.TopToBottom);
		}

		public void MeasureDone (IList<string> trackers, string source)
		{
			if (external_measure_done_ != null) {
				// A failing callback is swallowed so the page still jumps back to the Summary tab.
				try {
					external_measure_done_ (trackers, source);
				} catch (Exception) {
				}
			}
			JumpToPage (0);
		}

	}
}
