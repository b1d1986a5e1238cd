// Stand-in only (no Android counterpart): the part of a web page's script, which this host does not run, for a host program or a test to play.
using System;
using Android.Webkit;

namespace Android.StandIn
{
	public static partial class Host
	{
		/// <summary>
		/// The page in the web view in front posts a message (JSON text) through the JavaScript
		/// interfaces added to that web view, once the page has loaded; returns when the main thread is idle.
		/// </summary>
		public static void PostWebMessage(string json)
		{
			WebView view = WebView.Front;
			if (view == null)
				throw new InvalidOperationException("No web view is shown");
			view.Loading.Wait(TimeSpan.FromSeconds(30));
			WaitForIdle();
			view.PostMessage(json);
			WaitForIdle();
		}
	}
}
