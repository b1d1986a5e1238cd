/*
 * Builds the asthma app's upload-device setup by passing the measurement callback and an empty
 * list of extra devices to the shared base class.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Miberio;

namespace Asthma
{
	public class AsthmaUploadDevices : UploadDevices
	{
		/// <summary>
		/// Empty, so no extra devices are added; it is static so the base constructor call can
		/// reference it.
		/// </summary>
		private static List<Activ8UploadDevice> add_devices = new List<Activ8UploadDevice> {
		};

		public AsthmaUploadDevices (Action<IList<string>, string> on_measure)
			: base (on_measure, add_devices, true)
		{
		}

		private static void MeasurePuffClicker (object sender, EventArgs args)
		{
			CommonApp.CurrentCommonApp.PushDirect (new PuffClickerPage ());
		}
	}
}
