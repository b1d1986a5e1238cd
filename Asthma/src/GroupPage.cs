/*
 * Builds a two-tab page for messages and groups, each tab pairing a translated label with a lambda
 * that creates its themed web page, so creation waits until the lambda is called.
 */
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Miberio;
using Vernacular;

namespace Asthma
{
	public class GroupPage : TabLayout
	{
		public GroupPage ()
		{
			var tabs = new List<TabDefinition> ();
			tabs.Add (new TabDefinition{
				Label = Catalog.GetString ("Messages"),
				Factory = () => Miberio.WebFactory.MakeWebPage (
					page: "messages_themed",
					title: Catalog.GetString ("My Messages"),
					route: "asthma/messages/"
				)
			});
			tabs.Add (new TabDefinition{
				Label = Catalog.GetString ("Groups"),
				Factory = () => Miberio.WebFactory.MakeWebPage (
					page: "groups_themed",
					title: Catalog.GetString ("My Groups"),
					route: "asthma/groups/"
				)
			});
			SetTabs (tabs);
		}
	}
}
