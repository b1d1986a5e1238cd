/*
 * Shows whether PIN, fingerprint and app-window security are on for the primary user, reading the
 * stored settings in the constructor and marking each with a tick or a cross. When no PIN is set,
 * Skip records the PIN state as "none" along with the fingerprint state; it always records the
 * app-window state, then opens a success page. Configure hands the current flags to the PIN setup
 * page. A background check of fingerprint support clears the fingerprint flag and its stored
 * setting, on the main thread, when the device lacks support.
 */
using System;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Xamarin.Essentials;
using System.Threading.Tasks;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;
using Vernacular;

namespace Miberio
{
    public partial class AppSecurityPage : ScrollView
    {
        /// <summary>
        /// Taken once at construction; every read and write below is keyed by
        /// model.PrimaryUser.UserId.
        /// </summary>
        private DataModel model = CommonApp.CurrentCommonApp.getDataModel();

        private Boolean _usingPIN;
        private Boolean _usingFingerprint;
        private Boolean _usingAppWindow;

        private String current_pin_str_ = "";

        /// <summary>
        /// Set from the background task, so it stays false until the support check finishes;
        /// pressing Configure earlier passes false.
        /// </summary>
        private Boolean _fingerprintSupported;
        /// <summary>
        /// Tags the log lines of the lifecycle actions so separate instances of this page can be
        /// told apart.
        /// </summary>
        private Guid id_;
        /// <summary>
        /// whereComeFrom is passed unchanged to whichever page Skip or Configure opens.
        /// </summary>
        public AppSecurityPage(Boolean PINreset, Action whereComeFrom)
        {
            id_ = Guid.NewGuid();
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            _skip.Clicked += (sender, args) =>
            {
                // With a PIN already set, Skip leaves both the stored PIN and the fingerprint
                // setting as they are.
                if (!_usingPIN)
                {
                    model.SetParameter("user-app-pin-state", "none", false, model.PrimaryUser.UserId);

                    if (_usingFingerprint){ model.SetLocalParameter("setting-fingerprint-security-state", "On", model.PrimaryUser.UserId); }
                    else { model.SetLocalParameter("setting-fingerprint-security-state", "Off", model.PrimaryUser.UserId); }
                }

                if (_usingAppWindow)
                {
                    model.SetLocalParameter("setting-appwindow-security-state", "On", model.PrimaryUser.UserId);
                } else
                {
                    model.SetLocalParameter("setting-appwindow-security-state", "Off", model.PrimaryUser.UserId);
                }

                CommonApp.CurrentCommonApp.PushDirect(new AppSecuritySuccessful(whereComeFrom), Direction.RightToLeft);

            };

            _configure.Clicked += (sender, args) =>
            {
                // The next page starts from this page's flags rather than reading the settings
                // again.
                CommonApp.CurrentCommonApp.PushDirect(new AppSecurityPIN(_usingPIN, _fingerprintSupported, whereComeFrom, _usingFingerprint, _usingAppWindow), Direction.RightToLeft);
            };

            // An empty or whitespace value, or "none", means no PIN; any other stored value counts
            // as a PIN being set.
            current_pin_str_ = model.GetParameter("user-app-pin-state", "", model.PrimaryUser.UserId);
            if (!String.IsNullOrWhiteSpace(current_pin_str_) && current_pin_str_ != "none")
            {
                _usingPIN = true;
            }

            // Only the exact string "On" enables the flag; a missing setting defaults to "" and
            // leaves it false.
            if (model.GetLocalParameter("setting-fingerprint-security-state", "", model.PrimaryUser.UserId) == "On")
            {
                _usingFingerprint = true;
            }

            if (model.GetLocalParameter("setting-appwindow-security-state", "", model.PrimaryUser.UserId) == "On")
            {
                _usingAppWindow = true;
            }

            // The icons reflect the stored settings before the fingerprint support check has run.
            if (_usingPIN)
            {
                _pin_image.Source = "help_icon_tick";

            } else 
            { 
                _pin_image.Source = "red_cross"; 
            }

            if (_usingFingerprint)
            {
                _fingerprint_image.Source = "help_icon_tick";
            } else { _fingerprint_image.Source = "red_cross";  }

            if (_usingAppWindow) { _window_image.Source = "help_icon_tick"; }
            else { _window_image.Source = "red_cross"; }

            // If fingerprint is not supported just turn it off

            CommonApp.CurrentCommonApp.AsyncReport(Task.Run(async () =>
            {
                // Runs off the UI thread inside Task.Run, with the task handed to AsyncReport.
                Boolean fingerprint_support = await CommonApp.CurrentCommonApp.CheckFingerprintSupported();

                _fingerprintSupported = fingerprint_support;

                // The stored setting and the _usingFingerprint field are changed on the main
                // thread, so Skip writes "Off" once this has run.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A supported device keeps whatever fingerprint setting was stored; only a
                    // lack of support overrides it.
                    if (!fingerprint_support)
                    {
                        _usingFingerprint = false;
                        model.SetLocalParameter("setting-fingerprint-security-state", "Off", model.PrimaryUser.UserId);
                    }
                });
            }));
        }

        public Action RemoveAction
        {
            get
            {
                return () =>
                {
                    CommonApp.CurrentCommonApp.Log("App security {0} removed", id_);
                };
            }
        }

        public Action DisappearAction
        {
            get
            {
                return () =>
                {
                    CommonApp.CurrentCommonApp.Log("App security {0} disappearing", id_);
                };
            }
        }

        public Action AppearAction
        {
            get
            {
                return () =>
                {
                    CommonApp.CurrentCommonApp.Log("App security {0} appearing", id_);
                };
            }
        }

        public String Title
        {
            get
            {
                // Returns the title translated through the Vernacular catalog.
                return Catalog.GetString("App security", null);
            }
        }
    }
}
