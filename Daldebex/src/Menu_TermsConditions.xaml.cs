/*
 * Shows a menu page with a single Logout entry, pads it differently per platform, and selects the
 * route given at construction.
 */
namespace Daldebex
{
	using Xamarin.Forms;
	using Miberio;
	using Vernacular;

	public partial class Menu_TermsConditions : ContentPage, IMenu
	{

		public Menu_TermsConditions(string initial_route)
		{
			InitializeComponent();

			// Only Android skips the 25-unit top inset.
			if (Device.RuntimePlatform=="Android")
				_outer_stack.Padding=new Thickness(5.0, 0.0, 5.0, 10.0);
			else
				_outer_stack.Padding=new Thickness(5.0, 25.0, 5.0, 10.0);

			Miberio.Menu menu=new Miberio.Menu();

			menu.AddMenuEntry(Catalog.GetString("Logout"), "menu_settings", "logout", null, false, false);

			_menu.Content=menu;

			TopSelected(initial_route);
		}

		public void TopSelected(string route) {
			(_menu.Content as Miberio.Menu).TopSelected(route);
		}
	}
}
