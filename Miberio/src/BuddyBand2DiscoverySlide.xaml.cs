/*
 * Holds the devices found during a scan and shows them in a list view; each item appears as soon
 * as it is added, and picking a row hands that item to the caller's callback.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.ObjectModel;

namespace Miberio
{
	public class DiscoveredBuddyBand2
	{
		public string Identifier { get; set; }
		public string DeviceName { get; set; }
		public int Rssi { get; set; }
		public int Mode { get; set; }
		public string Icon { get; set; }
		public Guid BluetoothID { get; set; }
        public SelviTro.FirmwareDeviceType DeviceType { get; set; }
        public byte[] HardwareID { get; set; }
    }

	public partial class BuddyBand2DiscoverySlide : Activ8ListView
	{
		/// <summary>
		/// Bound once as ItemsSource in the constructor, so Clear and AddBuddyBand update the
		/// visible list without rebinding.
		/// </summary>
		ObservableCollection<DiscoveredBuddyBand2> source_ = new ObservableCollection<DiscoveredBuddyBand2>();

		public BuddyBand2DiscoverySlide(Action<DiscoveredBuddyBand2> action)
		{
			InitializeComponent(); 
			ItemsSource = source_;

			if(action != null)
			{
				ItemSelected += (object sender, SelectedItemChangedEventArgs e) =>
				{
					// The as cast yields null when the selection is cleared, so the callback must
					// accept null.
					action(e.SelectedItem as DiscoveredBuddyBand2);
				};
			}
		}

		public void Clear()
		{
			source_.Clear();
		}

		public void AddBuddyBand(DiscoveredBuddyBand2 band)
		{
			source_.Add(band);		
		}
	}
}
