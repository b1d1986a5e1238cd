/*
 * WebView that stores the path it was given in the public local_file field.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8LocalWebView : WebView
    {
        public string local_file;

        public Activ8LocalWebView(string url) : base()
        {
            local_file = url;
        }
    }
}
