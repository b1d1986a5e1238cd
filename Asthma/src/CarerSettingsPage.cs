/*
 * Builds a carer page with two tabs, Settings and Change PIN, and can switch back to Settings by
 * reapplying the same tab list.
 */
using Miberio;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Collections.Generic;

namespace Asthma
{
	public class CarerSettingsPage : TabLayout
	{     
		/// <summary>
		/// Kept so ChangeToSettingsTab can pass the same definitions to SetTabs.
		/// </summary>
		List<TabDefinition> tabs_;
		public CarerSettingsPage ()
		{
			var tabs = new List<TabDefinition>();
 			tabs.Add(new TabDefinition { Label = Vernacular.Catalog.GetString("Settings"), Factory = () => { return new CarerSettings(); } });
			tabs.Add(new TabDefinition { Label = Vernacular.Catalog.GetString("Change PIN"), Factory = () => { return new CarerChangePIN(this); } });
    		tabs_ = tabs;
			base.SetTabs(tabs, 0);	
		}

		public void ChangeToSettingsTab()
		{
			// Index 0 selects the Settings tab, the first one added.
			base.SetTabs(tabs_, 0);	
		}
	}
}
