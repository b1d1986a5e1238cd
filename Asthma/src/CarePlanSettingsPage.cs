/*
 * Builds a three-tab care-plan layout with localized labels: the settings form, the schedule, and
 * a print web page. Each tab supplies a factory, and both form tabs are given the same
 * CarePlanPage.
 */
using System.Collections.Generic;
using System.Text;

using Xamarin.Forms;

using Vernacular;
using Miberio;
using System.Runtime;

namespace Asthma
{
	public class CarePlanSettingsPage : TabLayout {
		public CarePlanSettingsPage(CarePlanPage main){
			var tabs = new List<TabDefinition> {};
			tabs.Add(new TabDefinition{
				Label = Catalog.GetString ("Settings"),
				Factory = () => {
					return new CarePlanSettings(main);
				}
			});
			tabs.Add(new TabDefinition{
				Label = Catalog.GetString ("Schedule"),
				Factory = () => {
					return new CarePlanSchedule(main);
				}
			});
			tabs.Add(new TabDefinition{
				Label = Catalog.GetString ("Print"),
				Factory = () => {
					return WebFactory.MakeWebPage(
						"careplan",
						Catalog.GetString ("Printing"),
						"asthma/careplan_print");
				}
			});

			SetTabs(tabs);
		}


	}
}
