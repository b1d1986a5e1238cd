/*
 * Shows a Xamarin.Forms view for recording doses taken from one prescription batch. Given a
 * prescription guid, the constructor calls Update, which finds the matching prescription and its
 * open batches. A lone open batch is shown at once; otherwise a picker lets the user choose one.
 * SetBatchDisplay fills the labels, image, date and time pickers and dose count. TrackClicked then
 * writes one record per dose, and UpdateDoses redraws the remaining count. pr_obj, pr_batch_obj
 * and _number_of_doses are shared by these steps and their event lambdas, so a batch must be
 * displayed before tracking works.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using Xamarin.Forms;

using Vernacular;

using SelviTro;

namespace Miberio
{
	public partial class HelloPrescription : StackLayout
	{

		private string _prescription_event;
		private PrescriptionManager pr_manager;
		private PrescriptionObject pr_obj;
		private PrescriptionBatchObject pr_batch_obj;
		private List<PrescriptionBatchObject> _batches;
		/// <summary>
		/// Set on the first SetBatchDisplay run so the dose buttons are subscribed only once.
		/// </summary>
		private bool _buttons_wired;

		/// <summary>
		/// Stays -1 unless the schedule has a row; at -1 the TrackClicked loop runs zero times.
		/// </summary>
		private int _number_of_doses = -1;
		public HelloPrescription(string prescription_event = null)
		{

			Resources = Theme.GetResourceDictionary();

			InitializeComponent();

			// With no guid only the XAML layout is shown, and pr_manager stays null.
			if (prescription_event == null)
				return;

			this._prescription_event = prescription_event;

			pr_manager = new PrescriptionManager();

			Update();

		}

		private void Update()
		{

			pr_batch_obj = null;

			var prescriptions = pr_manager.Prescriptions;

			_batches = new List<PrescriptionBatchObject>();

			foreach (var p in prescriptions)
			{

				// Only the first prescription with this guid is used, because of the break below.
				if(_prescription_event == p.guid)
				{
					pr_obj = p;

					foreach (var b in pr_manager.Batches(pr_obj))
					{
						if (!b.completed)
						{
							_batches.Add(b);
						}
					}

					// Exactly one open batch is preselected; zero or several leave pr_batch_obj
					// null so the picker is shown.
					if (_batches.Count == 1)
					{
						pr_batch_obj = _batches[0];
					}

					break;
				}
			}

			if (pr_obj == null)
				return;

			_batch_picker.SelectedIndexChanged += (sender, e) =>
			{

				// The picker index maps straight onto _batches because items are added below in
				// the same order.
				pr_batch_obj = _batches[_batch_picker.SelectedIndex];
				SetBatchDisplay();
			};

			if(pr_batch_obj == null)
			{
				_batch_picker_container.IsVisible = true;

				// With no open batches the picker is shown but empty.
				if(_batches.Count > 0)
				{
					foreach (var b in _batches)
					{
						if (string.IsNullOrWhiteSpace(b.batch_note))
						{
							// "g" is the culture's short date plus short time.
							_batch_picker.Items.Add(b.start_date.ToString("g"));
						}
						else
						{
							_batch_picker.Items.Add(b.batch_note);
						}
					}
				}
			}
			else
			{
				_batch_picker_container.IsVisible = false;

				SetBatchDisplay();
			}
		}

		private void SetBatchDisplay()
		{
			UpdateDoses(pr_batch_obj);
			_tracker_container.IsVisible = true;

			var img_item = CommonApp.CurrentCommonApp.getDataModel().GetImageByGuid(pr_batch_obj.label_image);

			if (img_item != null)
			{
				_batch_image.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(Convert.FromBase64String(img_item.Base64)));
			}
			else
			{
				// A preventer gets a name-based icon, a reliever a fixed icon, and any other type
				// a generic icon.
				if (pr_obj.type == MedicationTypes.PREVENTER)
				{
					_batch_image.Source = GetDefaultPreventerIcon(pr_obj);
				}
				if (pr_obj.type == MedicationTypes.RELIEVER)
				{
					_batch_image.Source = "reliever";
				}
				else if (pr_obj.type != MedicationTypes.PREVENTER && pr_obj.type != MedicationTypes.RELIEVER)
				{
					_batch_image.Source = "generic_medication";
				}
			}


			_name_lbl.Text = string.Format("{0}", pr_obj.name);
			_strength_lbl.Text = string.Format("{0}", pr_obj.strength);
			_type_lbl.Text = pr_obj.type;
			_batch_note.Text = pr_batch_obj.batch_note;

			// Collapses the note row to zero height when there is no note; otherwise it is 20.
			if (string.IsNullOrEmpty(_batch_note.Text))
			{
				_batch_grid.RowDefinitions[0].Height = 0;
			}
			else
			{
				_batch_grid.RowDefinitions[0].Height = 20;
			}

			if (!_buttons_wired)
			{
				_time_help.OnClickEvent += (sender, e) => {
					_time_help_msg.IsVisible = !_time_help_msg.IsVisible;
				};

				_time_help_msg.OnClickEvent += (sender, e) => {
					_time_help_msg.IsVisible = !_time_help_msg.IsVisible;
				};
			}

			var now = System.DateTime.Now;
			// MaximumDate blocks future days, but a future time on today is still possible; the
			// handlers below catch that by disabling _track and showing _time_help.
			_date_picker.MaximumDate = now;
			_date_picker.Date = now.Date;
			_time_picker.Time = now.TimeOfDay;

			_date_picker.PropertyChanged += (sender, e) =>
			{
				var date = new DateTime(_date_picker.Date.Year, _date_picker.Date.Month, _date_picker.Date.Day, _time_picker.Time.Hours, _time_picker.Time.Minutes, _time_picker.Time.Seconds);
				_track.IsEnabled = date <= System.DateTime.Now;
				_time_help.IsVisible = (date > System.DateTime.Now);
			};


			_time_picker.PropertyChanged += (sender, e) =>
			{
				var date = new DateTime(_date_picker.Date.Year, _date_picker.Date.Month, _date_picker.Date.Day, _time_picker.Time.Hours, _time_picker.Time.Minutes, _time_picker.Time.Seconds);
				_track.IsEnabled = date <= System.DateTime.Now;
				_time_help.IsVisible = (date > System.DateTime.Now);
			};

			// Removing before adding keeps exactly one handler even though SetBatchDisplay runs
			// again on each batch change. The help and dose button lambdas are subscribed only on
			// the first run; the picker lambdas get no such guard, so they pile up.
			_track.Clicked -= TrackClicked;
			_track.Clicked += TrackClicked;

			string _units = "";

			// Uses only the first schedule row: index 1 is the dose count and index 2 the unit.
			// For a row with "2" and "puffs" this shows "2 puffs", and a count of 1 trims the s to
			// give "puff". Trim strips s from both ends.
			if (pr_obj.schedule_obj.schedule.Length > 0)
			{
				_number_of_doses = int.Parse(pr_obj.schedule_obj.schedule[0][1]);
				this._number_of_doses_lbl.Text = _number_of_doses.ToString();

				_units = pr_obj.schedule_obj.schedule[0][2];

				if (_number_of_doses == 1)
				{
					_units = _units.Trim('s');
				}

				this._dose_unit_lbl.Text = _units;
			}

			// Everything past this point runs on the first call only.
			if (_buttons_wired)
				return;
			_buttons_wired = true;

			_decrease_dose_btn.Clicked += (sender, e) =>
			{
				// Never goes below one dose.
				if (_number_of_doses > 1)
				{
					_number_of_doses--;
					this._number_of_doses_lbl.Text = _number_of_doses.ToString();
				}

				// The unit is re-read from the schedule so the plural returns when the count moves
				// off 1.
				_units = pr_obj.schedule_obj.schedule.Length > 0 ? pr_obj.schedule_obj.schedule[0][2] : _units;

				if (_number_of_doses == 1)
				{
					_units = _units.Trim('s');
				}

				this._dose_unit_lbl.Text = _units;
			};

			_increase_dose_btn.Clicked += (sender, e) =>
			{
				// Caps the count at the doses left in the batch. With a total of 120 and 118
				// taken, the count can reach at most 2.
				var remaining = pr_batch_obj.total_doses - pr_batch_obj.taken_doses.Count;
				if (_number_of_doses < remaining)
				{
					_number_of_doses++;
					this._number_of_doses_lbl.Text = _number_of_doses.ToString();
				}

				_units = pr_obj.schedule_obj.schedule.Length > 0 ? pr_obj.schedule_obj.schedule[0][2] : _units;

				if (_number_of_doses == 1)
				{
					_units = _units.Trim('s');
				}

				this._dose_unit_lbl.Text = _units;
			};
		}

		private void TrackClicked(object sender, EventArgs e)
		{
			// Ignores clicks while the confirmation is still showing.
			if (_track.IsConfirming)
				return;

			var date = new DateTime(_date_picker.Date.Year, _date_picker.Date.Month, _date_picker.Date.Day, _time_picker.Time.Hours, _time_picker.Time.Minutes, _time_picker.Time.Seconds);

			// Writes one record per dose, each with a new guid and the same picked time as both
			// occurred and added, linked to the batch guid. Two doses give two records.
			for (var i = 0; i < _number_of_doses; i++)
			{
				var data_model = CommonApp.CurrentCommonApp.getDataModel();
				var trial_id = System.Guid.NewGuid();
				var added = date;
				var occurred = added;
				var details = new System.Collections.Generic.Dictionary<string, object>();

				details.Add("Prescription-Dose", new System.Collections.Generic.Dictionary<string, object>());

				data_model.SetData("app", trial_id, occurred, added, null, details, true, pr_batch_obj.guid);
			}

			// Recounts once the confirmation finishes, so the new records show in the remaining
			// total.
			_track.ShowConfirmation(() => {
				UpdateDoses(pr_batch_obj);
			});
		}

		private void UpdateDoses(PrescriptionBatchObject pr_batch_obj)
		{
			// Cleared first so repeated calls don't stack duplicate labels.
			_doses_remaining_stack.Children.Clear();

			pr_manager.UpdateDoses(pr_batch_obj);

			// Counted after pr_manager.UpdateDoses has run on the batch.
			var remaining = (pr_batch_obj.total_doses - pr_batch_obj.taken_doses.Count);

			// Clamped so overuse shows zero: a total of 60 with 62 taken displays 0/60.
			if (remaining < 0)
				remaining = 0;

			var doses_remaining_lbl = new Label()
			{
				Text = string.Format("{0}/{1}", remaining, pr_batch_obj.total_doses),
				TextColor = Theme.GetTheme().PageTextColor,
				HorizontalOptions = LayoutOptions.End,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontAttributes = FontAttributes.Bold,
			};

			_doses_remaining_stack.Children.Add(doses_remaining_lbl);

			var doses_lbl = new Label() { Text = "Doses", FontSize = 14, TextColor = Theme.GetTheme().PageTextColor, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center };

			_doses_remaining_stack.Children.Add(doses_lbl);

			// At or below the prescription's notify level, the count turns red and a
			// low-medication icon is added.
			if (remaining <= pr_obj.notify)
			{
				doses_remaining_lbl.TextColor = Colors.A8_CAREPLANRED_X;	

				var img = new Image() { Source = "low_med", HorizontalOptions = LayoutOptions.End, HeightRequest = 20 };

				_doses_remaining_stack.Children.Add(img);
			}

			// A new button is built on each call, so its lambda doesn't pile up. The lasting
			// message uses remove-then-add instead.
			var doses_help_btn = new Activ8ClickableHelpButton() { HorizontalOptions = LayoutOptions.EndAndExpand };
			doses_help_btn.OnClickEvent += (sender, e) => {
				_doses_help_msg.IsVisible = !_doses_help_msg.IsVisible;
			};

			_doses_help_msg.OnClickEvent -= ToggleDosesHelp;
			_doses_help_msg.OnClickEvent += ToggleDosesHelp;

			_doses_remaining_stack.Children.Add(doses_help_btn);

		}

		private void ToggleDosesHelp(object sender, EventArgs e)
		{
			_doses_help_msg.IsVisible = !_doses_help_msg.IsVisible;
		}

		private ImageSource GetDefaultPreventerIcon(PrescriptionObject pr_obj)
		{
			// The names are compared case-insensitively by lower-casing the prescription name.
			if (pr_obj.name.ToLower() == "seretide")
			{
				return "preventer_purple";
			}

			if (pr_obj.name.ToLower() == "flixotide")
			{
				return "preventer_orange";
			}

			return "preventer";
		}

		/// <summary>
		/// Returns an action that pops the current page on the main thread.
		/// </summary>
		private Action Pop()
		{
			return () =>
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					CommonApp.CurrentCommonApp.PopDirect();
				});
			};
		}

		public string Title
		{
			get
			{
				// The title is localised through Catalog.
				return Catalog.GetString("Track Dose");
			}
		}

		public Action HelpAction
		{
			get
			{
				return () => {
					// Pushes the medication help web page, sliding in from the right.
					CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/medication", Catalog.GetString("Medication Help")), Direction.RightToLeft);
				};
			}
		}
	}

}
