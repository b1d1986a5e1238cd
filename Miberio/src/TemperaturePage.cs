/*
 * Builds a three-tab temperature screen with a summary for an optional date, charts, and a
 * Bluetooth thermometer view. A finished measurement calls the optional callback that Measure
 * sets, then returns to the summary tab.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Vernacular;
using SelviTro;

namespace Miberio
{
	public class TemperaturePage : TabLayout
	{
		Action<IList<string>, string> external_measure_done_;

		/// <summary>
		/// Creates a TempetaturePage
		/// </summary>
		/// <param name="initial_tab">Initial tab</param>
		/// <param name="target_date">Target date</param>

		public TemperaturePage (int initial_tab = 0, DateTime? target_date = null)
		{
			// Factories build each tab's content when called; list order fixes the tab indices
			// that Measure (2) and MeasureDone (0) rely on.
			List<TabDefinition> tabs = new List<TabDefinition>
			{
				new TabDefinition 
				{ 
					Label = Catalog.GetString ("Summary"), 
					Factory = () => { return new TemperatureSummary(target_date); }
				},
				new TabDefinition 
				{ 
					Label = Catalog.GetString ("Charts"), 
					Factory = () => { return new GraphPage(TrackerGroups.CreateTrackerListForActivity("temperature"), "graph-temperature", false, true); }
				},
				new TabDefinition 
				{ 
					Label = Catalog.GetString ("Measure"), 
					Factory = () => { return new BluetoothThermometerView(MeasureDone); }
				}
			};

			SetTabs (tabs, initial_tab);
		}

		public static TemperaturePage Measure(Action<IList<string>,string> measure_done)
		{
			// The initializer assigns the callback after the constructor has set the tabs.
			return new TemperaturePage (2) { external_measure_done_ = measure_done };
		}

		public void MeasureDone (IList<string> trackers, string source)
		{
			if (external_measure_done_ != null)
			{
				// Callback exceptions are swallowed so the jump back to the summary still happens.
				try
				{
					external_measure_done_ (trackers, source);

				} catch { }
			}

			JumpToPage (0);
		}

		public Action HelpAction
		{
			get
			{
				return () => 
				{
					// The title is formatted before Catalog.GetString, so the lookup key includes
					// the current Title.
					CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage ("help/#/asthma/temperature_drilldown", Catalog.GetString (string.Format ("{0} Help", Title))), Direction.RightToLeft);
				};
			}
		}
	}
}
