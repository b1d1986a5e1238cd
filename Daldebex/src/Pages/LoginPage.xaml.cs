/*
 * Login screen that requires a notices-read toggle before either signing in or registering,
 * showing a dismissible error box when it is off. Sign-in awaits the data model's Login with the
 * entered email and password, feeding progress text into an info label. A failed login hides the
 * info box, shows a message and reveals a forgot-password link that opens the web reset page.
 */
using Miberio;
using System;
using Vernacular;
using Xamarin.Forms;
namespace Daldebex.Pages
{
	public partial class LoginPage : ScrollView
	{
		public LoginPage()
		{
			this.InitializeComponent();
			// The page is its own binding context, so XAML bindings resolve against this class.
			base.BindingContext = this;
			this._message.Text = Catalog.GetString("", null);
			this._forgotpass.IsVisible = false;
			this._username.Placeholder = Catalog.GetString("Email Address", null);
			this._password.Placeholder = Catalog.GetString("Password", null);
			this._login.Clicked += this.LoginButton;
			this._register.Clicked += this.RegisterButton;
			this._tour.Clicked += this.TourButton;
			this._forgotpass.OnClickEvent += this.ForgotPassword;
			this._close2.Clicked += delegate(object sender, EventArgs e)
			{
				this._errorbox2.IsVisible = false;
			};
			this._disclaimer.Clicked += delegate(object sender, EventArgs e)
			{
				// PopDirect is handed to the disclaimer page as its callback.
				CommonApp.CurrentCommonApp.GotoDisclaimer(new Action(CommonApp.CurrentCommonApp.PopDirect));
			};
		}
		public void RegisterButton(object sender, EventArgs args)
		{
			bool isToggled = this._notices_read.IsToggled;
			// Same notices gate as LoginButton; registration never starts while the toggle is off.
			if (!isToggled)
			{
				this._errorbox2.IsVisible = true;
			}
			else
			{
				CommonApp.CurrentCommonApp.TopLevel("registration");
			}
		}
		public void TourButton(object sender, EventArgs args)
		{
			CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/tour", Catalog.GetString("Miberio App Tour", null), null, null, null, null, null), Direction.Left);
		}
		public void ForgotPassword(object sender, EventArgs args)
		{
			Device.OpenUri(new Uri(Urls.WebUrl + "/authentication/request_reset/"));
		}
		public async void LoginButton(object sender, EventArgs args)
		{
			bool isToggled = this._notices_read.IsToggled;
			if (!isToggled)
			{
				this._errorbox2.IsVisible = true;
			}
			else
			{
				this._message.Text = Catalog.GetString("", null);
				// Hides the link left from any earlier failed attempt.
				this._forgotpass.IsVisible = false;
				this._infobox.IsVisible = true;
				IMiberio app = CommonApp.CurrentCommonApp;
				app.getDataModel();
				Action<int, int, string> progressFn = delegate(int stage, int stages, string tracker)
				{
					// Label updates are posted to the main thread, so the callback can be invoked
					// from any thread.
					Device.BeginInvokeOnMainThread(delegate
					{
						app.Log("Login: {0}", new object[]
						{
							tracker
						});
						// A built-in metadata entry's localized label replaces the raw tracker
						// text.
						MetaData md = MetaData.find_builtin(tracker);
						bool flag = md != null;
						if (flag)
						{
							tracker = Catalog.GetString(md.Label, null);
						}
						// For stage 2 of 5 this reads "2/5 - tracker"; without a stage count only
						// the tracker is shown.
						bool flag2 = stages > 0;
						if (flag2)
						{
							this._infolabel.Text = string.Format("{0}/{1} - {2}", stage, stages, tracker);
						}
						else
						{
							this._infolabel.Text = tracker;
						}
					});
				};
				bool flag3 = await app.getDataModel().Login(this._username.Text, this._password.Text, progressFn);
				bool flag4 = !flag3;
				// Only failure is handled here; on success the info box stays visible.
				if (flag4)
				{
					this._infobox.IsVisible = false;
					this._message.Text = Catalog.GetString("Could not login. Please check your username and password.", null);
					this._forgotpass.IsVisible = true;
				}
			}
		}
	}
}
