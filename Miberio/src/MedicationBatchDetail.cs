/*
 * A scrollable detail view for one medication batch. It shows the doses remaining, the
 * prescription's name, strength and type, the batch note and image, and the last three groups of
 * tracked doses. It also lets the user record a chosen number of doses at a chosen past date and
 * time, or close the batch. Tracking and closing each write a record through the shared data model
 * with the batch guid as the related guid. They then show a confirmation on the pressed button and
 * hand it an action that refreshes the manager's data and calls one of the two callbacks passed to
 * the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;
using Vernacular;

namespace Miberio
{
	[XamlFilePath("Modules/Medication/MedicationBatchDetail.xaml")]
	public partial class MedicationBatchDetail : ScrollView
	{
        /// <summary>
        /// Shared app data store, used to write dose and batch-complete records and to fetch the
        /// batch's label image.
        /// </summary>
        private DataModel data_model;
		private PrescriptionObject pr_obj;
        private PrescriptionBatchObject pr_batch_obj;
        private PrescriptionManager pr_manager;
        /// <summary>
        /// Callback run after a dose is tracked while doses remain, or after the batch is closed.
        /// </summary>
        private Action complete_action;
        /// <summary>
        /// Callback run instead of complete_action when, after tracking, the batch has no doses
        /// left.
        /// </summary>
        private Action batch_depleted_action;

        public string Title => Catalog.GetString("Batch details");

		public MedicationBatchDetail(Action _complete_action, Action _batch_depleted_action, PrescriptionManager _pr_manager, PrescriptionObject _pr_obj, PrescriptionBatchObject _pr_batch_obj)
		{
            // Resources is assigned before InitializeComponent, so theme resources are already
            // present when the XAML is loaded.
            Resources = Theme.GetResourceDictionary();

			InitializeComponent();

            data_model = CommonApp.CurrentCommonApp.getDataModel();
			pr_obj = _pr_obj;
            pr_batch_obj = _pr_batch_obj;
            pr_manager = _pr_manager;
            complete_action = _complete_action;
            batch_depleted_action = _batch_depleted_action;

            // Types other than preventer and reliever get an extra sentence in the doses help
            // text.
            if(pr_obj.type != MedicationTypes.PREVENTER && pr_obj.type != MedicationTypes.RELIEVER)
            {
                _doses_help_msg_last_sentence.Text = "You should also consider any doses that you have forgotten to track";
            }

            _edit_doses_btn.Clicked += (object sender, EventArgs e) => {
                CommonApp.CurrentCommonApp.PushDirect(new DoseDisplay(pr_obj.type), Direction.RightToLeft);
            };

			// Starts at -1 and stays there when the prescription has no schedule, so the track
			// loop writes nothing. A press of the increase button then moves it to 0 before it
			// reaches 1.
			int _number_of_doses = -1;

			// Remaining doses
			int _doses_remaining = pr_batch_obj.total_doses - pr_batch_obj.taken_doses.Count;
			// Clamped so a batch with more tracked doses than its total shows 0. For example,
			// total 60 with 62 taken gives -2, which is shown as 0/60.
			if (_doses_remaining < 0)
			{
				_doses_remaining = 0;
			}
			var _doses_line = new Label
			{
				Text = String.Format("{0}/{1}", _doses_remaining, pr_batch_obj.total_doses.ToString()), //Don't bother localising this, it's a number
				TextColor = Theme.GetTheme().PageTextColor,
                HorizontalOptions = LayoutOptions.End,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontAttributes = FontAttributes.Bold
			};
			_doses_remaining_stack.Children.Add(_doses_line);

            var _doses_line_text = new Label{ Text = "Doses", FontSize = 14, TextColor = Theme.GetTheme().PageTextColor, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center };
            _doses_remaining_stack.Children.Add(_doses_line_text);

            //Low
            if (_doses_remaining <= _pr_obj.notify)
			{
				// The count turns red and a low icon is added once the remaining doses fall to or
				// below the prescription's notify level. With notify 10, nine remaining triggers
				// it.
				_doses_line.TextColor = Colors.A8_CAREPLANRED_X;
                Image _doses_remaining_low = new Image
                {
                    Source = "low_med",
                    HorizontalOptions = LayoutOptions.End,
                    HeightRequest = 20
                };
				_doses_remaining_stack.Children.Add(_doses_remaining_low);
            }

			// Help button
			var _help_btn = new Activ8ClickableHelpButton { HorizontalOptions = LayoutOptions.EndAndExpand };
			_help_btn.OnClickEvent += (object sender, EventArgs e) =>
			{
                // Both the help button and the message itself toggle the message, so tapping the
                // open message hides it again.
                _doses_help_msg.IsVisible = !_doses_help_msg.IsVisible;
			};

			_doses_help_msg.OnClickEvent += (object sender, EventArgs e) =>
			{
				_doses_help_msg.IsVisible = !_doses_help_msg.IsVisible;
			};

			_doses_remaining_stack.Children.Add(_help_btn);

			_name_lbl.Text = String.Format("{0}", _pr_obj.name);
			_strength_lbl.Text = String.Format("{0}", _pr_obj.strength);
            _type_lbl.Text = _pr_obj.type;

            _batch_note.Text = _pr_batch_obj.batch_note;
            if(String.IsNullOrEmpty(_batch_note.Text))
            {
                // An empty note collapses the grid's first row to zero height instead of leaving a
                // blank gap.
                _batch_grid.RowDefinitions[0].Height = 0;
            }

            //Use the batch's label image if there is one, otherwise display defaults:
            if(_batch_image.Source == null)
            {
                // The label image is looked up by guid first. Only when no image is found are the
                // type-based defaults used.
                var image_res = data_model.GetImageByGuid(_pr_batch_obj.label_image);
                if(image_res != null)
                {
                    // The image bytes arrive on a continuation that may not run on the UI thread,
                    // so the Source is set through BeginInvokeOnMainThread. A faulted task or a
                    // null result leaves the image unset. The stream factory builds a new
                    // MemoryStream over the same bytes each time it is called.
                    data_model.GetImageFromGuid(image_res).ContinueWith(arg =>
                    {
                        if(!arg.IsFaulted)
                        {
                            if(arg.Result != null)
                            {
                                Device.BeginInvokeOnMainThread(() => _batch_image.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(arg.Result)));
                            }
                        }
                    });
                }
                else
                {
                    // A preventer gets its icon from GetDefaultPreventerIcon. Neither of the later
                    // branches matches a preventer, so that icon is kept.
                    if (_pr_obj.type == MedicationTypes.PREVENTER)
                    {
                        _batch_image.Source = GetDefaultPreventerIcon(_pr_obj);
                    }
                    if (_pr_obj.type == MedicationTypes.RELIEVER)
                    {
                        _batch_image.Source = "reliever";
                    }
                    else if (_pr_obj.type != MedicationTypes.PREVENTER && _pr_obj.type != MedicationTypes.RELIEVER)
                    {
                        _batch_image.Source = "generic_medication";
                    }
                }
            }

			// Time picker
			_time_help.OnClickEvent += (sender, e) =>
			{
                _time_help_msg.IsVisible = !_time_help_msg.IsVisible;
			};

			_time_help_msg.OnClickEvent += (object sender, EventArgs e) =>
			{
                _time_help_msg.IsVisible = !_time_help_msg.IsVisible;
			};

			DateTime tNow = DateTime.Now;
            // Dates after today cannot be picked, and both pickers start at the current date and
            // time.
            _date_picker.MaximumDate = tNow;
			_date_picker.Date = tNow.Date;
			_time_picker.Time = tNow.TimeOfDay;

            _date_picker.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
            {
                // Date and time are recombined on every change. Tracking is disabled and the time
                // help button is shown while the combined moment lies in the future, for example
                // today's date with a time an hour ahead.
                var t = new DateTime(_date_picker.Date.Year, _date_picker.Date.Month, _date_picker.Date.Day, _time_picker.Time.Hours, _time_picker.Time.Minutes, _time_picker.Time.Seconds);
                _track.IsEnabled = (t <= DateTime.Now);
                _time_help.IsVisible = (t > DateTime.Now);
            };

            _time_picker.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
            {
                var tt = new DateTime(_date_picker.Date.Year, _date_picker.Date.Month, _date_picker.Date.Day, _time_picker.Time.Hours, _time_picker.Time.Minutes, _time_picker.Time.Seconds);
                _track.IsEnabled = (tt <= DateTime.Now);
                _time_help.IsVisible = (tt > DateTime.Now);
            };

			// Track
			_track.Clicked += (object sender, EventArgs e) =>
			{
				// Returns while the confirmation is showing, so repeated taps cannot write the
				// same doses twice.
				if(_track.IsConfirming) return;

                DateTime dt = new DateTime(_date_picker.Date.Year, _date_picker.Date.Month, _date_picker.Date.Day, _time_picker.Time.Hours, _time_picker.Time.Minutes, _time_picker.Time.Seconds);

				for(int i=0; i<_number_of_doses; ++i)
				{
                    // Writes one "Prescription-Dose" record per selected dose, all with the same
                    // start and end time and all related to this batch. Three selected doses
                    // produce three records.
                    data_model.SetData("app", Guid.NewGuid(), dt, dt, null, new System.Collections.Generic.Dictionary<string, object>() { { "Prescription-Dose", new System.Collections.Generic.Dictionary<string, object>() } }, relatedguid: pr_batch_obj.guid);
				}
                // ShowConfirmation receives the action built by TidyUp, which refreshes the batch
                // and picks the callback.
                _track.ShowConfirmation(TidyUp());
			};

			// Dose history

            int max_prev_doses = 3;
            // Dose history is grouped by equal StartDate, reading taken_doses from its last entry
            // backwards. At most three groups are kept.
            if (_pr_batch_obj.taken_doses != null && _pr_batch_obj.taken_doses.Count > 0)
            {
                // Take the latest ones
                var last3 = new System.Collections.Generic.List<DateTime>[max_prev_doses];
                int num_last3 = 0;

                // Reverse order
                for (int k = _pr_batch_obj.taken_doses.Count - 1; k > -1; --k)
                {
                    // last3 starts with all slots null, so each slot gets its list the first time
                    // it is reached.
                    if (last3[num_last3] == null)
                    {
                        last3[num_last3] = new System.Collections.Generic.List<DateTime>();
                    }

                    if (last3[num_last3].Count == 0)
                    {
                        last3[num_last3].Add(_pr_batch_obj.taken_doses[k].StartDate);
                    }
                    else
                    {
                        // Consecutive entries with the same StartDate join the current group. A
                        // different one opens the next slot, and the loop stops when a fourth
                        // group would be needed. With StartDates A, B, B, C, C, C, the groups are
                        // C×3, B×2 and A×1.
                        if (last3[num_last3][0] == _pr_batch_obj.taken_doses[k].StartDate)
                        {
                            last3[num_last3].Add(_pr_batch_obj.taken_doses[k].StartDate);
                        }
                        else
                        {
                            // Different
                            ++num_last3;
                            if (num_last3 > (max_prev_doses - 1))
                            {
                                break;
                            }

                            if (last3[num_last3] == null)
                            {
                                last3[num_last3] = new System.Collections.Generic.List<DateTime>();
                            }
                            last3[num_last3].Add(_pr_batch_obj.taken_doses[k].StartDate);
                        }
                    }
                }

                foreach (var ds in last3)
                {
                    // History lines are only drawn when a schedule exists, because the unit word
                    // comes from the first schedule entry's third field.
                    if (ds != null && ds.Count > 0 && pr_obj.schedule_obj != null && pr_obj.schedule_obj.schedule.Length > 0)
                    {
                        _doses_line = new Label
                        {
                            Text = String.Format("{0} {1} at {2}", ds.Count, ds.Count>1?pr_obj.schedule_obj.schedule[0][2]:pr_obj.schedule_obj.schedule[0][2].TrimEnd(new Char[] { 's' }), ds[0].ToLocalTime().ToString("HH:mm, on dd MMM yyyy")),
                            TextColor = Theme.GetTheme().PageTextColor,
                            FontSize = 14
                        };
                        _doses_stack.Children.Add(_doses_line);
                    }
                }
            }
            else
            {
                _doses_line = new Label
                {
                    Text = String.Format("No doses have yet been tracked for this medication"),
                    TextColor = Theme.GetTheme().PageTextColor,
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                };
                var no_doses_frame = new Activ8ClickableFrame
                {
                    Content = _doses_line,
                    Padding = 15
                };

                _doses_stack.Children.Add(no_doses_frame);
                // With no doses tracked there is nothing to edit, so the edit button is hidden.
                _edit_doses_btn.IsVisible = false;
            }

			// Number of doses picker (not fixed, we want them to be able to add in more)

            string _units = "";
			if (_pr_obj.schedule_obj != null && _pr_obj.schedule_obj.schedule.Length > 0)
			{
				// The first schedule entry supplies the default dose count (second field, parsed
				// as an integer) and the unit (third field). A field that is not a whole number
				// makes Int32.Parse throw here.
				_number_of_doses = Int32.Parse(_pr_obj.schedule_obj.schedule[0][1]);	// Presuming that the first one is the standard
				_number_of_doses_lbl.Text = _number_of_doses.ToString();

				// Units
				_units = _pr_obj.schedule_obj.schedule[0][2];
				if (_number_of_doses == 1)
				{
					_units = _units.TrimEnd(new Char[] { 's' });
				}
				_dose_unit_lbl.Text = _units;
			}

            //Decrease
			_decrease_dose_btn.Clicked += (object sender, EventArgs e) =>
			{
				// The count cannot go below 1 through this button. The unit label is refreshed
				// after every press, even when the count did not change.
				if (_number_of_doses > 1)
				{
					_number_of_doses--;
					_number_of_doses_lbl.Text = _number_of_doses.ToString();
				}

				//Units
				if (_pr_obj.schedule_obj == null || _pr_obj.schedule_obj.schedule.Length == 0) return;
				_units = _pr_obj.schedule_obj.schedule[0][2];
				if (_number_of_doses == 1)
				{
					_units = _units.TrimEnd(new Char[] { 's' });
				}
                _dose_unit_lbl.Text = _units;
            };

            //Increase
			_increase_dose_btn.Clicked += (object sender, EventArgs e) =>
			{
				// Technically should not allow them to add more than would result in going over the amount taken... (i.e. top up with an extra 30 doses, fine, but don't let them add in 40)
				if (_number_of_doses < (pr_batch_obj.total_doses - pr_batch_obj.taken_doses.Count))
				{
					_number_of_doses++;
					_number_of_doses_lbl.Text = _number_of_doses.ToString();
				}

				//Units
				if (_pr_obj.schedule_obj == null || _pr_obj.schedule_obj.schedule.Length == 0) return;
				_units = _pr_obj.schedule_obj.schedule[0][2];
				if (_number_of_doses == 1)
				{
					_units = _units.TrimEnd(new Char[] { 's' });
				}
                _dose_unit_lbl.Text = _units;
            };

            //Remove batch
            if(CommonApp.CurrentCommonApp.HasEditMedicationPermission())
            {
                _remove_outer.IsVisible = true;
                // With edit permission, the edit doses button appears only when doses exist. This
                // overrides the earlier assignment in the no-doses branch.
                _edit_doses_btn.IsVisible = (pr_batch_obj.taken_doses != null && pr_batch_obj.taken_doses.Count > 0); //Not valid if no doses to edit
            }
            else
            {
                _remove_outer.IsVisible = false;
                _edit_doses_btn.IsVisible = false;
            }
            // This handler runs whether or not the remove area is visible.
            _remove.Clicked += DoCloseBatchConfirm;
            _remove_help.OnClickEvent += (object sender, EventArgs e) =>
            {
                _remove_help_msg.IsVisible = !_remove_help_msg.IsVisible;
            };

            _remove_help_msg.OnClickEvent += (object sender, EventArgs e) =>
            {
                _remove_help_msg.IsVisible = !_remove_help_msg.IsVisible;
            };
		}

        /// <summary>
        /// Marks the batch complete by writing a "Prescription-Batch-Complete" record related to
        /// its guid. It then asks the manager to update the prescription's batches before the
        /// confirmation is shown. The IsConfirming guard prevents a second record while the
        /// confirmation is up.
        /// </summary>
        void Close_batch(PrescriptionBatchObject _batch)
        {
            if (_remove.IsConfirming) return;

            var dt = DateTime.Now;
            data_model.SetData("app", Guid.NewGuid(), dt, dt, null, new System.Collections.Generic.Dictionary<string, object>() { { "Prescription-Batch-Complete", new System.Collections.Generic.Dictionary<string, object>() } }, relatedguid: _batch.guid);
            pr_manager.UpdateBatches(pr_obj);
            _remove.ShowConfirmation(InvokeCompleteAction());
        }

        /// <summary>
        /// Asks for confirmation first and adds a warning line when doses remain, for example when
        /// 5 of 30 are left. Close_batch runs only if the user chooses "Close batch".
        /// </summary>
        async void DoCloseBatchConfirm(object sender, EventArgs args)
        {
            string _alert_str = "";
            if((pr_batch_obj.total_doses - pr_batch_obj.taken_doses.Count) > 0)
            {
                _alert_str = "\r\nThis batch is not empty\r\n\r\n";
            }    
            _alert_str += "Are you sure you want to close it?";

            bool answer = await Application.Current.MainPage.DisplayAlert("Close this batch?", _alert_str, "Close batch", "Cancel");
            if (answer)
            {
                Close_batch(pr_batch_obj);
            }
        }

        /// <summary>
        /// Picks a coloured preventer icon for two particular medication names, compared in lower
        /// case. Any other name gets the plain preventer icon.
        /// </summary>
        ImageSource GetDefaultPreventerIcon(PrescriptionObject pr_obj)
        {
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
        /// Wraps complete_action so that it runs on the main thread, whatever thread invokes the
        /// returned action.
        /// </summary>
        Action InvokeCompleteAction()
        {
            return () => {
                Device.BeginInvokeOnMainThread(() => {
                    complete_action();
                });
            };
        }

        /// <summary>
        /// Builds the action handed to the track button's confirmation. It restores the button's
        /// bold font and asks the manager to update the batch's doses. It then checks on the main
        /// thread whether the batch is used up.
        /// </summary>
        Action TidyUp()
        {
            return () => {
                _track.FontAttributes = FontAttributes.Bold;
                pr_manager.UpdateDoses(pr_batch_obj);
                Device.BeginInvokeOnMainThread(() => {
                    // The remaining count is read after UpdateDoses, so the newly tracked doses
                    // are included. Zero or fewer left calls batch_depleted_action; otherwise
                    // complete_action is called.
                    if ((pr_batch_obj.total_doses - pr_batch_obj.taken_doses.Count) <= 0)
                    {
                        batch_depleted_action();
                    }
                    else
                    {
                        complete_action();
                    }
                });
            };
        }
	}
}
