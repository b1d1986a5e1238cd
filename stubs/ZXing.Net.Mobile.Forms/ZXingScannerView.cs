// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerView (ZXing.Net.Mobile), written from the project's callers.
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using ZXing;

// The platform part (a camera renderer) is the one that hands frames to Decode.
[assembly: InternalsVisibleTo("ZXing.Net.Mobile.Forms.Android")]

namespace ZXing.Net.Mobile.Forms
{
	/// <summary>
	/// The camera scanner view. It has no camera of its own: frames given to Decode are read with
	/// ZXing.Net, and each code found while IsScanning is reported through OnScanResult.
	/// </summary>
	public class ZXingScannerView : View
	{
		public delegate void ScanResultDelegate(Result result);

		public event ScanResultDelegate OnScanResult;

		public static readonly BindableProperty IsScanningProperty =
			BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);

		public bool IsScanning
		{
			get { return (bool)GetValue(IsScanningProperty); }
			set { SetValue(IsScanningProperty, value); }
		}

		readonly BarcodeReaderGeneric reader = new BarcodeReaderGeneric();

		/// <summary>Decodes one frame; returns the code found (null if none), reporting it while IsScanning.</summary>
		internal Result Decode(LuminanceSource frame)
		{
			if (!IsScanning)
				return null;
			var result = reader.Decode(frame);
			if (result != null)
				OnScanResult?.Invoke(result);
			return result;
		}
	}
}
