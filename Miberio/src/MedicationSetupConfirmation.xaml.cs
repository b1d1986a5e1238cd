/*
 * Shows a confirmation view for a prescription that the main page's manager creates from the given
 * guid. It fills in the name, strength, type, icon, total dose count, one reminder line per
 * schedule entry and an optional low-dose notice, then sends the batch button back to the main
 * page with the same prescription object.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Vernacular;

using SelviTro;

namespace Miberio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MedicationSetupConfirmation : ScrollView
	{
		public string Title { get { return Catalog.GetString ("Prescription Setup Confirmation"); } }

		public MedicationSetupConfirmation (MedicationSummaryPage main_page, Guid guid)
		{
			PrescriptionObject pr_obj = main_page.pr_manager.AddNewPrescription (guid);
			// The theme resources are assigned before InitializeComponent so the XAML can resolve
			// theme resources while it loads.
			Resources = Theme.GetResourceDictionary();

			InitializeComponent ();

			this._name_lbl.Text = pr_obj.name;
			this._strength_lbl.Text = pr_obj.strength;
			this._type_lbl.Text = pr_obj.type;

			this._med_icon.Source = GetIconForMedication (pr_obj);

			Label total_count = new Label {
				Text = string.Format("{0}", pr_obj.usual_total_doses.ToString()),
				TextColor = Theme.GetTheme().PageTextColor,
				HorizontalOptions = LayoutOptions.End,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontAttributes = FontAttributes.Bold
			};
			this._doses_outer.Children.Add (total_count);

			Label total_lbl = new Label {
				Text = "Doses",
				FontSize = 14,
				TextColor = Theme.GetTheme().PageTextColor,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
			};
			this._doses_outer.Children.Add (total_lbl);

			// A zero or negative total hides row 3, though the count labels were already added to
			// it.
			if (pr_obj.usual_total_doses <= 0) {
				this._confirmation_grid.RowDefinitions [3].Height = 0;
			}

			this._daily_reminders.IsVisible = true;
			this._no_reminders.IsVisible = false;

			// Each schedule entry is read by position: index 1 is the dose count, index 2 the unit
			// word, index 3 the "HH:MM" time.
			foreach (string[] sched in pr_obj.schedule_obj.schedule) {

				string tod = sched [3];
				string dose_string = sched [2];
				// A count of exactly "1" drops the unit's last character, so
				// ["…","1","puffs","08:30"] gives "Take 1 puff every morning, at 08:30 AM".
				if ("1" == sched [1]) {
					dose_string = dose_string.Substring (0, dose_string.Length - 1);
				}

				this._daily_reminders.Children.Add (new Label {
					Text = "Take " + sched [1] + " " + dose_string + " " + Nice_time (tod),
					TextColor = Theme.GetTheme().PageTextColor,
					FontSize = 14,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				});
			}

			// A notify value of -1 means no low-dose reminder, so row 6 collapses.
			if (pr_obj.notify != -1) {
				this._confirmation_grid.RowDefinitions [6].Height = GridLength.Auto;
				this._low_dose_reminder_lbl.Text = string.Format (Catalog.GetPluralString("Show reminder when down to 1 dose", "Show reminder when down to {0} doses", pr_obj.notify), pr_obj.notify); 
			} else {
				this._confirmation_grid.RowDefinitions [6].Height = 0;
			}

			this._batch_btn.Clicked += (sender, e) => {
				main_page.BatchPageDirectSetupNew(pr_obj);
			};
		}
		public string Nice_time(string time) 
		{
			// Any time that is not five characters long is shown as given.
			if (time.Length != 5) {
				return time;
			}

			// For example, "19:05" becomes "every evening, at 07:05 PM", "12:30" keeps hour 12 as
			// "day" PM, "18:00" counts as afternoon, and "00:15" stays "00:15 AM".
			int hours = int.Parse (time.Substring (0, 2));
			string minutes = time.Substring (3, 2);

			string nice_time = "morning";
			string nice_period = "AM";
			if (hours == 12) {
				nice_period = "PM";
				nice_time = "day";
			} else if (hours > 12) {
				nice_period = "PM";
				if (hours > 18) {
					nice_time = "evening";
				} else {
					nice_time = "afternoon";
				}
				hours -= 12;
			}

			return "every " + nice_time + ", at " + hours.ToString ("00") + ":" + minutes + " " + nice_period;
		}
		/// <summary>
		/// The returned strings convert implicitly to file image sources, and names are compared in
		/// lower case.
		/// </summary>
		ImageSource GetIconForMedication(PrescriptionObject pr_obj)
		{
			if (pr_obj.type == MedicationTypes.PREVENTER) {
				if (pr_obj.name.ToLower () == "seretide") {
					return "preventer_purple";
				} else if (pr_obj.name.ToLower () == "flixotide") {
					return "preventer_orange";
				}
				return "preventer";
			} else if (pr_obj.type == MedicationTypes.RELIEVER) {
				return "reliever";
			} else {
				return "generic_medication";
			}
		}
	}
}
