/*
 * Builds the list of upload devices that the upload devices page renders, and lets the page
 * rebuild it on demand. Each device is resolved from the Autofac container and then given a name,
 * a connection type, a row image, the data it tracks and a Switcher that pushes the view model for
 * that device's page. Bluetooth devices are added only when the Bluetooth manager reports
 * Bluetooth enabled, so the list has thirteen entries with it and five USB ones without. Assigning
 * Devices raises a change the page listens to, while a Bluetooth state change only nulls the field
 * and the page calls RefreshDeviceList when it finds it null.
 */
using System.Collections.Generic;
using System;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Miberio.Model.Entities;
using Miberio.Core.ViewModels;
using Autofac;

namespace Miberio.ViewModels
{
	public class UploadDevicesViewModel : Core.ViewModels.ViewModelBase
	{
		private List<Activ8Device> _devices;

		INavigator _navigator;
		IComponentContext _autofac;
		IBluetoothManager _bluetooth;

		Boolean _buddyStepSelected = false;
		Boolean _buddyBand2Selected = false;

		public UploadDevicesViewModel(IBluetoothManager bluetooth, IHealthDataService health, INavigator navigator, IComponentContext autofac) 
		{
			_autofac = autofac;
			_bluetooth = bluetooth;

			// Sets the field rather than Devices, so no change is raised at this point; the null
			// is what the page checks for when the app comes back to the foreground.
			_bluetooth.BluetoothStateChange += (sender, e) => {
				_devices = null;
			};

			InitDeviceList();

            this.HelpKey = "help_uploaddevices";
			
			_navigator = navigator;

			health.GetHealthDataAsync(DateTime.Today.AddDays(-7), DateTime.Today)
				.ContinueWith(d=>{
				});
		}

		/// <summary>
		/// Read by InitDeviceList to decide whether any Bluetooth devices are listed, and by the
		/// page to choose the Bluetooth section's message.
		/// </summary>
		public Boolean IsBluetoothEnabled
		{
			get
			{
				return _bluetooth.isBluetoothEnabled();
			}
		}

		public Boolean IsBluetoothOn
		{
			get
			{
				return _bluetooth.isBluetoothOn ();
			}
		}

