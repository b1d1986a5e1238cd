using System.Linq;
using Android.StandIn;
using Xamarin.Forms;
using Xunit;

namespace Miberio.Tests
{
	/// <summary>Each app started as Android starts it: the launcher activity, which starts MainActivity, which loads the app.</summary>
	public class LaunchTests : System.IDisposable
	{
		static (View page, Page menu) Launch (System.Type splash)
		{
			Urls.ApiUrl = Urls.ImgUrl = Urls.WebUrl = Urls.TermsUrl = "http://127.0.0.1:9";
			TestCommonPlatform.ForgetTrackers ();
			Host.Launch (splash);
			var main = (MasterDetailPage)Application.Current.MainPage;
			return (((MisaToWrapper)main.Detail).TopView (), main.Master);
		}

		/// <summary>
		/// The user closes the app: its activities finish, and MainActivity.OnDestroy shuts the app down. Each test that
		/// launches an app ends so; else the app lives on, hearing later tests' messages, and the next launch of its
		/// single-task MainActivity brings that app back instead of starting afresh.
		/// </summary>
		internal static void Close ()
		{
			foreach (var a in Host.Activities.Reverse ())
				a.Finish ();
			Host.WaitForIdle ();
		}

		public void Dispose () { Close (); }

		[Fact]
		public void DaldebexStartsLoggedOutOnItsLoginPage ()
		{
			var (page, menu) = Launch (typeof (Daldebex.Droid.SplashScreen));
			Assert.IsType<Daldebex.Pages.LoginPage> (page);
			Assert.IsType<Daldebex.Menu_LoggedOut> (menu);
		}

		[Fact]
		public void AsthmaStartsLoggedOutOnItsLoginPage ()
		{
			var (page, menu) = Launch (typeof (Asthma.Droid.SplashScreen));
			Assert.IsType<Asthma.LoginPage> (page);
			Assert.IsType<Asthma.Menu_LoggedOut> (menu);
		}
	}
}
