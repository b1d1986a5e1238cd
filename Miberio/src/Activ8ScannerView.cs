/*
 * Wraps the ZXing scanner view so that each scan result is raised again through OnScanComplete as
 * the format name, raw bytes and decoded text.
 */
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms;

namespace Miberio
{
	public class Activ8ScannerView : ZXingScannerView
	{
		public Activ8ScannerView() : base()
		{
			base.OnScanResult += new ZXing.Net.Mobile.Forms.ZXingScannerView.ScanResultDelegate(ReportResult);
		}

		public void ReportResult(ZXing.Result result)
		{
			// With no subscriber, the result is dropped.
			if (OnScanComplete != null) {
				OnScanComplete (result.BarcodeFormat.ToString (), result.RawBytes, result.Text);
			}
		}

		public delegate void ScanCompleteDelegate(string type, byte[] data, string text);

		public event ScanCompleteDelegate OnScanComplete;
	}
}
