/*
 * A password re-entry screen whose login button is enabled only for passwords longer than five
 * characters. It reports through the constructor's callback: true after a successful re-login,
 * false on logout. A failed attempt shows the error box instead, and forgot-password pushes a
 * reset page that pops itself.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReAuthenticatePage : ScrollView
	{
		Action<bool> done_;

		public ReAuthenticatePage(Action<bool> done)
		{
			// Assigned before InitializeComponent so the XAML's resource lookups can find the
			// theme entries.
			Resources = Theme.GetResourceDictionary();
			done_ = done;
			InitializeComponent();
			_errorbox.IsVisible = false;
			_password.Placeholder = Vernacular.Catalog.GetString("Password");
			if (Device.RuntimePlatform == "iOS")
			{
				_password.HeightRequest = 30;
			}
			// Stays disabled until PasswordInputChanged sees more than five characters.
			_login.IsEnabled = false;
			_login.Clicked += LoginButton;
			_forgotpass.Clicked += ForgotPassword;
			_logout.Clicked += LogoutButton;
			_relogin_help.OnClickEvent += (object sender, EventArgs e) => { _relogin_help_msg.IsVisible = !_relogin_help_msg.IsVisible; };
			_relogin_help_msg.OnClickEvent += (object sender, EventArgs e) => { _relogin_help_msg.IsVisible = !_relogin_help_msg.IsVisible; };
			_close.Clicked += (object sender, EventArgs e) => { _errorbox.IsVisible = false; };
			_password.TextChanged += PasswordInputChanged;
		}

		public void ForgotPassword(object sender, EventArgs args)
		{
			_errorbox.IsVisible = false;
			_infobox.IsVisible = false;
			var app = CommonApp.CurrentCommonApp;
			app.PushDirect(app.MakePasswordReset(() => { app.PopDirect(); }), Direction.RightToLeft);
		}

		public void LogoutButton(object sender, EventArgs args)
		{
			done_(false);
		}

		public async void LoginButton(object sender, EventArgs args)
		{
			_message.Text = Vernacular.Catalog.GetString("");
			_errorbox.IsVisible = false;
			// The info box stays up while ReLogin is awaited and is only hidden again on failure.
			_infobox.IsVisible = true;
			if (await CommonApp.CurrentCommonApp.getDataModel().ReLogin(_password.Text))
			{
				done_(true);
			}
			else
			{
				_infobox.IsVisible = false;
				_message.Text = Vernacular.Catalog.GetString("Could not login. Please check your password.");
				_errorbox.IsVisible = true;
			}
		}

		void PasswordInputChanged(object sender, TextChangedEventArgs e)
		{
			// Example: "abcde" (5) keeps login disabled, "abcdef" (6) enables it.
			if (_password.Text.Length > 5)
			{
				_login.IsEnabled = true;
			}
			else
			{
				_login.IsEnabled = false;
			}
		}

    }
}
