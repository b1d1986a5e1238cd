/*
 * A view with two buttons about the saved peak flow setup: keep pops back to the previous screen,
 * while forget blanks the stored choice and both device entries, then returns to the dashboard.
 */
using Miberio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace Miberio
{
	public partial class PeakFlow2Reset : StackLayout
	{
		public PeakFlow2Reset()
		{
			// Set before InitializeComponent so theme resources referenced from the XAML are
			// available while it loads.
			Resources = Theme.GetResourceDictionary();

			InitializeComponent();

			_keep_button.Clicked += _keep_button_Clicked;
			_forget_button.Clicked += _forget_button_Clicked;
		}

		private void _forget_button_Clicked(object sender, System.EventArgs e)
		{
			// All three parameters are overwritten with empty strings rather than removed.
			CommonApp.CurrentCommonApp.getDataModel().SetParameter("user-peakflow-choice", "");
			CommonApp.CurrentCommonApp.getDataModel().SetParameter("user-peakflow1-device", "");
			CommonApp.CurrentCommonApp.getDataModel().SetParameter("user-peakflow2-device", "");
			CommonApp.CurrentCommonApp.TopLevel("dashboard");
		}

		private void _keep_button_Clicked(object sender, System.EventArgs e)
		{
			CommonApp.CurrentCommonApp.PopDirect();
		}
	}
}
