/*
 * Builds a form that adds one entry to the care plan schedule. The user picks an activity
 * (measurement, survey or care plan review), the matching data or survey type, and a daily, weekly
 * or monthly repeat with a time of day. Each picker's change handler first adjusts which controls
 * are visible and fills in default choices, then re-checks InputsValid to enable or disable the
 * save button. SaveAction turns the chosen repeat into a DTSTART/RRULE text starting today and
 * appends the new entry to the schedule list held by the CarePlanPage. It then saves that list
 * through the page's data model and refreshes the page and the schedule view.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using Miberio;
using Vernacular.Xaml;

namespace Asthma
{
	public partial class CarePlanScheduleSetup : ScrollView
	{
		/// <summary>
		/// main supplies cpo, cpo_guid and data_model for saving; schedule_page is refreshed after
		/// each save.
		/// </summary>
		CarePlanPage main;
		CarePlanSchedule schedule_page;

		/// <summary>
		/// Parallel to the picker items: picker index i maps to element i of these lists, which
		/// SaveAction relies on to read the Tracker.
		/// </summary>
		List<MetaData> _data_types;
		List<MetaData> _survey_types;

		/// <summary>
		/// Morning is the time for the daily defaults; evening is the time for the weekly defaults
		/// and for step-type measurements.
		/// </summary>
		TimeSpan _morning = TimeSpan.Parse("08:00:00");
		TimeSpan _evening = TimeSpan.Parse("18:00:00");

		public CarePlanScheduleSetup(CarePlanPage _main, CarePlanSchedule _schedule_page)
		{
			// Assigned before InitializeComponent, so the theme resources are in place when the
			// XAML elements are built.
			Resources = Theme.GetResourceDictionary();

			main = _main;
			schedule_page = _schedule_page;

			InitializeComponent();

			_data_types = new List<MetaData>();
			_survey_types = new List<MetaData>();

			_date_range_time_picker.Time = _morning;

			_activity_picker.Items.Add("Take a measurement");
			_activity_picker.Items.Add("Take a survey");
			_activity_picker.Items.Add("Review care plan");
			_save.Clicked += SaveAction;

			// Visibility is updated before validation because InputsValid skips hidden pickers.
			_activity_picker.SelectedIndexChanged += (sender, e) =>
			{
				UpdatePickerSelect();
				_save.IsEnabled = InputsValid();
			};

			_data_type_picker.SelectedIndexChanged += (sender, e) =>
			{
				DataTypePickerSelect();
				_save.IsEnabled = InputsValid();
			};

			_survey_type_picker.SelectedIndexChanged += (sender, e) =>
			{
				SurveyTypePickerSelect();
				_save.IsEnabled = InputsValid();
			};

			// The order added here fixes the picker index that SaveAction uses to look up each
			// type.
			_data_types.Add(MetaData.STEPS);
			_data_types.Add(MetaData.SYS);
			_data_types.Add(MetaData.DIA);
			_data_types.Add(MetaData.PULSE);
			_data_types.Add(MetaData.OXYGEN);
			_data_types.Add(MetaData.WEIGHT);
			_data_types.Add(MetaData.HEIGHT);
			_data_types.Add(MetaData.PAIN_SCORE);
			_data_types.Add(MetaData.APPETITE);
			_data_types.Add(MetaData.BREATHING);
			_data_types.Add(MetaData.COUGH);
			_data_types.Add(MetaData.ENERGY);
			_data_types.Add(MetaData.WELLNESS);
			_data_types.Add(MetaData.BLOOD_GLUCOSE_MMOL);
			_data_types.Add(MetaData.BLOOD_KETONE_MMOL);
			_data_types.Add(MetaData.PEF);
			_data_types.Add(MetaData.FEV);
			_data_types.Add(MetaData.BODY_TEMPERATURE);
			_data_types.Add(MetaData.ROOM_TEMPERATURE);
				
			foreach (MetaData s in _data_types)
			{
				_data_type_picker.Items.Add(s.Label);
			}

			// The third entry here, at index 2, is the one SurveyTypePickerSelect treats as daily.
			_survey_types.Add(MetaData.ASTHMA_OVER12_SURVEY);
			_survey_types.Add(MetaData.ASTHMA_UNDER12_SURVEY);
			_survey_types.Add(MetaData.ASTHMA_QUICK_SURVEY);

			foreach (MetaData s in _survey_types)
			{
				_survey_type_picker.Items.Add(s.Label);
			}

			_date_range_picker.Items.Add("Daily");
			_date_range_picker.Items.Add("Weekly");
			_date_range_picker.Items.Add("Monthly");

			// Weekly shows the weekday picker; Monthly shows the weekday picker plus First/Last,
			// because the monthly rule combines both (Last with Friday gives -1FR).
			_date_range_picker.SelectedIndexChanged += (sender, e) =>
			{
				switch (_date_range_picker.SelectedIndex)
				{
					// Daily
					case 0:
						_date_range_time_container.IsVisible = true;
						_date_range_weekly_container.IsVisible = false;
						_date_range_weekly_picker.IsVisible = false;
						_date_range_monthly_picker.IsVisible = false;
						break;

					// Weekly
					case 1:
						_date_range_time_container.IsVisible = true;
						_date_range_weekly_container.IsVisible = true;
						_date_range_weekly_picker.IsVisible = true;
						_date_range_monthly_picker.IsVisible = false;
						break;

					// Monthly
					case 2:
						_date_range_time_container.IsVisible = true;
						_date_range_weekly_container.IsVisible = true;
						_date_range_weekly_picker.IsVisible = true;
						_date_range_monthly_picker.IsVisible = true;
						break;
				}
				_save.IsEnabled = InputsValid();
			};

			_date_range_weekly_picker.Items.Add("Monday");
			_date_range_weekly_picker.Items.Add("Tuesday");
			_date_range_weekly_picker.Items.Add("Wednesday");
			_date_range_weekly_picker.Items.Add("Thursday");
			_date_range_weekly_picker.Items.Add("Friday");
			_date_range_weekly_picker.Items.Add("Saturday");
			_date_range_weekly_picker.Items.Add("Sunday");

			_date_range_monthly_picker.Items.Add("First");
			_date_range_monthly_picker.Items.Add("Last");

			// Day and first/last choices only affect validity, not layout.
			_date_range_weekly_picker.SelectedIndexChanged += (sender, e) => _save.IsEnabled = InputsValid();
			_date_range_monthly_picker.SelectedIndexChanged += (sender, e) => _save.IsEnabled = InputsValid();

			// The activity picker starts with no selection (index -1), so no case matches and the
			// XAML's initial visibility is kept.
			UpdatePickerSelect();
		}

		/// <summary>
		/// The survey at index 2 gets a daily morning repeat; any other survey gets the weekly
		/// evening defaults.
		/// </summary>
		void SurveyTypePickerSelect()
		{
			if (_survey_type_picker.SelectedIndex == 2)
			{
				SetPickersDailyDefaults();
			}
			else
			{
				SetPickersWeeklyDefaults();
			}
		}

		/// <summary>
		/// Matches on the displayed label text. Setting _date_range_picker.SelectedIndex here fires
		/// its handler, which updates the range layout.
		/// </summary>
		void DataTypePickerSelect()
		{
			switch (_data_type_picker.SelectedItem.ToString())
			{
				case "Steps":
				case "Distance":
				case "Duration":
					_date_range_picker.SelectedIndex = 0;
					_date_range_time_picker.Time = _evening;
					break;
				case "Weight":
					SetPickersWeeklyDefaults();
					break;
				default:
					SetPickersDailyDefaults();
					break;
			}
		}

		/// <summary>
		/// Only care plan review forces a weekly repeat; measurement and survey leave the repeat
		/// choice to the type pickers' handlers.
		/// </summary>
		void UpdatePickerSelect()
		{
			switch (_activity_picker.SelectedIndex)
			{
				// Measure
				case 0:
					DataContainerVisible(true);
					SurveyContainerVisible(false);

					_date_range_container.IsVisible = true;
					_date_range_time_container.IsVisible = true;
					_date_range_weekly_container.IsVisible = false;
					_date_range_weekly_picker.IsVisible = false;
					_date_range_monthly_picker.IsVisible = false;
					break;

				// Survey
				case 1:
					DataContainerVisible(false);
					SurveyContainerVisible(true);

					_date_range_container.IsVisible = true;
					_date_range_time_container.IsVisible = true;
					_date_range_weekly_container.IsVisible = false;
					_date_range_weekly_picker.IsVisible = false;
					_date_range_monthly_picker.IsVisible = false;
					break;

				// Care Plan
				case 2:
					DataContainerVisible(false);
					SurveyContainerVisible(false);

					_date_range_container.IsVisible = true;
					_date_range_time_container.IsVisible = true;
					_date_range_weekly_container.IsVisible = true;
					_date_range_weekly_picker.IsVisible = true;
					_date_range_monthly_picker.IsVisible = false;
					SetPickersWeeklyDefaults();
					break;
			}
		}

		void SetPickersWeeklyDefaults()
		{
			// Triggers the range picker's handler, which reveals the weekday picker; index 5 is
			// Saturday in the weekday list.
			_date_range_picker.SelectedIndex = 1;
			_date_range_weekly_picker.SelectedIndex = 5;
			_date_range_time_picker.Time = _evening;
		}

		void SetPickersDailyDefaults()
		{
			_date_range_picker.SelectedIndex = 0;
			_date_range_time_picker.Time = _morning;
		}

		/// <summary>
		/// Returns false at the first visible picker with no selection, so only the controls the
		/// current layout shows must be filled in.
		/// </summary>
		bool InputsValid()
		{
			List<Picker> _pickers = new List<Picker>();

			_pickers.Add(_activity_picker);
			_pickers.Add(_data_type_picker);
			_pickers.Add(_survey_type_picker);
			_pickers.Add(_date_range_picker);
			_pickers.Add(_date_range_monthly_picker);
			_pickers.Add(_date_range_weekly_picker);

			foreach (var p in _pickers)
			{
				if (p.IsVisible && p.SelectedIndex == -1)
				{
					return false;
				}
			}

			return true;
		}

		void SurveyContainerVisible(bool visible)
		{
			_survey_type_picker.IsVisible = visible;
			_survey_type_container.IsVisible = visible;
		}

		void DataContainerVisible(bool visible)
		{
			_data_type_picker.IsVisible = visible;
			_data_type_container.IsVisible = visible;
		}

		void SaveAction(object o, EventArgs e)
		{
			// Clicks while the confirmation is showing are ignored, so a second tap does not add a
			// duplicate entry.
			if (_save.IsConfirming)
			{
				return;
			}

			string str = "";

			// The start is today's date at the picked time; for example, 18:05 gives the time part
			// T180500 and a daily rule.
			if (_date_range_picker.SelectedIndex == 0) {
				str = string.Format(
					"DTSTART;TZID=Europe/London:{0:0000}{1:00}{2:00}T{3:00}{4:00}00\n" +
					"RRULE:FREQ=DAILY",
					DateTime.Today.Year,
					DateTime.Today.Month, 
					DateTime.Today.Day,
					_date_range_time_picker.Time.Hours,
					_date_range_time_picker.Time.Minutes
				);
			}

			if (_date_range_picker.SelectedIndex == 1) {

				// Weekly maps weekday picker index 0 to 6 onto two-letter codes, so index 5 gives
				// SA.
				string day = "";
				switch (_date_range_weekly_picker.SelectedIndex)
				{
					case 0: day = "MO"; break;
					case 1: day = "TU"; break;
					case 2: day = "WE"; break;
					case 3: day = "TH"; break;
					case 4: day = "FR"; break;
					case 5: day = "SA"; break;
					case 6: day = "SU"; break;
				}

				str = string.Format(
					"DTSTART;TZID=Europe/London:{0:0000}{1:00}{2:00}T{3:00}{4:00}00\n" +
					"RRULE:FREQ=WEEKLY;BYWEEKDAY={5}",
					DateTime.Today.Year,
					DateTime.Today.Month, 
					DateTime.Today.Day,
					_date_range_time_picker.Time.Hours, 
					_date_range_time_picker.Time.Minutes,
					day
				);
			}

			if (_date_range_picker.SelectedIndex == 2) {

				// A + prefix counts from the start of the month and - from the end; for example,
				// First with Wednesday gives +1WE and Last with Sunday gives -1SU.
				string firstlast = (_date_range_monthly_picker.SelectedIndex == 0) ? "+" : "-";

				switch (_date_range_weekly_picker.SelectedIndex)
				{
					case 0: firstlast += "1MO"; break;
					case 1: firstlast += "1TU"; break;
					case 2: firstlast += "1WE"; break;
					case 3: firstlast += "1TH"; break;
					case 4: firstlast += "1FR"; break;
					case 5: firstlast += "1SA"; break;
					case 6: firstlast += "1SU"; break;
				}

				str = string.Format(
					"DTSTART;TZID=Europe/London:{0:0000}{1:00}{2:00}T{3:00}{4:00}00\n" +
					"RRULE:FREQ=MONTHLY;BYDAY={5}",
					DateTime.Today.Year,
					DateTime.Today.Month, 
					DateTime.Today.Day,
					_date_range_time_picker.Time.Hours, 
					_date_range_time_picker.Time.Minutes,
					firstlast
				);
			}

			// The action is "measure" for every activity; data_type is what tells the activities
			// apart.
			var tmp = new CarePlanPage.CarePlanScheduleObject
			{
				action = "measure",
				repeat = str
			};

			if (_activity_picker.SelectedIndex == 0) {
				// The picker index selects the same position in the parallel list built in the
				// constructor.
				tmp.data_type = _data_types[_data_type_picker.SelectedIndex].Tracker;
			}

			if (_activity_picker.SelectedIndex == 1) {
				tmp.data_type = _survey_types[_survey_type_picker.SelectedIndex].Tracker;
			}

			if (_activity_picker.SelectedIndex == 2) {
				// Care plan reviews use a fixed data_type string instead of a MetaData Tracker.
				tmp.data_type = "Care-Plan";
			}

			var _now = DateTime.Now;
			var _guid = Guid.NewGuid();

			// This fresh list is used only when the page has no care plan object or that object
			// has no schedule.
			List<CarePlanPage.CarePlanScheduleObject> _schedule = new List<CarePlanPage.CarePlanScheduleObject> {};

			var values = (new Dictionary<string,object> { { "schedule", _schedule } });

			if (main.cpo != null) 
			{
				if (main.cpo.schedule != null) 
				{
					// When a schedule exists, the new entry is added to that list itself rather
					// than to a copy.
					values["schedule"] = main.cpo.schedule;
				}
				if (main.cpo.asthma != null) 
				{
					// The existing asthma value is carried over so the saved record keeps it next
					// to the updated schedule.
					values["asthma"] = main.cpo.asthma;
				}
			}

			(values["schedule"] as List<CarePlanPage.CarePlanScheduleObject>).Add(tmp);

			// The record is written under a new Guid, with the current time for both timestamps,
			// and linked to the page's cpo_guid.
			main.data_model.SetData(
				"app",
				_guid,
				_now,
				_now,
				main.cpo_guid,
				(new Dictionary<string, object> {
					{ "Care-Plan", values }
				}),
				true, null, -1, null, false
			);

			// The page reloads its care plan object before the schedule view rebuilds from it; the
			// confirmation is shown last.
			main.UpdateCarePlanObject();
			schedule_page.UpdateSchedules();
			_save.ShowConfirmation();	
		}
	}
}
