/*
 * Builds a three-tab help screen, opening on the first tab: a device-support web page, a
 * support-info view and credits.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Xamarin.Forms;

using Miberio;

namespace Asthma
{
	public class HelpPage : TabLayout
	{
		public HelpPage (DateTime? target_date = null)
		{
			// Each tab supplies a lambda rather than a page, so no page is built here; it is built
			// only when the lambda is invoked.
			var help_content = new List<TabLayout.TabDefinition> {
				new TabLayout.TabDefinition {
					Label   = Vernacular.Catalog.GetString ("Device Support", "Help Page Tab"),
					Factory = () => WebFactory.MakeWebPage ("help/#/help_list_asthma/",  Vernacular.Catalog.GetString ("Device Support")),
				},
				new TabLayout.TabDefinition { 
					Label   = Vernacular.Catalog.GetString ("Support Info", "Help Page Tab"),
					Factory = () => new Help (),
				},
				new TabLayout.TabDefinition { 
					Label   = Vernacular.Catalog.GetString ("Credits", "Help Page Tab"),
					Factory = () => new Acknowledgements (),
				},
			};
			// Here 0 is the position of the Device Support entry in help_content.
			SetTabs (help_content, 0);
		}
	}
}
