/*
 * Builds a firmware update prompt showing the installed and latest versions and the latest
 * version's summary, and passes skip and upgrade clicks to the caller's callbacks.
 */
using System ;
using Xamarin.Forms ;
using Xamarin.Forms.Xaml ;


namespace Miberio
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class PuffClickerSettings_Firmware : ScrollView
	{
		public PuffClickerSettings_Firmware (int current_version, FirmwareVersion new_version, Action skip_action, Action ok_action)
		{
			// Set before InitializeComponent so theme resources exist when the markup loads.
			Resources = Theme.GetResourceDictionary () ;
			InitializeComponent () ;

			_version . Text = String . Format ( "Your PUFFClicker is currently on version {0}.\n\nThe latest version is {1}" , current_version , new_version . Code ) ;
			_changelog . Text = new_version . Summary ;
			// Equal versions count as upgrades: 5 < 5 is false, so the upgrade panel shows.
			_isdowngrade . IsVisible = new_version . Code < current_version ;
			_isupgrade . IsVisible = ! _isdowngrade . IsVisible ;
	
			_skip . Clicked += ( object sender , EventArgs e ) =>
				{
					skip_action () ;
				} ;
			
			_upgrade . Clicked += ( object sender , EventArgs e ) =>
				{
					ok_action () ;
				} ;
		}

	}
}
