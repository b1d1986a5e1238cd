/*
 * Builds two menus from embedded XML resources: one for logged-in users and one for everyone else.
 * Items are filtered by the device's platform, idiom, OS version and feature flags. GetCurrentMenu
 * picks a list based on the authentication service's current user settings, and GetMenuItemByName
 * searches that list by route. Both lists are built once, in the constructor, so the filter values
 * are those read at construction time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;
using Miberio.ViewModels;
using Miberio.Entities;
using Miberio.Interfaces;
using Miberio.Helpers;
using Xamarin.Forms;
using MenuItem = Miberio.Entities.MenuItem;

namespace Miberio.Services
{
    public class MenuService: ServiceBase, IMenuService
    {
        List<MenuItem> _loggedInMenu;
        List<MenuItem> _notLoggedInMenu;

        /// <summary>
        /// Parses and filters both resources right away; a missing resource or a malformed item
        /// makes construction fail.
        /// </summary>
        public MenuService ( IAuthenticationService authenticationService) : base(authenticationService)
        {
             InitMenus ();
        }

        public IEnumerable<MenuItem> GetCurrentMenu()
        {
            // Both null settings and a uid of 0 count as logged out.
            if (this.AuthenticationService.CurrentUserSettings == null) {
                return _notLoggedInMenu;
            } else {
                if (this.AuthenticationService.CurrentUserSettings.uid == 0) {
                    return _notLoggedInMenu;
                } else {
                    return _loggedInMenu;
                }
            }
        }

        public MenuItem GetMenuItemByName (string name)
        {
            // Matches on Route rather than Label. It returns the first match, or null when the
            // current menu has no such route.
            return GetCurrentMenu().FirstOrDefault(c=>c.Route == name);
        }

        void InitMenus ()
        {
            _loggedInMenu = GetMenu ("menu_loggedin.xml");
            _notLoggedInMenu = GetMenu ("menu_notloggedin.xml");
        }

        static string GetStyle (XAttribute attribute)
        {
            if (attribute == null) {
                // Default style name used when an item has no Style attribute.
                return "MenuItem";
            } else {
                return attribute.Value;
            }
        }

        static Color GetBgColor (XAttribute attribute)
        {
            if (attribute == null) {
                // Default background used when an item has no BgColor attribute.
                return UI.ColorDarkGrey;
            } else {
                return UI.FromString(attribute.Value);
            }
        }

        static List<MenuItem> GetMenu (string filename)
        {
            var doc = GetDocument (filename);

            // Attribute values are compared against these enum names exactly, so a Platform of
            // "iOS" matches only when Device.OS is TargetPlatform.iOS.
            var platform = Device.OS.ToString ();
            var idiom = Device.Idiom.ToString ();

            var platform_version = Xamarin.Forms.DependencyService.Get<IAppVersion> ().GetOSVersion ();
            var health_kit = Xamarin.Forms.DependencyService.Get<IAppVersion> ().IsHealthKit ();
            var adventures = Xamarin.Forms.DependencyService.Get<IAppVersion> ().IsAdventures ();
            // Selects MenuItem elements that are children of any element at any depth; each
            // element has one parent, so no item is picked twice.
            var menuItems = from mi in doc.Descendants ().Elements ("MenuItem")
                              select mi;

            // A missing filter attribute means no restriction. For HealthKit and Adventures only
            // the attribute's presence matters, never its value. Example: an item with
            // Platform="Android" and no other filters is dropped on iOS and kept on Android.
            var menu = new List<MenuItem> (from p in menuItems
               where (p.Attribute ("Platform") == null 
                   || p.Attribute ("Platform").Value == platform) 
                   && (p.Attribute ("Idiom") == null 
                   || p.Attribute ("Idiom").Value == idiom) 
                   && (p.Attribute ("PlatformVersion") == null
                   || p.Attribute ("PlatformVersion").Value == platform_version)
                   && (p.Attribute ("HealthKit") == null
                   || (health_kit == true)) 
                   && (p.Attribute ("Adventures") == null
                   || (adventures == true))
                   select new MenuItem () {
                // Icon and Route are required; an item without either throws when the list is
                // built. Label is the element's combined text content.
                IconName = p.Attribute ("Icon").Value, 
                Label = p.Value, 
                Route = p.Attribute ("Route").Value, 
                Style = GetStyle (p.Attribute ("Style")),
                BgColor = GetBgColor(p.Attribute ("BgColor")),
                ItemSelectedColor = UI.ColorVeryDarkGrey
            });
            return menu;
        }

        static XDocument GetDocument (string filename)
        {
            Assembly assembly = typeof(MenuService).GetTypeInfo().Assembly;

            XDocument doc;
            // Resource names are "Miberio.Configuration." followed by the file name. An absent
            // resource gives a null stream, and XDocument.Load then throws.
            using (Stream stream = assembly.GetManifestResourceStream(String.Format ("Miberio.Configuration.{0}", filename))) {
                doc = XDocument.Load (stream);
            }
            return doc;
        }
    }
}
