/*
 * Builds the side menu for a user without a subscription. Three entries carry a route string,
 * while Bug Report and Logout carry callbacks instead. The subscription entry is always marked as
 * selected. Tapping the network icon sends the app to its "network" top level. Logout asks for
 * confirmation before clearing the sync token and logging out of the data model.
 */
using System;
using Vernacular;
using Xamarin.Forms;
using Miberio;

namespace Asthma
{
    public partial class Menu_Unsubscribed : ContentPage, IMenu
    {
        public Menu_Unsubscribed()
        {
            // Set before InitializeComponent so the theme's resources are available while the
            // markup loads.
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            Miberio.Menu m = new Miberio.Menu();
            m.AddChildMenuEntry(Catalog.GetString("Subscription", null), "menu_settings", "subscription", null, false, false);
            m.AddChildMenuEntry(Catalog.GetString("Shop", null), "menu_shop", "shop", null, false, false);
            m.AddChildMenuEntry(Catalog.GetString("Help", null), "icon_help", "help", null, false, false);
            m.AddChildMenuEntry(Catalog.GetString("Bug Report", null), "menu_messages", null, () =>
            {
                CommonApp.CurrentCommonApp.sendBugReport();
            }, false, false);
            m.AddChildMenuEntry(Catalog.GetString("Logout", null), "menu_settings", null, () =>
            {
                DoLogout();
            }, false, false);

            _menu.Content = m;
            TopSelected("");
            _network.Source = "cloud_noarrow";

            _avatar.WidthRequest = 60;
            _avatar.HeightRequest = 37;

            _network_container.OnClickEvent += delegate
            {
                CommonApp.CurrentCommonApp.TopLevel("network");
            };

        }

        /// <summary>
        /// The route argument is ignored, so any caller, including the constructor's empty string,
        /// selects "subscription".
        /// </summary>
        public void TopSelected(string route)
        {
            (_menu.Content as Miberio.Menu).TopSelected("subscription");
        }

        private async void DoLogout()
        {
            // Logout proceeds only when the alert returns true, which is taken here as the OK
            // choice.
            if (await CommonApp.CurrentCommonApp.DisplayAlert2(
                Catalog.GetString("Log Out", null), Catalog.GetString("When you log out, you will be disconnected from Asthma⁺me and will be unable to use your devices or view data.\n\nWhen you log back in, you will have to repeat the pairing sequence for your BuddyBand2 and download all of your data (recommend using a WiFi connection)", null),
                Catalog.GetString("OK", null), Catalog.GetString("Cancel", null)))
            {
                // The token clearing is handed to AsyncReport rather than awaited, so the menu
                // closes and the data model logs out without waiting for it.
                CommonApp.CurrentCommonApp.AsyncReport(CommonApp.CurrentCommonApp.getSynchroniser().clear_token());
                CommonApp.CurrentCommonApp.CloseMenu();
                CommonApp.CurrentCommonApp.getDataModel().Logout(true);
            }
        }
    }
}
