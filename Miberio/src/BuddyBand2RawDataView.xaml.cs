/*
 * Shows when band data was recorded and, when the store button is tapped, files the raw data with
 * the typed step count and comment, then leaves the page.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BuddyBand2RawDataView : ContentView
    {
		public BuddyBand2RawDataView(IBuddyBand2 buddyband2, DateTime date_collected)
        {
			// Resources are set before InitializeComponent so resource lookups in the XAML can
			// find them.
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			_store.Clicked += async (sender, e) =>
			{
				try {
					// Text such as "abc" or a number beyond int range throws here and reaches the
					// alert. Any exception thrown while filing or leaving the page shows the same
					// alert.
					int steps = Convert.ToInt32(_steps.Text);
					buddyband2.FileRaw(steps, _comment.Text);
					CommonApp.CurrentCommonApp.PopDirect();
				} catch(Exception) {
					await CommonApp.CurrentCommonApp.DisplayAlert1(
						Vernacular.Catalog.GetString("Invalid Number"),
						Vernacular.Catalog.GetString("You must enter the steps you counted while recording the data"),
						Vernacular.Catalog.GetString("OK"));
				}
			};


			// The time is converted to local time before both the informal date and the {1:T} time
			// are formatted.
			date_collected = date_collected.ToLocalTime();
            _date.Text = String.Format("{0} at {1:T}",
                                        PrettyDate.InformalDate(date_collected), date_collected);
        }
    }
}
