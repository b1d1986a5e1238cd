using System;
using System.Collections.Generic;
using System.Linq;

namespace Miberio
{
	/// <summary>
	/// Makes the web pages: a page of the web app is a path under Urls.WebAppUrl; route names its
	/// help page (help/#/route).
	/// </summary>
	public static class WebFactory
	{
		public static WebPage MakeWebPage(string page, string title, string route = null, Dictionary<string, string> tags = null, Action disappear_action = null, Func<string, string, bool> callback = null, Action<string, string> custom_action = null)
		{
			return new WebPage(MakeUrl(Urls.WebAppUrl + page, tags), title, route, disappear_action, callback, custom_action);
		}

		public static WebPage MakeExternalWebPage(string url, string title = null)
		{
			return new WebPage(url, title, null, null, null, null);
		}

		/// <summary>
		/// Tags become query parameters, placed before any "#" fragment so the web app's own routing
		/// after "#" is kept: "edu" with subs=X gives "edu?subs=X".
		/// </summary>
		static string MakeUrl(string url, Dictionary<string, string> tags)
		{
			if (tags == null || tags.Count == 0)
				return url;
			string query = String.Join("&", tags.Select(t => Uri.EscapeDataString(t.Key) + "=" + Uri.EscapeDataString(t.Value ?? "")));
			int hash = url.IndexOf('#');
			string head = hash < 0 ? url : url.Substring(0, hash);
			string fragment = hash < 0 ? "" : url.Substring(hash);
			return head + (head.Contains("?") ? "&" : "?") + query + fragment;
		}
	}
}
