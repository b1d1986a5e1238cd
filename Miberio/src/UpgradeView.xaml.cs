/*
 * Shows a store badge image chosen by platform. When the button's ClickAction fires, it opens that
 * platform's store link through Device.OpenUri. UpgradeViewModel adds nothing to ViewModelBase.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio.Controls;

namespace Miberio
{
    public class UpgradeViewModel : Core.ViewModels.ViewModelBase
	{
		public UpgradeViewModel()
		{
		}
	}

    public partial class UpgradeView : Activ8ContentPage
    {
        const string iOSUrl = "https://itunes.apple.com/gb/app/healthcare-wellness/id0000000000?mt=8";
        const string iOSImg = "ios_store.png";
        const string DroidUrl = "http://www.vendor.example/devices/buddyband2";
        const string DroidImg = "google_store.png";

        public UpgradeView()
        {
            InitializeComponent();
            _button.ClickAction += ButtonAction;
            // iOS gets its store badge; every other platform gets the other image.
            if (Device.OS == TargetPlatform.iOS)
            {
                _button.Source = iOSImg;
            }
            else
            {
                _button.Source = DroidImg;
            }
        }

        /// <summary>
        /// Both action and args are ignored; the link depends only on the platform, checked the
        /// same way as in the constructor.
        /// </summary>
        public void ButtonAction(string action, string[] args)
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                Device.OpenUri(new Uri(iOSUrl));
            }
            else
            {
                Device.OpenUri(new Uri(DroidUrl));
            }
        }
    }
}
