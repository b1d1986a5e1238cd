/*
 * Page for one help item that holds an audio session only while it is on screen. On appearing it
 * asks the uploader service for the connection type. Without WiFi it shows an alert, pops the page
 * after the alert closes and drops the audio session so disappearing won't stop it. With WiFi it
 * starts the session, and OnDisappearing stops it.
 */
using System.Threading.Tasks;

using Xamarin.Forms;

using Miberio.Controls;
using Miberio.ViewModels;
using Miberio.Services;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;

namespace Miberio
{
    public partial class HelpDetailView : Activ8ContentPage
    {
		IAudioSession _audio;
		IUploaderService _upload ;
		INavigator _navigator;
        public HelpDetailView(IAudioSession audio, IUploaderService upload, INavigator navigator)
        {
            InitializeComponent ();
			_audio = audio;
			_upload = upload;
			_navigator = navigator;
        }

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			if (_audio != null)
				_audio.StopAudioSession();
		}
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			if (_upload.CurrentConnectionType() != ConnectionStates.WiFi)
			{
				// The continuation runs on this UI context, so the page is popped on the main
				// thread after the alert is dismissed.
				var scheduler = TaskScheduler.FromCurrentSynchronizationContext ();
				DisplayAlert ("Fast Internet connection required", "You need to be connected to the Internet with WiFi to view help videos", "OK").ContinueWith ((t) => {
					_navigator.PopAsync ();
				}, scheduler);
				_audio = null;

			}
			else
			{

				_audio.StartAudioSession ();
			}
		}
    }
}
