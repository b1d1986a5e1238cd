using System;
using Miberio;
using Miberio.Droid;

using Android.Content;
using Android.Webkit;
using Java.Interop;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Activ8WebView), typeof(Activ8WebViewRenderer))]
namespace Miberio.Droid
{
    /// <summary>
    /// Hosts a WebView with JavaScript on that loads the element's Uri. The page's messages come
    /// through the "jsBridge" interface (jsBridge.invokeAction(json)) to the element's
    /// InvokeAction; load progress goes to PageAppeared and the back history to UpdateBackButton.
    /// The element's OnInvalidate goes back one page.
    /// </summary>
    public class Activ8WebViewRenderer : ViewRenderer<Activ8WebView, Android.Webkit.WebView>
    {
        private Context _context;

        public Activ8WebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Activ8WebView> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                e.OldElement.OnInvalidate -= HandleInvalidate;
            }
            if (e.NewElement == null)
            {
                return;
            }

            if (Control == null)
            {
                var webView = new Android.Webkit.WebView(_context);
                webView.Settings.JavaScriptEnabled = true;
                webView.SetWebViewClient(new Client(this));
                webView.SetWebChromeClient(new ChromeClient(this));
                webView.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                SetNativeControl(webView);
            }

            e.NewElement.OnInvalidate += HandleInvalidate;
            Control.LoadUrl(e.NewElement.Uri);
        }

        private void HandleInvalidate(object sender, EventArgs args)
        {
            // A zero handle means the native view is gone.
            if (Handle == IntPtr.Zero)
                return;
            Control.GoBack();
        }

        class JSBridge : Java.Lang.Object
        {
            readonly Activ8WebViewRenderer renderer_;

            public JSBridge(Activ8WebViewRenderer renderer)
            {
                renderer_ = renderer;
            }

            /// <summary>
            /// The page calls this on the WebView's own thread, so the message is handed on on the
            /// main thread.
            /// </summary>
            [JavascriptInterface]
            [Export("invokeAction")]
            public void InvokeAction(string data)
            {
                var element = renderer_.Element;
                if (element != null)
                {
                    Device.BeginInvokeOnMainThread(() => element.InvokeAction(data));
                }
            }
        }

        class Client : WebViewClient
        {
            readonly Activ8WebViewRenderer renderer_;

            public Client(Activ8WebViewRenderer renderer)
            {
                renderer_ = renderer;
            }

            public override void OnPageFinished(Android.Webkit.WebView view, string url)
            {
                base.OnPageFinished(view, url);
                renderer_.Element?.UpdateBackButton(view.CanGoBack());
            }
        }

        class ChromeClient : WebChromeClient
        {
            readonly Activ8WebViewRenderer renderer_;

            public ChromeClient(Activ8WebViewRenderer renderer)
            {
                renderer_ = renderer;
            }

            public override void OnProgressChanged(Android.Webkit.WebView view, int newProgress)
            {
                base.OnProgressChanged(view, newProgress);
                // PageAppeared takes a fraction: 100 becomes 1.
                renderer_.Element?.PageAppeared(newProgress / 100d);
            }
        }
    }
}
