/*
 * A single medication reminder row with a dose count entry, a unit picker, a time picker and a
 * delete button. Both constructors wire the same handlers, each for a different parent page. An
 * edit clamps the dose to two digits, updates this row's validity, then passes the parent's own
 * InputsValid result to its ToggleNext. Delete swaps in a confirmation button and, one second
 * later on the UI thread, hands the enclosing layout to the parent's DeleteReminder.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class MedicationSchedule : StackLayout
    {
		/// <summary>
		/// Starts false, so a new row counts as invalid until both a dose and a unit are set.
		/// </summary>
		bool inputs_valid = false;
		public bool InputsValid {get { return inputs_valid; }}
		public string Doses {
			get { return _dose_entry.Text; }
			set { _dose_entry.Text = value; }
		}
		public string DoseUnit {
			// Needs a selected unit: with none, SelectedItem is null and calling ToString throws.
			get { return _dose_picker.SelectedItem.ToString(); }
			set { _dose_picker.SelectedItem = value; }
		}
		public TimeSpan DoseTime {
			get { return _time_entry.Time; }
			set { _time_entry.Time = value; }
		}
		public string Title {
			set { _title.Text = value; }
		}
		/// <summary>
		/// Side length for the delete buttons, 25 on iOS and 37 on other platforms.
		/// </summary>
		int _delete_buton_size = Device.RuntimePlatform == "iOS" ? 25 : 37;
		public MedicationSchedule (MedicationSetup3 _parent)
        {
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();
			_delete_reminder.HeightRequest = _delete_buton_size;
			_delete_reminder.WidthRequest = _delete_buton_size;
			_delete_reminder_confirmation.HeightRequest = _delete_buton_size;
			_dose_entry.TextChanged += (sender, e) => {
				string text = e.NewTextValue;
				int dose;
				// A parsable value is normalised, so "007" becomes "7" and "150" becomes "99";
				// writing Text re-enters this handler, which then sees a value already clamped.
				if (int.TryParse (text, out dose)) {
					_dose_entry.Text = dose > 99 ? "99" : dose.ToString ();
				} else {
					// Mixed input keeps only its digits, so "1a2" becomes "12", while "1a234" has
					// four digits and becomes "99".
					string digits = Regex.Replace (text, "[^\\d]", "");
					_dose_entry.Text = digits.Length > 2 ? "99" : digits;
				}
				// The row is valid only with a non-empty dose and a picked unit.
				if (!string.IsNullOrEmpty (_dose_entry.Text) && _dose_picker.SelectedIndex != -1) {
					inputs_valid = true;
					_parent.ToggleNext (_parent.InputsValid ());
				} else {
					inputs_valid = false;
					_parent.ToggleNext (_parent.InputsValid ());
				}
			};
			// Repeats the dose handler's check, so finishing either control can complete the pair
			// and update Next.
			_dose_picker.SelectedIndexChanged += (sender, e) => {
				if (!string.IsNullOrEmpty (_dose_entry.Text) && _dose_picker.SelectedIndex != -1) {
					inputs_valid = true;
					_parent.ToggleNext (_parent.InputsValid ());
				} else {
					inputs_valid = false;
					_parent.ToggleNext (_parent.InputsValid ());
				}
			};
			_delete_reminder.Clicked += (sender, e) => {
				_delete_reminder.IsVisible = false;
				_delete_reminder_confirmation.IsVisible = true;
				// The delay keeps the confirmation visible for a second; the continuation may run
				// off the UI thread, so the removal is posted back to the main thread.
				Task.Delay (1000).ContinueWith (arg => 
					Device.BeginInvokeOnMainThread (() => 
						{
							// Climbs four parents from the clicked button to the container passed
							// to DeleteReminder, so changing the XAML nesting breaks this cast.
							StackLayout popup = (StackLayout)((Button)sender).Parent.Parent.Parent.Parent;
							_parent.DeleteReminder (popup);
							_parent.ToggleNext (_parent.InputsValid ());
						}
					)
				);
			};
        }
		/// <summary>
		/// Same wiring as the constructor above, with an edit-page parent supplying ToggleNext,
		/// InputsValid and DeleteReminder.
		/// </summary>
		public MedicationSchedule (MedicationEditSchedule _parent)
		{
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();
			_delete_reminder.HeightRequest = _delete_buton_size;
			_delete_reminder.WidthRequest = _delete_buton_size;
			_delete_reminder_confirmation.HeightRequest = _delete_buton_size;
			_dose_entry.TextChanged += (sender, e) => {
				string text = e.NewTextValue;
				int dose;
				if (int.TryParse (text, out dose)) {
					_dose_entry.Text = dose > 99 ? "99" : dose.ToString ();
				} else {
					string digits = Regex.Replace (text, "[^\\d]", "");
					_dose_entry.Text = digits.Length > 2 ? "99" : digits;
				}
				if (!string.IsNullOrEmpty (_dose_entry.Text) && _dose_picker.SelectedIndex != -1) {
					inputs_valid = true;
					_parent.ToggleNext (_parent.InputsValid ());
				} else {
					inputs_valid = false;
					_parent.ToggleNext (_parent.InputsValid ());
				}
			};
			_dose_picker.SelectedIndexChanged += (sender, e) => {
				if (!string.IsNullOrEmpty (_dose_entry.Text) && _dose_picker.SelectedIndex != -1) {
					inputs_valid = true;
					_parent.ToggleNext (_parent.InputsValid ());
				} else {
					inputs_valid = false;
					_parent.ToggleNext (_parent.InputsValid ());
				}
			};
			_delete_reminder.Clicked += (sender, e) => {
				_delete_reminder.IsVisible = false;
				_delete_reminder_confirmation.IsVisible = true;
				Task.Delay (1000).ContinueWith (arg => 
					Device.BeginInvokeOnMainThread (() => 
						{
							StackLayout popup = (StackLayout)((Button)sender).Parent.Parent.Parent.Parent;
							_parent.DeleteReminder (popup);
							_parent.ToggleNext (_parent.InputsValid ());
						}
					)
				);
			};
		}
    }
}
