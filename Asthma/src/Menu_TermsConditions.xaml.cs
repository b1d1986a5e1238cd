	using Xamarin.Forms;
	using Vernacular;

	using Miberio;

	namespace Asthma
	{
		public partial class Menu_TermsConditions : ContentPage, IMenu
		{
			public Menu_TermsConditions (string initial_route)
			{
				InitializeComponent ();
				// Top padding differs by platform: 0 on Android, 25 on others, so the logo header
				// clears the status bar on platforms where the page draws beneath it.
				if (Device.RuntimePlatform == "Android") {
					_outer_stack.Padding = new Thickness (5, 000, 5, 10);  // for StatusBar
				} else { 
					_outer_stack.Padding = new Thickness (5, 025, 5, 10);  
				}
				Miberio.Menu _m = new Miberio.Menu ();
				_m.AddMenuEntry (Catalog.GetString ("Logout"), "menu_settings", "logout");
				// TopSelected casts _menu.Content to Miberio.Menu, so Content must be set
				// before the highlight call below.
				_menu.Content = _m;
				TopSelected (initial_route);
			}

			public void TopSelected(string route) {
				(_menu.Content as Miberio.Menu).TopSelected(route);
			}
		}
	}
