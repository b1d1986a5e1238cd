/*
 * View model for one tracker's entry row, owned by a ManualDataViewModel that holds the stored
 * values. UpdateValue pulls the tracker's value from the parent, rounds it and passes it through
 * Units.ConvertToImperial to fill TextValue and TextValue2. It runs at construction, on the
 * parent's day-selection message and on user settings changes. CheckConstrain works the other way:
 * it parses the edited text, converts it through Units.ConvertToMetric, clamps it to the tracker's
 * Min and Max, passes changes to the parent and rewrites the text from the clamped display value.
 */
using System;
using System.Globalization;
using System.Windows.Input;

using Xamarin.Forms;
using Autofac;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Miberio.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Core.Interfaces;

namespace Miberio.ViewModels
{
	public class ManualDataItemViewModel : ViewModelBase
	{
		ManualDataViewModel	_parentVM;
		Model.Entities.CustomTracker _tracker;
		double _original_value;
		double _display_value;
		bool _original_exists;
		string _textValue = string.Empty;
		string _display_units;
		string _display_units2;
		bool _units2_visible;
		bool _item_enabled;
		double _min;
		double _max;
		bool _isimperial;
		string _heightunits;
		string _weightunits;
		ICommand _doneCommand;
		bool _constrainNoticeVisible;
		string _constrainNotice;
		string _textValue2 = string.Empty;

		public ManualDataItemViewModel (ManualDataViewModel parentVM, Model.Entities.CustomTracker tracker)
		{
			_parentVM = parentVM;
			_tracker = tracker;

			_min = (double)_tracker.Min;
			_max = (double)_tracker.Max;

			// The metric flag is inverted, so true here means imperial.
			_isimperial = !_parentVM.AuthenticationService.CurrentUserSettings.ismetric;
			_heightunits = _parentVM.AuthenticationService.CurrentUserSettings.height_units;
			_weightunits = _parentVM.AuthenticationService.CurrentUserSettings.weight_units;

			UpdateValue ();

		// Refreshes the texts whenever the parent announces a change of day selection.
		MessagingCenter.Subscribe<ManualDataViewModel> (this, Messages.DayItemSelectionChangedMessage, 
			(ManualDataViewModel sender) =>
        	{
            	UpdateValue();
        	});

		MessagingCenter.Subscribe<Interfaces.IAuthenticationService> (this, Messages.UserSettingsChangedMessage, 
			(Interfaces.IAuthenticationService sender) =>
			{
				// Only the metric flag is re-read; height and weight units keep the values read in
				// the constructor.
				_isimperial = !_parentVM.AuthenticationService.CurrentUserSettings.ismetric;
				UpdateValue();
				OnPropertyChanged("DisplayUnits");
			});
		}

		void UpdateValue()
		{
			double temp_value;
			bool badValue;

			// The parent reports whether a value exists and, through badValue, whether the row is
			// disabled.
			_original_exists = _parentVM.GetTrackerValue (_tracker, out _original_value, out badValue);

			_original_value = Math.Round (_original_value, Miberio.Units.GetDecimalPlaces(_tracker, !_isimperial));

			// Display fields start as the stored value in the tracker's own units with no second
			// unit, and are handed by ref to the conversion together with the user's preferences.
			_display_value = _original_value;
			_display_units = _tracker.Units;
			temp_value = 0;
			_display_units2 = string.Empty;

			Miberio.Units.ConvertToImperial(ref _display_value, ref _display_units, ref temp_value, ref _display_units2,
				_isimperial, _heightunits, _weightunits);

			// A display unit of "st" turns on the second value and unit, carried by TextValue2 and
			// DisplayUnits2.
			if (_display_units.Equals ("st")) {
				_units2_visible = true;
			}

            _display_value = Math.Round(_display_value, Miberio.Units.GetDecimalPlaces(_tracker, !_isimperial));
            temp_value = Math.Round(temp_value, Miberio.Units.GetDecimalPlaces(_tracker, !_isimperial));

			// With no stored value both boxes are emptied rather than showing 0.
			if (!_original_exists) 
			{
				TextValue = string.Empty;
				TextValue2 = string.Empty;
			} 
			else 
			{
				TextValue = Convert.ToString (_display_value);			
				TextValue2 = Convert.ToString (temp_value);
			}

			ItemEnabled = !badValue;
		}

