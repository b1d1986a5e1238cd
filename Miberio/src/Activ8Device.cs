/*
 * Builds the text shown for a device: assigning DataTypes pairs each requested data type and
 * position with a matching health tracker and its graph configuration, then UpdateData reads the
 * last recorded value for each, converts and rounds it, picks a bullet colour from zones or
 * targets, and publishes the result through ConnectionInfo. UpdateData runs at construction, on
 * every DataTypes assignment and whenever a HealthDataLastValuesChangedMessage arrives from an
 * IHealthDataService. Only IsConnected and ConnectionInfo raise PropertyChanged; the other
 * properties just store their fields.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Xamarin.Forms;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using Miberio.Model;
using System.Linq;
using Miberio.Helpers;

namespace Miberio
{
	public class Activ8Device : INotifyPropertyChanged
	{
		IHealthDataService _healthdata;
		IAuthenticationService _authService;

		DeviceConnection _connection;
		bool _showConnectionIcon;
		bool _isConnected;
		string _name;
		string _image;
		FormattedString _connectionInfo;
		Action<Core.Interfaces.INavigator> _switcher;
		/// <summary>
		/// _dataTypes, _dataConfig and _dataTracker are parallel arrays read by the same index; the
		/// last two are rebuilt by initLookup and hold null where no tracker matched.
		/// </summary>
		DataTracker[] _dataTypes = null;
		GraphConfiguration[] _dataConfig = null;
		CustomTracker[] _dataTracker = null;
		GraphConfigLookupTable _config;

		public Activ8Device (IHealthDataService hs, IAuthenticationService auths)
		{
			_healthdata = hs;
			_authService = auths;
			_connection = DeviceConnection.Bluetooth;
			_showConnectionIcon = false;
			_isConnected = false;
			_image = "device_placeholder.png";
			_name = "Unknown Device";
			_connectionInfo = "";
			_switcher = null;
			_config = GraphConfigLookupTable.Instance;
			// DataTypes is still null here, so this call returns at once and ConnectionInfo stays
			// empty.
			UpdateData ();

			// Any IHealthDataService sending this message causes the text to be rebuilt from the
			// latest values.
			MessagingCenter.Subscribe<IHealthDataService> (this, Messages.HealthDataLastValuesChangedMessage, (s) => {
				UpdateData ();
			});
		}

		public DataTracker[] DataTypes
		{
			get { return _dataTypes; }
			set
			{
				_dataTypes = value;
				// initLookup must run first, because UpdateData reads _dataTracker and _dataConfig
				// at the same indexes as DataTypes.
				initLookup ();
				UpdateData ();
			}
		}

		void initLookup(){
			var dataConfig = new GraphConfiguration[_dataTypes.Length];
			var dataTrackers = _healthdata.GetHealthTrackers ();
			var dataTracker = new CustomTracker[_dataTypes.Length];
			for (int i = 0; i < _dataTypes.Length; i++) {
				// Only the first tracker that matches both DataType and DataPos is used; later
				// matches are ignored.
				var t = dataTrackers.FirstOrDefault (x => 
					{ return (x.DataType == _dataTypes [i].DataType && x.DataPos == _dataTypes [i].DataPos); }
				);
				if (t != null) {
					dataConfig [i] = _config.GetGraphConfig (t.Key);
					dataTracker [i] = t;
				} else {
					dataConfig [i] = null;
					dataTracker [i] = null;
				}
			}

			_dataConfig = dataConfig;
			_dataTracker = dataTracker;
		}

		/// <summary>
		/// The lower bound is inclusive and the upper bound exclusive. For steps and weight at
		/// position 1 and for peak flow FEV or PEF, zone bounds are multiples of the user's target;
		/// with a step target of 10000 and a zone from 0.5 to 1.0, 5000 matches but 10000 does not.
		/// All other data compares the raw bounds.
		/// </summary>
		bool CheckBounds(int dataType, int dataPos, TrackerZone zone, float value){
			if (dataType == BackendDataTypes.STEPS && dataPos == 1) {
				float target = (float)_authService.CurrentUserSettings.step_target;
				if (value >= zone.LowerBound * target && value < zone.UpperBound * target) {
					return true;
				}
				return false;
			} else if (dataType == BackendDataTypes.WEIGHT && dataPos == 1) {
				float target = (float)_authService.CurrentUserSettings.weight_target;
				if (value >= zone.LowerBound * target && value < zone.UpperBound * target) {
					return true;
				}
				return false;
			} else if (dataType == BackendDataTypes.PEAKFLOW && dataPos == BackendDataTypes.DP_FEV) {
				float target = (float)_authService.CurrentUserSettings.fev1_target;
				if (value >= zone.LowerBound * target && value < zone.UpperBound * target) {
					return true;
				}
				return false;
			} else if (dataType == BackendDataTypes.PEAKFLOW && dataPos == BackendDataTypes.DP_PEF) {
				float target = (float)_authService.CurrentUserSettings.pef_target;
				if (value >= zone.LowerBound * target && value < zone.UpperBound * target) {
					return true;
				}
				return false;
			} else {
				if (value >= zone.LowerBound && value < zone.UpperBound) {
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Colours are chosen in this order: the first graph-config zone accepted by CheckBounds,
		/// then the first tracker zone containing the value by raw bounds, then for weight at
		/// position 1 pink above target and green otherwise, else transparent.
		/// </summary>
		Color FindColorForValue(int dataType, int dataPos, CustomTracker tracker, GraphConfiguration config, float value){

			if (config != null && config.Zones != null) {
				foreach (var zone in config.Zones) {
					if (CheckBounds(dataType, dataPos, zone, value)) {
						return zone.GetUIColour ();
					}
				}
			} 

			if (tracker != null && tracker.Zones != null) {
				foreach (var zone in tracker.Zones) {
					if (value >= zone.LowerBound && value < zone.UpperBound) {
						return zone.GetUIColour ();
					}
				}
			}

			if (dataType == BackendDataTypes.WEIGHT && dataPos == 1) {
				if (value > _authService.CurrentUserSettings.weight_target) {
					return UI.ColorGBPink;
				}else{
					return UI.ColorGBGreen;
				}
			}

			// A transparent colour leaves the bullet invisible.
			return Color.FromRgba (0, 0, 0, 0);
		}
			
		void UpdateData()
		{
			if (DataTypes == null) {
				return;
			}

			var use_metric = _authService.CurrentUserSettings.ismetric;
			var height_units = _authService.CurrentUserSettings.height_units;
			var weight_units = _authService.CurrentUserSettings.weight_units;

			FormattedString text = new FormattedString ();

			// mark up the datatypes with each data point. Override default graph colours
			for (int i = 0; i < DataTypes.Length; i++) {
				DataTracker _dataType = DataTypes [i];
				CustomTracker _dataTracker = this._dataTracker [i];
				LatestEntry entry = _healthdata.RetrieveLastRecorded (_dataType.DataType, _dataType.DataPos);
				if (entry != null) {
					// Only the first data type that has an entry supplies the date, and the new
					// DateTime keeps just the year, month and day.
					if (text.Spans.Count < 1) { // just add timestamp the first time
						var day = new DateTime (entry.timestamp.Year, entry.timestamp.Month, entry.timestamp.Day);
						text.Spans.Add (new Span () { 
							Text = "Last recorded: " + Formatting.GetPrettySimpleDate (day), 
							ForegroundColor = UI.ColorBlue
						});
					}
					var dataUnits = entry.units;
					string dataUnits2 = string.Empty;
					double dataValue = (double)entry.value;
					// This stays -1 unless ConvertToImperial sets a second value, and the check
					// further down uses it to choose the one- or two-part format.
					double dataValue2 = -1;
					Units.ConvertToImperial (ref dataValue, ref dataUnits, ref dataValue2, ref dataUnits2, !use_metric, height_units, weight_units); //weight:kg TO lbs ST
					decimal dataValue2d = Convert.ToDecimal (dataValue);
					// Rounds to the tracker's decimal places, or to 2 when no tracker matched, so
					// 72.456 with no tracker shows as 72.46.
					dataValue2d = Math.Round (dataValue2d, _dataTracker == null ? 2 : _dataTracker.DecimalPlaces);
					decimal dataValue22d = Convert.ToDecimal (dataValue2);
					dataValue22d = Math.Round (dataValue22d, _dataTracker == null ? 2 : _dataTracker.DecimalPlaces);
					// The colour is checked against the raw stored value, not the converted one,
					// so zones and targets stay in stored units.
					Color fc = FindColorForValue (_dataType.DataType, _dataType.DataPos, _dataTracker, _dataConfig[i], (float)entry.value);
					text.Spans.Add (new Span () { Text = string.Format ("\n◉ " ), ForegroundColor = fc, FontAttributes = FontAttributes.Bold });
					if (dataValue2 == -1) {
						text.Spans.Add (new Span () { Text = string.Format ("{0}: {1} {2}", _dataType.Label, dataValue2d, dataUnits) });
					} else {
						text.Spans.Add (new Span () { Text = string.Format ("{0}: {1} {2} {3} {4}", _dataType.Label, dataValue2d, dataUnits, dataValue22d, dataUnits2) });
					}

				}
			}

			// A new FormattedString is built on each run, even when nothing was recorded, and this
			// replaces the previous one.
			ConnectionInfo = text;
		}

		public DeviceConnection Connection{
			get { return _connection;}
			set { _connection = value;}
		}

		public bool ShowConnectionIcon
		{
			get{ return _showConnectionIcon; }
			set { _showConnectionIcon = value; }
		}

		public bool IsConnected
		{
			get{ return _isConnected; }
			// Notifies only when the value actually changes.
			set { if (_isConnected != value) { _isConnected = value; OnPropertyChanged ("IsConnected"); } }
		}

		public string Name
		{
			get{ return _name; }
			set { _name = value; }
		}

		public string Image
		{
			get{ return _image; }
			set { _image = value; }
		}

		public FormattedString ConnectionInfo
		{
			get{ return _connectionInfo; }
			set { if (_connectionInfo != value) { _connectionInfo = value; OnPropertyChanged ("ConnectionInfo"); } }
		}

		public Action<Core.Interfaces.INavigator> Switcher
		{
			get{ return _switcher; }
			set { _switcher = value; }
		}
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName fills the name when it is left out, but the setters here pass their
		/// names explicitly.
		/// </summary>
		protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
		{
			var h = PropertyChanged;
			if (h != null) {
				h (this, new PropertyChangedEventArgs (propertyName));
			}

		}
	}
}
