/*
 * Builds an error view whose two buttons forward clicks to the given ScalesState_Error: the
 * settings button calls OnButton1, retry calls OnButton2.
 */
using Xamarin.Forms;

using Vernacular.Xaml;

namespace Miberio
{	
	public partial class ScalesErrorPage : StackLayout
	{
		ScalesState_Error _error_page;

		public	ScalesErrorPage(ScalesState_Error error_page)
		{
			// Set before InitializeComponent so the markup can resolve theme resources while it
			// loads.
			this.Resources = Theme.GetResourceDictionary ();

			InitializeComponent();

			_error_page = error_page;

			_check_settings.Clicked += (sender, e) =>
			{
				_error_page.OnButton1();
			};

			_retry.Clicked += (sender, e) =>
			{
				_error_page.OnButton2();
			};
		}
	}
}
