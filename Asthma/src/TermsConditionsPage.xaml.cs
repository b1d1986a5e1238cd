/*
 * Shows the terms-and-conditions controls. Accepting opens a privacy settings web page whose
 * "Logout" message runs the same decline path as Cancel. Declining clears the sync token, logs
 * out, resets the terms check and returns to the login screen.
 */
using System;


using Xamarin.Forms;

using Xamarin.Forms.Xaml;

using Miberio;
using SelviTro;

using Vernacular;

namespace Asthma
{
    public partial class TermsConditionsPage : StackLayout
    {
        public TermsConditionsPage()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent, because the XAML-named buttons are created
            // there.
            _ok.Clicked += _ok_Clicked;
            _cancel.Clicked += _cancel_Clicked;
		}

		void _ok_Clicked (object sender, EventArgs e)
		{
			// The page's Logout (the user declines the terms) is this page's Logout; its other
			// messages get the usual handling.
			CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("privacy",Catalog.GetString("Privacy settings"), "settings",
				callback: (msg, data) => {
					if (!msg.Equals("Logout", StringComparison.OrdinalIgnoreCase))
						return false;
					// Reuses the sender and arguments captured from the OK click.
					_cancel_Clicked(sender, e);
					return true;
				}));
		}


		void _cancel_Clicked (object sender, EventArgs e)
		{
			CommonApp.CurrentCommonApp.AsyncReport(CommonApp.CurrentCommonApp.getSynchroniser().clear_token());

			CommonApp.CurrentCommonApp.getDataModel().Logout(true); 

			CommonApp.CurrentCommonApp.getDataModel().resetTandCCheck();

            // Runs last, once the token and session state have been cleared.
            CommonApp.CurrentCommonApp.TopLevel("login");

		}


    }
}
