/*
 * Requests camera permission on a background task, then on the main thread opens a scanner page,
 * pops this page, or shows how to enable the camera in the phone's settings. The retry button
 * repeats the check.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace Miberio
{
	public partial class BarCodePage : ScrollView
	{
		public BarCodePage()
		{
			this.InitializeComponent();
			_retry.Clicked += (object sender, EventArgs e) => CheckPermission();
			CheckPermission();
		}

		private void CheckPermission()
		{
			Task.Run(async () => {
				CommonApp.CameraPermState perm = await CommonApp.CurrentCommonApp.RequestCameraPermission(true);
				// UI changes must run on the main thread, so the result from the background task
				// is handled here.
				Device.BeginInvokeOnMainThread(() => {
					if (perm == CommonApp.CameraPermState.ALLOWED) {
						blocked_.IsVisible = false;
						CommonApp.CurrentCommonApp.Push (new BarCodeScanner (), Direction.RightToLeft);
					}
					if (perm == CommonApp.CameraPermState.BLOCKED) {
						blocked_.IsVisible = false;
						CommonApp.CurrentCommonApp.Pop();
					}
					// The message stays visible until a retry gets a different result.
					if (perm == CommonApp.CameraPermState.PERMANENTLY_BLOCKED) {
						blocked_.IsVisible = true;
						blocked_.Text = "If you previously denied access and selected 'Never ask again' on your device, you need to go to your Phone's Settings → Apps → " + CommonApp.CurrentCommonApp.getAppName() + " app → Permissions to allow Camera access";
					}
				}
				);
			});
		}

		public string Title
		{
			get {
				return "Bar Code Scan";
			}
		}
	}
}
