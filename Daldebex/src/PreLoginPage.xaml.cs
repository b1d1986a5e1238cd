/*
 * Builds the pre-login screen, whose buttons push a disclaimer page wrapping either the login page
 * or a registration web page, and shows the app version. The registration web page sends messages
 * to RegistrationHandler, which logs in, logs out, opens a bar-code scanner or opens an external
 * URL. A scan result or a failed scan reopens registration with the scanned value in its route.
 */
using Miberio;
using Miberio.Activ8WebView;
using Daldebex.Pages;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Daldebex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PreLoginPage : StackLayout
	{
		public PreLoginPage()
		{
			InitializeComponent();
			_login_button.Clicked += (sender, e) =>
			{
				CommonApp.CurrentCommonApp.PushDirect(new A8_Disclaimer(new LoginPage()));
			};

			_register_button.Clicked += (sender, e) =>
			{
				var web =WebFactory.MakeWebPage("registration", Vernacular.Catalog.GetString("Registration"), "registration", null, null, RegistrationHandler);
				CommonApp.CurrentCommonApp.PushDirect(new A8_Disclaimer(web));
			};
			_version.Text = string.Format("Version {0}", CommonApp.CurrentCommonApp.getVersionString());
		}

		/// <summary>
		/// Returns true for every message, unrecognised ones included; data is JSON whose shape
		/// depends on msg.
		/// </summary>
		bool RegistrationHandler(string msg, string data)
		{
			if (msg.Equals("Login", StringComparison.OrdinalIgnoreCase))
			{
				var model = CommonApp.CurrentCommonApp.getDataModel();

				var lres = JsonConvert.DeserializeObject<RawLogin>(data);
				model.Login(lres);

				//
				// Note this ts&cs taken on the registration screen
				//

				model.SetDateParameter("user-tandc-accepted", DateTime.Now);

				CommonApp.CurrentCommonApp.GetAppStateMachine().Registered();
				return true;
			}
			else if (msg.Equals("Logout", StringComparison.OrdinalIgnoreCase))
			{
				CommonApp.CurrentCommonApp.GetAppStateMachine().Logout();
				return true;
			}
			else if (msg.Equals("Route", StringComparison.OrdinalIgnoreCase))
			{
				var qres = JsonConvert.DeserializeObject<RouteMessage>(data);
				// Other routes are ignored but still reported as handled.
				if (qres.route == "bar-code")
				{
					var bc = new BarCodePage(ScanCompleteAction, ScanFailedAction);
					CommonApp.CurrentCommonApp.PushDirect(bc);
				}
				return true;
			}
			else if (msg.Equals("OpenExternalUrl", StringComparison.OrdinalIgnoreCase))
			{
				var lres = JsonConvert.DeserializeObject<UrlMessage>(data);
                CommonApp.CurrentCommonApp.OpenExternal(lres.url);
                return true;
			}
			else
			{
				return true;
			}

		}

		void ScanCompleteAction(string qr)
		{
			var web = WebFactory.MakeWebPage(
				"registration/#/reg_scan_result/" + qr + "/",
				Vernacular.Catalog.GetString("Registration"),
				"registration",
				null,
				null,
				RegistrationHandler);
			CommonApp.CurrentCommonApp.PushDirect(web);
		}
		void ScanFailedAction()
		{
			// A failed scan reuses the success path with the value BADSCAN, so registration opens
			// at reg_scan_result/BADSCAN/.
			ScanCompleteAction("BADSCAN");
		}
	}
}
