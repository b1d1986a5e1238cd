using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Vernacular;
using Xamarin.Forms;

namespace Miberio
{
	public partial class MedicationSetup3 : ScrollView
	{
		MedicationSetup main_page;
		public string Title { get { return Catalog.GetString ("Medication Reminder"); } }
		List<MedicationSchedule> list_of_reminders = new List<MedicationSchedule> ();
		public MedicationSetup3 (MedicationSetup _main_page)
		{
			// Make sure resources are loaded correctly!
			Resources = Theme.GetResourceDictionary ();

			main_page = _main_page;

			InitializeComponent ();

			// Next stays disabled until the inputs are valid. Restoring saved timed schedules
			// enables it directly; a restored when-needed entry only when its inputs are valid.
			_next.IsEnabled = false;

			_privacy.Clicked += (sender, e) => {
				CommonApp.CurrentCommonApp.PushDirect (
					WebFactory.MakeWebPage("help/#/asthma/notification_privacy", Catalog.GetString ("Notification Privacy")),
					Direction.RightToLeft
				);
			};

			switch (_main_page._selected_med_type) {
			case MedicationTypes.PREVENTER:
			case MedicationTypes.RELIEVER:
				{
					_dose_picker.SelectedItem = "Puffs";
				}
				break;
			default:
				{
					_dose_picker.SelectedItem = "Tablets";
				}
				break;
			}

			if (main_page._selected_med_schedule.Count > 0) {
				for (int i = 0; i < main_page._selected_med_schedule.Count; i++) {
					// Slot [3] tells the two kinds apart. Anything other than "when needed" must
					// be "HH:mm" text that TimeSpan.Parse accepts.
					if (main_page._selected_med_schedule [i] [3] == "when needed") {
						_dose_entry.Text = main_page._selected_med_schedule [i] [1];
						_dose_picker.SelectedItem = main_page._selected_med_schedule [i] [2];

						// Make sure the switch is set
						_necessary_switch.IsToggled = true;

						// Manual override the timed reminders UI
						_add.IsVisible = false;
						_reminders.IsVisible = false;
						_no_reminders.IsVisible = true;

						// Right we've found an existing "when needed", no need to do anything else
						// Enable buttons only if the restored inputs are valid
						ToggleNext(InputsValid());

						// Once a "when needed" entry is found the loop stops. Timed entries after
						// it are not restored.
						break;
					}

					// If not a "when needed" reminder, then proceed as normal
					var new_reminder = new MedicationSchedule (this);
					list_of_reminders.Add (new_reminder);
					_reminders.Children.Add (new_reminder);
					new_reminder.Doses = main_page._selected_med_schedule [i] [1];
					new_reminder.DoseUnit = main_page._selected_med_schedule [i] [2];
					new_reminder.DoseTime = TimeSpan.Parse (main_page._selected_med_schedule [i] [3]);

					// Make sure the switch is not set
					_add.IsVisible = true;
					_reminders.IsVisible = true;

					_necessary_switch.IsToggled = false;

					// Manual override the when needed UI
					_no_reminders.IsVisible = false;

					// Enable buttons
					ToggleNext(true);

					// Update the button's text
					UpdateReminderButtonText();
				}

			} else {
				// No schedules, so assume we're brand new
				// Decide on how to show a "no reminders set" view accordingly
				_no_reminders.IsVisible = 
					( main_page._selected_med_type == MedicationTypes.RELIEVER ) ? true : false;
				_add.IsVisible = 
					( main_page._selected_med_type == MedicationTypes.RELIEVER ) ? false : true;
				_reminders.IsVisible = 
					( main_page._selected_med_type == MedicationTypes.RELIEVER ) ? false : true;

				// Set the switch accordingly
				_necessary_switch.IsToggled = 
					( main_page._selected_med_type == MedicationTypes.RELIEVER ) ? true : false;
			}
				
			// A star-sized column holds the label and a fixed 50-unit column holds the switch.
			_necessary_grid.ColumnDefinitions.Add (new ColumnDefinition {
				Width = new GridLength (1, GridUnitType.Star)
			});
			_necessary_grid.ColumnDefinitions.Add (new ColumnDefinition {
				Width = new GridLength (50)
			});
			_necessary_grid.RowDefinitions.Add (new RowDefinition {
				Height = new GridLength (1, GridUnitType.Auto)
			});
				
			_next.Clicked += (sender, e) => {
				// Take focus from any entry
				Unfocus();

				// Delay next call
				System.Threading.Tasks.Task.Delay (500).ContinueWith (t => 
					{
						Device.BeginInvokeOnMainThread (() => {

							// Save inputs state
							SaveInputsState ();

							// Now decide whethehr we continue or not
							if (main_page._selected_med_total_doses > 1) {
								// go to steps
								main_page.Page4SetupNew ();
							} else {
								// no options or steps, mark complete
								// de-select any potential steps identifier saved
								main_page._selected_med_reminder = -1;
								// all setup complete
								main_page.SetupComplete ();
							}
						});
					}
				);
			};
				
			_back.Clicked += (sender, e) => {
				SaveInputsState ();
				main_page.Page2SetupNew ();
			};

			_add.Clicked += (sender, e) => {
				AddReminder (main_page);
				// Update the button's text
				UpdateReminderButtonText();
			};

			_necessary_switch.Toggled += (sender, e) => {
				if (_necessary_switch.IsToggled == true) {
					_add.IsVisible = false;
					_reminders.IsVisible = false;
					_no_reminders.IsVisible = true;
				} else {
					_add.IsVisible = true;
					_reminders.IsVisible = true;
					_no_reminders.IsVisible = false;
				}
				// Flipping the mode changes which inputs count, so validity is checked again.
				ToggleNext (InputsValid());
			};

			_dose_entry.TextChanged += (sender, e) => {
				string newValue = e.NewTextValue;
				int number;

				// Setting Text here raises TextChanged again. The second pass sees the same
				// normalised text, e.g. "07" becomes "7" and then stays "7", so the recursion
				// ends.
				if ( int.TryParse(newValue, out number) ) 
				{
					// Limit number to 99
					if ( number > 99 ) {
						_dose_entry.Text = "99";
					} else {
						_dose_entry.Text = number.ToString();
					}
				}
				// TryParse failed
				else
				{
					// Remove everything but digits
					string result = new Regex("[^\\d]").Replace(newValue, "");

					// If result is too long, limit to 2 digits
					if ( result.Length > 2 ) 
					{
						_dose_entry.Text = "99";
					} 
					// Or, confirm digits only string
					else {
						_dose_entry.Text = result;
					}
				}
				ToggleNext (InputsValid());
			};

			_dose_picker.SelectedIndexChanged += (sender, e) => {
				ToggleNext (InputsValid());
			};
		}

