/*
 * Builds a menu panel with one logout entry and a close control, both routed to the shared app
 * object. The constructor loads theme resources before InitializeComponent, pads the layout per
 * platform and puts a Menu in the _menu slot, which TopSelected later casts back to Menu. On iPad,
 * every layout pass hides the close control in landscape and shows it otherwise.
 */
using System;

using Xamarin.Forms;
using Xamarin.Essentials;

using Vernacular;
using Vernacular.Xaml;

namespace Miberio
{
    public partial class Menu_TermsConditions : ContentView, IMenu
    {
		public Menu_TermsConditions()
        {
            // here so we can access Theme.Colors
            this.Resources = Theme.GetResourceDictionary();

            InitializeComponent ();

            // Android gets no top padding, while every other platform gets 25 units above the
            // content.
            if (Device.RuntimePlatform == Device.Android)
            {
                _outer_stack.Padding = new Thickness(5, 0, 5, 10);
            }
            else
            {
                _outer_stack.Padding = new Thickness(5, 25, 5, 10);
            }

            Menu menu = new Menu();

            menu.AddMenuEntry(
                Catalog.GetString("Logout"),
                "menu_settings",
                null,
                () => { DoLogout(); }
            );

            _menu.Content = menu;

            _close.OnClickEvent += (s, a) => {
                CommonApp.CurrentCommonApp.CloseMenu();
            };
        }

        public void TopSelected(string route)
        {
            (_menu.Content as Menu).TopSelected(route);
        }

        public void DoLogout()
        {
            CommonApp.CurrentCommonApp.GetAppStateMachine().Logout();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);   // must be called

            if (DeviceInfo.Model.Contains("iPad"))
            {
                bool _show_close = true;

                if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
                {
                    // In landscape, collapse the close button
                    _show_close = false;
                }

                _close.IsVisible = _show_close;
                // Taking the hidden control out of the accessibility tree keeps screen readers
                // from landing on it.
                AutomationProperties.SetIsInAccessibleTree(_close, _show_close);
            }
        }
    }
}
