/*
 * Runs a login screen. The constructor sets localized text, taller iOS entry fields and the button
 * handlers. Login and register both refuse to go on until the notices switch is on. Login passes
 * the typed credentials to the app's data model with a progress callback that shows a percentage
 * or a stage label. A false result hides the info box and shows the first error box.
 */
using System;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio;

namespace Asthma
{

    public partial class LoginPage
    {

        public LoginPage ()
        {
            InitializeComponent ();

            // Binding the page to itself lets XAML bindings reach this page's own members.
            BindingContext = this;
            if (Device.RuntimePlatform == "iOS") {
                _username.HeightRequest = 50;
                _password.HeightRequest = 50;
            }

            _message.Text = Catalog.GetString ("Could not login. Please check your username and password.");
            _username.Placeholder = Catalog.GetString ("Email Address");
            _password.Placeholder = Catalog.GetString ("Password");

            _login.Clicked += LoginButton;
            _register.Clicked += RegisterButton;
            _forgotpass.Clicked += ForgotPassword;
            // Both forgot-password buttons share one handler, which opens the reset page in the
            // device browser.
            _forgotpass2.Clicked += ForgotPassword;

            _close.Clicked += (sender, e) =>
                {
                    _errorbox.IsVisible = false;
                };

            _close2.Clicked += (sender, e) =>
                {
                    _errorbox2.IsVisible = false;
                };

            _disclaimer.Clicked += (object sender, EventArgs e) =>
                {
                    CommonApp.CurrentCommonApp.PushDirect(new Daldebex.A8_Disclaimer(
                        CommonApp.CurrentCommonApp.PopDirect
                    ), Direction.Left);
                };
        }

        public void RegisterButton(object sender, EventArgs args)
        {
            // Without the notices switch toggled on, the second error box is shown and
            // registration never starts; its close button hides it again.
            if (!_notices_read.IsToggled) {
                // Frame
                _errorbox2.IsVisible = true;
                return;
            }
            CommonApp.CurrentCommonApp.TopLevel ("register");
            WebFactory.MakeWebPage ("asthma_registration", Catalog.GetString ("Register"), "asthma/registration");
        }

        public void TourButton(object sender, EventArgs args)
        {
            CommonApp.CurrentCommonApp.PushDirect(new Activ8LocalWebView("tour"));
        }

        public void ForgotPassword(object sender, EventArgs args)
        {
            Device.OpenUri (new Uri (Urls.WebUrl + "/authentication/request_reset/"));
        }

        public async void LoginButton (object sender, EventArgs args)
        {
            if (!_notices_read.IsToggled) {
                // Frame
                _errorbox2.IsVisible = true;
                return;
            }
            _message.Text = Catalog.GetString ("Could not login. Please check your username and password.");

            _infobox.IsVisible = true;
            IMiberio app = CommonApp.CurrentCommonApp;
            app.getDataModel ();
            Action<int, int, string> progress = (stage, stages, tracker) => {
                // Label updates are marshalled onto the main thread, so the callback can be raised
                // from whatever thread Login reports progress on.
                Device.BeginInvokeOnMainThread (() => {

                    app.Log ("Login: {0}", tracker);
                    // A tracker that matches a built-in metadata entry is shown as that entry's
                    // localized label instead of the raw tracker text.
                    MetaData m = MetaData.find_builtin (tracker);
                    if (m != null) {
                        tracker = Catalog.GetString (m.Label);
                    }
                    // A positive stage count switches the display to a percentage, while zero or
                    // less shows the tracker text, which also keeps the division below from using
                    // a zero count.
                    if (stages > 0) {
                        int i;
                        int.TryParse (Convert.ToString (stage), out i);
                        int o;
                        int.TryParse (Convert.ToString (stages), out o);
                        // The percentage is truncated to an int: stage 1 of 3 gives 33.33, shown
                        // as "33%", and stage 3 of 4 shows "75%".
                        string p = Convert.ToString ((int)((double)i / (double)o * 100));
                        _infolabel.FontSize = 23;
                        _infolabel.Text = p + "%";
                    } else {
                        _infolabel.Text = tracker;
                    }
                });
            };
            if (! await app.getDataModel ().Login (_username.Text, _password.Text, progress)) {
                // Could not login
                _infobox.IsVisible = false;
                _errorbox.IsVisible = true;
            }
            // This runs after the await whatever Login returned, logging the username with the
            // data model's caree and carer counts.
            int cars = app.getDataModel().GetCarees().Count;
            int rers = app.getDataModel().GetCarers().Count;
            app.Log ("Logged in as {0}, {1} carees, {2} carers", _username.Text, cars, rers);
        }
    }
}
