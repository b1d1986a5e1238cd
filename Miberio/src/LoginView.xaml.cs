/*
 * Login page code-behind. The constructor wires the XAML login button to OnLoginClicked and gives
 * the username field an email keyboard. The click handler reads the LoginViewModel from
 * BindingContext. If the model can complete, it awaits an async login; otherwise it shows the
 * model's validation errors in an alert.
 */
using System;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using Xamarin.Forms;
using Miberio.ViewModels;
using Miberio.Controls;

namespace Miberio
{
	public partial class LoginView : Activ8ContentPage
    {
        Activ8Entry   _userName;

        public LoginView()
		{
            this.BackButtonText = "Cancel";
			InitializeComponent();

            var loginbutton = (Controls.Activ8ClickableStackLayout) Content.FindByName("LoginButton");
            loginbutton.ClickAction = OnLoginClicked;

            _userName = (Activ8Entry)Content.FindByName("UsernameEntry");
            _userName.Keyboard = Keyboard.Email;
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// A failed login and an incomplete form both show loginVM.ValidationErrors, only under
        /// different alert titles. CancellationToken.None means the login attempt cannot be
        /// cancelled from this page.
        /// </summary>
        async void OnLoginClicked(string action, string[] args)
        {
            LoginViewModel loginVM = this.BindingContext as LoginViewModel;
            if (loginVM.CanComplete)
            {
                if (!await loginVM.LoginAsync(CancellationToken.None))
                {
                    await DisplayAlert("Login failed", loginVM.ValidationErrors, "OK");
                }
            }
            else
            {
                await DisplayAlert("Error", loginVM.ValidationErrors, "OK");   
            }
        }
	}
}
