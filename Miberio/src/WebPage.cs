using System;

namespace Miberio
{
	/// <summary>
	/// A page of the web app shown in the navigation stack. The page's messages go to the given
	/// callback first; those it does not handle (it returns false) get the usual handling, which
	/// hands routes to CommonApp.TopLevel / MakePushDirect.
	/// </summary>
	public class WebPage : Activ8WebViewWrapper
	{
		public WebPage(string url, string title, string help_url, Action disappear_action, Func<string, string, bool> callback, Action<string, string> custom_action)
			: base(url, title, help_url, disappear_action, custom_action)
		{
			web_view_.Callback = callback;
		}
	}
}
