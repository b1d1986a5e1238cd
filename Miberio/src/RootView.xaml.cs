/*
 * Root master-detail page that resolves the menu through the view factory and makes it the master
 * pane. On iOS with a base OS version below 8, the menu swipe gesture is turned off; on every
 * other platform the menu gets an icon instead. While the page is visible, it listens for
 * connection-failure and unhandled-error messages from view models and shows an alert for each.
 * EnableMenuGesture lets callers toggle the gesture, but it keeps the iOS-below-8 restriction.
 */
using System;
using Xamarin.Forms;
using Miberio.Services;
using Miberio.Interfaces;
using Miberio.Core.Factories;
using Miberio.ViewModels;

namespace Miberio
{
    public class RootView : MasterDetailPage
    {
        public RootView(IViewFactory viewFactory, IAuthenticationService authenticationService)
        {

            // The "as" cast leaves the field null when the service is a different implementation;
            // the connection-failure handler checks for that case.
            _authenticationService = authenticationService as AuthenticationService;

            var menu = viewFactory.Resolve<MenuViewModel> ();
            menu.Title = "Menu";

            this.Master = menu;

            if (Device.OS == TargetPlatform.iOS)
            {
                var systemInfoService = DependencyService.Get<Core.Interfaces.ISystemInfoService> ();
                var OSVersion = systemInfoService.BaseOSVersion ();
                // Example: a device reporting base version 7 falls in here and cannot swipe the
                // menu open.
                if (OSVersion < 8)
                {
                    this.IsGestureEnabled = false;
                }
            }
            else
            {
                // The menu icon is set only on non-iOS platforms.
                menu.Icon = "menu_icon.png";
            }
        }

        AuthenticationService _authenticationService;

        protected override void OnAppearing ()
        {
            // Subscribing here and unsubscribing in OnDisappearing ties the alerts to the page's
            // visibility; the message keys and sender type must match in both places.
            MessagingCenter.Subscribe<Core.ViewModels.ViewModelBase> (this, Messages.InvalidConnectionMessage,
                (sender) => 
                {
                    if(_authenticationService != null)
                    {
                        // Marshals the alert onto the main thread, whichever thread sent the
                        // message.
                        Device.BeginInvokeOnMainThread(() => this.DisplayAlert(_authenticationService.FriendlyExceptionIfNoNetwork.Title, _authenticationService.FriendlyExceptionIfNoNetwork.Description, "OK"));
                    }
                }
            );

            MessagingCenter.Subscribe<Core.ViewModels.ViewModelBase> (this, Messages.UnhandledErrorMessage,
                (sender) => Device.BeginInvokeOnMainThread(() => this.DisplayAlert("Error", "Unfortunately the App is experiencing a problem.  Please try again, if you are unable to do this then please send a Bug Report via the Settings page.", "OK"))
            );

            base.OnAppearing ();
        }

        protected override void OnDisappearing ()
        {
            MessagingCenter.Unsubscribe<Core.ViewModels.ViewModelBase> (this, Messages.InvalidConnectionMessage);
            MessagingCenter.Unsubscribe<Core.ViewModels.ViewModelBase> (this, Messages.UnhandledErrorMessage);
            base.OnDisappearing ();
        }

        /// <summary>
        /// On iOS below version 8 the call is ignored. For example, EnableMenuGesture(true) on
        /// version 7 leaves the gesture off, as the constructor set it.
        /// </summary>
        public void EnableMenuGesture(bool enable)
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                var systemInfoService = DependencyService.Get<Core.Interfaces.ISystemInfoService> ();
                int OSVersion = systemInfoService.BaseOSVersion ();
                if (OSVersion >= 8)
                {
                    this.IsGestureEnabled = enable;
                }
            }
            else 
            {
                this.IsGestureEnabled = enable;
            }
        }
    }
}
