/*
 * Edits and saves an asthma care plan: peak flow thresholds, reliever doses, a next review date,
 * time and location, and a set of selected triggers. The constructor wires every handler, then
 * fills the fields from main.cpo when a stored plan exists, and only after that fills the trigger
 * picker and sets the hint styling. On save, ValidInputs gates the write. The field values are
 * then packed into a "Care-Plan" dictionary, stored through main.data_model.SetData, and followed
 * by main.UpdateCarePlanObject, a local date-state flag and a confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Miberio;
using SelviTro;

namespace Asthma
{
	public partial class CarePlanSettings : ScrollView
	{
		/// <summary>
		/// Maps each trigger name to whether it is selected. The keys are also the picker items and
		/// the strings written to the saved "triggers" list.
		/// </summary>
		Dictionary<string, bool> list_of_triggers = new Dictionary<string, bool>
		{
			{ "Exercise", false },
			{ "Colds and Flu", false },
			{ "Pollen", false },
			{ "Dust", false },
			{ "Animals", false },
			{ "Cigarette smoke", false },
			{ "Pollution", false },
			{ "NSAIDs", false },
			{ "Aspirin", false },
			{ "Ibuprofen", false },
			{ "Beta-blockers", false },
			{ "Stress", false },
			{ "Anxiety", false },
			{ "Laughter", false },
			{ "Sulphites", false },
			{ "Tartrazine", false },
			{ "Cold weather", false },
			{ "Windy weather", false },
			{ "Thunderstorms", false },
			{ "Hot weather", false },
			{ "Humid weather", false },
			{ "Changes in temperature", false },
			{ "Changes in weather", false },
			{ "Indoor mould", false },
			{ "Indoor damp", false },
			{ "Carpet chemicals", false },
			{ "Nut allergies", false },
			{ "Food allergies", false },
		};

		/// <summary>
		/// Numeric and location entries whose text style DecreasePlaceholderFont switches between
		/// value style and hint style.
		/// </summary>
		List<Activ8Entry> list_of_entry_boxes = new List<Activ8Entry>();

		public CarePlanSettings (CarePlanPage main)
		{
            // The theme dictionary is assigned before InitializeComponent, so it is already in
            // place while the XAML is loaded.
            Resources = Theme.GetResourceDictionary();
			InitializeComponent ();

            // The entry fields exist only after InitializeComponent, so they are collected here
            // and not in the field initializer.
            list_of_entry_boxes.Add(_ed_peakflow);
            list_of_entry_boxes.Add(_ed_sport);
            list_of_entry_boxes.Add(_ed_review_location);
            list_of_entry_boxes.Add(_fw_peakflow);
            list_of_entry_boxes.Add(_aa_peakflow);
            list_of_entry_boxes.Add(_aa_puffs);
            list_of_entry_boxes.Add(_fw_puffs);

			// On iOS every entry, the picker and the trigger buttons get a fixed height of 30.
			if (Device.RuntimePlatform == Device.iOS)
			{
        		_ed_peakflow.HeightRequest = 30;
					_ed_sport.HeightRequest = 30;
        		_ed_review_location.HeightRequest = 30;
        		_fw_peakflow.HeightRequest = 30;
        		_aa_peakflow.HeightRequest = 30;
				_ed_triggers_picker.HeightRequest = 30;
        		_add_trigger.HeightRequest = 30;
				_triggers_confirmation.HeightRequest = 30;
        		_aa_puffs.HeightRequest = 30;
        		_fw_puffs.HeightRequest = 30;
			}

			_save.Clicked += (sender, e) =>
			{
				// While the button is showing its confirmation, a further tap returns here and
				// saves nothing.
				if (_save.IsConfirming)
				{
					return;
				}

				if (!ValidInputs())
				{
					return;
				}

				// One timestamp serves as both time arguments to SetData, so the two always match.
				DateTime input_time = DateTime.Now;
				var guid = Guid.NewGuid();

				// Collects only the triggers whose flag is true, in the dictionary's key order.
				List<string> triggers = new List<string>();
				foreach (var key in list_of_triggers.Keys)
				{
					if (list_of_triggers[key])
					{
						triggers.Add(key);
					}
				}

				// Joins the date picker and the time picker into one value with seconds set to 0.
				// For example, 3 May and 14:05 give 3 May 14:05:00.
				DateTime next_review_datetime = new DateTime(_ed_review_date_picker.Date.Year, _ed_review_date_picker.Date.Month, _ed_review_date_picker.Date.Day, _ed_review_time_picker.Time.Hours, _ed_review_time_picker.Time.Minutes, 0);

				// The three thresholds are stored in the fixed order _ed, _fw, _aa. The loading
				// code reads indexes 0, 1 and 2 in that same order.
				Dictionary<string, object> careplan_input = new Dictionary<string, object>
				{
					{ "asthma_attack_reliever_dose", int.Parse(String.IsNullOrEmpty(_aa_puffs.Text) ? "0" : _aa_puffs.Text) },
					{ "fw_reliever_dose_puffs", int.Parse(String.IsNullOrEmpty(_fw_puffs.Text) ? "0" : _fw_puffs.Text) },
					{ "peak_flow_thresholds",
						new int[]{
							int.Parse(String.IsNullOrEmpty(_ed_peakflow.Text) ? "0" : _ed_peakflow.Text),
							int.Parse(String.IsNullOrEmpty(_fw_peakflow.Text) ? "0" : _fw_peakflow.Text),
							int.Parse(String.IsNullOrEmpty(_aa_peakflow.Text) ? "0" : _aa_peakflow.Text),
						}
					},
					{ "triggers", triggers },
					{ "asthmatic", true},
					{ "pre_sport_reliever_dose", int.Parse(String.IsNullOrEmpty(_ed_sport.Text) ? "0" : _ed_sport.Text) },
					{ "next_review",
						new Dictionary<string, object>{
							{ "date_time", next_review_datetime.ToString() },
							{ "location", (String.IsNullOrEmpty(_ed_review_location.Text) ? "" : _ed_review_location.Text.ToString()) }
						}
					},
				};

				Dictionary<string, object> asthma_data = new Dictionary<string, object>
                {                                                                                                                                                                               
					{ "asthma", careplan_input } 
				};

				// Copies any existing schedule into the new record, so it is saved next to the
				// asthma fields.
				if (main.cpo != null && main.cpo.schedule != null)
				{
					asthma_data["schedule"] = main.cpo.schedule;
				}

				main.data_model.SetData("app", guid, input_time, input_time, null, new Dictionary<string, object>
				{
					// Updating careplan raw_data.
					{ "Care-Plan" , asthma_data}
				});

				// Runs only after SetData has written the new record.
				main.UpdateCarePlanObject();

                DataModel data_model = CommonApp.CurrentCommonApp.getDataModel();
                // The flag is "Past" only when the review is today and its time has already gone
                // by. For example, saving at 14:30 with a review today at 09:00 gives "Past",
                // while a review tomorrow gives "Future".
                if(_ed_review_date_picker.Date == DateTime.Now.Date)
                {
                    if(_ed_review_time_picker.Time < DateTime.Now.TimeOfDay)
                    {
                        data_model.SetLocalParameter("setting-careplan-date-state", "Past");
                    }
                    else
                    {
                        data_model.SetLocalParameter("setting-careplan-date-state", "Future");
                    }
                }
                else
                {
                    data_model.SetLocalParameter("setting-careplan-date-state", "Future");
                }

				// GotoCarePlan() is evaluated here, and its result is handed to ShowConfirmation.
				_save.ShowConfirmation(GotoCarePlan());
			};

			// Changes to next review date picker
            _ed_review_date_picker.MinimumDate = DateTime.Now;
            // A review can be picked from today up to one year ahead.
            _ed_review_date_picker.MaximumDate = DateTime.Now.AddYears(1);

            // Input restrictions for measurements
			_aa_peakflow.TextChanged += (sender, e) =>
			{
				// Each peak flow field passes 900 as its limit; the pre-sport field below passes
				// 2, and the two puff fields pass 9.
				EnforceNumericInput(_aa_peakflow, e, 900);
			};
			_fw_peakflow.TextChanged += (sender, e) =>
			{
				EnforceNumericInput(_fw_peakflow, e, 900);
			};
			_ed_peakflow.TextChanged += (sender, e) =>
			{
				EnforceNumericInput(_ed_peakflow, e, 900);
			};
			_ed_sport.TextChanged += (sender, e) =>
			{
				EnforceNumericInput(_ed_sport, e, 2);
			};
            _ed_review_location.TextChanged += (sender, e) =>
            {
                // The location is free text, so it uses HelpWithTextInput rather than a numeric
                // limit.
                HelpWithTextInput(sender, e);
            };
            _fw_puffs.TextChanged += (sender, e) =>
			{
				EnforceNumericInput(_fw_puffs, e, 9);
			};
			_aa_puffs.TextChanged += (sender, e) =>
			{
				EnforceNumericInput(_aa_puffs, e, 9);
			};

			// Existing information from parent
			if (main.cpo != null && main.cpo.asthma != null)
			{
				// The stored dose is shown as it is, because 0 is a valid pre-sport dose and an
				// empty field would fail validation.
				_ed_sport.Text = main.cpo.asthma.pre_sport_reliever_dose.ToString();

				// If the stored date string cannot be parsed, both pickers fall back to the
				// current date and time.
				if (main.cpo.asthma.next_review != null)
				{
					TimeSpan next_review_time;
					DateTime now;

					DateTime next_review_datetime;
					if (DateTime.TryParse(main.cpo.asthma.next_review.date_time, out next_review_datetime))
					{
						// Only hours and minutes are kept, with days set to 0, to match what the
						// time picker holds.
						next_review_time = new TimeSpan(0, next_review_datetime.Hour, next_review_datetime.Minute, 0);
						_ed_review_date_picker.Date = next_review_datetime.Date;
					}
					else
					{
						now = DateTime.Now;
						next_review_time = new TimeSpan(0, now.Hour, now.Minute, 0);
						_ed_review_date_picker.Date = now.Date;
					}
					_ed_review_time_picker.Time = next_review_time;
					_ed_review_location.Text = main.cpo.asthma.next_review.location;
				}

				if (main.cpo.asthma.peak_flow_thresholds != null)
				{
					// A threshold of 0 is shown as an empty field, so it displays the hint instead
					// of "0". For example, {0, 300, 150} leaves _ed_peakflow empty.
					_ed_peakflow.Text = (main.cpo.asthma.peak_flow_thresholds[0] == 0) ? "" : main.cpo.asthma.peak_flow_thresholds[0].ToString();
					_fw_peakflow.Text = (main.cpo.asthma.peak_flow_thresholds[1] == 0) ? "" : main.cpo.asthma.peak_flow_thresholds[1].ToString();
					_aa_peakflow.Text = (main.cpo.asthma.peak_flow_thresholds[2] == 0) ? "" : main.cpo.asthma.peak_flow_thresholds[2].ToString();
				}

				if (main.cpo.asthma.triggers != null)
				{
					foreach (var trigger in main.cpo.asthma.triggers)
					{
						if (trigger.Length > 0)
						{
							// Empty names are skipped. Assigning through the indexer adds any name
							// that is not already a key, and that name then also shows up in the
							// picker.
							list_of_triggers[trigger] = true;
						}
					}
				}

				// As with the thresholds, a dose of 0 is shown as an empty field.
				_aa_puffs.Text = (main.cpo.asthma.asthma_attack_reliever_dose == 0) ? "" : main.cpo.asthma.asthma_attack_reliever_dose.ToString();
				_fw_puffs.Text = (main.cpo.asthma.fw_reliever_dose_puffs == 0) ? "" : main.cpo.asthma.fw_reliever_dose_puffs.ToString();

			}

			_add_trigger.Clicked += (sender, e) =>
			{
				// Reads the picker's current item as a trigger name.
				var selected_trigger = _ed_triggers_picker.SelectedItem.ToString();

				// A trigger that is already selected is not added again, and nothing visible
				// changes.
				if (!list_of_triggers[selected_trigger])
				{
					list_of_triggers[selected_trigger] = true;
					UpdateTriggers();

					_add_trigger.IsVisible = false;
					_triggers_confirmation.IsVisible = true;
					// Shows the confirmation for one second. The UI changes after the delay are
					// sent to the main thread because the continuation may run elsewhere. The
					// button comes back disabled while the same trigger is still selected.
					Task.Delay(1000).ContinueWith(task =>
					{
						Device.BeginInvokeOnMainThread(() =>
						{
							_add_trigger.IsVisible = true;
							_add_trigger.IsEnabled = false;
							_triggers_confirmation.IsVisible = false;
                        });
					});
				}
			};

			_ed_triggers_picker.SelectedIndexChanged += (sender, e) =>
			{
				// Whenever the picker selection changes, the add button's state is recomputed.
				SetAddTriggersButtonState();
			};

			// Runs after the stored plan is loaded, so triggers added from it are offered in the
			// picker as well.
			foreach (var key in list_of_triggers.Keys)
			{
				_ed_triggers_picker.Items.Add(key);
			}

			// Refreshes the trigger display once the stored selections are in list_of_triggers.
			UpdateTriggers();

			// Runs after the fields are filled, so the loaded values get normal styling and empty
			// fields get hint styling.
			DecreasePlaceholderFont();

			#region Help messages for invalid input
			// In each pair of handlers, tapping the warning icon or its message toggles that
			// message's visibility.
			_ed_peakflow_input_invalid.OnClickEvent += (sender, e) =>
			{
				_invalid_ed_peakflow_input_help_msg.IsVisible = !_invalid_ed_peakflow_input_help_msg.IsVisible;
			};
			_invalid_ed_peakflow_input_help_msg.OnClickEvent += (sender, e) =>
			{
				_invalid_ed_peakflow_input_help_msg.IsVisible = !_invalid_ed_peakflow_input_help_msg.IsVisible;
			};

			_ed_sport_input_invalid.OnClickEvent += (sender, e) =>
			{
				_invalid_ed_sport_input_help_msg.IsVisible = !_invalid_ed_sport_input_help_msg.IsVisible;
			};
			_invalid_ed_sport_input_help_msg.OnClickEvent += (sender, e) =>
			{
				_invalid_ed_sport_input_help_msg.IsVisible = !_invalid_ed_sport_input_help_msg.IsVisible;
			};

			_ed_review_date_input_invalid.OnClickEvent += (sender, e) =>
			{
				_invalid_ed_review_date_input_help_msg.IsVisible = !_invalid_ed_review_date_input_help_msg.IsVisible;
			};
			_invalid_ed_review_date_input_help_msg.OnClickEvent += (sender, e) =>
			{
				_invalid_ed_review_date_input_help_msg.IsVisible = !_invalid_ed_review_date_input_help_msg.IsVisible;
			};

			_ed_review_location_input_invalid.OnClickEvent += (sender, e) =>
			{
				_invalid_ed_review_location_input_help_msg.IsVisible = !_invalid_ed_review_location_input_help_msg.IsVisible;
			};
			_invalid_ed_review_location_input_help_msg.OnClickEvent += (sender, e) =>
			{
				_invalid_ed_review_location_input_help_msg.IsVisible = !_invalid_ed_review_location_input_help_msg.IsVisible;
			};

			_fw_peakflow_input_invalid.OnClickEvent += (sender, e) =>
			{
				_invalid_fw_peakflow_input_help_msg.IsVisible = !_invalid_fw_peakflow_input_help_msg.IsVisible;
			};
			_invalid_fw_peakflow_input_help_msg.OnClickEvent += (sender, e) =>
			{
				_invalid_fw_peakflow_input_help_msg.IsVisible = !_invalid_fw_peakflow_input_help_msg.IsVisible;
			};

			_fw_puffs_input_invalid.OnClickEvent += (sender, e) =>
			{
				_invalid_fw_puffs_input_help_msg.IsVisible = !_invalid_fw_puffs_input_help_msg.IsVisible;
			};
			_invalid_fw_puffs_input_help_msg.OnClickEvent += (sender, e) =>
			{
				_invalid_fw_puffs_input_help_msg.IsVisible = !_invalid_fw_puffs_input_help_msg.IsVisible;
			};

			_aa_peakflow_input_invalid.OnClickEvent += (sender, e) =>
			{
				_invalid_aa_peakflow_input_help_msg.IsVisible = !_invalid_aa_peakflow_input_help_msg.IsVisible;
			};
			_invalid_aa_peakflow_input_help_msg.OnClickEvent += (sender, e) =>
			{
				_invalid_aa_peakflow_input_help_msg.IsVisible = !_invalid_aa_peakflow_input_help_msg.IsVisible;
			};

			_aa_puffs_input_invalid.OnClickEvent += (sender, e) =>
			{
				_invalid_aa_puffs_input_help_msg.IsVisible = !_invalid_aa_puffs_input_help_msg.IsVisible;
			};
			_invalid_aa_puffs_input_help_msg.OnClickEvent += (sender, e) =>
			{
				_invalid_aa_puffs_input_help_msg.IsVisible = !_invalid_aa_puffs_input_help_msg.IsVisible;
			};
			#endregion
		}

		/// <summary>
		/// An entry with text gets plain font and the page text color. An empty entry gets italic
		/// font and the hint color.
		/// </summary>
		private void DecreasePlaceholderFont()
		{
			foreach (Activ8Entry entry in list_of_entry_boxes)
			{
				if (!String.IsNullOrEmpty(entry.Text))
				{
					entry.FontAttributes = FontAttributes.None;
					entry.TextColor = Theme.GetTheme().PageTextColor;
				}
				else
				{
					entry.FontAttributes = FontAttributes.Italic;
					entry.TextColor = Theme.GetTheme().HintTextColor;
				}
			}
		}

		/// <summary>
		/// Checks if inputs for forms are valid.
		/// </summary>
		/// <returns><c>true</c>, if inputs are all valid, <c>false</c> otherwise.</returns>
		private Boolean ValidInputs()
		{
			bool valid = true;
			bool scrollInput = false;
			View firstInputInvalid = null;

			// Pairs each numeric entry with its warning icon. The review location is not part of
			// this map, so it is not checked here.
			Dictionary<Activ8Entry, Activ8ClickableImage> correspondingInvalidInput = new Dictionary<Activ8Entry, Activ8ClickableImage>
			{
				{ _ed_peakflow, _ed_peakflow_input_invalid },
				{ _ed_sport, _ed_sport_input_invalid },
				{ _fw_peakflow, _fw_peakflow_input_invalid },
				{ _fw_puffs, _fw_puffs_input_invalid },
				{ _aa_peakflow, _aa_peakflow_input_invalid },
				{ _aa_puffs, _aa_puffs_input_invalid }
			};

			foreach (var kvp in correspondingInvalidInput)
			{
				int enteredValue;
				int inputValueMin = -1;
				int inputValueMax = -1;

				// An empty field counts as invalid, and its icon is shown.
				if (!String.IsNullOrEmpty(kvp.Key.Text))
				{
					enteredValue = int.Parse(kvp.Key.Text);
					// The ranges are inclusive: 50–900 for peak flows, 0–2 for the pre-sport dose
					// and 1–9 for puffs. For example, a peak flow of 40 is below 50, so its icon
					// shows.
					if (kvp.Key == _ed_peakflow || kvp.Key == _fw_peakflow || kvp.Key == _aa_peakflow)
					{
						inputValueMin = 50;
						inputValueMax = 900;
					}
					if (kvp.Key == _ed_sport)
					{
						inputValueMin = 0;
						inputValueMax = 2;
					}
					if(kvp.Key == _fw_puffs || kvp.Key == _aa_puffs)
					{
						inputValueMin = 1;
						inputValueMax = 9;
					}

					// A failing field shows its icon. A passing field hides its icon, which clears
					// any warning left from an earlier save attempt.
					if (enteredValue < inputValueMin || enteredValue > inputValueMax)
					{
						kvp.Value.IsVisible = true;
						if (firstInputInvalid == null)
						{
							// Only the first invalid entry met in the loop is remembered as the
							// one to draw attention to.
							firstInputInvalid = kvp.Key;
						}
						valid = false;
					}
					else
					{
						kvp.Value.IsVisible = false;
					}
				}
				else
				{
					kvp.Value.IsVisible = true;
					if (firstInputInvalid == null)
					{
						firstInputInvalid = kvp.Key;
					}
					valid = false;
				}
			}

			if (!valid)
			{
				// With scrollInput set to false above, the first invalid entry receives focus
				// rather than the view scrolling to it.
				if (!scrollInput)
				{
					firstInputInvalid.Focus();
				}
				else
				{
					this.ScrollToAsync(0, firstInputInvalid.Y, true);
				}
			}

			return valid;
		}
	}
}
