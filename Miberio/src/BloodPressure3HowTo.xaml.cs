/*
 * A help panel whose frame raises left and right click events. Left opens the warnings screen with
 * PushDirect, sliding top to bottom. Right builds a web page for the video help path and pushes
 * it, sliding right to left. Theme resources are set before InitializeComponent, so they are in
 * place when the markup loads.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using ZXing.Net.Mobile.Forms;
using Vernacular;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BloodPressure3HowTo : StackLayout
    {
        public BloodPressure3HowTo()
        {
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            // Handlers are attached only after InitializeComponent, which creates _ifu_frame.
            _ifu_frame.OnClickEventLeft += OnLeftBtn;
            _ifu_frame.OnClickEventRight += OnRightBtn;
        }

        private void OnLeftBtn(object sender, EventArgs e)
        {
            var bpAuto = new BloodPressure3Warnings();

            CommonApp.CurrentCommonApp.PushDirect(bpAuto, Direction.TopToBottom);
        }

        private void OnRightBtn(object sender, EventArgs e)
        {
            string url = "help/#/help_youtube_bp3/1";

            // The relative help path and a localized title go to WebFactory, which builds the
            // page.
            var displayWeb = WebFactory.MakeWebPage(url, Catalog.GetString("YouTube Video"), null, null, null, null, null);

            CommonApp.CurrentCommonApp.Push(displayWeb, Direction.RightToLeft); // default normal + right to left
        }
    }
}
