/*
 * Builds a tab page for adding and removing carees; each tab pairs a translated label with a
 * lambda that builds its web page, deferring creation past this constructor.
 */
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Miberio;
using Vernacular;

namespace Asthma
{
	public class FamilyPage : TabLayout
	{
		public FamilyPage ()
		{
			var tabs = new List<TabDefinition> ();
			tabs.Add (new TabDefinition{
				Label = Catalog.GetString ("Add Caree", context: "Family Page Tab"),
				Factory = () => Miberio.WebFactory.MakeWebPage (
					page: "asthma_registration/#/reg_1",
					title: Catalog.GetString ("Caree Registration"),
					route: "asthma/registration/"
				)
			});
			// Both tabs open the same registration bundle, differing only in fragment and route.
			tabs.Add (new TabDefinition{
				Label = Catalog.GetString ("Remove Caree", context: "Family Page Tab"),
				Factory = () => Miberio.WebFactory.MakeWebPage (
					page: "asthma_registration/#/reg_0d",
					title: Catalog.GetString ("Remove Caree"),
					route: "manage_family/"
				)
			});
			SetTabs (tabs);
		}
	}
}
