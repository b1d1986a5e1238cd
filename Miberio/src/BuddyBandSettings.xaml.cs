using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// The first BuddyBand's settings as BuddySettingsSlide nests them, bound to a
	/// BuddyBandSettingsViewModel: its connection, its step count and the disconnect command.
	/// </summary>
	public partial class BuddyBandSettings : ContentView
	{
		public BuddyBandSettings()
		{
			InitializeComponent();
		}
	}
}
