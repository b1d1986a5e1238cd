/*
 * Builds the side menu shown before sign-in, with Login, Help and Bug Report entries, using the
 * same platform padding as the signed-in menu and highlighting the entry for the starting route.
 */
using Xamarin.Forms;
using Miberio;
using Menu = Miberio.Menu;
using Xamarin.Forms.Xaml;
using Vernacular;

namespace Daldebex
{
	public partial class Menu_LoggedOut : ContentPage, IMenu
	{
		public Menu_LoggedOut (string initial_route)
		{
			InitializeComponent ();
            
            // Android gets no top padding; other platforms get 25 units at the top.
            if (Device.RuntimePlatform == "Android") {
                _outer_stack.Padding = new Thickness (5, 0, 5, 10);
            } else {
                _outer_stack.Padding = new Thickness (5, 25, 5, 10);
            }

            Menu menu = new Menu ();
            menu.AddMenuEntry (Catalog.GetString("Login"), "menu_settings", "login");
            menu.AddMenuEntry (Catalog.GetString("Help"), "icon_help", "help", null, true);
            menu.AddMenuEntry (Catalog.GetString("Bug Report"), "menu_messages", null,
                               () => {
                        CommonApp.CurrentCommonApp.sendBugReport();
                });

            _menu.Content = menu;
            // Must follow the assignment above, since TopSelected reads the menu back from
            // _menu.Content.
            TopSelected (initial_route);
        }

        public void TopSelected(string route)
        {
            (_menu.Content as Menu).TopSelected(route);
        }
	}
}
