using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Android.Runtime;
using Android.StandIn;
using Xamarin.Forms;
using Xunit;

namespace Miberio.Tests
{
	/// <summary>The web pages, played through the stand-in's web view, in each app started from its launcher against the server stand-in.</summary>
	public class WebTests
	{
		static View Top ()
		{
			return CommonApp.CurrentCommonApp.TopView ();
		}

		static Page Menu ()
		{
			return ((MasterDetailPage)Application.Current.MainPage).Master;
		}

		/// <summary>
		/// What a new process gives an app that starts (a device's process holds one app): no
		/// activity left from an earlier test; no app of another test subscribed to the apps'
		/// messages (one that throws stops their delivery to the rest); no tracker registry made by
		/// another app (the first app to ask makes it, for the whole process).
		/// </summary>
		static void FreshProcess ()
		{
			LaunchTests.Close ();
			TestCommonPlatform.ForgetTrackers ();
		}

		/// <summary>
		/// Starts the server with one new user, carol, then the app from its launcher as in a new
		/// process, and logs carol in on its login page.
		/// </summary>
		static System.Diagnostics.Process LaunchAndLogIn (Type splash, bool terms_check)
		{
			int port;
			var server = TestServer.Start ("carol:secret", out port);
			FreshProcess ();
			Urls.ApiUrl = Urls.ImgUrl = Urls.WebUrl = "http://127.0.0.1:" + port;
			Urls.WebAppUrl = Urls.ApiUrl + "/app/";
			Urls.TermsUrl = Urls.ApiUrl + "/terms_management.xml";
			Urls.EnableTermsConditionsCheck = terms_check;
			Host.Launch (splash);
			Host.RunOnMainThread (() => {
				var login = (Element)Top ();
				login.FindByName<Entry> ("_username").Text = "carol";
				login.FindByName<Entry> ("_password").Text = "secret";
				login.FindByName<Xamarin.Forms.Switch> ("_notices_read").IsToggled = true;
				login.FindByName<Button> ("_login").SendClicked ();
			});
			return server;
		}

		/// <summary>Logs out and closes the app, which the next start expects, and stops the server.</summary>
		static void Close (System.Diagnostics.Process server)
		{
			Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.getDataModel ().Logout (true));
			FreshProcess ();
			server.Kill ();
		}

		/// <summary>On the terms page the user taps "Review terms and conditions".</summary>
		static void OpenTermsWebPage ()
		{
			Host.RunOnMainThread (() => Top ().FindByName<Button> ("_ok").SendClicked ());
			User.WaitFor (() => Top () is WebPage);
		}

		/// <summary>
		/// On the terms page the user taps "Review terms and conditions"; on the web page that opens,
		/// the web app stores the acceptance through the server's params API and posts Login.
		/// </summary>
		static void AcceptTerms ()
		{
			OpenTermsWebPage ();
			var model = CommonApp.CurrentCommonApp.getDataModel ();
			long user = model.PrimaryUser.UserId;
			using (var http = new HttpClient ()) {
				var put = new HttpRequestMessage (HttpMethod.Put, Urls.ApiUrl + "/api/0.1/users/" + user + "/params") {
					Content = new StringContent ("[{\"id\":\"user-tandc-accepted\",\"value\":\"" + DateTime.UtcNow.ToString ("o") + "\"}]", Encoding.UTF8, "application/json")
				};
				put.Headers.TryAddWithoutValidation ("Authorization", "token " + model.PrimaryToken);
				http.Send (put).EnsureSuccessStatusCode ();
			}
			Host.PostWebMessage ("{\"msg\":\"Login\",\"user_id\":" + user + "}");
		}

		[Fact]
		public void ADaldebexUserWhoAcceptsTheTermsOnTheWebPageReachesTheDashboard ()
		{
			var server = LaunchAndLogIn (typeof (Daldebex.Droid.SplashScreen), true);
			try {
				User.WaitFor (() => Top () is Miberio.TermsConditionsPage && Menu () is Daldebex.Menu_TermsConditions);
				AcceptTerms ();
				User.WaitFor (() => Top () is DashboardPage && Menu () is Daldebex.Menu_LoggedIn);
				var model = CommonApp.CurrentCommonApp.getDataModel ();
				model.TermsConditionsInDate ().Wait ();
				Assert.True (model.IsTandCValid ());
			} finally {
				Close (server);
			}
		}

		[Fact]
		public void AnUnsubscribedAsthmaUserWhoAcceptsTheTermsOnTheWebPageReachesTheSubscribePage ()
		{
			var server = LaunchAndLogIn (typeof (Asthma.Droid.SplashScreen), true);
			try {
				User.WaitFor (() => Top () is Asthma.TermsConditionsPage && Menu () is Asthma.Menu_TermsConditions);
				AcceptTerms ();
				User.WaitFor (() => Top () is Asthma.Subscribe && Menu () is Asthma.Menu_Unsubscribed);
				var model = CommonApp.CurrentCommonApp.getDataModel ();
				model.TermsConditionsInDate ().Wait ();
				Assert.True (model.IsTandCValid ());
			} finally {
				Close (server);
			}
		}

