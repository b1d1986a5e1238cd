/*
 * Hosts a barcode scanner whose scan results open a web page view when the text starts with the QR
 * prefix, or otherwise show an "Invalid Code" alert. Each scan is handled on the main thread:
 * scanning is stopped, the text is mapped to a view, and then the app either replaces the current
 * view with it or shows the alert and resumes scanning. AppearAction and DisappearAction let the
 * host turn scanning on and off as this view comes and goes.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using System;
using ZXing.Net.Mobile.Forms;

namespace Miberio
{
	public partial class BarCodeScanner : StackLayout
	{
		static string web_prefix = "https://data.wellnessportal.example";
		/// <summary>
		/// Scanned text must start with this path, compared ignoring case, to be treated as a page
		/// link.
		/// </summary>
		static string web_qrog = web_prefix + "/qr/og/";

		public BarCodeScanner ()
		{
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			_scanner.OnScanComplete += (type, data, text) => {
				Device.BeginInvokeOnMainThread (async () => {
					//since we are modal with no back arrow we need to stop scanning
					_scanner.IsScanning = false;
					var view = FindAction (text);
					if (view != null) {
						CommonApp.CurrentCommonApp.ReplaceDirect (view,Direction.RightToLeft);
					} else {
						await CommonApp.CurrentCommonApp.DisplayAlert1 (
							Vernacular.Catalog.GetString("Invalid Code"),
							Vernacular.Catalog.GetString("This code cannot be used with this app. Please check that the code is compatible with this app and that you have installed the latest version from your app store."),
							Vernacular.Catalog.GetString("OK")
						); 
						// Scanning resumes only after the alert is dismissed, so no further scan
						// results arrive while it is showing.
						_scanner.IsScanning = true;
					}
				});
			};
		}

		View FindAction (string text)
		{
			if (string.IsNullOrWhiteSpace (text))
				return null;
			if (text.StartsWith(web_qrog, StringComparison.OrdinalIgnoreCase)) {
				// Only the host prefix is cut, so the "/qr/og/..." path is kept; for example,
				// prefix + "/qr/og/abc" gives "/qr/og/abc".
				var web_page = text.Substring(web_prefix.Length);
				Dictionary<string, string> query_dict = null;
				var default_user = CommonApp.CurrentCommonApp.getDataModel().GetDefaultUser();
				// The target_user query is added only for a positive default user id; otherwise
				// the query dictionary stays null.
				if (default_user > 0)
				{
					query_dict = new Dictionary<string, string> () {
						{ "target_user", default_user.ToString () },
					};
				}
				return WebFactory.MakeWebPage (web_page, "QR Code", null, query_dict, null, null, null);
			}
			return null;
		}
	
		/// <summary>
		/// Each read returns a new delegate, which the caller runs when the view appears.
		/// </summary>
		public Action AppearAction {
			get {
				return () => {
					_scanner.IsScanning = true;
				};
			}
		}

		public Action DisappearAction {
			get {
				return () => {
					_scanner.IsScanning = false;
				};
			}
		}

		~BarCodeScanner ()
		{
		}

	}
}
