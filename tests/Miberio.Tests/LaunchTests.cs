using System.Collections;
using System.Linq;
using System.Reflection;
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
			return (((OuterViewWrapper)main.Detail).TopView (), main.Master);
		}

		/// <summary>
		/// The user closes the app: its activities finish, and MainActivity.OnDestroy shuts the app down. Each test that
		/// launches an app ends so; else the app lives on, hearing later tests' messages, and the next launch of its
		/// single-task MainActivity brings that app back instead of starting afresh. An app that an earlier test built by
		/// hand is shut down too: a phone runs one app at a time, and a handler of such an app that throws would stop the
		/// app-wide message from reaching the app launched next.
		/// </summary>
		internal static void Close ()
		{
			Host.RunOnMainThread (() => {
				foreach (var a in Host.Activities.Reverse ())
					a.Finish ();
				var subscriptions = (IDictionary)typeof (MessagingCenter).GetField ("_subscriptions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (MessagingCenter.Instance);
				foreach (var app in subscriptions.Values.Cast<IEnumerable> ().SelectMany (l => l.Cast<object> ()).ToList ()
						.Select (s => ((System.WeakReference)s.GetType ().GetProperty ("Subscriber").GetValue (s)).Target).OfType<CommonApp> ().Distinct ().ToList ())
					app.Shutdown ();
			});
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
