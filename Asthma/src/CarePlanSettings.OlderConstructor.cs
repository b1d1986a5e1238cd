/*
 * The constructor builds the care-plan settings form and wires every handler on it. Saving
 * validates the inputs and collects the checked triggers. It packs doses, peak-flow thresholds and
 * the review date and location into an "asthma" dictionary, carries over any existing schedule
 * from the page's care-plan object, and stores the result as "Care-Plan" through the page's data
 * model. It then refreshes the page and records whether the review is past or future. Numeric
 * fields are capped through EnforceNumericInput, picking a trigger marks it and briefly shows a
 * confirmation, and each invalid-input marker toggles its help message.
 */
using System;
using System.Collections.Generic;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Vernacular;
using Miberio;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using SelviTro;

namespace Asthma
{
	public partial class CarePlanSettings : ScrollView
	{


		public CarePlanSettings (CarePlanPage main)
		{
			// InitializeComponent creates the named controls that Init and every handler below
			// use, so it has to run first.
			InitializeComponent ();
			Init ();

			_save.Clicked += (sender, e) => {
				// While the button is showing its confirmation, taps are ignored, so a second tap
				// cannot write another record with a fresh uuid.
				if(_save.IsConfirming)
				return;

				// If validation fails, the handler returns before anything is built or written.
				if(!ValidInputs()) return;
				System.DateTime now = DateTime.Now;
				Guid uuid = Guid.NewGuid ();

				// Only triggers whose flag is true are saved; for example {"dust": true, "pollen":
				// false} yields ["dust"].
				List<string> the_triggers = new List<string>();
				foreach (string key in list_of_triggers.Keys){
					if (list_of_triggers[key] == true){
						the_triggers.Add(key);
					}
				}
				// Empty fields are stored as 0 rather than passed to int.Parse. Peak-flow
				// thresholds are ordered ed, fw, aa. The review date_time joins the picker's date
				// with its hours and minutes, sets seconds to 0, and is formatted with
				// DateTime.ToString.
				Dictionary<string, object> i = new Dictionary<string, object>
				{
					{ "asthma_attack_reliever_dose", int.Parse(String.IsNullOrEmpty(_aa_puffs.Text) == true ? "0" : _aa_puffs.Text) },
					{ "fw_reliever_dose_puffs", int.Parse(String.IsNullOrEmpty(_fw_puffs.Text) == true ? "0" : _fw_puffs.Text) },
					{ "peak_flow_thresholds", new int[]{int.Parse(String.IsNullOrEmpty(_ed_peakflow.Text) == true ? "0" : _ed_peakflow.Text) ,int.Parse(String.IsNullOrEmpty(_fw_peakflow.Text) == true ? "0" : _fw_peakflow.Text) ,int.Parse(String.IsNullOrEmpty(_aa_peakflow.Text) == true ? "0" : _aa_peakflow.Text)} },
					{ "triggers", the_triggers },
					{ "asthmatic", true },
					{ "pre_sport_reliever_dose", int.Parse(String.IsNullOrEmpty(_ed_sport.Text) == true ? "0" : _ed_sport.Text) },
					{ "next_review", new Dictionary<string, object>
						{
							{ "date_time", (new DateTime (_ed_review_date_picker.Date.Year, _ed_review_date_picker.Date.Month, _ed_review_date_picker.Date.Day, _ed_review_time_picker.Time.Hours, _ed_review_time_picker.Time.Minutes, 0)).ToString () },
							{ "location", String.IsNullOrEmpty(_ed_review_location.Text) ? "" : _ed_review_location.Text }

						}
					},
				};
				Dictionary<string,object> o=new Dictionary<string,object> {
					{"asthma",i}
				};

				// r refers to the same dictionary as o, so "schedule" sits beside "asthma" in the
				// saved record.
				Dictionary<string,object> r = o;

				// The current schedule, when present, is put into the new record alongside the
				// settings.
				if( main.cpo != null && main.cpo.schedule != null)
				{
					r["schedule"] = main.cpo.schedule;
				}

				// Each save writes a record under a new uuid, with both timestamps set to the same
				// moment.
				main.data_model.SetData ("app", uuid, now, now, null, new Dictionary<string,object> {
					{"Care-Plan", r }
				});
				// Called after SetData so the page works from the record just written.
				main.UpdateCarePlanObject ();
				var dm = Miberio.CommonApp.CurrentCommonApp.getDataModel ();
				// A review set for today counts as "Past" only when its time is earlier than
				// now. An earlier date counts as "Past".
				if(_ed_review_date_picker.Date == DateTime.Now.Date)
				{
					// With the review set for today: 09:00 at 10:30 gives "Past", 14:00 gives
					// "Future", and a time equal to now gives "Future".
					if(_ed_review_time_picker.Time < DateTime.Now.TimeOfDay)
					{
						dm.SetLocalParameter("setting-careplan-date-state", "Past");
					}
					else {
						dm.SetLocalParameter ("setting-careplan-date-state", "Future");
					}
				}
				else if(_ed_review_date_picker.Date < DateTime.Now.Date) {
					dm.SetLocalParameter ("setting-careplan-date-state", "Past");
				}
				else {
					dm.SetLocalParameter ("setting-careplan-date-state", "Future");
				}
				// GotoCarePlan() is called here, before the confirmation appears, and its return
				// value is handed to ShowConfirmation.
				_save.ShowConfirmation(GotoCarePlan());
			};



			_aa_peakflow.TextChanged += (sender, e) => {
				// The last argument is each field's cap: 900 for peak flows, 2 for the sport dose,
				// 9 for puffs.
				EnforceNumericInput(_aa_peakflow, e, 900);

			};

			_fw_peakflow.TextChanged += (sender, e) => {

				EnforceNumericInput(_fw_peakflow, e, 900);
			};
			_ed_peakflow.TextChanged += (sender, e) =>
				{
					EnforceNumericInput(_ed_peakflow, e, 900);
				};
			_ed_sport.TextChanged += (sender, e) => {
				EnforceNumericInput(_ed_sport, e, 2);
			};
			_ed_review_location.TextChanged += (sender, e) => {
				// Location is free text, so it goes through HelpWithTextInput instead of the
				// numeric check.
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
			_ed_triggers_picker.SelectedIndexChanged+= (sender, e) => {
				// Choosing a trigger that is already marked changes nothing.
				if(!list_of_triggers[_ed_triggers_picker.SelectedItem.ToString()])
				{
					list_of_triggers[_ed_triggers_picker.SelectedItem.ToString()]=true;
					UpdateTriggers();
					_add_trigger.IsVisible=false;
					_triggers_confirmation.IsVisible=true;
					// The continuation runs off the UI thread, so after one second the controls
					// are changed on the main thread. The add button comes back disabled and the
					// confirmation is hidden.
					Task.Delay(1000).ContinueWith((arg)=>
						{
							Device.BeginInvokeOnMainThread(()=>{
								_add_trigger.IsVisible=true;
								_add_trigger.IsEnabled=false;
								_triggers_confirmation.IsVisible=false;
							});
					});
				}
			};
			_ed_review_time_picker.TimeSelected += (sender, e) => {
				SetAddTriggersButtonState ();
			};

			// Clicked and DescriptionTap both flip the same help message, so either tap shows or
			// hides it.
			_ed_peakflow_input_invalid.Clicked+=(sender, e) => {
				_invalid_ed_peakflow_input_help_msg.IsVisible = !_invalid_ed_peakflow_input_help_msg.IsVisible;
			};
			_ed_peakflow_input_invalid.DescriptionTap+=(sender, e) => {
				_invalid_ed_peakflow_input_help_msg.IsVisible = !_invalid_ed_peakflow_input_help_msg.IsVisible;
			};

			_ed_sport_input_invalid.Clicked+=(sender, e) => {
				_invalid_ed_sport_input_help_msg.IsVisible = !_invalid_ed_sport_input_help_msg.IsVisible;
			};
			_ed_sport_input_invalid.DescriptionTap+=(sender, e) => {
				_invalid_ed_sport_input_help_msg.IsVisible = !_invalid_ed_sport_input_help_msg.IsVisible;
			};

			_ed_review_date_input_invalid.Clicked+=(sender, e) => {
				_invalid_ed_review_date_input_help_msg.IsVisible = !_invalid_ed_review_date_input_help_msg.IsVisible;
			};
			_ed_review_date_input_invalid.DescriptionTap+=(sender, e) => {
				_invalid_ed_review_date_input_help_msg.IsVisible = !_invalid_ed_review_date_input_help_msg.IsVisible;
			};

			_ed_review_location_input_invalid.Clicked+=(sender, e) => {
				_invalid_ed_review_location_input_help_msg.IsVisible = !_invalid_ed_review_location_input_help_msg.IsVisible;
			};
			_ed_review_location_input_invalid.DescriptionTap+=(sender, e) => {
				_invalid_ed_review_location_input_help_msg.IsVisible = !_invalid_ed_review_location_input_help_msg.IsVisible;
			};

			_fw_peakflow_input_invalid.Clicked+=(sender, e) => {
				_invalid_fw_peakflow_input_help_msg.IsVisible = !_invalid_fw_peakflow_input_help_msg.IsVisible;
			};
			_fw_peakflow_input_invalid.DescriptionTap+=(sender, e) => {
				_invalid_fw_peakflow_input_help_msg.IsVisible = !_invalid_fw_peakflow_input_help_msg.IsVisible;
			};

			_fw_puffs_input_invalid.Clicked+=(sender, e) => {
				_invalid_fw_puffs_input_help_msg.IsVisible = !_invalid_fw_puffs_input_help_msg.IsVisible;
			};
			_fw_puffs_input_invalid.DescriptionTap+=(sender, e) => {
				_invalid_fw_puffs_input_help_msg.IsVisible = !_invalid_fw_puffs_input_help_msg.IsVisible;
			};

			_aa_peakflow_input_invalid.Clicked+=(sender, e) => {
				_invalid_aa_peakflow_input_help_msg.IsVisible = !_invalid_aa_peakflow_input_help_msg.IsVisible;
			};
			_aa_peakflow_input_invalid.DescriptionTap+=(sender, e) => {
				_invalid_aa_peakflow_input_help_msg.IsVisible = !_invalid_aa_peakflow_input_help_msg.IsVisible;
			};

			_aa_puffs_input_invalid.Clicked+=(sender, e) => {
				_invalid_aa_puffs_input_help_msg.IsVisible = !_invalid_aa_puffs_input_help_msg.IsVisible;
			};
			_aa_puffs_input_invalid.DescriptionTap+=(sender, e) => {
				_invalid_aa_puffs_input_help_msg.IsVisible = !_invalid_aa_puffs_input_help_msg.IsVisible;
			};



		}
	}

}
