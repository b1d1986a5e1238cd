/*
 * Builds a firmware panel showing the band's current and latest version codes with the changelog,
 * marking a downgrade when the latest code is lower, and passes its two button clicks to the
 * caller's actions.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
	public partial class BuddyBand2Settings_Firmware : ContentView
	{
		public BuddyBand2Settings_Firmware(int current_version, FirmwareVersion new_version, Action skip_action, Action ok_action)
		{
			// Resources are assigned before InitializeComponent so the XAML can resolve theme
			// resources as it loads.
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();
			_version.Text = string.Format("Your BuddyBand2 is currently on version {0}.\n\nThe latest version is {1}", current_version, new_version.Code);
			_changelog.Text = new_version.Summary;
			// Equal codes count as an upgrade: current 5 and new 5 shows the upgrade notice.
			_isdowngrade.IsVisible = new_version.Code < current_version;
			_isupgrade.IsVisible = !_isdowngrade.IsVisible;

			_skip.Clicked += (sender, e) => skip_action.Invoke();
			_upgrade.Clicked += (sender, e) => ok_action.Invoke();
		}

		public string Title { get { return Vernacular.Catalog.GetString("Firmware Upgrade"); } }
	}
}
