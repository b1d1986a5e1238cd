// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerView (ZXing.Net.Mobile), written from the project's callers.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using ZXing;

// The platform part (the camera) is the one that hands frames to Show.
[assembly: InternalsVisibleTo("ZXing.Net.Mobile.Forms.Android")]

namespace ZXing.Net.Mobile.Forms
{
	/// <summary>
	/// The camera scanner view. It has no camera of its own: the frames the platform part shows are read with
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

		static readonly List<WeakReference<ZXingScannerView>> views_ = new List<WeakReference<ZXingScannerView>>();

		public ZXingScannerView()
		{
			lock (views_)
				views_.Add(new WeakReference<ZXingScannerView>(this));
		}

		/// <summary>The camera's frame: each scanner view that is scanning reads it.</summary>
		internal static void Show(LuminanceSource frame)
		{
			var views = new List<ZXingScannerView>();
			lock (views_)
			{
				views_.RemoveAll(w => !w.TryGetTarget(out _));
				foreach (var w in views_)
					if (w.TryGetTarget(out ZXingScannerView v))
						views.Add(v);
			}
			foreach (var v in views)
				v.Decode(frame);
		}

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
