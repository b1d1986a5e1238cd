/*
 * Builds the upload devices page from an UploadDevicesViewModel by splitting its device list into
 * a Bluetooth section and a USB section for all other devices, each a header view holding one row
 * per device. The page rebuilds its rows whenever the view model raises a change to Devices. While
 * visible, it asks the view model to rebuild the list when the app returns to the foreground with
 * Devices cleared. Selecting a row runs that device's Switcher with the page's navigator.
 */
using System;
using Xamarin.Forms;

using Miberio.Core.Interfaces;
using Miberio.ViewModels;
using System.ComponentModel;
using Miberio.Core;
using System.Collections.Generic;
using Miberio.Core.ViewModels;
using Miberio.Interfaces;
using Autofac;

namespace Miberio
{
	public partial class UploadDevicesView : Controls.Activ8ContentPage
	{
		UploadDevicesViewModel _binding;
		StackLayout _myDeviceList;
		INavigator _navigator;
		Boolean _deviceListRequiresRefresh = false;


        public UploadDevicesView(INavigator navigator)
		{
			InitializeComponent ();
			_navigator = navigator;
			_myDeviceList = _deviceList;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// Subscribed only while the page is shown, so a hidden page does not trigger a
			// refresh. Devices being null here means the view model dropped its list after a
			// Bluetooth state change.
			MessagingCenter.Subscribe<Core.App> (this, Messages.AppWillEnterForeground, (sender) => {
				if(_binding!=null && _binding.Devices == null) RefreshDevicesView();
			});
		}

		protected override void OnDisappearing ()
		{
			base.OnDisappearing ();
			MessagingCenter.Unsubscribe<Core.App> (this, Messages.AppWillEnterForeground);
		}

		protected override void OnBindingContextChanged ()
		{
			// Any other binding context, or null, is not subscribed to. An UploadDevicesViewModel's
			// Devices must not be null.
			_binding = BindingContext as UploadDevicesViewModel;
			if (_binding != null)
				_binding.PropertyChanged += HandlePropertyChanged;

			if (_binding != null && _binding.Devices.Count > 0)
            {
				AddDevices();
            } 

			base.OnBindingContextChanged ();
		}

		void HandlePropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// A new Devices list replaces the rendered one: the old rows are cleared before
				// the new ones are added, so the two sets do not stack.
				case "Devices":
					ClearOldDeviceList();
					AddDevices ();
					break;
			}
		}

		void RefreshDevicesView ()
		{
			// Runs on the main thread because rebuilding the list raises the Devices change, and
			// the handler for that change edits the layout.
			Device.BeginInvokeOnMainThread (() => {
				_binding.RefreshDeviceList();
			});
		}

		void AddDevices ()
		{
			List<Activ8Device> devs = _binding.Devices;

			List<Activ8Device> bluetooth_devices = new List<Activ8Device> ();
			List<Activ8Device> wired_devices = new List<Activ8Device> ();

			StackLayout mainStack = new StackLayout ();

			// Any connection other than Bluetooth, such as Pogo, goes to the USB section.
			foreach (Activ8Device dev in devs)
			{
				if(dev.Connection == DeviceConnection.Bluetooth)
				{
					bluetooth_devices.Add (dev);
				}
				else
				{
					wired_devices.Add (dev);
				}
			}

			/* Bluetooth Section */

			Int32 cnt = 0;

			ConnectedDeviceHeaderView btHeader = new ConnectedDeviceHeaderView ();
			btHeader.CategoryHeaderImage = "icon_devices_BT";

			if(bluetooth_devices.Count > 0)
			{
				btHeader.CategoryHeaderStr = "Bluetooth Devices";

				StackLayout deviceStack = (StackLayout)btHeader.FindByName ("_deviceStack");
				mainStack.Children.Add (btHeader);

				cnt = 0;
				foreach (Activ8Device dev in bluetooth_devices) 
                {
                    ConnectedDeviceView v = new ConnectedDeviceView (this, dev);

					// Only the first row in each section has its top line set to shown; later rows
					// keep the view's default.
					if(cnt==0)
					{
						v.DeviceViewTopLineShown = (cnt==0);
					}

					deviceStack.Children.Add (v);
					cnt++;
				}
			}
			else
			{
				if (_binding.IsBluetoothEnabled) 
				{
					btHeader.CategoryHeaderStr = "Please enable Bluetooth to see a full list of devices...";
					mainStack.Children.Add (btHeader);
				} 
                else 
				{
					btHeader.CategoryHeaderStr = "This phone/tablet does not meet the minimum requirements to access the full list of devices:\nBluetooth 4.0 required";
					mainStack.Children.Add (btHeader);
				}
			}

			/* Wired Section */
			ConnectedDeviceHeaderView usbHeader = new ConnectedDeviceHeaderView ();
			usbHeader.CategoryHeaderStr = "USB Devices";
			usbHeader.CategoryHeaderImage = "icon_devices_USB";
			StackLayout usbDeviceStack = (StackLayout)usbHeader.FindByName ("_deviceStack");
			mainStack.Children.Add (usbHeader);

			cnt = 0;
			foreach (Activ8Device dev in wired_devices) 
            {
                ConnectedDeviceView v = new ConnectedDeviceView (this, dev);

				if(cnt==0)
				{
					v.DeviceViewTopLineShown = (cnt==0);
				}

                usbDeviceStack.Children.Add (v);
				cnt++;
			}

			_myDeviceList.Children.Add (mainStack);
		}

		public void ClearOldDeviceList()
		{
			//works around odd greying out bug, and removes hanging references on ios iirc.
			while(_myDeviceList.Children.Count>0)
			{
				_myDeviceList.Children.RemoveAt(0);
			}

		}

		/// <summary>
		/// A device with no Switcher does nothing when selected.
		/// </summary>
		public void OnDeviceSelected(Activ8Device device)
		{
			if (device.Switcher != null)
			{
				device.Switcher(_navigator);
			}
		}
	}
}
