// Does the host's part for one app: points Urls at the given server, starts the app's launcher activity
// (SplashScreen) through the Android stand-in, prints the page and the menu shown, and stays up until its input closes.
// usage: Launch asthma|daldebex [--api http://127.0.0.1:PORT]
using System;
using System.Linq;
using Android.StandIn;
using Xamarin.Forms;

namespace Launch
{
	public static class Program
	{
		public static int Main (string[] args)
		{
			if (args.Length == 0 || (args[0] != "asthma" && args[0] != "daldebex")) {
				Console.Error.WriteLine ("usage: Launch asthma|daldebex [--api http://127.0.0.1:PORT]");
				return 2;
			}
			int i = Array.IndexOf (args, "--api");
			if (i >= 0 && i + 1 < args.Length) {
				var api = args [i + 1].TrimEnd ('/');
				Miberio.Urls.ApiUrl = Miberio.Urls.ImgUrl = Miberio.Urls.WebUrl = api;
				Miberio.Urls.WebAppUrl = api + "/app/";
				Miberio.Urls.TermsUrl = api + "/terms_management.xml";
				Miberio.Urls.ProbeUrl = new Uri (api).Authority;
			}
			Host.Launch (args [0] == "asthma" ? typeof (Asthma.Droid.SplashScreen) : typeof (Daldebex.Droid.SplashScreen));
			Host.RunOnMainThread (() => Show (Application.Current));
			while (Console.ReadLine () != null) {
			}
			return 0;
		}

		/// <summary>Prints the page in front and the menu beside it, as the texts a user sees.</summary>
		public static void Show (Application app)
		{
			var main = app?.MainPage;
			var detail = (main as MasterDetailPage)?.Detail ?? main;
			var shown = (object) (detail as Miberio.OuterViewWrapper)?.TopView () ?? detail;
			Console.WriteLine ("page: " + shown?.GetType ().FullName);
			Texts (shown as Element, "  ");
			if (main is MasterDetailPage md) {
				Console.WriteLine ("menu: " + md.Master.GetType ().FullName);
				Texts (md.Master, "  ");
			}
		}

		static void Texts (Element element, string indent)
		{
			if (element is VisualElement v && !v.IsVisible)
				return;
			var text = (element as Label)?.Text ?? (element as Button)?.Text;
			if (!string.IsNullOrWhiteSpace (text))
				Console.WriteLine (indent + text.Trim ());
			foreach (var child in element?.LogicalChildren ?? Enumerable.Empty<Element> ())
				Texts (child, indent);
		}
	}
}
