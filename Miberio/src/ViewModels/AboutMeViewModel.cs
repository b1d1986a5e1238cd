/*
 * Shows the current user's settings. It loads them from the authentication service and asks the
 * service to refresh the user. It then writes the settings back on any property change and reloads
 * them whenever a settings-changed message arrives.
 */
using System;
using Miberio.Core.Interfaces;
using Miberio.Model.Entities;
using Xamarin.Forms;
using Newtonsoft.Json;
using Miberio.Helpers;
using Miberio.Interfaces;

namespace Miberio.ViewModels
{
    public class AboutMeViewModel : UserDetailsViewModelBase
    {
        public AboutMeViewModel(IAuthenticationService authenticationService ,INavigator navigator): base(authenticationService, navigator)
        {
            HelpKey = "help_settings";

            UserSettings = AuthenticationService.CurrentUserSettings;

            //refresh the user settings
            AuthenticationService.UpdateUser(false);

            // Any property change on this view model, not only UserSettings, assigns the current
            // UserSettings back to the service.
            PropertyChanged += (sender, e) => AuthenticationService.CurrentUserSettings = UserSettings;

            // The subscription is keyed to this instance and listens for messages from
            // IAuthenticationService senders.
            MessagingCenter.Subscribe<IAuthenticationService>(this, Messages.UserSettingsChangedMessage, (s) =>
            {
                UserSettings = AuthenticationService.CurrentUserSettings;
            });
        }
    }
}