		[Fact]
		public void AnAsthmaUserWhoDeclinesTheTermsOnTheWebPageIsLoggedOut ()
		{
			var server = LaunchAndLogIn (typeof (Asthma.Droid.SplashScreen), true);
			try {
				User.WaitFor (() => Top () is Asthma.TermsConditionsPage);
				OpenTermsWebPage ();
				Host.PostWebMessage ("{\"msg\":\"Logout\"}");
				User.WaitFor (() => Top () is Asthma.LoginPage && Menu () is Asthma.Menu_LoggedOut);
				Assert.False (CommonApp.CurrentCommonApp.getDataModel ().IsLoggedIn ());
			} finally {
				Close (server);
			}
		}

		[Fact]
		public void ARouteThePagePostsOpensThatRoute ()
		{
			var server = LaunchAndLogIn (typeof (Daldebex.Droid.SplashScreen), false);
			try {
				User.WaitFor (() => Top () is DashboardPage);
				Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.SHOP));
				Host.PostWebMessage ("{\"msg\":\"Route\",\"route\":\"settings\"}");
				User.WaitFor (() => Top () is Daldebex.SettingsPage);
			} finally {
				Close (server);
			}
		}

		[Fact]
		public void AMailThePagePostsIsComposedWithItsBodyAsWritten ()
		{
			var server = LaunchAndLogIn (typeof (Daldebex.Droid.SplashScreen), false);
			// The user answers OK to each question.
			MessagingCenter.Subscribe<Page, Xamarin.Forms.Internals.AlertArguments> (this, Page.AlertSignalName, (page, alert) => alert.SetResult (true));
			try {
				User.WaitFor (() => Top () is DashboardPage);
				Host.RunOnMainThread (() => CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.SHOP));
				int sent = Host.OtherAppIntents.Count;
				Host.PostWebMessage ("{\"msg\":\"openMail\",\"emailAddress\":\"orders@example.org\",\"emailSubject\":\"My order\",\"emailBody\":\"Sizes {S, M}\"}");
				User.WaitFor (() => Host.OtherAppIntents.Count > sent, 20);

				var mail = Host.OtherAppIntents.Last ();
				Assert.Equal (Android.Content.Intent.ActionSendMultiple, mail.Action);
				Assert.Equal ("Sizes {S, M}", mail.GetStringExtra (Android.Content.Intent.ExtraText));
			} finally {
				MessagingCenter.Unsubscribe<Page, Xamarin.Forms.Internals.AlertArguments> (this, Page.AlertSignalName);
				Close (server);
			}
		}

		[Fact]
		public void TheGraphRangeButtonsReplotTheReadings ()
		{
			var failures = new List<Exception> ();
			EventHandler<RaiseThrowableEventArgs> failed = (s, e) => failures.Add (e.Exception);
			AndroidEnvironment.UnhandledExceptionRaiser += failed;
			var server = LaunchAndLogIn (typeof (Daldebex.Droid.SplashScreen), false);
			try {
				User.WaitFor (() => Top () is DashboardPage);
				Host.RunOnMainThread (() => {
					var model = CommonApp.CurrentCommonApp.getDataModel ();
					for (int d = 0; d < 60; d += 3)
						model.AddNumericData (SelviTro.SourceName.Application, "Weight", 70 + d / 10.0, DateTime.Now.AddDays (-d));
					CommonApp.CurrentCommonApp.TopLevel (Daldebex.Routes.GRAPHS);
				});
				// The page builds its graphs in the background.
				var page = (GraphPage)Top ();
				Func<Graph.GraphMaker> weight = () => DaldebexTests.Descendants (page).OfType<Graph.FullInteractionGraphView> ().SingleOrDefault (g => g.Maker.DataSource.title == "Weight")?.Maker;
				User.WaitFor (() => weight () != null);
				Host.WaitForIdle ();

				Host.RunOnMainThread (() => {
					var button = page.FindByName<PinkBlueClickableLabel> ("_range_7");
					button.OnClick (button, EventArgs.Empty);
				});
				Host.WaitForIdle ();

				Assert.Empty (failures);
				Host.RunOnMainThread (() => {
					var w = weight ();
					DateTime from = w.DataSource.dateForX (w.xVisibleMin), to = w.DataSource.dateForX (w.xVisibleMax);
					Assert.Equal (7, (to - from).TotalDays, 3);
					Assert.InRange (from, DateTime.Now.AddDays (-60), DateTime.Now);
				});
			} finally {
				AndroidEnvironment.UnhandledExceptionRaiser -= failed;
				Close (server);
			}
		}
	}
}
