/*
 * A scrollable form edits a prescription's dose schedule, either as one as-needed dose or as a
 * list of timed daily reminders. The constructor loads the existing schedule rows into the
 * controls and then wires up the handlers. Input changes re-run InputsValid and enable or disable
 * saving through ToggleNext. Each schedule row is a four-string array: recurrence text, dose
 * count, unit, and a time or "when needed". Saving builds these rows, writes them through the data
 * model, and returns to the medication screen once the confirmation finishes.
 */
using System;
using SelviTro;
using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Miberio
{

	public partial class MedicationEditSchedule : ScrollView
	{
		new public string Title {
			get { return Catalog.GetString ("Edit schedule"); } 
		}

		/// <summary>
		/// Rows built on save, in the same four-slot layout as the loaded schedule.
		/// </summary>
		internal List<string[]> _schedule = new List<string[]> ();
		/// <summary>
		/// Kept parallel to _reminders.Children, index for index, so DeleteReminder can remove the
		/// same position from both, and InputsValid can check each reminder.
		/// </summary>
		List<MedicationSchedule> list_of_reminders = new List<MedicationSchedule>();
		internal PrescriptionObject pr_obj;

		public MedicationEditSchedule (PrescriptionObject _pr_obj)
		{
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();
			this.pr_obj = _pr_obj;
			_save.IsEnabled = false;
			_privacy.Clicked += delegate {
				CommonApp.CurrentCommonApp.PushDirect( 
					WebFactory.MakeWebPage("help/#/asthma/notification_privacy", 
						Vernacular.Catalog.GetString("Notification Privacy")),
					Direction.RightToLeft);
			};
			// The first row decides the mode: slot 2 seeds the unit picker, and a slot 3 of "when
			// needed" selects as-needed mode instead of reminders.
			if (_pr_obj.schedule_obj.schedule.Length > 0) {
				_dose_picker.SelectedItem = _pr_obj.schedule_obj.schedule [0] [2];
				if (_pr_obj.schedule_obj.schedule [0] [3] == "when needed") {
					_dose_entry.Text = _pr_obj.schedule_obj.schedule [0] [1];
					_necessary_switch.IsToggled = true;
					_no_reminders.IsVisible = true;
					_add.IsVisible = false;
				} else {
					_necessary_switch.IsToggled = false;
					_no_reminders.IsVisible = false;
					_add.IsVisible = true;
					for (int i = 0; i < _pr_obj.schedule_obj.schedule.Length; i++) {
						AddReminder(_pr_obj.schedule_obj.schedule[i]);
					}
				}
			} else {
				_necessary_switch.IsToggled = false;
				_no_reminders.IsVisible = false;
				_add.IsVisible = true;
			}
			UpdateReminderButtonText ();
			_save.Clicked += delegate {
				// Returns early while the confirmation is showing, so a second tap does not write
				// another record.
				if (_save.IsConfirming == true) {
					return;
				}
				if (_necessary_switch.IsToggled == false) {
					for (var i = 0; i < _reminders.Children.Count; i++) {
						var child = _reminders.Children [i];
						var child_med = (MedicationSchedule)child;
						// Reminders with an empty dose or unit are skipped rather than saved.
						if (child_med.Doses != null && child_med.Doses != "" && child_med.DoseUnit != null && child_med.DoseUnit != "") {
							// For example, a reminder at 8:30 gives a start stamp of today's date
							// ending in T083000, followed by a daily RRULE line, and reminderTime
							// becomes "08:30".
							var day_s = string.Format ("DTSTART;TZID=Europe/London:{0:0000}{1:00}{2:00}T{3:00}{4:00}00\nRRULE:FREQ=DAILY", DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, child_med.DoseTime.Hours, child_med.DoseTime.Minutes);
							var reminderTime = string.Format ("{0:00}:{1:00}", child_med.DoseTime.Hours, child_med.DoseTime.Minutes);
							_schedule.Add (new string[] { day_s, child_med.Doses, child_med.DoseUnit, reminderTime });
						}
					}
				} else {
					// As-needed mode saves a single row with an empty recurrence.
					_schedule.Add (new string[] { "", _dose_entry.Text, _dose_picker.SelectedItem.ToString (), "when needed" });
				}
				DataModel d = CommonApp.CurrentCommonApp.getDataModel ();
				var timestamp = DateTime.Now;
				Guid id = Guid.NewGuid ();
				// Each save writes a new record with a fresh id, using the current time for both
				// timestamps, and links it to the schedule's guid and the prescription's guid.
				d.SetData ("app", id, timestamp, timestamp, pr_obj.schedule_obj.guid,
					new Dictionary<string, object> {
						{
							"Prescription-Schedule",
							new Dictionary<string, object> {
								{ "schedule", _schedule },
								{ "enable_notifications", pr_obj.schedule_obj.enable_notifications }
							}
						}
					}, true, pr_obj.guid);
				// Back is hidden so the page cannot be left before the confirmation runs
				// GotoMedication.
				_back.IsVisible = false;
				_save.ShowConfirmation (GotoMedication ());
			};
			_back.Clicked += delegate {
				CommonApp.CurrentCommonApp.PopDirect ();
			};
			_add.Clicked += delegate {
				string unit;
				// Preventer and Reliever get Puffs; every other type, listed or not, falls through
				// to Tablets. A new reminder starts with an empty dose at 12:00.
				switch (_pr_obj.type) {
				case "Preventer":
				case "Reliever":
					unit = "Puffs";
					break;
				case "Steroid":
				case "Antibiotic":
				case "Analgesic":
				case "Antiviral":
				case "Bronchodilator":
				case "Decongestant":
				default:
					unit = "Tablets";
					break;
				}
				var reminder = new string[] { "", "", unit, "12:00" };
				AddReminder (reminder);
				UpdateReminderButtonText ();
			};

			_necessary_switch.Toggled += delegate {
				if(_necessary_switch.IsToggled == true) {
					_add.IsVisible = false;
					_reminders.IsVisible = false;
					_no_reminders.IsVisible = true;
				} else {
					_add.IsVisible = true;
					_reminders.IsVisible = true;
					_no_reminders.IsVisible = false;
				}
				ToggleNext(InputsValid());
			};

			_dose_entry.TextChanged += delegate(object sender, TextChangedEventArgs e) {
				// Despite its name, this holds the new text.
				var oldText = e.NewTextValue;
				int result;
				// "150" clamps to "99" and "007" becomes "7". Non-numeric input is stripped to
				// digits, so "1a" becomes "1" and "12a3" becomes "123", which has more than two
				// digits and so becomes "99". Setting Text raises this handler again with the
				// normalized value.
				if (int.TryParse(oldText,out result))
				{
					if (result > 99)
					{
						_dose_entry.Text = "99";
					}
					else
					{
						_dose_entry.Text = result.ToString();
					}
				}
				else
				{
					var withoutNonNumbers = new Regex("[^\\d]").Replace(oldText, "");
					if (withoutNonNumbers.Length > 2)
					{
						_dose_entry.Text = "99";
					}
					else
					{
						_dose_entry.Text = withoutNonNumbers;
					}
				}
				ToggleNext(InputsValid());
			};
			_dose_picker.SelectedIndexChanged += delegate {
				ToggleNext(InputsValid());
			};

		}

		public void ToggleNext(bool _state)
		{
			_save.IsEnabled = _state;
		}

		void AddReminder(string[] _reminder)
		{
			var reminder_setup = new MedicationSchedule (this);
			list_of_reminders.Add (reminder_setup);
			reminder_setup.Doses = _reminder [1];
			DateTime date_conversion;
			date_conversion = new DateTime ();
			// If slot 3 is not a time, such as "when needed", DoseTime keeps its existing value.
			if(DateTime.TryParse(_reminder[3], out date_conversion)){
				reminder_setup.DoseTime = new TimeSpan (date_conversion.Hour, date_conversion.Minute, 0);
			}
			reminder_setup.DoseUnit = _reminder [2];
			_reminders.Children.Add (reminder_setup);
		}

		public void DeleteReminder(StackLayout _reminder_box)
		{
			// The box must be a direct child of _reminders. Otherwise IndexOf returns -1 and
			// RemoveAt throws.
			var index = _reminders.Children.IndexOf (_reminder_box);
			_reminders.Children.RemoveAt (index);
			list_of_reminders.RemoveAt (index);
			UpdateReminderButtonText ();
		}

		internal bool InputsValid()
		{
			if (_necessary_switch.IsToggled == true) {
				// As-needed mode needs a dose and a chosen unit. Reminder mode needs at least one
				// reminder, and each reminder must report valid inputs.
				if (string.IsNullOrEmpty(_dose_entry.Text) || _dose_picker.SelectedIndex == -1) {
					return false;
				}
			} else {
				if (list_of_reminders.Count == 0) {
					return false;
				} else {
					foreach (var child in list_of_reminders) {
						if (child.InputsValid == false) {
							return false;
						}
					}
				}
			}
			return true;
		}


		void UpdateReminderButtonText()
		{
			// The label depends only on how many reminder rows are present.
			if (_reminders.Children.Count > 0) {
				_add.Text = "Add another reminder";
			} else {
				_add.Text = "Add first reminder";
			}
		}

		new Action GotoMedication ()
		{
			// Returns the navigation as an action for ShowConfirmation to run later. The action
			// queues the move to the top-level medication screen on the main thread.
			return () => {
				Device.BeginInvokeOnMainThread(() => {
					CommonApp.CurrentCommonApp.TopLevel("medication");
				});
			};
		}

	}
}
