/*
 * Defines the three possible outcomes of an authentication check and the callback contract an
 * app-state controller implements. That contract includes verification, login, re-login, terms
 * acceptance, subscription and sleep/wake transitions, plus yes/no queries about login, data and
 * subscription state.
 */
using SelviTro;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Miberio
{
    /// <summary>
    /// OK means the check passed; the other two values separate a network failure from rejected
    /// credentials.
    /// </summary>
    public enum CheckAuthResult { OK, NET_ERROR, AUTH_ERROR }

    public interface IAppStateDelegate {
        void AppState_Verify(bool overlay_vs_top, bool skip_pin_set);
        void AppState_Relogin();
        void AppState_Run(string route);
        void AppState_Sleep();
        void AppState_Wakeup();
        void AppState_NagAuth();

        void AppState_Subscription();
        void AppState_TNC(bool skip_settings, bool initial_login);
        void AppState_LoggingIn();
        void AppState_Login();
        void AppState_EnableSequencer();
        void AppState_DisableSequencer();

        bool AppState_IsLoggedIn();

        bool AppState_IsVerificationRequired();
        bool AppState_IsDataLoaded();
        bool AppState_IsTNCAccepted(bool initial_login);
        bool AppState_IsSubOK();

        void AppState_ClearModel();

        void AppState_LoggedIn();
        void AppState_LoggedOut();
        void AppState_Pause();
        void AppState_Resume();
    }
}
