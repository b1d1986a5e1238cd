using System;
using Android.StandIn;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Daldebex;
using SelviTro;
using Xamarin.Forms;
using Xunit;

namespace Miberio.Tests
{
	public class DaldebexTests
	{
		static A4App MakeApp (DataModel model, TestPlatform platform)
		{
			Xamarin.Forms.Forms.Init (null, null);
			return new A4App (TestCommonPlatform.Make<IA4Platform> (model, platform, A4App.AppName));
		}

		[Fact]
		public void TheMenuFollowsLoginAndTheUnknownRouteGivesTheDashboard ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = platform.NewModel ();
				var app = MakeApp (model, platform);

				var menu = app.MakeMenu (false);
				Assert.IsType<Daldebex.Menu_LoggedOut> (menu.Item1);
				Assert.Equal (Daldebex.Routes.LOGIN, menu.Item2);

				model.SetPrimaryUser (7, "token", db => { });
				menu = app.MakeMenu (true);
				Assert.IsType<Daldebex.Menu_LoggedIn> (menu.Item1);
				Assert.Equal (Daldebex.Routes.DASHBOARD, menu.Item2);

				Assert.IsType<DashboardPage> (app.MakePage ("no-such-route", null));
			});
		}

		static IEnumerable<Element> Descendants (Element e)
		{
			return new [] { e }.Concat (e.LogicalChildren.SelectMany (Descendants));
		}

		[Fact]
		public void TheDashboardShowsTheWidgetsOfItsDefaultLayout ()
		{
			// The apps live on the main thread, where their updaters post their work.
			Host.RunOnMainThread (() => {
				var platform = new TestPlatform ();
				var model = platform.NewModel ();
				var app = MakeApp (model, platform);
				model.SetPrimaryUser (7, "token", db => { });

				var shown = Descendants (app.MakePage (Daldebex.Routes.DASHBOARD, null)).Select (e => e.GetType ()).ToList ();

				Assert.Contains (typeof (Miberio.Widgets.Steps), shown);
				Assert.Contains (typeof (Miberio.Widgets.WeightGoal), shown);
			});
		}

		[Fact]
		public async Task TermsNotAcceptedHoldTheUserOnTheTermsMenu ()
		{
			int port;
			var server = TestServer.Start ("bob:secret", out port);
			try {
				var platform = new TestPlatform ();
				Urls.ApiUrl = Urls.ImgUrl = "http://127.0.0.1:" + port;
				Urls.TermsUrl = Urls.ApiUrl + "/terms_management.xml";
				var model = platform.NewModel ();
				model.setTermsConditionCheck (true);
				A4App app = null;
				Host.RunOnMainThread (() => app = MakeApp (model, platform));
				Assert.True (await model.Login ("bob", "secret", (a, b, c) => { }));

				// bob has never accepted the terms: no "user-tandc-accepted" parameter.
				await model.TermsConditionsInDate ();

				Tuple<Page, string> menu = null;
				Host.RunOnMainThread (() => menu = app.MakeMenu (true));
				Assert.IsType<Daldebex.Menu_TermsConditions> (menu.Item1);
				Assert.Equal (Daldebex.Routes.TANDC, menu.Item2);
			} finally {
				server.Kill ();
			}
		}
	}
}
