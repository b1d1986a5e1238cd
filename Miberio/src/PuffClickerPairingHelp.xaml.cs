/*
 * Scrollable help view that applies theme resources, builds its XAML layout, and pops the current
 * page when its done button is tapped.
 */
using System;

using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using Vernacular;

namespace Miberio {
	public partial class PuffClickerPairingHelp : ScrollView {
		public PuffClickerPairingHelp () {
            // Resources are assigned before InitializeComponent so the XAML's resource lookups can
            // find the theme values.
            Resources = Theme.GetResourceDictionary();
			InitializeComponent ();

			_done.Clicked += (object sender, EventArgs e) => {
				CommonApp.CurrentCommonApp.Pop();
			};
		}

	}
}