		/// <summary>
		/// Builds a fresh List on each call, so assigning it to Devices always passes the reference
		/// check in the setter and raises the change.
		/// </summary>
		void InitDeviceList()
		{
			
			List<Activ8Device> devs = new List<Activ8Device>();

			//bluetooth off stuff should be avoided. it might crash in ios and will never work in android.

			if (IsBluetoothEnabled)
			{
				// Eight Bluetooth devices are added in this order: BuddyBand2, Body Analyser,
				// Blood Pressure, both pulse oximeters, Peak Flow Meter, Thermometer and
				// BuddyBand. The page shows them in the same order.
				BuddyBand2Device dev_buddyBand2 = _autofac.Resolve<BuddyBand2Device>();
				dev_buddyBand2.Name = "BuddyBand2";
				dev_buddyBand2.ShowConnectionIcon = true;
				dev_buddyBand2.Connection = DeviceConnection.Bluetooth;
				dev_buddyBand2.Switcher = (nav) => nav.PushAsync<BuddyBand2UIViewModel> ();
				dev_buddyBand2.Image = "si_buddyband2.png";
				dev_buddyBand2.DataTypes = new DataTracker[]{ new DataTracker ("Steps", BackendDataTypes.STEPS, 1) };
				devs.Add (dev_buddyBand2);

				Activ8Device dev_weight = _autofac.Resolve<Activ8Device>();
				dev_weight.Name = "Body Analyser";
				dev_weight.Connection = DeviceConnection.Bluetooth;
				dev_weight.Switcher = (nav) => nav.PushAsync<BluetoothSmartScalesViewModel> ();
				dev_weight.Image = "si_body_analyser.png";
				dev_weight.DataTypes = new DataTracker[]{ new DataTracker ("Weight", BackendDataTypes.WEIGHT, BackendDataTypes.DP_Weight) };
				devs.Add (dev_weight);

				Activ8Device dev_bloodpressure = _autofac.Resolve<Activ8Device>();
				dev_bloodpressure.Name = "Blood Pressure";
				dev_bloodpressure.Connection = DeviceConnection.Bluetooth;
				dev_bloodpressure.Switcher = (nav) => nav.PushAsync<BluetoothBloodPressureViewModel> ();
				dev_bloodpressure.Image = "si_blood_pressure.png";
				// One device can feed several trackers of the same data type: here two readings
				// share the blood pressure type and differ in the third argument.
				dev_bloodpressure.DataTypes = new DataTracker[]{ new DataTracker ("Systolic", BackendDataTypes.BLOODPRESSURE, BackendDataTypes.DP_BPSYS), 
					new DataTracker ("Diastolic", BackendDataTypes.BLOODPRESSURE, BackendDataTypes.DP_BPDIA) };
				devs.Add (dev_bloodpressure);

				Activ8Device dev_pulseox = _autofac.Resolve<Activ8Device>();
				dev_pulseox.Name = "Pulse Oximeter";
				dev_pulseox.Connection = DeviceConnection.Bluetooth;
				dev_pulseox.Switcher = (nav) => nav.PushAsync<BluetoothPulseOxViewModel> ();
				dev_pulseox.Image = "si_pulse_oximeter.png";
				dev_pulseox.DataTypes = new DataTracker[]{ new DataTracker ("SpO₂", BackendDataTypes.PULSEOX, BackendDataTypes.DP_SPO2), new DataTracker ("Pulse", BackendDataTypes.PULSEOX, BackendDataTypes.DP_Pulse) };
				devs.Add (dev_pulseox);

				Activ8Device dev_pulseox2 = _autofac.Resolve<Activ8Device>();
				dev_pulseox2.Name = "Pulse Oximeter 2";
				dev_pulseox2.Connection = DeviceConnection.Bluetooth;
				dev_pulseox2.Switcher = (nav) => nav.PushAsync<BluetoothPulseOx2ViewModel> ();
				dev_pulseox2.Image = "si_pulseox2_small.png";
				dev_pulseox2.DataTypes = new DataTracker[]{ new DataTracker ("SpO₂", BackendDataTypes.PULSEOX, BackendDataTypes.DP_SPO2), new DataTracker ("Pulse", BackendDataTypes.PULSEOX, BackendDataTypes.DP_Pulse) };
				devs.Add (dev_pulseox2);

				Activ8Device dev_peakflow = _autofac.Resolve<Activ8Device>();
				dev_peakflow.Name = "Peak Flow Meter";
				dev_peakflow.Connection = DeviceConnection.Bluetooth;
				dev_peakflow.Switcher = (nav) => nav.PushAsync<BluetoothPeakFlowViewModel> ();
				dev_peakflow.Image = "si_bt_peakflow_small.png";
				dev_peakflow.DataTypes = new DataTracker[]{ new DataTracker ("PEF", BackendDataTypes.PEAKFLOW, BackendDataTypes.DP_PEF), new DataTracker ("FEV₁", BackendDataTypes.PEAKFLOW, BackendDataTypes.DP_FEV) };
				devs.Add (dev_peakflow);

				Activ8Device dev_thermometer = _autofac.Resolve<Activ8Device>();
				dev_thermometer.Name = "Thermometer";
				dev_thermometer.Connection = DeviceConnection.Bluetooth;
				dev_thermometer.Switcher = (nav) => nav.PushAsync<BluetoothThermometerViewModel> ();
				dev_thermometer.Image = "si_thermometer.png";
				// Both trackers share the temperature type and differ only in the third argument,
				// 1 and 2.
				dev_thermometer.DataTypes = new DataTracker[]{ new DataTracker ("Temperature", BackendDataTypes.TEMPERATURE, 1), new DataTracker ("Room", BackendDataTypes.TEMPERATURE, 2) };
				devs.Add (dev_thermometer);

				BuddyBandDevice dev_buddyBand = _autofac.Resolve<BuddyBandDevice>();
				dev_buddyBand.Name = "BuddyBand";
				dev_buddyBand.ShowConnectionIcon = true;
				dev_buddyBand.Connection = DeviceConnection.Bluetooth;
				dev_buddyBand.Switcher = (nav) => nav.PushAsync<BuddyBandUIViewModel> ();
				dev_buddyBand.Image = "si_buddyband.png";
				dev_buddyBand.DataTypes = new DataTracker[]{ new DataTracker ("Steps", BackendDataTypes.STEPS, 1) }; 
				devs.Add (dev_buddyBand);
			}

			// The five Pogo devices below are added whether or not Bluetooth is enabled, and the
			// page lists them under the USB header.
			Activ8Device dev_usb_peakflow = _autofac.Resolve<Activ8Device>();
			dev_usb_peakflow.Name = "USB Peak Flow Meter";
			dev_usb_peakflow.Connection = DeviceConnection.Pogo;
			dev_usb_peakflow.Switcher = (nav) => nav.PushAsync<PogoNewPeakFlowViewModel> ();
			dev_usb_peakflow.Image = "si_peak_flow.png";
			dev_usb_peakflow.DataTypes = new DataTracker[]{ new DataTracker ("PEF", BackendDataTypes.PEAKFLOW, BackendDataTypes.DP_PEF), new DataTracker ("FEV₁", BackendDataTypes.PEAKFLOW, BackendDataTypes.DP_FEV) };
			devs.Add (dev_usb_peakflow);

			Activ8Device dev_mwright_peakflow = _autofac.Resolve<Activ8Device>();
			dev_mwright_peakflow.Name = "USB Mini Wright Peak Flow Meter";
			dev_mwright_peakflow.Connection = DeviceConnection.Pogo;
			dev_mwright_peakflow.Switcher = (nav) => nav.PushAsync<PogoOldPeakFlowViewModel> ();
			dev_mwright_peakflow.Image = "si_wrightpeak_flow_small.png";
			dev_mwright_peakflow.DataTypes = new DataTracker[]{ new DataTracker ("PEF", BackendDataTypes.PEAKFLOW, BackendDataTypes.DP_PEF), new DataTracker ("FEV₁", BackendDataTypes.PEAKFLOW, BackendDataTypes.DP_FEV) };
			devs.Add (dev_mwright_peakflow);

			// No DataTypes are set for this device or for the two Buddy devices after it, so they
			// keep whatever the resolved instance holds.
			Activ8Device dev_pulseox_usb = _autofac.Resolve<Activ8Device>();
			dev_pulseox_usb.Name = "USB Pulse Oximeter";
			dev_pulseox_usb.Connection = DeviceConnection.Pogo;
			dev_pulseox_usb.Switcher = (nav) => nav.PushAsync<PogoPulseOxViewModel> ();
			dev_pulseox_usb.Image = "si_usb_pulse_oximeter.png";
			devs.Add (dev_pulseox_usb);

			Activ8Device dev_buddy_step = _autofac.Resolve<Activ8Device>();
			dev_buddy_step.Name = "Buddy Step";
			dev_buddy_step.Connection = DeviceConnection.Pogo;
			dev_buddy_step.Switcher = (nav) => nav.PushAsync<PogoBuddyStepViewModel> ();
			dev_buddy_step.Image = "si_buddystep.png";
			devs.Add (dev_buddy_step);

			Activ8Device dev_buddy_pedo = _autofac.Resolve<Activ8Device>();
			dev_buddy_pedo.Name = "Buddy Pedometer";
			dev_buddy_pedo.Connection = DeviceConnection.Pogo;
			dev_buddy_pedo.Switcher = (nav) => nav.PushAsync<PogoBuddyViewModel> ();
			dev_buddy_pedo.Image = "si_step_counter.png";
			devs.Add (dev_buddy_pedo);

			// Assigns through the property so that the page's handler clears and redraws its rows.
			Devices = devs;
		}