		public string DisplayUnits
		{
			get { return _display_units; }
		}

		public string DisplayUnits2
		{
			get { return _display_units2; }
		}

		public bool Units2Visible
		{
			get { return _units2_visible; }
		}

		public Xamarin.Forms.Color EditorColor
		{
			get	{ return Miberio.Helpers.UI.ColorDarkGrey; }
		}

		public Xamarin.Forms.Color EditorBGColor
		{
			get	{ return _item_enabled ? Miberio.Helpers.UI.ColorLightGrey : Miberio.Helpers.UI.ColorWhite; }
		}

		public bool ItemDisabled
		{
			get { return !_item_enabled; }
		}

		public bool ItemEnabled
		{
			get { return _item_enabled; }
			// EditorColor, EditorBGColor and ItemDisabled derive from this flag, so each is
			// announced with it; enabled rows use light grey, disabled ones white.
			set { if (!value.Equals(_item_enabled)) { _item_enabled = value; OnPropertyChanged("ItemEnabled"); OnPropertyChanged("EditorColor"); OnPropertyChanged("EditorBGColor"); OnPropertyChanged("ItemDisabled"); } }
		}

		public string TextValue
		{
			get { return _textValue; }
			set { if (!value.Equals(_textValue)) { _textValue = value; OnPropertyChanged("TextValue"); } }
		}

		public string TextValue2
		{
			get { return _textValue2; }
			set { if (!value.Equals(_textValue2)) { _textValue2 = value; OnPropertyChanged("TextValue2"); } }
		}

		public ICommand DoneCommand
		{
			get { return _doneCommand; }
			set { if (value != _doneCommand) { _doneCommand = value; OnPropertyChanged ("DoneCommand"); } }
		}

		public string Icon {
			get {
                var icon = ManualDataView.GetIconFor (_tracker.Name);
				return icon == null ? "ti_none.png" : icon;
			}
		}

		string SanitiseTrackerName(string tracker)
		{
			if (tracker.Equals ("Blood pressure sys"))
				return "BP Sys";
			else if (tracker.Equals ("Blood pressure dia"))
				return "BP Dia";
			else if (tracker.Equals ("Blood Cholesterol"))
				return "Cholesterol";
			else if (tracker.Equals ("Forced Exhalation Volume"))
				return "FEV\x2081";

			return tracker;
		}

		public string Name
		{
			get { return SanitiseTrackerName (_tracker.Name); }
		}

		public bool ConstrainNoticeVisible
		{
			get { return _constrainNoticeVisible; }
			set { if (_constrainNoticeVisible != value) { _constrainNoticeVisible = value; OnPropertyChanged("ConstrainNoticeVisible"); } }
		}

		public string ConstrainNotice
		{
			get { return _constrainNotice; }
			set { if (_constrainNotice != value) { _constrainNotice = value; OnPropertyChanged("ConstrainNotice"); } }
		}

		// width of the touch-to-set image and workaround for a problem with entry layout
        public double TouchToSetWidth
        {
            // Android switches width at a grid size of 48 and other platforms at 72, so a grid
            // size of 60 gives Scale(230) on Android but Scale(170) elsewhere.
            get { 
                if (Device.OS == TargetPlatform.Android)
                    return Miberio.Helpers.UI.gridSize < 48 ? Miberio.Helpers.UI.Scale(170) : Miberio.Helpers.UI.Scale(230);
                return Miberio.Helpers.UI.gridSize < 72 ? Miberio.Helpers.UI.Scale(170) : Miberio.Helpers.UI.Scale(210);
            }
        }

		public int TouchToSetSpacing
		{
			get
            {
                return Device.OS == TargetPlatform.Android ? 0 : 4;
            }
		}
		
		protected override void Dispose (bool dispose)
		{
			base.Dispose (dispose);
			MessagingCenter.Unsubscribe<ManualDataViewModel>(this, Messages.DayItemSelectionChangedMessage);
			MessagingCenter.Unsubscribe<Interfaces.IAuthenticationService>(this, Messages.UserSettingsChangedMessage);
		}

