/*
 * Themed layout whose frame offers two actions: its right click opens a web page with the help
 * video, its left click opens PeakFlow2Warnings, both sliding right to left.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeakFlow2HowTo : StackLayout
    {
        public PeakFlow2HowTo()
        {
			// Resources are assigned before InitializeComponent so that resource references in the
			// XAML can resolve while it loads.
			this.Resources = Theme.GetResourceDictionary();
			InitializeComponent ();
             // Subscribing must follow InitializeComponent, which creates _ifu_frame.
             _ifu_frame.OnClickEventRight += _youtube_button_OnClickEvent;
            _ifu_frame.OnClickEventLeft += _pdf_button_OnClickEvent;
        }
        void _pdf_button_OnClickEvent(object sender, EventArgs e)
        {
            CommonApp.CurrentCommonApp.PushDirect(new PeakFlow2Warnings(), Direction.RightToLeft);
        }
         void _youtube_button_OnClickEvent(object sender, EventArgs e)
        {
            CommonApp.CurrentCommonApp.Push(WebFactory.MakeWebPage("help/#/help_youtube_spirometer/1", Vernacular.Catalog.GetString("YouTube Video")), Direction.RightToLeft);
        }

    }
}
