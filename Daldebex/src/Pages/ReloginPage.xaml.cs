/*
 * Shows a password prompt that retries login through the shared data model and calls the supplied
 * callback when login succeeds or the user cancels. A failed attempt shows an error and reveals
 * the forgot-password link, which opens a reset page in the browser.
 */
using System;

using Xamarin.Forms;

using Miberio;

namespace Daldebex.Pages
{
    public partial class ReloginPage : ScrollView
    {
        /// <summary>
        /// Called both on success and on cancel, so the caller cannot tell the two apart from the
        /// callback alone.
        /// </summary>
        private Action done_;

        public ReloginPage(Action done)
        {
            done_ = done;

            InitializeComponent ();

            // Stays hidden until a login attempt fails.
            _forgotpass.IsVisible = false;
            _password.Placeholder = Vernacular.Catalog.GetString ("Password");

            _login.Clicked += LoginButton;
            _forgotpass.OnClickEvent += ForgotPassword;
            _cancel.Clicked += CancelButton;
        }

        public void ForgotPassword (object sender, EventArgs args) {
            Device.OpenUri(new Uri("https://data.service.example/authentication/request_reset/"));
        }

        public void CancelButton (object sender, EventArgs args) {
            done_ ();
        }

        public async void LoginButton (object sender, EventArgs args) {
            _message.Text = Vernacular.Catalog.GetString("");
            _forgotpass.IsVisible = false;
            // The info box stays visible while the login call is awaited and is hidden again only
            // on failure.
            _infobox.IsVisible = true;

            bool relogin = await CommonApp.CurrentCommonApp.getDataModel().ReLogin(_password.Text);
            if (relogin)
            {
                done_();
            }
            else
            {
                _infobox.IsVisible = false;
                _message.Text = Vernacular.Catalog.GetString("Could not login. Please check your password.");
                _forgotpass.IsVisible = true;
            }
        }
    }
}