		public void CheckConstrain()
		{
			// Storing 0 is how an emptied box clears an existing value; parsing and clamping are
			// skipped.
			if (_textValue.Equals (string.Empty))
			{
				// remove value if it's empty now...
				if (_original_exists)
					_parentVM.SetTrackerValue(_tracker, 0);

				return;
			}

			// Any parse failure, such as letters or a number beyond double range, jumps to the
			// catch, which restores the last display value.
			try 
			{
				bool noticevisible = false;
				string new_units;
				string temp_units;

				// Commas become points so both decimal styles parse under the invariant culture,
				// e.g. "72,5" gives 72.5; the fields change without a change notice.
				_textValue = _textValue.Replace(",", ".");
				_textValue2 = _textValue2.Replace(",", ".");

				double local_val = Convert.ToDouble (_textValue, CultureInfo.InvariantCulture);
				double temp_val = 0;
            
				if (!_textValue2.Equals(string.Empty))
                		temp_val = Convert.ToDouble (_textValue2, CultureInfo.InvariantCulture);

                // go back to metric for all our comparisons
                new_units = _display_units;
				// Keeps the typed number in display units for the display-side clamp below.
				double display_val = local_val;

				// Convert to tracker metric
				Units.ConvertToMetric(ref local_val, ref new_units, _tracker.Units, temp_val);

				// Now convert back to requested display format
				temp_units = new_units;
				string junk = string.Empty;
				string junk1 = string.Empty;

				// The tracker bounds go through the same conversion so they can be compared with
				// the typed display value; the junk strings only receive the second units, which
				// are not used.
				double sourceMax = _max;
				double sourceMin = _min;
				double newMax = 0, newMin = 0;

				Units.ConvertToImperial(ref sourceMax, ref new_units, ref newMax, ref junk,
					_isimperial, _heightunits, _weightunits);
				Units.ConvertToImperial(ref sourceMin, ref temp_units, ref newMin, ref junk1,
					_isimperial, _heightunits, _weightunits);

				// prevent rounding error when comparing min/max with current value
				sourceMax = Math.Round(sourceMax, Units.GetDecimalPlaces(_tracker, _isimperial));
				sourceMin = Math.Round(sourceMin, Units.GetDecimalPlaces(_tracker, _isimperial));

				// Clamping of the stored value happens in tracker units: with Min 20 and Max 250,
				// a value of 300 after conversion is stored as 250 and the notice is shown.
				if (local_val > _max) {
					local_val = _max; // we might convert to rounded value instead..
					noticevisible = true;
				}

				if (local_val < _min) {
					local_val = _min; // we might convert to rounded value instead..
					noticevisible = true;
				}

	            local_val = Math.Round(local_val, Units.GetDecimalPlaces(_tracker, !_isimperial));

				// The display value is clamped separately to the converted bounds, so the box
				// shows a number within them in the user's units.
				if (display_val > sourceMax) 
				{
					display_val = sourceMax;
				}

				if (display_val < sourceMin) 
				{
					display_val = sourceMin;
				}
				
				// Decimal places to tracker precision
				display_val = Math.Round(display_val, _tracker.DecimalPlaces);

				// The parent is only told when the value is new or changed; re-entering a stored
				// 72.5 makes no call.
				if (!_original_exists || _original_value != local_val) 
				{
					_original_exists = true;
					_original_value = local_val;

					_parentVM.SetTrackerValue(_tracker, local_val);
				}

				_display_value = display_val;

				// round again for display
				_display_value = Math.Round(_display_value, Units.GetDecimalPlaces(_tracker, !_isimperial));
				TextValue = Convert.ToString (_display_value);

                ConstrainNoticeVisible = noticevisible;
                // The message is rebuilt on every successful check but shown only when a clamp
                // occurred.
                ConstrainNotice = "Value out of range: " + sourceMin + " to " + sourceMax + new_units + " required";

				return;
			}
			catch (Exception)
			{
			}

			// on error just reset to displayed value
			TextValue = Convert.ToString (_display_value);
			// Raised explicitly so the view refreshes even when the setter saw no difference and
			// stayed silent.
			OnPropertyChanged("TextValue");
		}
	}
}
