/*
 * Shows a bundled HTML page in an Android WebView with JavaScript enabled. The native view is
 * created on the first element change and reused afterwards. Each non-null new element loads its
 * page from the app's html asset folder.
 */
using Miberio;
using Miberio.Droid;

using Android.Content;
using Android.Webkit;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Activ8LocalWebView), typeof(Activ8LocalWebViewRenderer))]
namespace Miberio.Droid
{
    public class Activ8LocalWebViewRenderer : ViewRenderer<Activ8LocalWebView, Android.Webkit.WebView>
    {
        private Context _context;

        public Activ8LocalWebViewRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Activ8LocalWebView> e)
        {
            if (e == null) return;
            base.OnElementChanged(e);

            // Only the first call creates the WebView. Later element changes keep it and just load
            // a new page.
            if (Control == null)
            {
                Android.Webkit.WebView webView = new Android.Webkit.WebView(_context);
                webView.Settings.JavaScriptEnabled = true;
                SetNativeControl(webView);
            }

            if (e.NewElement == null) return;
            Control.LoadUrl(string.Format("file:///android_asset/html/{0}.html", Element.local_file));
        }
    }
}
