/*
 * Shows one upload device as a clickable row whose icon, info text and background follow the
 * device's connection state. The constructor sets the icon and info before the XAML loads, so the
 * bound values already exist, and then listens to the device's PropertyChanged to recompute them.
 * The setters raise change notifications only when a value really changes. A click passes the
 * device to the parent upload view.
 */
using System;
using System.Runtime.CompilerServices;
using Miberio.Controls;
using Miberio.Helpers;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public partial class ConnectedDeviceView : Activ8ClickableStackLayout
	{
		private UploadDevicesView _parent;
		private Activ8Device _device;
		private string _connectionIcon;
		private FormattedString _connectionInfo;
		private bool _previousDataVisible;
        private bool _deviceViewTopLineShown;

		public ConnectedDeviceView(UploadDevicesView parent, Activ8Device device)
		{
			_device = device;
			_parent = parent;
			SetConnectionIcon();
			SetConnectionInfo();
		    BindingContext = this;
            // The device name becomes a test id with spaces turned into underscores, so "My
            // Tracker" gives "UploadDevices_My_Tracker_TestID".
            StyleId = "UploadDevices_"+device.Name.Replace(" ","_")+"_TestID";
			

			InitializeComponent();

			// Only the two named properties trigger a refresh, and each refresh goes through the
			// setters' equality checks.
			_device.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName.Equals("IsConnected"))
				{
					SetConnectionIcon();
				}
			    if (e.PropertyName.Equals("ConnectionInfo"))
			    {
			        SetConnectionInfo();
			    }
			};
		}

		public string ConnectionIcon
		{
			// The setter stores a base name such as "upload_usb_on", and the getter returns that
			// name passed through the scaling helper.
			get { return Helpers.UI.ScaledImageSource(_connectionIcon); }
			set
			{
				// The value must not be null, because Equals is called on it.
				if (!value.Equals(_connectionIcon))
				{
					_connectionIcon = value;
					OnPropertyChanged("ConnectionIcon");
				}
			}
		}

		public FormattedString ConnectionInfo
		{
			get { return _connectionInfo; }
			set
			{
				if (!value.Equals(_connectionInfo))
				{
					// The "previous data" section is visible only while the info text is not
					// blank. It is updated before ConnectionInfo is announced.
					PreviousDataVisible = !string.IsNullOrWhiteSpace(value.ToString());
					_connectionInfo = value;
					OnPropertyChanged("ConnectionInfo");
				}
			}
		}

		public bool PreviousDataVisible
		{
			get { return _previousDataVisible; }
			set
			{
				if (value!=_previousDataVisible)
				{
					_previousDataVisible = value;
					OnPropertyChanged("PreviousDataVisible");
				}
			}
		}

	    /// <summary>
	    /// The action and args are ignored; every click selects this row's device.
	    /// </summary>
	    public override void OnClickAction(string action, string[] args)
	    {
            _parent.OnDeviceSelected(_device);
	    }

        private void SetConnectionInfo()
		{
			ConnectionInfo = _device.ConnectionInfo;
		}

		private void SetConnectionIcon()
		{
			// The icon name is a prefix plus "on" or "off", so a connected Bluetooth device gives
			// "upload_bluetooth_on". A connection type not listed here leaves only "on" or "off".
			string icon = string.Empty;
			switch (_device.Connection)
			{
				case DeviceConnection.Bluetooth:
					icon = "upload_bluetooth_";
					break;
				case DeviceConnection.Audio:
					icon = "upload_audio_";
					break;
				case DeviceConnection.Usb:
				case DeviceConnection.Pogo:
					icon = "upload_usb_";
					break;					
			}

			if (_device.IsConnected)
			{
				icon += "on";
			}
			else
			{
				icon += "off";
			}
			ConnectionIcon = icon;
		}

		public Activ8Device Device
		{
			get { return _device; }
		}

		public string ScaledDeviceImage
		{
			get { return Helpers.UI.ScaledImageSource(Device.Image); }	
		}

		public Color LayoutColor
		{
			get
			{
				// Audio and Pogo rows get a light grey background, and all other rows are white.
				switch (_device.Connection)
				{
					case DeviceConnection.Audio:
					case DeviceConnection.Pogo:
						return UI.ColorLightGrey;
					default:
						return UI.ColorWhite;
				}
			}
		}

		public bool DeviceViewTopLineShown
		{
			get { return _deviceViewTopLineShown; }
			set
			{
				// The named BoxView is looked up on every set, so this property works only after
				// InitializeComponent.
				var topLine = this.FindByName<BoxView>("_deviceViewTopLine");
				topLine.IsVisible = value;
				_deviceViewTopLineShown = value;
			}
		}
	}
}
