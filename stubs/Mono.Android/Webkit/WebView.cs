// Stands in for Android.Webkit (WebView, WebSettings, WebViewClient, WebChromeClient, JavascriptInterface) and Java.Interop.Export: the web view fetches its pages over HTTP and reports their loading as a device does; it runs no page script, so a page's posts come from Android.StandIn.Host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;

namespace Android.Webkit
{
	public sealed class WebSettings : Java.Lang.Object
	{
		internal WebSettings()
		{
		}

		public bool JavaScriptEnabled { get; set; }
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon)
		{
		}

		public virtual void OnPageFinished(WebView view, string url)
		{
		}
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual void OnProgressChanged(WebView view, int newProgress)
		{
		}
	}

	/// <summary>Marks the methods of a JavaScript interface that a page's script may call.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class JavascriptInterfaceAttribute : Attribute
	{
	}

	/// <summary>
	/// Loads each page with a GET of its address; the clients hear of the start, the progress and
	/// the end on the main thread, also when the load fails (as Android reports an error page).
	/// Each load counts in the back history.
	/// </summary>
	public class WebView : ViewGroup
	{
		static readonly HttpClient http_ = new HttpClient();
		static readonly List<WebView> shown_ = new List<WebView>();

		readonly List<string> history_ = new List<string>();
		readonly Dictionary<string, Java.Lang.Object> interfaces_ = new Dictionary<string, Java.Lang.Object>();
		WebViewClient client_ = new WebViewClient();
		WebChromeClient chrome_ = new WebChromeClient();

		public WebView(Context context) : base(context)
		{
			lock (shown_)
				shown_.Add(this);
		}

		public WebSettings Settings { get; } = new WebSettings();

		public string Url { get; private set; }

		/// <summary>The load under way or last done; it ends once the end of the load is posted to the main thread.</summary>
		internal Task Loading { get; private set; } = Task.CompletedTask;

		/// <summary>The web view made last of those not yet disposed.</summary>
		internal static WebView Front
		{
			get
			{
				lock (shown_)
					return shown_.LastOrDefault();
			}
		}

		public void SetWebViewClient(WebViewClient client)
		{
			client_ = client;
		}

		public void SetWebChromeClient(WebChromeClient client)
		{
			chrome_ = client;
		}

		public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
		{
			interfaces_[interfaceName] = obj;
		}

		public void LoadUrl(string url)
		{
			history_.Add(url);
			Load(url);
		}

		public bool CanGoBack()
		{
			return history_.Count > 1;
		}

		public void GoBack()
		{
			if (!CanGoBack())
				return;
			history_.RemoveAt(history_.Count - 1);
			Load(history_[history_.Count - 1]);
		}

		void Load(string url)
		{
			Url = url;
			client_.OnPageStarted(this, url, null);
			chrome_.OnProgressChanged(this, 10);
			Loading = Task.Run(() => http_.GetStringAsync(url)).ContinueWith(t =>
			{
				// A page that fails to load ends like any other, as the error page does on a device.
				_ = t.Exception;
				Looper.MainLooper.Post(() =>
				{
					if (Url != url || Handle == IntPtr.Zero)
						return;
					chrome_.OnProgressChanged(this, 100);
					client_.OnPageFinished(this, url);
				}, 0, this);
			});
		}

		/// <summary>What the page's script does to post a message: calls each [JavascriptInterface] method taking a string on the interfaces added, if JavaScript is on.</summary>
		internal void PostMessage(string message)
		{
			if (!Settings.JavaScriptEnabled)
				return;
			foreach (Java.Lang.Object obj in interfaces_.Values)
				foreach (MethodInfo m in obj.GetType().GetMethods())
					if (m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(new[] { typeof(string) }))
						m.Invoke(obj, new object[] { message });
		}

		protected override void Dispose(bool disposing)
		{
			lock (shown_)
				shown_.Remove(this);
			base.Dispose(disposing);
		}
	}
}

namespace Java.Interop
{
	/// <summary>Names the Java method a managed method is exported as (Mono.Android.Export).</summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
