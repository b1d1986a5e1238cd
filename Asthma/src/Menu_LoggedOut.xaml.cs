/*
 * Builds the logged-out menu page by applying theme resources, loading the XAML, filling a
 * Miberio.Menu with Login, Help and Bug Report entries, and showing it in _menu with the initial
 * route selected.
 */
using System;

using Xamarin.Forms;
using Miberio;

namespace Asthma
{
	public partial class Menu_LoggedOut : ContentPage, Miberio.IMenu
	{
		public Menu_LoggedOut( String initial_route )
		{
			Resources = Miberio.Theme.GetResourceDictionary();


			InitializeComponent();

			Miberio.Menu menu = new Miberio.Menu ();

			menu.AddMenuEntry (Vernacular.Catalog.GetString("Login"), "menu_settings", "login");
			menu.AddMenuEntry (Vernacular.Catalog.GetString("Help"), "icon_help", "help", deferTapNotification: true);
			// Bug Report has no route, so tapping it runs the callback instead.
			menu.AddMenuEntry (Vernacular.Catalog.GetString("Bug Report"), "menu_messages", route: null, 
				callback: () => {
				Miberio.CommonApp.CurrentCommonApp.sendBugReport(); }
			);
					
			_menu.Content  = menu;
			TopSelected (initial_route);

		}

		/// <summary>
		/// Throws if _menu.Content is not an Miberio.Menu.
		/// </summary>
		public void TopSelected( string route )
		{
			(_menu.Content as Miberio.Menu).TopSelected (route);
		}
	}
}