		/// <summary>
		/// Toggles the next button.
		/// </summary>
		/// <param name="_state">If set to <c>true</c> enables the next button.</param>
		public void ToggleNext (bool _state)
		{
			_next.IsEnabled = _state;
		}

		private void AddReminder (MedicationSetup main_page)
		{
			var new_reminder = new MedicationSchedule (this);
			list_of_reminders.Add (new_reminder);
			_reminders.Children.Add (new_reminder);
			switch (main_page._selected_med_type) {
			case MedicationTypes.PREVENTER:
			case MedicationTypes.RELIEVER:
				{
					new_reminder.DoseUnit = "Puffs";
				}
				break;
			default:
				{
					new_reminder.DoseUnit = "Tablets";
				}
				break;
			}
		}

		public void DeleteReminder (StackLayout _reminder_box)
		{
			// One index is used for both collections. This only works because every add puts the
			// reminder into _reminders.Children and list_of_reminders in the same order.
			var i = _reminders.Children.IndexOf (_reminder_box);
			_reminders.Children.RemoveAt (i);
			list_of_reminders.RemoveAt (i);

			UpdateReminderButtonText ();
		}

		/// <summary>
		/// With a dose time of 8:05 the time part becomes "T080500". The start date is always
		/// today's date when saving.
		/// </summary>
		const string day_string = "DTSTART;TZID=Europe/London:{0:0000}{1:00}{2:00}T{3:00}{4:00}00\nRRULE:FREQ=DAILY";

