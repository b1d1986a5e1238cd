/*
 * Satisfies IAudioSession with no behaviour: start and stop are both empty, so calling them in any
 * order changes nothing.
 */
using Android.OS;
using Android.Media;
using Android.Bluetooth;
using Android.Content;
using Android.App;
using Java.Lang;

namespace Miberio.Android.Services.Devices
{
    public class AudioSession:IAudioSession
{
		public AudioSession()
		{
			
		}


        public void StartAudioSession()
        {
		}

        public void StopAudioSession()
        {
		}
	}
 }
