/*
 * Shows a password prompt for logging back in, and reports the outcome only through the callback
 * passed to the constructor. The login button stays disabled until the password is long enough. A
 * login attempt shows an info box while it waits, then either calls the callback or shows an error
 * box that the close button hides.
 */
using System;
using System.Text;
using Xamarin.Forms;

namespace Asthma
{
    using Miberio;
	using Vernacular;

    public partial class ReloginPage : ScrollView
    {
        #region Setup

        /// <summary>
        /// Called on cancel and on a successful relogin; the page does no navigation itself.
        /// </summary>
        Action done_;

		public ReloginPage(Action done)
		{
            // Set before InitializeComponent so theme resources already exist when the markup
            // loads.
            Resources = Theme.GetResourceDictionary();

			done_ = done;
			InitializeComponent();

			_errorbox.IsVisible = false;

			_password.Placeholder = Catalog.GetString("Password");
                
            if (Device.RuntimePlatform == "iOS")
			{
				_password.HeightRequest = 30;
			}
                
            _login.IsEnabled = false;

			_login.Clicked += LoginButton;
            _forgotpass.Clicked += ForgotPassword;
            _cancel.Clicked += CancelButton;

            _relogin_help.OnClickEvent += (sender, e) => {
                _relogin_help_msg.IsVisible = !_relogin_help_msg.IsVisible;
            };

            _relogin_help_msg.OnClickEvent += (sender, e) => {
                _relogin_help_msg.IsVisible = !_relogin_help_msg.IsVisible;
            };

            _close.Clicked += (sender, e) => {
                _errorbox.IsVisible = false;
            };

            _password.TextChanged += PasswordInputChanged;
		}

        public void ForgotPassword(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://data.example/authentication/request_reset/"));
        }

        public void CancelButton(object sender, EventArgs args)
		{
		    done_();
        }

		public async void LoginButton(object sender, EventArgs args)
        {
            _message.Text = Catalog.GetString("");
            _errorbox.IsVisible = false;
            _infobox.IsVisible = true;

            // The info box stays visible while this awaits; a false result swaps it for the error
            // box.
            if (await CommonApp.CurrentCommonApp.getDataModel().ReLogin(_password.Text))
            {
                done_();
            }
            else
            {
                _infobox.IsVisible = false;
                _message.Text = Catalog.GetString("Could not login. Please check your password.");
                _errorbox.IsVisible = true;
            }
        }

        void PasswordInputChanged(object sender, TextChangedEventArgs e)
        {
            // Six characters enable the button; five or fewer disable it again.
            if (_password.Text.Length > 5)
            {
                _login.IsEnabled = true;
            }
            else
            {
                _login.IsEnabled = false;
            }
        }

   		#endregion
	}
}
