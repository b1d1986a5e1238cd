/*
 * Sets up a two-tab configuration screen for one dashboard, with an edit tab and an add-widget tab
 * that share the same factory and dashboard.
 */
using Xamarin.Forms;
using Vernacular;

namespace Miberio
{
	public class DashboardConfig : TabLayout
	{
		public DashboardConfig (WidgetFactory factory, DashboardDefinition dashboard)
		{
			// Each Factory is a lambda, so a tab's view is built only when that delegate is
			// invoked, not when this list is created.
			var tabs = new System.Collections.Generic.List<TabDefinition> {
				new TabDefinition { 
					Label = Catalog.GetString("Edit"),
					Factory = () => new DashboardEdit (factory, dashboard)
				},
				new TabDefinition {
					Label = Catalog.GetString("Add Widget"),
					Factory = () => new DashboardAdd (factory, dashboard)
				}
			};
			SetTabs (tabs, 0);
		}
	}
}