        /// <summary>
        /// Compares by reference only, so a list holding the same devices in a different instance
        /// still counts as a change. Each change raises Devices and then calls OnIsBusyChanged.
        /// </summary>
        public List<Activ8Device> Devices
        {
            get { return _devices; }
            set
            {
                if (_devices != value)
                {
                    _devices = value;
                    OnPropertyChanged("Devices");

                    OnIsBusyChanged();
                }
            }
        }

		/// <summary>
		/// Raises its change only when the value actually differs, as BuddyBand2Selected below also
		/// does.
		/// </summary>
		public Boolean BuddyStepSelected
		{
			set
			{
				if (_buddyStepSelected!=value) 
				{
					_buddyStepSelected = value;
					this.OnPropertyChanged ("BuddyStepSelected");
				}
			}
			get
			{
				return _buddyStepSelected;
			}
		}

		public Boolean BuddyBand2Selected
		{
			set
			{
				if (_buddyBand2Selected!=value) 
				{
					_buddyBand2Selected = value;
					this.OnPropertyChanged ("BuddyBand2Selected");
				}
			}
			get
			{
				return _buddyBand2Selected;
			}
		}

		/// <summary>
		/// Called by the page on the main thread; it re-reads the Bluetooth state, so the Bluetooth
		/// entries appear or vanish to match it.
		/// </summary>
		public void RefreshDeviceList()
		{
			InitDeviceList ();
		}
	}
}
