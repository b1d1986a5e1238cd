/*
 * Shows a terms-and-conditions panel and reports the user's choice through a single result
 * callback. Cancel reports rejection at once. OK first checks authentication, then replaces the
 * current page with a privacy web page opened on its settings route, and turns that page's
 * messages into accepted, rejected or settings results. Both accepting paths store the current
 * time under the acceptance parameter before reporting.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Vernacular;
using Xamarin.Forms;
using static Miberio.Activ8WebView;

namespace Miberio
{
    public partial class TermsConditionsPage : StackLayout
    {
        Action<TermsConditionsResult> result_;
        bool initial_login_;

        public TermsConditionsPage(bool initial_login, Action<TermsConditionsResult> result)
        {
            InitializeComponent();
            this._ok.Clicked += _ok_Clicked;
            this._cancel.Clicked += _cancel_Clicked;
            result_ = result;
            initial_login_ = initial_login;
            // A null callback becomes a no-op, so every later Invoke can run without a null check.
            if(result_ == null)
            {
                result_ = r => { };
            }
        }

        private async void _ok_Clicked(object sender, EventArgs e)
        {
            var model = CommonApp.CurrentCommonApp.getDataModel();
            // On an authentication error the web page is never opened and no acceptance date is
            // written.
            if(await model.CheckAuth() == CheckAuthResult.AUTH_ERROR)
            {
                result_.Invoke(TermsConditionsResult.AUTHERROR);
                return;
            }
            // The callback returns false only for openMail and openTelephone and true for every
            // other message, including unrecognised ones.
            var cb = new Func<string, string, bool>((msg, data) =>
            {
                if (msg.Equals("Login", StringComparison.OrdinalIgnoreCase))
                {
                    model.SetDateParameter("user-tandc-accepted", DateTime.Now, true);
                    result_.Invoke(TermsConditionsResult.ACCEPTED);
                    return true;
                }
                else if (msg.Equals("Logout", StringComparison.OrdinalIgnoreCase))
                {
                    result_.Invoke(TermsConditionsResult.REJECTED);
                    return true;
                }
                else if (msg.Equals("Route", StringComparison.OrdinalIgnoreCase))
                {
                    var route = JsonConvert.DeserializeObject<Activ8WebView.RouteMessage>(data);
                    // Only "settings" and "logout" produce a result; any other route is consumed
                    // without invoking result_.
                    if (route.route == "settings")
                    {
                        // Choosing settings also counts as acceptance, so the date is recorded
                        // just as in the Login branch.
                        model.SetDateParameter("user-tandc-accepted", DateTime.Now, true);
                        result_.Invoke(TermsConditionsResult.SETTINGS);
                        return true;
                    } else if (route.route == "logout")
                    {
                        result_.Invoke(TermsConditionsResult.REJECTED);
                        return true;
                    }
                    return true;
                }
                else if (msg.Equals("openMail", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                else if (msg.Equals("openTelephone", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                return true;
            });
            CommonApp.CurrentCommonApp.ReplaceDirect(
                WebFactory.MakeWebPage("privacy", Catalog.GetString("Privacy settings"), route: "settings",
                callback: cb),
                Direction.RightToLeft);
        }

        private void _cancel_Clicked(object sender, EventArgs e)
        {
            result_.Invoke(TermsConditionsResult.REJECTED);
        }
    }
}
