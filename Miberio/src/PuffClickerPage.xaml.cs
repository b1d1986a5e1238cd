/*
 * Builds the inhaler-use summary view: it shows the latest active preventer and reliever
 * prescriptions with their schedules, the dose counts and shake-technique ratio for a chosen day,
 * and one card per configured PUFFClicker slot. The constructor wires the controls, subscribes to
 * data, local-parameter and band-status messages, then fills the view once through the Refresh
 * methods and both updaters. Those notifications later re-run the totals or devices Updater, and
 * UpdateTotals also triggers the devices refresh. Slot state lives in local parameters read
 * through GetConfig, while live device state comes from GetStatus. RemoveAction must be called to
 * drop the message subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using SelviTro;
using Newtonsoft.Json;

namespace Miberio
{
	public partial class PuffClickerPage : StackLayout, IDataSubscriber,  ILocalParamSubscriber, IBB2StatusSubscriber
	{
		/// <summary>
		/// Callback given to Measure; it is set only there and only stored.
		/// </summary>
		Action<IList<string>, string> external_measure_done_;

		/// <summary>
		/// Latest non-completed preventer batch and its prescription, picked by RefreshPrescripton;
		/// the reliever pair below works the same way.
		/// </summary>
		PrescriptionBatchObject _latest_preventer = new PrescriptionBatchObject();
		PrescriptionObject _latest_preventer_pr = new PrescriptionObject();
		PrescriptionBatchObject _latest_reliever = new PrescriptionBatchObject();
		PrescriptionObject _latest_reliever_pr = new PrescriptionObject();
		DateTime _dummy_date = new DateTime(2000, 1, 1); // must be non-zero as there is a difference (ie SQL Exception) between null (ie never been updated at all) and zero (it has)

		/// <summary>
		/// Shared app data model; GetConfig reads each slot's PUFFClicker settings from it.
		/// </summary>
		DataModel model_;
		Updater totals_updater_;
		Updater devices_updater_;

		/// <summary>
		/// Local-parameter name for each slot, kept so LocalParamsUpdated can tell whether a change
		/// touches any PUFFClicker slot.
		/// </summary>
		string[] parms_;
		/// <summary>
		/// One card per slot index; they start hidden and UpdateDevices shows only the slots that
		/// have a config.
		/// </summary>
		PuffClickerPageDeviceView[] device_views_;

		PrescriptionManager pr_manager;

		public PuffClickerPage(DateTime? target_date = null) // null indicates today
		{
			// Resources are set and InitializeComponent runs before any named control (_devices,
			// _date and so on) is used below.
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			model_ = CommonApp.CurrentCommonApp.getDataModel();

			device_views_ = new PuffClickerPageDeviceView[Constants.PuffClickerInstances];
			parms_ = new string[Constants.PuffClickerInstances];
			for(int i = 0; i < Constants.PuffClickerInstances; i++)
			{
				parms_[i] = LocalParameterName.PUFF_DESIRED_SETTINGS(i);
				device_views_[i] = new PuffClickerPageDeviceView();
				_devices.Children.Add(device_views_[i]);
				// Each slot gets its own handler whose closure holds that slot index, so a tap
				// opens the settings for the right device.
				device_views_[i].clickable_stack.OnClickEvent += MakeClickhandler(i);
				device_views_[i].IsVisible = false;
			}

			totals_updater_ = new Updater("PuffClicker Totals", 100, UpdateTotals);
			devices_updater_ = new Updater("PuffClicker Devices", 100, UpdateDevices);

			// A DatePicker raises DateSelected when Date changes, so the prev/next buttons reach
			// the totals refresh through that handler, and MaximumDate keeps the date from going
			// past today.
			_date.Date = target_date ?? DateTime.Today;
			_date.Format = Vernacular.Catalog.GetString("D");
			_date.HorizontalAlignment = TextAlignment.Center;
			_date.MaximumDate = DateTime.Today;
			_prev.OnClickEvent += delegate
			{
				_date.Date = _date.Date.AddDays(-1);
			};
			_next.OnClickEvent += delegate
			{
				_date.Date = _date.Date.AddDays(+1);
			};
			_date.DateSelected += delegate
			{
				totals_updater_.Run();
			};

			_add.Clicked += AddPuffClicker;

			MessageCenterUtils.DataUpdated(this);
			MessageCenterUtils.LocalParamsUpdated(this);
			MessageCenterUtils.SubscribeToBB2Status(this);

			// The prescription manager must exist before the Refresh calls, which read the latest
			// batches; RefreshActions then uses what RefreshPrescripton found.
			pr_manager = new PrescriptionManager();
			RefreshPrescripton();
			RefreshSchedule();
			RefreshActions();
			totals_updater_.Run();
			devices_updater_.Run();
		}

		/// <summary>
		/// Scans every non-completed prescription and keeps, per type, the non-completed batch with
		/// the latest start_date. Seeding both start dates with the placeholder date lets any real
		/// batch win the first comparison. If no active batch of either type exists, the
		/// PUFFClicker area is hidden and the no-batches message is shown.
		/// </summary>
		private void RefreshPrescripton()
		{
			var prescriptions = pr_manager.Prescriptions;
			_latest_preventer.start_date = _dummy_date;
			_latest_reliever.start_date = _dummy_date;
			foreach (var prescription in prescriptions)
			{
				if (!prescription.completed)
				{
					if (prescription.type == MedicationTypes.PREVENTER)
					{
						var batches = pr_manager.Batches(prescription);
						if (batches.Count > 0)
						{
							for (int i = batches.Count - 1; i >= 0; i--) //most recent first
							{
								if (!batches[i].completed)
								{
									if (batches[i].start_date > _latest_preventer.start_date)
									{
										_latest_preventer = batches[i];
										_latest_preventer_pr = prescription;
									}

									// Set for any non-completed batch, even one that is not the
									// latest.
									have_active_batches = true;
								}
							}
						}
					}
					else if (prescription.type == MedicationTypes.RELIEVER)
					{
						var batches = pr_manager.Batches(prescription);
						if (batches.Count > 0)
						{
							for (int i = batches.Count - 1; i >= 0; i--) //most recent first
							{
								if (!batches[i].completed)
								{
									if (batches[i].start_date > _latest_reliever.start_date)
									{
										_latest_reliever = batches[i];
										_latest_reliever_pr = prescription;
									}

									have_active_batches = true;
								}
							}
						}
					}
				}
			}

			if(!have_active_batches)
			{
				_puffclickers_stack.IsVisible = false;
				_no_batches.IsVisible = true;
			}
		}

		/// <summary>
		/// Matches the prescription name case-insensitively against two names for a coloured icon,
		/// and falls back to the plain preventer image for other names or a null prescription.
		/// </summary>
		private ImageSource GetIconForPreventer(PrescriptionObject pr_obj)
		{
			if (pr_obj != null)
			{
				if (pr_obj.name.ToLower() == "seretide")
					return "preventer_purple";
				else if (pr_obj.name.ToLower() == "flixotide")
					return "preventer_orange";
				else
					return "preventer";
			}
			return "preventer";
		}

		/// <summary>
		/// Adds one row per schedule entry, using entry index 1 as the quantity, 2 as the date text
		/// and 3 as the time. Missing indexes leave empty strings, so an entry with no time shows
		/// "when needed" and no time-of-day icon. Without a schedule, the matching "no medication"
		/// prompt is shown instead.
		/// </summary>
		private void RefreshSchedule() 
		{
			if (_latest_preventer_pr.schedule_obj != null) 
			{
				foreach (string[] _sched in _latest_preventer_pr.schedule_obj.schedule)
				{
					StackLayout _stack = new StackLayout{ Orientation = StackOrientation.Horizontal };
					_stack.HorizontalOptions = LayoutOptions.FillAndExpand;


					Image _icon_time_of_day = new Image { Source = "bb2_alarms" };
					_icon_time_of_day.HeightRequest = 24;

					string _time = "";
					string _date = "";
					string _quantity = "";

					if (_sched.Length > 1)
						_quantity = _sched[1];

					if (_sched.Length > 2) {
						_date = _sched[2];
						// When the quantity is exactly "1", the last character of the date text is
						// dropped; this needs a non-empty date text.
						if (_quantity == "1")
							_date = _date.Substring(0, _date.Length - 1);
					}

					if (_sched.Length > 3)
						_time = _sched[3];

					Image _icon = new Image { Source = Get_time_of_day_icon(_time) };
					_icon.WidthRequest = 24;

					Label _label = new Label { 
										Text = string.Format("Take {0} {1} {2}", _quantity, _date, Nice_time(_time)), 
										TextColor = Theme.GetTheme().PageTextColor,
										FontSize = 14,
										VerticalOptions = LayoutOptions.FillAndExpand,
										VerticalTextAlignment = TextAlignment.Center,
										HorizontalTextAlignment = TextAlignment.Center,
										HorizontalOptions = LayoutOptions.CenterAndExpand
									};

					_stack.Children.Add(_icon_time_of_day);
					_stack.Children.Add(_icon);
					_stack.Children.Add(_label);

					_preventer_sched_stack_outer.Children.Add(_stack);
				}

				_preventer_icon.Source = GetIconForPreventer(_latest_preventer_pr);
				_preventer_puffs_icon.Source = _preventer_icon.Source;
			} 
			else 
			{
				_no_preventers.IsVisible = true;
				_no_preventers_inner_text.Text = "set it up";
			}

			// Same row building as the preventer block above, but rows go to the reliever stack
			// and the label uses FillAndExpand.
			if (_latest_reliever_pr.schedule_obj != null) {
				foreach (string[] _sched in _latest_reliever_pr.schedule_obj.schedule) {

					StackLayout _stack = new StackLayout{ Orientation = StackOrientation.Horizontal };
					_stack.HorizontalOptions = LayoutOptions.FillAndExpand;


					Image _icon_time_of_day = new Image { Source = "bb2_alarms" };
					_icon_time_of_day.HeightRequest = 24;

					string _time = "";
					string _date = "";
					string _quantity = "";

					if (_sched.Length > 1)
						_quantity = _sched[1];

					if (_sched.Length > 2) {
						_date = _sched[2];
						if (_quantity == "1")
							_date = _date.Substring(0, _date.Length - 1);
					}

					
					if (_sched.Length > 3)
						_time = _sched[3];

					Image _icon = new Image { Source = Get_time_of_day_icon(_time) };
					_icon.WidthRequest = 24;

					Label _label = new Label { 
											Text = string.Format("Take {0} {1} {2}",_quantity, _date, Nice_time(_time)), 
											TextColor = Theme.GetTheme().PageTextColor,
											FontSize = 14,
											VerticalOptions = LayoutOptions.FillAndExpand,
											VerticalTextAlignment = TextAlignment.Center,
											HorizontalTextAlignment = TextAlignment.Center,
											HorizontalOptions = LayoutOptions.FillAndExpand
										};

					_stack.Children.Add(_icon_time_of_day);
					_stack.Children.Add(_icon);
					_stack.Children.Add(_label);

					_reliever_sched_stack_outer.Children.Add(_stack);
				}

				
			} else {
				_no_relievers.IsVisible = true;
				_no_relievers_inner_text.Text = "set it up";
			}

		}

		/// <summary>
		/// Users with edit permission get taps that open the medication editor: the summary detail
		/// when a schedule exists, otherwise the medication list. Other users only get a
		/// tap-to-track action for a type where a real batch was found, and the hint text changes
		/// to match.
		/// </summary>
		private void RefreshActions()
		{
			var permissions = CommonApp.CurrentCommonApp;
			if (permissions.HasEditMedicationPermission())
			{
				_preventer_stack.OnClickEvent += delegate
				{
					MedicationPage _p = new MedicationPage();
					if (_latest_preventer_pr.schedule_obj != null) {
						_p.MedicationSummaryDetailPageNew(_latest_preventer_pr);
					} else {
						CommonApp.CurrentCommonApp.PushDirect(_p, Direction.RightToLeft);
					}
					
				};

				_reliever_stack.OnClickEvent += delegate
				{
					MedicationPage _p = new MedicationPage();
					if (_latest_reliever_pr.schedule_obj != null) {
						_p.MedicationSummaryDetailPageNew(_latest_reliever_pr);
					} else {
						CommonApp.CurrentCommonApp.PushDirect(_p, Direction.RightToLeft);
					}

				};
			}
			else
			{
				// _hit_text_1 goes to the reliever prompt and _hit_text_2 to the preventer prompt.
				var _hit_text_1 = "ask your carer to set it up";
				var _hit_text_2 = "ask your carer to set it up";

				// These prescription fields start as placeholders; a latest batch starting after the
				// placeholder date shows that a real prescription was found.
				if (_latest_preventer.start_date > _dummy_date) {
					_hit_text_2 = "tap to track dose";
					_preventer_stack.OnClickEvent += delegate {
						CommonApp.CurrentCommonApp.PushDirect(new HelloPrescription(_latest_preventer_pr.guid), Direction.RightToLeft);
					};
				}
				if (_latest_reliever.start_date > _dummy_date) {
					_hit_text_1 = "tap to track dose";
					_reliever_stack.OnClickEvent += delegate {
						CommonApp.CurrentCommonApp.PushDirect(new HelloPrescription(_latest_reliever_pr.guid), Direction.RightToLeft);
					};
				}

				_no_preventers_inner_icon.IsVisible = false;
				_no_preventers_inner_text.Text = _hit_text_2;

				_no_relievers_inner_icon.IsVisible = false;
				_no_relievers_inner_text.Text = _hit_text_1;
			}

			_medication_summary.Clicked += delegate {
				MedicationPage _p = new MedicationPage();
				CommonApp.CurrentCommonApp.PushDirect(_p, Direction.RightToLeft);
			};
		}

		/// <summary>
		/// A slot is free when GetConfig returns null, meaning no settings or an empty Bluetooth
		/// ID. The lowest free index is returned, or -1 when every slot is taken.
		/// </summary>
		int FindFreeSlot()
		{
			for (int i = 0; i < Constants.PuffClickerInstances; i++)
			{
				if (GetConfig(i) == null)  
					return i;
			}
			return -1;
		}

		EventHandler MakeClickhandler(int slot)
		{
			return (arg1, arg2) =>
			{
				var status = GetStatus(slot);
				var device_type = GetConfig(slot).DeviceType;
				var new_check = CommonApp.CurrentCommonApp.getFirmwareChecker().GetCurrentReleaseVersion(device_type);
				
				// The firmware offer is kept only when the device is TRACKING, reports a known
				// version and the release code is higher. For example, version 5 with release code
				// 7 keeps it; code 5 clears it. The fallback status from GetStatus has version -1,
				// so a missing manager never gets an offer.
				if (status == null || status.State != BuddyBand2PublicState.TRACKING || status.Version < 0 || new_check.Item1.Code <= status.Version)
					new_check = null;

				CommonApp.CurrentCommonApp.PushDirect(new PuffClickerSettings(slot, new_check != null ? new_check.Item1 : null), Direction.RightToLeft);
			};
		}

		void AddPuffClicker(object sender, EventArgs e)
		{
			var slot = FindFreeSlot();

			// A negative slot from FindFreeSlot means every slot is in use.
			if (slot < 0)
			{
				CommonApp.CurrentCommonApp.DisplayAlert1(Vernacular.Catalog.GetString("Too Many PUFFClickers"), Vernacular.Catalog.GetString("You can only have 4 PUFFClickers at a time."), Vernacular.Catalog.GetString("OK"));
				return;
			}

			var page = new PuffClickerChooseBatch(pr_manager, slot, CommonApp.CurrentCommonApp.PopDirect);
			CommonApp.CurrentCommonApp.PushDirect(page, Direction.RightToLeft);
		}

		/// <summary>
		/// A null set means every parameter may have changed, so devices are refreshed without
		/// checking names. Otherwise one refresh runs if any slot's parameter is in the set.
		/// </summary>
		public void LocalParamsUpdated(ISet<string> names)
		{
			if (names == null)
			{
				devices_updater_.Run();
				return;
			}
			for (int i = 0; i < Constants.PuffClickerInstances; i++)
			{
				if (names.Contains(parms_[i]))
				{
					devices_updater_.Run();
					return;
				}
			}
		}

		/// <summary>
		/// Only a null set or a change to "Prescription-Dose" data refreshes the view; both
		/// updaters run because dose counts and device cards depend on doses.
		/// </summary>
		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			if (names == null || names.Contains("Prescription-Dose"))
			{
				devices_updater_.Run();
				totals_updater_.Run();
			}
		}

		public void BB2StatusChanged()
		{
			devices_updater_.Run();
		}

		/// <summary>
		/// The constructor subscribes to three message kinds; the owner calls this action when the
		/// page is removed so that Unsubscribe drops them.
		/// </summary>
		public System.Action RemoveAction
		{
			get
			{
				return () =>
				{
					MessageCenterUtils.Unsubscribe(this);
				};
			}
		}
         
		~PuffClickerPage()
		{
		}

		/// <summary>
		/// Calls the manager's batch update on each prescription of the given type before the
		/// caller reads dose counts.
		/// </summary>
		int UpdateBatches(string medicationType, DateTime target_start, DateTime target_end) //returns number of prescriptions
		{
			var prescriptions = pr_manager.PrescriptionsOfType(medicationType);
			foreach (var pr in prescriptions)
				pr_manager.UpdateBatches(pr);

			return prescriptions.Count;
		}

		/// <summary>
		/// Work before the return computes the values; the returned delegate only writes them into
		/// the labels. The day window runs from midnight of the selected date to the next midnight.
		/// The technique window starts six days earlier, so selecting the 10th covers the 4th 00:00
		/// to the 11th 00:00, seven days.
		/// </summary>
		Action UpdateTotals()
		{
			var t = _date.Date.Date;
			var target_start = t;
			var target_end = t.AddDays(1);
			var target_start_7 = t.AddDays(-6);

			int num_prescriptions_preventers = UpdateBatches(MedicationTypes.PREVENTER, target_start, target_end);
			int num_prescriptions_relivers = UpdateBatches(MedicationTypes.RELIEVER, target_start, target_end);

			for (int i = 0; i < Constants.PuffClickerInstances; i++) //update any open batches
			{
				var _config = GetConfig(i);
				if (_config == null)
					continue;

				// Each configured slot keeps its batch guid in the Description field of its
				// settings.
				var batch = pr_manager.GetBatchFromGuid(_config.Description);
				pr_manager.UpdateDoses(batch);
			}

			// -1 marks a type with no prescriptions, and the returned delegate then leaves that
			// count label unchanged.
			int today_p = num_prescriptions_preventers > 0 ? pr_manager.PrescriptionDosesForDay(MedicationTypes.PREVENTER, target_start, target_end) : -1;
			int today_r = num_prescriptions_relivers > 0 ? pr_manager.PrescriptionDosesForDay(MedicationTypes.RELIEVER, target_start, target_end) : -1;

			var vals1 = pr_manager.PrescriptionDoseObjectsForTimeframe(MedicationTypes.PREVENTER, target_start_7, target_end);
			var vals2 = pr_manager.PrescriptionDoseObjectsForTimeframe(MedicationTypes.RELIEVER, target_start_7, target_end);

			float total = 0;
			float shaken = 0;
			foreach (var val in vals1)
			{
				total += 1;
				// Each stored dose is JSON; every dose counts toward total and only doses with
				// shaken set count toward shaken.
				if (JsonConvert.DeserializeObject<PrescriptionDoseObject>(val.Value).shaken)
				{
					shaken += 1;
				}
			}
			foreach (var val in vals2)
			{
				total += 1;
				if (JsonConvert.DeserializeObject<PrescriptionDoseObject>(val.Value).shaken)
				{
					shaken += 1;
				}
			}

			devices_updater_.Run();

			return delegate
			{
				//Count
				if (today_r >= 0)
					_reliever_count.Text = today_r.ToString();
				if (today_p >= 0)
					_preventer_count.Text = today_p.ToString();

				// With 3 shaken out of 4 the label reads "3/4 (75%)"; with no doses it reads "0/0
				// (0%)" instead of dividing by zero.
				double percent = (total != 0) ? (shaken / total) * 100 : 0;
				_technique_label.Text = string.Format("{0}/{1} ({2}%)", shaken, total, Math.Round(percent, 1));
			};
		}

		BuddyBand2Settings GetConfig(int slot)
		{
			var v = model_.GetObjectLocalParameter<BuddyBand2Settings>(LocalParameterName.PUFF_DESIRED_SETTINGS(slot), -1, null);
			if (v != null && !v.BluetoothID.Equals(Guid.Empty))
				return v;
			return null;
		}

		/// <summary>
		/// With no manager for the slot, a NOT_CONNECTED status with -1 values and
		/// DateTime.MinValue is returned, so callers always get a status object.
		/// </summary>
		BuddyBand2Status GetStatus(int slot)
		{
			var manager = CommonApp.CurrentCommonApp.getPuffClicker(slot);
			if (manager == null)
				return new BuddyBand2Status(BuddyBand2PublicState.NOT_CONNECTED, -1, -1, BuddyBand2RawCollectionState.NOT_COLLECTING, DateTime.MinValue);
			return manager.GetStatus();
		}

		/// <summary>
		/// Set by RefreshPrescripton when any non-completed batch of either type is seen.
		/// </summary>
		bool have_active_batches;

		/// <summary>
		/// Shows the card for each slot that has a config and passes it the config and live status.
		/// It then toggles the "my PUFFClickers" and "none" labels depending on whether any slot is
		/// in use.
		/// </summary>
		Action UpdateDevices()
		{
			return delegate {
				bool inuse = false;
				for (int i = 0; i < Constants.PuffClickerInstances; i++) {
					var config = GetConfig (i);
					var status = GetStatus (i);
					if (config != null) {
						device_views_ [i].IsVisible = true;
						device_views_ [i].Update (pr_manager, config, status);
						inuse = true;
					} else {
						device_views_ [i].IsVisible = false;
					}
				}
	
				if (inuse) {
					_my_puffclickers_lbl.IsVisible = true;
					_no_puffclickers_lbl.IsVisible = false;
				} else {
					_my_puffclickers_lbl.IsVisible = false;
					_no_puffclickers_lbl.IsVisible = true;
				}
			};
		}

		public string Title
		{
			get
			{
                return Vernacular.Catalog.GetString("Inhaler Use Summary");
			}
		}

		/// <summary>
		/// Opens the PUFFClicker help page, titled with this page's localized title.
		/// </summary>
		public System.Action HelpAction
		{
			get
			{
				return () =>
				{
					CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/puffclicker", Vernacular.Catalog.GetString(string.Format("{0} Help", Title))), Direction.RightToLeft);
				};
			}
		}

		/// <summary>
		/// Expects "HH:MM" with the hour in the first two characters and minutes at index 3. Hours
		/// 6 to 11 stay "morning". Hour 12 becomes "every day\r\nat 12:MM noon". For example,
		/// "14:30" gives "every afternoon\r\nat 2:30 PM" because hours above 12 lose 12 and switch
		/// to PM. Text without a colon gives "when needed".
		/// </summary>
		private string Nice_time(string time)
		{
			if(! time.Contains(":"))
			{ 
				return "when needed";
			}
	
			int hour = int.Parse(time.Substring(0, 2));
			string minute = time.Substring(3, 2);
			string tod = "morning";
			string ampm = "AM";

			if (hour >= 0 && hour < 6)
				tod = "night";
			else if (hour == 12) {
				ampm = "noon";
				tod = "day";
			} else if (hour > 12 && hour < 18) {
				tod = "afternoon";
			} else if (hour >= 18 && hour < 22) {
				tod = "evening";
			} else if (hour >= 22) {
				tod = "night";
			}

			if (hour > 12) {
				ampm = "PM";
				hour -= 12;
			}
				
			return "every " + tod + "\r\nat " + hour + ":" + minute + " " + ampm;
		}

		/// <summary>
		/// Uses the same two-digit hour parse as Nice_time: 22 to 5 gives night, 12 to 17 mid_day,
		/// 18 to 21 sun_set and 6 to 11 sun_rise. For example, "19:00" gives sun_set, and text
		/// without a colon gives an empty source.
		/// </summary>
		private string Get_time_of_day_icon(string _time)
		{
			if(_time.Contains(":"))
			{ 
				int hour = int.Parse(_time.Substring(0, 2));
				string _time_of_day_icon = "sun_rise";
				if (hour >= 0 && hour < 6 || hour >= 22) {
					_time_of_day_icon = "night";
				} else if (hour >= 12 && hour < 18) {
					_time_of_day_icon = "mid_day";
				} else if (hour >= 18 && hour < 22) {
					_time_of_day_icon = "sun_set";
				}

				return _time_of_day_icon;
			}
			else
			{ 
				return "";
			}
		}

		/// <summary>
		/// Builds a page for today, since target_date defaults to null, and stores the callback.
		/// </summary>
		public static PuffClickerPage Measure(Action<IList<string>, string> measure_done)
		{
			return new Miberio.PuffClickerPage { external_measure_done_ = measure_done };
		}		
	}
}
