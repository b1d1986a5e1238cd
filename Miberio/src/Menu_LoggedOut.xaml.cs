/*
 * Builds the menu shown while logged out, with Welcome, Help and Bug Report entries and a close
 * button. Theme resources load before the markup, and ThemeChanged later recolors the toolbar and
 * calls ForceSetSelected on every menu item. On iPad, layout passes hide the close button in
 * landscape.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Vernacular;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Miberio
{
    public partial class Menu_LoggedOut : ContentView, IMenu, IThemeChangedSubscriber
    {
        public Menu_LoggedOut()
        {
            // Resources are assigned before InitializeComponent so the markup can resolve theme
            // values while it loads.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            MessageCenterUtils.SubscribeToThemeChanged(this);
            var menu = new Menu();
            menu.AddMenuEntry(Catalog.GetString("Welcome"), "menu_settings", CommonApp.CurrentCommonApp.GetInitialRoute());
            menu.AddMenuEntry(Catalog.GetString("Help"), "icon_help", CommonApp.CurrentCommonApp.GetHelpRoute(), deferTapNotification: true);
            menu.AddMenuEntry(Catalog.GetString("Bug Report"), "menu_messages", callback: () => CommonApp.CurrentCommonApp.pushBugReporter());
            _menu.Content = menu;

            _close.OnClickEvent += (sender, e) => CommonApp.CurrentCommonApp.CloseMenu();
        }

        public void TopSelected(string route)
        {
            (_menu.Content as Menu).TopSelected(route);
        }

        public void ThemeChanged()
        {
            _toolbar.BackgroundColor = Theme.GetTheme().TopMenuBGColor;

            List<Menu.MenuItemBase> nonTop = (_menu.Content as Menu).GetNonTopLevels();
            Dictionary<string, Menu.MenuItemBase> top = (_menu.Content as Menu).GetTopLevels();

            foreach (Menu.MenuItemBase mi in nonTop)
            {
                mi.ForceSetSelected();
            }

            foreach (Menu.MenuItemBase mi in top.Values)
            {
                mi.ForceSetSelected();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Only iPads change the close button; elsewhere it keeps its markup visibility. For
            // example, an iPad in portrait shows it.
            if (DeviceInfo.Model.Contains("iPad")) {
                bool showClose = true;
                if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Landscape)
                {
                    showClose = false;
                }
                _close.IsVisible = showClose;
                // Keeps screen readers in step with visibility, so a hidden button is not
                // announced.
                AutomationProperties.SetIsInAccessibleTree(_close, showClose);
            }
        }
    }
}