		void SaveInputsState()
		{
			// The list is replaced rather than appended to, so each save leaves only the current
			// inputs. Both Back and Next rely on this.
			main_page._selected_med_schedule = new List<string[]> ();

			// Save data for thes chosen schedules
			if (!_necessary_switch.IsToggled) {
				for (int i = 0; i < _reminders.Children.Count; i++) 
					{
						// The cast assumes _reminders only ever holds MedicationSchedule views,
						// which AddReminder and the restore loop guarantee.
						var child = (MedicationSchedule)_reminders.Children [i];
						// Check to se if we actually have any dates
						if (child.Doses != null && child.Doses != "" && child.DoseUnit != null && child.DoseUnit != "") {
							// Each saved entry has four slots: [0] the daily recurrence rule, [1]
							// dose count, [2] dose unit, [3] the time as "HH:mm" or the literal
							// "when needed". The constructor reads them back in that layout.
							var schedule = new string[] { "" ,"", "", "" };
							schedule[0] = String.Format (day_string, DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, child.DoseTime.Hours, child.DoseTime.Minutes);
							schedule[1] = child.Doses;
							schedule[2] = child.DoseUnit;
							schedule[3] = String.Format ("{0:00}:{1:00}", child.DoseTime.Hours, child.DoseTime.Minutes);

							main_page._selected_med_schedule.Add (schedule);
						}
					}
			} 
			else // if we have selected the when needed switch only then save that choice
			  {
				var schedule = new string[] { "", _dose_entry.Text, _dose_picker.SelectedItem.ToString(), "when needed" };
				main_page._selected_med_schedule.Add (schedule);
			}
		}

		// General purpose way of checking if all conditions have been met to satisy inputs validity
		// In all circumstances we want to exclude no reminders being set up. Else we risk the app appearing broken as no information can be recoreded on the home page
		// As such if no reminders will be settu p, then we set one without the schedules outside of setup workflow. 
		// e.g. between toggle on and toggle off oif the reminders switch.
		internal bool InputsValid ()
		{
			// First, if the _necessary_switch is toggled...
			if (_necessary_switch.IsToggled) {
				// ... check to see that both dose and dose picker values will be saved
				if (string.IsNullOrEmpty(_dose_entry.Text) || _dose_picker.SelectedIndex == -1)
				{
					// ...We havce more inputs to provide
					return false;
				}
			} 
			// ... else scheduled reminders need to be supplied, and in a valid manner as per the list_of_reminders and their individual validity tests.
			else {
				// Check we have valid reminders global, and per reminder settings
				// Atleast one reminder has to be supplied
				if (list_of_reminders.Count == 0) {
					// Timed mode needs at least one reminder, and every reminder has to pass its
					// own check.
					return false;
				} 
				// ... So, check each reminder for a toggle on and reminder not valid. We also need to provide further inputs
				else {
					foreach (var reminder in list_of_reminders) {
						if (reminder.InputsValid == false) {
							// We have more inputs to provide
							return false;
						}
					}
				}
			}
			return true;
		}

		// Update UI of new reminders button
		void UpdateReminderButtonText()
		{
			if (_reminders.Children.Count > 0) {
				// Add another reminder
				_add.Text = "Add another reminder";
			} else {
				// Add first reminder
				_add.Text = "Add first reminder";
			}
		}
	}
}
