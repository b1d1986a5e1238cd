/*
 * Builds a scrolling detail view for one prescription: a header with icon, name, strength and
 * type, one row per schedule entry, an optional low-dose reminder row, and a notifications switch.
 * Schedule entries are string arrays read by position, and their time element drives both the row
 * icon and the row text. Toggling notifications and closing the medication each write records
 * through the shared data model, keyed to the prescription's guid. Closing asks for confirmation,
 * writes a completion record for every batch and then for the prescription, and hands a navigation
 * action to the remove button. Tapping the schedule area passes the prescription back to the main
 * page for editing.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using Vernacular;
using SelviTro;

namespace Miberio
{
	/// <summary>
	/// Page for displaying and changing schedules for a medication
	/// </summary>
	public partial class MedicationSummaryDetailSchedules : ScrollView
	{ 
		public string Title
		{
			get
			{ 
				return Catalog.GetString ("Medication Schedule"); 
			}
		}

		PrescriptionObject pr_obj;
		MedicationSummaryPage main_page;

		public MedicationSummaryDetailSchedules(MedicationSummaryPage _main_page, PrescriptionObject _pr_obj) 
		{
			main_page = _main_page;
			pr_obj = _pr_obj;

			Resources = Theme.GetResourceDictionary ();    

			InitializeComponent ();

			_med_icon.Source = GetIconForMedication (pr_obj);
			_name_lbl.Text = string.Format ("{0}", _pr_obj.name);
			_strength_lbl.Text = string.Format ("{0}", _pr_obj.strength);
			_type_lbl.Text = _pr_obj.type;

			PopulateSchedules ();


			// The switch state is set before the Toggled handler is attached, so showing the page
			// does not write a record.
			var toggled_on = true;
			if (!pr_obj.schedule_obj.enable_notifications) 
			{
				toggled_on = false;
			}

			_notification_switch.IsToggled = toggled_on;
			_notification_switch.Toggled += UpdateNotification (_pr_obj);

			_remove.Clicked += DoCloseConfirm;
			_schedule_stack_clickable.OnClickEvent += delegate {
				_main_page.EditSchedule(_pr_obj);
			};

			_remove_help.OnClickEvent += delegate {
				_remove_help_msg.IsVisible = !_remove_help_msg.IsVisible;
			};

			_remove_help_msg.OnClickEvent += delegate {
				_remove_help_msg.IsVisible = !_remove_help_msg.IsVisible;
			};
		}

		/// <summary>
		/// Returns a closure that stores the new flag and writes a Prescription-Schedule record
		/// holding the current schedule and flag, tied to the prescription guid. The previous
		/// schedule guid is sent as the record id.
		/// </summary>
		EventHandler<ToggledEventArgs> UpdateNotification(PrescriptionObject _pr_obj)
		{
			return (s, e) =>
			{
				pr_obj.schedule_obj.enable_notifications = e.Value;

				DataModel dataModel = CommonApp.CurrentCommonApp.getDataModel();
				DateTime now = DateTime.Now;

				var Guid = System.Guid.NewGuid();
				string app = "app";
				System.Guid unique_id = Guid;
				DateTime data_time = now;
				DateTime recorded_time = now;
				string id = pr_obj.schedule_obj.guid;
				var previous_schedule = new Dictionary<string, object>{
					{ "schedule", _pr_obj.schedule_obj.schedule },
					{ "enable_notifications", pr_obj.schedule_obj.enable_notifications }
				};
				var dict = new Dictionary<string,object>
				{
					{ "Prescription-Schedule", previous_schedule },
				};

				dataModel.SetData(
					app,
					unique_id,
					data_time,
					recorded_time, 
					id,
					dict, 
					true, 
					pr_obj.guid, 
					-1);

				// The new record's guid replaces the schedule guid after the write, so the next
				// toggle sends this record's guid as its id.
				_pr_obj.schedule_obj.guid = Guid.ToString ();

			};
		}

		void PopulateSchedules()
		{
			// Rows are built in a queued main-thread callback, so they appear after the
			// constructor returns.
			Xamarin.Forms.Device.BeginInvokeOnMainThread (() => 
			{
				// Elements are read by position: 1 is the dose frequency, 2 the dose text, 3 the
				// time. Missing elements leave empty strings.
				foreach(string[] schedule in pr_obj.schedule_obj.schedule)
				{
					var sched_stack = new StackLayout 
					{
						Orientation = StackOrientation.Horizontal,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Padding = new Thickness (5, 0),
					};

					var bullet_img = new Image {
						Source = "bb2_alarms",
						HeightRequest = 24
					};

					string time_of_day = "";
					string dose_freq = "";
					string dose = "";

					if(schedule.Length > 1)
						dose_freq = schedule [1];

					if(schedule.Length > 2)
					{
						dose = schedule [2];
						// For a frequency of "1" the last character of the dose is dropped, so
						// "puffs" becomes "puff".
						if(dose_freq == "1")
							dose = dose.Substring (0, dose.Length - 1);
					}

					if(schedule.Length > 3)
						time_of_day = schedule [3];

					var tod_img = new Image {
						Source = Get_time_of_day_icon (time_of_day),
						WidthRequest = 24
					};


					var sched_lbl = new Label () 
					{ 
						Text = string.Format("Take {0} {1} {2}", dose_freq, dose, Nice_time(time_of_day)), 
						TextColor = Theme.GetTheme().PageTextColor,
						FontSize = 14,
						VerticalOptions = LayoutOptions.FillAndExpand,
						VerticalTextAlignment = TextAlignment.Center,
						HorizontalTextAlignment = TextAlignment.Center, 
						HorizontalOptions = LayoutOptions.CenterAndExpand,
					};

					sched_stack.Children.Add(bullet_img);
					sched_stack.Children.Add (tod_img);
					sched_stack.Children.Add(sched_lbl);

					_sched_stack_outer.Children.Add(sched_stack);


				}

				// A notify value of -1 means no reminder row. The outer reminder stack is made
				// visible only here.
				if (pr_obj.notify != -1) {
					var reminder_img = new Image {
						Source = "low_med",
						HeightRequest = 24
					};


					var reminder_lbl = new Label () { 
						Text = string.Format ("Show reminder when down to {0} doses", pr_obj.notify),
						TextColor = Theme.GetTheme ().PageTextColor,
						FontSize = 14,
						VerticalOptions = LayoutOptions.FillAndExpand,
						HorizontalOptions = LayoutOptions.CenterAndExpand,
						VerticalTextAlignment = TextAlignment.Center,
					};

					var reminder_stack = new StackLayout 
			{ 
				Orientation = StackOrientation.Horizontal, 
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness (13, 0, 0, 0),
			};

					reminder_stack.Children.Add (reminder_img);
					reminder_stack.Children.Add (reminder_lbl);

					_reminder_stack_outer.Children.Add (reminder_stack);
					_reminder_stack_outer.IsVisible = true;
				}


				// The divider is added whether or not a reminder row was added.
				_reminder_stack_outer.Children.Add (new Activ8DividingBar ());

			});
		}

		async void DoCloseConfirm(object sender, EventArgs args) 
		{
			// Returns early while the remove button is showing its confirmation, so further taps
			// do nothing.
			if (_remove.IsConfirming)
				return;

			var has_open_batches = false;
			// A batch is open when total doses minus taken doses is above zero. The loop stops at
			// the first open batch, which only changes the message.
			for(var i = 0; i < pr_obj.batches.Count; i++)
			{
				var total_doses = pr_obj.batches [i].total_doses;
				var doses_taken = pr_obj.batches [i].taken_doses.Count;

				if ((total_doses - doses_taken) > 0) 
				{
					has_open_batches = true;
					break;
				}

			}

			var confirmation_msg = "\r\nAre you sure you want to close this medication?\r\n";

			if (has_open_batches) 
			{
				confirmation_msg += "\r\nThis medication contains non-empty batches\r\n\r\nClosing the medication will result in closing those batches";
			}

			var user_wants_to_remove = await Application.Current.MainPage.DisplayAlert (
				"Close medication?",
				confirmation_msg,
				"Close medication",
				"Cancel");

			if (user_wants_to_remove) 
			{
				DateTime now;

				// Every batch is closed, empty or not, before the prescription's completion record
				// is written.
				foreach (var b in pr_obj.batches) 
				{
					Close_batch (b);    
				}

				DataModel dataModel = CommonApp.CurrentCommonApp.getDataModel ();
				now = DateTime.Now;
				var dict = new Dictionary<string,object> 
				{
					{ "Prescription-Complete", new Dictionary<string,object>{ {"deleted", 1} } }
				};

				dataModel.SetData (
					"app",
					System.Guid.NewGuid (),
					now,
					now,
					null,
					dict,
					true,
					pr_obj.guid, 
					-1);

				_remove.ShowConfirmation (GotoMedication ());

			}
		}

		/// <summary>
		/// Writes an empty Prescription-Batch-Complete record against the batch guid, with a fresh
		/// record guid and a null id.
		/// </summary>
		void Close_batch(PrescriptionBatchObject _batch)
		{
			DataModel dataModel = CommonApp.CurrentCommonApp.getDataModel ();
			var now = DateTime.Now;
			var dict = new Dictionary<string,object>
			{
				{ "Prescription-Batch-Complete", new Dictionary<string, object>() }
			};

			dataModel.SetData (
				"app",
				System.Guid.NewGuid (),
				now,
				now,
				null,
				dict,
				true,
				_batch.guid, 
				-1);
		}

		/// <summary>
		/// Expects two-digit "HH:mm" text. For example, "14:30" gives afternoon and PM, hour 2, so
		/// the result is "every afternoon\r\nat 2:30 PM". "12:00" gives "every day\r\nat 12:00
		/// noon", and "00:15" gives "every night\r\nat 0:15 AM".
		/// </summary>
		string Nice_time(string time)
		{
			// Text without a colon, including the empty default, is treated as an as-needed dose.
			if (!time.Contains (":"))
				return "when needed";
			
			var hour = int.Parse (time.Substring (0, 2));
			var min = time.Substring (3, 2);
			var tod = "morning";
			var am_or_pm = "AM";

			if (hour >= 0 && hour < 6)
				tod = "night";
			else if (hour == 12)
			{
				am_or_pm = "noon";
				tod = "day";
			}
			else if (hour > 12 && hour < 18)
				tod = "afternoon";
			else if (hour >= 18 && hour < 22)
				tod = "evening";
			else if (hour >= 22)
				tod = "night";

			if (hour > 12) 
			{
				am_or_pm = "PM";
				hour = hour - 12;
			}

			return "every " + tod + "\r\nat " + hour + ":" + min + " " + am_or_pm;
		}

		/// <summary>
		/// Uses the same "HH" prefix as Nice_time. Hours 0–5 and 22–23 give night, 6–11 sun_rise,
		/// 12–17 mid_day and 18–21 sun_set. Without a colon it returns an empty source.
		/// </summary>
		string Get_time_of_day_icon(string _time)
		{
			if (!_time.Contains (":"))
				return "";
			
			var hour = int.Parse (_time.Substring (0, 2));
			var icon = "sun_rise";

			if (hour >= 0 && hour < 6 || hour >= 22)
				icon = "night";
			else if (hour >= 12 && hour < 18)
				icon = "mid_day";
			else if (hour >= 18 && hour < 22)
				icon = "sun_set";

			return icon;
		}

		ImageSource GetIconForMedication(PrescriptionObject pr_obj)
		{
			switch (pr_obj.type) 
			{
			case MedicationTypes.PREVENTER:
				// Preventer names are compared in lower case, so "Seretide" and "seretide" get the
				// same icon.
				switch (pr_obj.name.ToLower ())
				{
				case "seretide":
					return "preventer_purple";
				case "flixotide":
					return "preventer_orange";
				default:
					return "preventer";
				}
			case MedicationTypes.RELIEVER:
				return "reliever";
			default:
				return "generic_medication";
			}
		}

		/// <summary>
		/// Returns an action that, when run, posts navigation to the top-level medication area onto
		/// the main thread.
		/// </summary>
		Action GotoMedication() 
		{
			return delegate {
				Xamarin.Forms.Device.BeginInvokeOnMainThread (() => {
					CommonApp.CurrentCommonApp.TopLevel ("medication");
				});
			};
		}
	}
}
