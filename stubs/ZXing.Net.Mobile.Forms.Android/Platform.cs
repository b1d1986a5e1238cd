// Stands in for ZXing.Net.Mobile.Forms.Android.Platform, whose Init readies the Android scanner views: from then on each
// camera frame (here: what Android.StandIn.Host shows to the camera) goes, as its luminance, to the scanner views.
using Android.StandIn;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace ZXing.Net.Mobile.Forms.Android
{
	public static class Platform
	{
		public static bool IsInitialized { get; private set; }

		public static void Init()
		{
			if (!IsInitialized)
				Host.CameraFrame += frame =>
				{
					int[] argb = new int[frame.Width * frame.Height];
					frame.GetPixels(argb, 0, frame.Width, 0, 0, frame.Width, frame.Height);
					byte[] bgra = new byte[argb.Length * 4];
					System.Buffer.BlockCopy(argb, 0, bgra, 0, bgra.Length);
					ZXingScannerView.Show(new RGBLuminanceSource(bgra, frame.Width, frame.Height, RGBLuminanceSource.BitmapFormat.BGRA32));
				};
			IsInitialized = true;
		}
	}
}
