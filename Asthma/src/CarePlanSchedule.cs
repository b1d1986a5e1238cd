/*
 * Shows a scrolling list of a care plan's scheduled actions and lets the user remove them. The
 * constructor wires the setup and privacy buttons, then UpdateSchedules builds one framed card per
 * entry in the page's care plan schedule: an action label chosen from its data type, plus day and
 * time text parsed from its repeat rule. Removing an entry edits the page's shared care plan
 * object in place, saves a copy through the page's data model, then rebuilds the list on the main
 * thread. SetUpMessages switches between the "no schedule" and info views whenever that list may
 * have changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using System.Text;


using Xamarin.Forms;
using Vernacular;

using Miberio;

namespace Asthma
{
	public partial class CarePlanSchedule : ScrollView
	{
		/// <summary>
		/// Owning page; its cpo, cpo_guid and data_model are read and written by this view, so both
		/// share one care plan object.
		/// </summary>
		CarePlanPage main = null;

		public CarePlanSchedule (CarePlanPage _main)
		{
			// Resources are set before InitializeComponent so the XAML it loads can resolve theme
			// resources.
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			main = _main;

			_setup.Clicked += (object sender, EventArgs e) =>
			{
				// The setup page gets this view as well as the page.
				CommonApp.CurrentCommonApp.PushDirect(new CarePlanScheduleSetup(main,this), Direction.LEFT);
			};

			_privacy.Clicked += (object sender, EventArgs e) =>
			{
				string url = "help/#/asthma/notification_privacy";
				string title = Catalog.GetString("Notification Privacy");

				CommonApp.CurrentCommonApp.PushDirect (WebFactory.MakeWebPage (url, title), Direction.LEFT); 
			};

			SetUpMessages ();


			UpdateSchedules ();
		}


		public void UpdateSchedules()
		{
			// Cards are cleared first so repeated calls after a removal don't duplicate entries.
			_schedules.Children.Clear ();
				

			// With no care plan or no schedule, the empty-state message is shown directly and no
			// cards are built.
			if (main.cpo == null) {
				_info.IsVisible = false;
				_no_schedule.IsVisible = true;
				return;
			}

			if (main.cpo.schedule == null) {
				_info.IsVisible = false;
				_no_schedule.IsVisible = true;
				return;
			}

			foreach (CarePlanPage.CarePlanScheduleObject cpso in main.cpo.schedule) {

				StackLayout _h = new StackLayout () {
					BackgroundColor = Theme.GetTheme ().PageLabelBGColor,
					Padding = 15,
					Orientation = StackOrientation.Vertical
				};

				Frame _f = new Frame () {
					BackgroundColor = Theme.GetTheme().PageLabelBGColor,
					BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
					HasShadow = false,
					Padding = new Thickness (2.0),
					CornerRadius = 6,
					Content = _h
				};

				string text = "";

				// An unmatched data type leaves text empty, so the card still appears with a blank
				// bold label.
				switch (cpso.data_type) {
				case "Steps":
				case "Distance":
				case "Duration":
					text = "Synchronise your BuddyBand2";
					break;
				case "Systolic-Blood-Pressure":
				case "Diastolic-Blood-Pressure":
					text = "Measure your Blood Pressure";
					break;
				case "Pulse":
					text = "Measure your Pulse";
					break;
				case "Oxygen":
					text = "Measure your Blood Oxygen level";
					break;
				case "Bone":
				case "Fat":
				case "Weight":
				case "Water":
				case "Visc":
				case "Muscle":
					text = "Take a Body Analyser reading";
					break;
				case "Pain-Score":
					text = "Record your Pain Score";
					break;
				case "Appetite":
					text = "Record your Appetite Score";
					break;
				case "Breathing":
					text = "Record your Breathing Score";
					break;
				case "Cough":
					text = "Record your Cough Score";
					break;
				case "Energy":
					text = "Record your Energy level";
					break;
				case "Wellness":
					text = "Record your Wellness Score";
					break;
				case "Blood-Glucose-mmol/L":
					text = "Record your Blood Glucose level";
					break;
				case "Blood-Ketone":
					text = "Record your Blood Ketone level";
					break;
				case "Peak-Flow":
					text = "Measure your Peak Flow";
					break;
				case "Forced-Exhalation-Volume":
					text = "Measure your FEV₁";
					break;
				case "Temperature":
					text = "Measure your Body Temperature";
					break;
				case "Room Temperature":
					text = "Measure the Room Temperature";
					break;
				case "Asthma-Over12-Survey":
				case "Asthma-Under12-Survey":
					text = "Take an Asthma Survey";
					break;
				case "Asthma-Quick-Survey":
					text = "Complete Daily Asthma Diary";
					break;
				case "Care-Plan":
					text = "Review your Care Plan";
					break;
				case "Height":
					text = "Measure your Height";
					break;
				}

				_h.Children.Add (new Label () { Text = text, TextColor = Theme.GetTheme().PageTextColor, FontAttributes = FontAttributes.Bold });

				string freq = "";
				string day = "";
				string time = "";

				string c = "RRULE:FREQ=";
				// Everything after "RRULE:FREQ=" becomes freq; without that marker freq stays
				// empty and the day label is blank.
				int i = cpso.repeat.IndexOf (c);
				if (i != -1) {
					freq = cpso.repeat.Substring(i + c.Length);
				}

				if (freq.IndexOf ("DAILY") != -1) {
					day = "Daily";
				}

				if (freq.IndexOf ("WEEKLY") != -1) {
					// Takes the two letters after the first "=" in freq, e.g. "WEEKLY;BYDAY=TU"
					// gives "TU" and "Every Tuesday".
					string su = freq.Substring (freq.IndexOf ("=") + 1, 2);
					switch (su)
					{
					case "MO":
						day = "Every Monday";
						break;
					case "TU":
						day = "Every Tuesday";
						break;
					case "WE":
						day = "Every Wednesday";
						break;
					case "TH":
						day = "Every Thursday";
						break;
					case "FR":
						day = "Every Friday";
						break;
					case "SA":
						day = "Every Saturday";
						break;
					case "SU":
						day = "Every Sunday";
						break;
					}
				}

				if (freq.IndexOf ("MONTHLY") != -1) {
					string n;
					// Any minus sign in freq selects "Last", so "-1FR" reads as last Friday and
					// "+1FR" as first.
					if (freq.IndexOf ("-") != -1) {
						n = "Last";
					} else {
						n = "First";
					}

					// Skips the sign after "=" and reads three characters, e.g. "BYDAY=-1MO" gives
					// "1MO"; only an ordinal of 1 matches a case.
					string sub = freq.Substring (freq.IndexOf ("=") + 2, 3);
					switch (sub)
					{
					case "1MO":
						day = n + " Monday of each month";
						break;
					case "1TU":
						day = n + " Tuesday of each month";
						break;
					case "1WE":
						day = n + " Wednesday of each month";
						break;
					case "1TH":
						day = n + " Thursday of each month";
						break;
					case "1FR":
						day = n + " Friday of each month";
						break;
					case "1SA":
						day = n + " Saturday of each month";
						break;
					case "1SU":
						day = n + " Sunday of each month";
						break;
					}
				}

				_h.Children.Add(new Label() { Text = day, TextColor = Theme.GetTheme().PageTextColor, Margin = new Thickness( 10, 0, 10, 0 ) });


				// The time is read from fixed positions 36 to 39 of the full repeat string, and
				// only when it is longer than 40 characters; otherwise the label reads just "at ".
				if (cpso.repeat.Length > 40) {
					time = cpso.repeat.Substring (36, 4);
				}

				_h.Children.Add (new Label () { Text = "at " + Nice_time (time), TextColor = Theme.GetTheme().PageTextColor,Margin = new Thickness( 10, 0, 10, 0 ) });

				ConfirmationButton _remove = new ConfirmationButton () { ActionText = "Remove", ConfirmationText="Removed"};

				_h.Children.Add (_remove);

				_schedules.Children.Add (_f);

				// Each handler captures its own cpso, since a C# foreach variable is fresh per
				// iteration.
				_remove.Clicked += (sender, e) => {
					if(_remove.IsConfirming)
						return;

						RemoveSchedule(cpso,_remove);
				};

			}

			SetUpMessages ();
				
		}

		/// <summary>
		/// Turns four HHMM digits into display text: "0930" gives "9:30 AM", "1215" gives "12:15
		/// noon", "1745" gives "5:45 PM", and "0005" gives "0:05 AM". The first two characters must
		/// be digits or Int32.Parse throws.
		/// </summary>
		private string Nice_time(string time){
			if ( String.IsNullOrEmpty(time))
				return "";

			int t = Int32.Parse (time.Substring (0, 2));
			string min = time.Substring (2, 2);
			string ap = "AM";
			if (t == 12) {
				ap = "noon";
			}
			if (t > 12) {
				ap = "PM";
				t -= 12;
			}
			return t + ":" + min + " " + ap;
		}

		async void RemoveSchedule(CarePlanPage.CarePlanScheduleObject _cpso,ConfirmationButton _remove){

			// Guards again so a tap while the button shows its confirmation does nothing.
			if (_remove.IsConfirming) {
				return;
			}

			string msg = "\r\nAre you sure you want to remove this scheduled action?\r\n";
			var confirm = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Remove Schedule?", msg, "Remove", "Cancel");

			if (confirm) {
				// The entry is removed from the page's own list, so the page sees the change
				// before anything is saved.
				main.cpo.schedule.Remove (_cpso);

				// Only the schedule, its incomplete flag and the asthma data are copied into the
				// saved object.
				CarePlanPage.CarePlanObject cpo = new CarePlanPage.CarePlanObject ();

				cpo.schedule_incomplete = main.cpo.schedule_incomplete;
				cpo.schedule = main.cpo.schedule;

				if (main.cpo.asthma != null) {

					// Missing review and peak flow threshold fields are filled with empty values
					// on the shared asthma object itself, not only on the copy.
					if (main.cpo.asthma.next_review == null) {
						CarePlanPage.AsthmaReviewObject aro = new CarePlanPage.AsthmaReviewObject();
						aro.date_time = "";
						aro.location = "";
						main.cpo.asthma.next_review = aro;
					}

					if (main.cpo.asthma.peak_flow_thresholds == null) {
						main.cpo.asthma.peak_flow_thresholds = new int[3];
					}

					cpo.asthma = main.cpo.asthma;

				}

				DateTime time = DateTime.Now;
				// Each save gets a new Guid and uses the same timestamp for both time arguments.
				Guid cs = Guid.NewGuid();

				main.data_model.SetData ("app", cs, time, time, main.cpo_guid,
					new Dictionary<string, object> () {
						{ "Care-Plan", cpo}
					}, true);

				// The page refreshes its care plan object before this list is rebuilt.
				main.UpdateCarePlanObject ();
				_remove.ShowConfirmation (TidyUp ());
			}

		}
		void SetUpMessages()
		{
			if (main.cpo == null) {
				_no_schedule.IsVisible = true;
				_info.IsVisible = false;
			} else {
				if (main.cpo.schedule == null) {
					_no_schedule.IsVisible = true;
					_info.IsVisible = false;
				}else{
					// An empty schedule list counts as no schedule.
					if (main.cpo.schedule.Count < 1) {
						_no_schedule.IsVisible = true;
						_info.IsVisible = false;
					} else {
						_no_schedule.IsVisible = false;
						_info.IsVisible = true;
					}
				}
			}
		}
			
		/// <summary>
		/// Returns a callback rather than running it, so ShowConfirmation decides when the view is
		/// refreshed; the refresh is marshalled onto the main thread.
		/// </summary>
		Action TidyUp()
		{
			return (
				() => {
					Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
						{
							SetUpMessages();
							UpdateSchedules();
						});
				}	
			);
		}

		public string Title {
			get
			{
				return Catalog.GetString ("Scheduled Actions");
			}
		}

		public Action HelpAction
		{
			get
			{
				return (() =>
					{
						CommonApp.CurrentCommonApp.PushDirect (WebFactory.MakeWebPage ("help/#/asthma/careplan",
							Catalog.GetString (String.Format ("{0} Help", Title))), Direction.LEFT);
					});
			}
		}
	}
}
