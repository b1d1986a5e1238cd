/*
 * Shows a screen for turning app window security on or off. The constructor applies the theme,
 * picks explanatory text by platform, and shows one of two option groups depending on whether the
 * feature is in use. Each of four buttons stores "On" or "Off" as a local parameter for the
 * primary user, then moves to a confirmation page that carries the caller's return action. Title
 * gives a localized heading.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
    public partial class AppSecurityWindow : ScrollView
    {
        /// <summary>
        /// Initialized before the constructor body runs, so the click handlers all share this one
        /// model reference.
        /// </summary>
        private DataModel model = CommonApp.CurrentCommonApp.getDataModel();

        public AppSecurityWindow(Action whereComeFrom, Boolean _usingWindow)
        {
            // Assigned before InitializeComponent so resource references in the markup can find
            // theme entries while it loads.
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            // An exact string match: every platform other than "iOS" gets the general wording.
            if (Device.RuntimePlatform == "iOS")
            {
                _window_sec_info_1.Text = "When enabled the app screen will be blanked in the app list.";
                _window_sec_info_2.Text = "When disabled the current state of the app will be visible on the app list.";
            }
            else 
            {
                _window_sec_info_1.Text = "The way this works depends on your device.";
                _window_sec_info_2.Text = "When enabled, it typically hides the contents of the app when viewed on the app list and prevents screenshots of the app from being taken.";
            }

            // Declining to enable and confirming disable both store "Off"; the two handlers below
            // both store "On".
            _no_enable.Clicked += (sender, e) =>
            {
                model.SetLocalParameter("setting-appwindow-security-state", "Off", model.PrimaryUser.UserId, null);
                CommonApp.CurrentCommonApp.PushDirect(new AppSecuritySuccessful(whereComeFrom), Direction.RightToLeft);
            };

            _yes_disable.Clicked += (sender, e) =>
            {
                model.SetLocalParameter("setting-appwindow-security-state", "Off", model.PrimaryUser.UserId, null);
                CommonApp.CurrentCommonApp.PushDirect(new AppSecuritySuccessful(whereComeFrom), Direction.RightToLeft);
            };

            _yes_enable.Clicked += (sender, e) =>
            {
                model.SetLocalParameter("setting-appwindow-security-state", "On", model.PrimaryUser.UserId, null);
                CommonApp.CurrentCommonApp.PushDirect(new AppSecuritySuccessful(whereComeFrom), Direction.RightToLeft);
            };

            _no_disable.Clicked += (sender, e) =>
            {
                model.SetLocalParameter("setting-appwindow-security-state", "On", model.PrimaryUser.UserId, null);
                CommonApp.CurrentCommonApp.PushDirect(new AppSecuritySuccessful(whereComeFrom), Direction.RightToLeft);
            };

            // True shows the tick image and the set-state options; false shows the red cross and
            // the not-set options.
            if (_usingWindow)
            {
                _window_image.Source = "help_icon_tick";
                _window_options_not_set.IsVisible = false;
                _window_options_set.IsVisible = true;
            }
            else
            {
                _window_image.Source = "red_cross";
                _window_options_not_set.IsVisible = true;
                _window_options_set.IsVisible = false;
            }
        }

        public String Title
        {
            get
            {
                // Looked up on every read, so the heading follows the catalog's current language.
                return Vernacular.Catalog.GetString("App Window Security");
            }
        }
    }
}
