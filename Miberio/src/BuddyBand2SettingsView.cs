/*
 * Keeps a settings screen for a band in sync with a settings object that the app's data model
 * stores under the key "user-bb2-settings". UpdateSettings waits a fixed delay, then reads the
 * stored object off the UI thread. On the main thread it copies each differing field into Settings
 * and calls that field's _Updated method to redraw the matching controls. While this runs,
 * refreshing_ is true, so any Set_ method called during the redraw leaves Settings alone and
 * stores nothing. The Set_ methods are the reverse path: when not refreshing and the value
 * differs, they change Settings and write the whole object back through SendChanged.
 */
using System;
using System.Threading.Tasks;
using SelviTro;
using Xamarin.Forms;

namespace Miberio
{
    #region Main Page
    public partial class BuddyBand2SettingsView : ContentView, IBB2StatusSubscriber, IBB2VersionSubscriber, IParamSubscriber
    {
        /// <summary>
        /// Lowest battery level (on the band's 0 to 5 scale) at which a firmware change is allowed.
        /// </summary>
        public const int BB2_MIN_UPGRADE_BATTERY = 3;

        /// <summary>
        /// These wrap the shared double-tap timing constants; the two DblTap refresh methods
        /// compare Settings against them to choose a picker index.
        /// </summary>
        private static ushort DBLTAP_SLOW { get { return BuddyBand2Constants.DBLTAP_SLOW; } }
        private static ushort DBLTAP_MED  { get { return BuddyBand2Constants.DBLTAP_MED; } }
        private static ushort DBLTAP_FAST { get { return BuddyBand2Constants.DBLTAP_FAST; } }

        /// <summary>
        /// When force is false, only fields whose stored value differs from Settings are copied and
        /// redrawn; force true redraws every control even if nothing changed.
        /// </summary>
        private void UpdateSettings(bool force)
        {
            // The continuation runs on a thread-pool thread after AnimateDelays.TOTALDELAY
            // milliseconds, so the model read happens there and all control work is sent to the
            // main thread below.
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) =>
            {
                // Same key and -1 argument that SendChanged writes with, so this reads back what
                // the Set_ methods stored.
                BuddyBand2Settings new_settings = CommonApp
                    .CurrentCommonApp.getDataModel()
                    .GetObjectParameter<BuddyBand2Settings>("user-bb2-settings", -1);

                // A missing stored object is replaced by a default-constructed one, so the
                // comparisons below never see null and the screen falls back to default values.
                if (new_settings == null)
                    new_settings = new BuddyBand2Settings();

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Set while controls are changed so that a Set_ method reached during the
                    // refresh does not treat the redraw as a user edit and write it back.
                    refreshing_ = true;

                    try
                    {
                        // With force false and equal values, the tracker picker is left exactly as
                        // it was.
                        if (new_settings.CustomTrackerId != Settings.CustomTrackerId ||  force)
                        {
                            Settings.CustomTrackerId = new_settings.CustomTrackerId;
                            Tracker_Updated();
                        }
						
						if (new_settings.Alarm1Enable != Settings.Alarm1Enable ||  force)
						{
							Settings.Alarm1Enable  = new_settings.Alarm1Enable;
							Alarm1Enable_Updated();
						}

						if (new_settings.Alarm2Enable != Settings.Alarm2Enable ||  force)
						{
							Settings.Alarm2Enable  = new_settings.Alarm2Enable;
							Alarm2Enable_Updated();
						}

						if (new_settings.Alarm3Enable != Settings.Alarm3Enable ||  force)
						{
							Settings.Alarm3Enable  = new_settings.Alarm3Enable;
							Alarm3Enable_Updated();
						}

						if (new_settings.InactivityEnable != Settings.InactivityEnable ||  force)
						{
							Settings.InactivityEnable  = new_settings.InactivityEnable;
							InactivityEnable_Updated();
						}

						// Each mask holds one bit per weekday; the summary methods decode it.
						if (new_settings.Alarm1Mask != Settings.Alarm1Mask ||  force)
						{
							Settings.Alarm1Mask  = new_settings.Alarm1Mask;
							Alarm1Mask_Updated();
						}

						if (new_settings.Alarm2Mask != Settings.Alarm2Mask ||  force)
						{
							Settings.Alarm2Mask  = new_settings.Alarm2Mask;
							Alarm2Mask_Updated();
						}

						if (new_settings.Alarm3Mask != Settings.Alarm3Mask ||  force)
						{
							Settings.Alarm3Mask  = new_settings.Alarm3Mask;
							Alarm3Mask_Updated();
						}

						if (new_settings.InactivityThreshold != Settings.InactivityThreshold ||  force)
						{
							Settings.InactivityThreshold  = new_settings.InactivityThreshold;
							InactivityThreshold_Updated();
						}

						// DblTapMaxTap1Time and DblTapMaxDelayTime both drive the single _dbltap
						// picker.
						if (new_settings.DblTapMaxTap1Time != Settings.DblTapMaxTap1Time ||  force)
						{
							Settings.DblTapMaxTap1Time  = new_settings.DblTapMaxTap1Time;
							DblTapMaxTap1Time_Updated();
						}

						if (new_settings.DblTapMaxDelayTime != Settings.DblTapMaxDelayTime ||  force)
						{
							Settings.DblTapMaxDelayTime  = new_settings.DblTapMaxDelayTime;
							DblTapMaxDelayTime_Updated();
						}

						if (new_settings.Alarm1Time != Settings.Alarm1Time ||  force)
						{
							Settings.Alarm1Time  = new_settings.Alarm1Time;
							Alarm1Time_Updated();
						}

						if (new_settings.Alarm2Time != Settings.Alarm2Time ||  force)
						{
							Settings.Alarm2Time  = new_settings.Alarm2Time;
							Alarm2Time_Updated();
						}

						if (new_settings.Alarm3Time != Settings.Alarm3Time ||  force)
						{
							Settings.Alarm3Time  = new_settings.Alarm3Time;
							Alarm3Time_Updated();
						}

						if (new_settings.SleepEnable != Settings.SleepEnable ||  force)
						{
							Settings.SleepEnable = new_settings.SleepEnable;
							SleepEnable_Updated();
						}

						if (new_settings.SleepOnTime != Settings.SleepOnTime ||  force)
						{
							Settings.SleepOnTime  = new_settings.SleepOnTime;
							SleepOnTime_Updated();
						}

						if (new_settings.SleepOffTime != Settings.SleepOffTime ||  force)
						{
							Settings.SleepOffTime  = new_settings.SleepOffTime;
							SleepOffTime_Updated();
						}
					}
					finally
					{
						// Runs in finally so the alarm section visibility is still updated and
						// refreshing_ is cleared even if a refresh method throws; otherwise every
						// later Set_ call would be ignored.
						AlarmsShow ();
						refreshing_ = false;
					}
				});
			});
        }

		/// <summary>
		/// Selects the picker entry whose ServerId matches Settings.CustomTrackerId; an id of zero
		/// or below returns early and leaves the picker untouched.
		/// </summary>
		private void Tracker_Updated ()
		{
			if (Settings.CustomTrackerId <= 0)
			{
				return;
			}

			for (int a = 0; a < custom_.Count; a++)
			{
				if (custom_[a].ServerId == Settings.CustomTrackerId)
				{
					// Picker indexes are shifted by one against custom_ because index 0 is the
					// fallback entry; a match at custom_[2] selects index 3.
					_trackers_picker.SelectedIndex = a+1;
					_trackers.Text = "Hide";
					_trackers_inner.IsVisible = true;
					return;
				}
			}

			// No entry in custom_ has the id, so the fallback entry is chosen; _trackers.Text is
			// not changed on this path.
			_trackers_picker.SelectedIndex = 0;
			_trackers_inner.IsVisible = true;
		}

		/// <summary>
		/// Shows the alarm section and its bottom bar only when at least one of the three alarms is
		/// enabled, and sets the toggle label to match.
		/// </summary>
		private void AlarmsShow()
		{
			bool en = AlarmsEnabled();

			_alarms_inner.IsVisible = en;
			_alarms_bottom_bar.IsVisible = en;
			_alarms.Text = (en)?("Hide"):("Show");
		}		

		/// <summary>
		/// Disabled alarms show only the status text, stretched over both grid rows with the day
		/// line emptied. Enabled alarms show the time with two-digit hours and minutes, for example
		/// 7:05 gives "07:05", and list the weekdays whose bits are set in the mask.
		/// </summary>
		private void Alarm1Summary_Updated ()
		{
			if (!Settings.Alarm1Enable)
			{
				_alarm1_summary.Text = Vernacular.Catalog.GetString("Disabled", "BB2 Alarm status");
				_alarm1_info.Text = "";
				Grid.SetRowSpan(_alarm1_summary, 2);
			}
			else
			{
				_alarm1_summary.Text = string.Format (Vernacular.Catalog.GetString("{0}:{1}", "BB2 Alarm HH:MM"), Settings.Alarm1Time.Hours.ToString("00"), Settings.Alarm1Time.Minutes.ToString("00"));
				Grid.SetRowSpan(_alarm1_summary, 1);
				_alarm1_info.Text = "";
				// Bits 1 through 64 stand for Monday through Sunday; mask 65 (1 + 64) gives "Mon
				// Sun", and mask 5 gives "Mon Wed " with a trailing space.
				_alarm1_info.Text += ((Settings.Alarm1Mask & 1) != 0)?"Mon ":"";
				_alarm1_info.Text += ((Settings.Alarm1Mask & 2) != 0)?"Tue ":"";
				_alarm1_info.Text += ((Settings.Alarm1Mask & 4) != 0)?"Wed ":"";
				_alarm1_info.Text += ((Settings.Alarm1Mask & 8) != 0)?"Thu ":"";
				_alarm1_info.Text += ((Settings.Alarm1Mask & 16) != 0)?"Fri ":"";
				_alarm1_info.Text += ((Settings.Alarm1Mask & 32) != 0)?"Sat ":"";
				_alarm1_info.Text += ((Settings.Alarm1Mask & 64) != 0)?"Sun":"";
			}
		}

		/// <summary>
		/// Same layout as Alarm1Summary_Updated for the second alarm; the row span and text are set
		/// in a different order, with the same result.
		/// </summary>
		private void Alarm2Summary_Updated ()
		{
			if (!Settings.Alarm2Enable)
			{
				Grid.SetRowSpan(_alarm2_summary, 2);
				_alarm2_info.Text = "";
				_alarm2_summary.Text = Vernacular.Catalog.GetString("Disabled", "BB2 Alarm status");
			}
			else
			{
				_alarm2_summary.Text = string.Format (Vernacular.Catalog.GetString("{0}:{1}", "BB2 Alarm HH:MM"), Settings.Alarm2Time.Hours.ToString("00"), Settings.Alarm2Time.Minutes.ToString("00"));
				Grid.SetRowSpan(_alarm2_summary, 1);
				_alarm2_info.Text = "";
				_alarm2_info.Text += ((Settings.Alarm2Mask & 1) != 0)?"Mon ":"";
				_alarm2_info.Text += ((Settings.Alarm2Mask & 2) != 0)?"Tue ":"";
				_alarm2_info.Text += ((Settings.Alarm2Mask & 4) != 0)?"Wed ":"";
				_alarm2_info.Text += ((Settings.Alarm2Mask & 8) != 0)?"Thu ":"";
				_alarm2_info.Text += ((Settings.Alarm2Mask & 16) != 0)?"Fri ":"";
				_alarm2_info.Text += ((Settings.Alarm2Mask & 32) != 0)?"Sat ":"";
				_alarm2_info.Text += ((Settings.Alarm2Mask & 64) != 0)?"Sun":"";
			}
		}

		/// <summary>
		/// Same layout as the other summaries, but here the time format string and each day name
		/// are looked up through the catalog, so translations can change them.
		/// </summary>
		private void Alarm3Summary_Updated ()
		{
			if (!Settings.Alarm3Enable)
			{
				_alarm3_summary.Text = Vernacular.Catalog.GetString("Disabled", "BB2 Alarm status");
				_alarm3_info.Text = "";
				Grid.SetRowSpan(_alarm3_summary, 2);
			}
			else
			{
				// TimeSpan.Hours drops whole days, so a time of 25:30 would display as "01:30".
				_alarm3_summary.Text = string.Format (Vernacular.Catalog.GetString("Alarm 3 - {0}:{1}", "BB2 Alarm HH:MM"), Settings.Alarm3Time.Hours.ToString("00"), Settings.Alarm3Time.Minutes.ToString("00"));
				Grid.SetRowSpan(_alarm3_summary, 1);
				_alarm3_info.Text = "";
				_alarm3_info.Text += ((Settings.Alarm3Mask & 1) != 0)?Vernacular.Catalog.GetString("Mon ", "Short Day of Week"):"";
				_alarm3_info.Text += ((Settings.Alarm3Mask & 2) != 0)?Vernacular.Catalog.GetString("Tue ", "Short Day of Week"):"";
				_alarm3_info.Text += ((Settings.Alarm3Mask & 4) != 0)?Vernacular.Catalog.GetString("Wed ", "Short Day of Week"):"";
				_alarm3_info.Text += ((Settings.Alarm3Mask & 8) != 0)?Vernacular.Catalog.GetString("Thu ", "Short Day of Week"):"";
				_alarm3_info.Text += ((Settings.Alarm3Mask & 16) != 0)?Vernacular.Catalog.GetString("Fri ", "Short Day of Week"):"";
				_alarm3_info.Text += ((Settings.Alarm3Mask & 32) != 0)?Vernacular.Catalog.GetString("Sat ", "Short Day of Week"):"";
				_alarm3_info.Text += ((Settings.Alarm3Mask & 64) != 0)?Vernacular.Catalog.GetString("Sun", "Short Day of Week"):"";
			}
		}

		/// <summary>
		/// Besides returning whether any alarm is on, this also sets _alarms_inner visibility, so
		/// callers change the layout just by asking.
		/// </summary>
		private bool AlarmsEnabled ()
		{
			if ((Settings.Alarm1Enable)||(Settings.Alarm2Enable)||(Settings.Alarm3Enable))
			{
				_alarms_inner.IsVisible = true;
				return true;
			}
			else
			{
				_alarms_inner.IsVisible = false;
				return false;
			}
		}


		/// <summary>
		/// Each alarm's enable flag, mask and time all feed the same summary labels, so every one
		/// of these handlers simply redraws that alarm's summary.
		/// </summary>
		private void Alarm1Enable_Updated()
        {
			Alarm1Summary_Updated();
        }		

		private void Alarm2Enable_Updated()
        {
			Alarm2Summary_Updated();
        }		

		private void Alarm3Enable_Updated()
        {
			Alarm3Summary_Updated();
        }		

        /// <summary>
        /// The switch and the inner panel both follow SleepEnable, so the sleep times are hidden
        /// while it is off.
        /// </summary>
        private void SleepEnable_Updated()
        {
            _sleep_schedule.IsToggled = Settings.SleepEnable;
			_sleep_schedule_inner.IsVisible = Settings.SleepEnable;
        }		

		private void Alarm1Mask_Updated()
        {
			Alarm1Summary_Updated();
        }		

		private void Alarm2Mask_Updated()
        {
			Alarm2Summary_Updated();
        }		

		private void Alarm3Mask_Updated()
        {
			Alarm3Summary_Updated();
        }		

		private void Alarm1Time_Updated()
        {
			Alarm1Summary_Updated();
        }		

		private void Alarm2Time_Updated()
        {
			Alarm2Summary_Updated();
        }		

		private void Alarm3Time_Updated()
        {
			Alarm3Summary_Updated();
        }		

		/// <summary>
		/// Only the time picker is set here; no summary label depends on the sleep times.
		/// </summary>
		private void SleepOnTime_Updated()
        {
            _sleepstart_time.Time = Settings.SleepOnTime;
        }		

		private void SleepOffTime_Updated()
        {
            _sleepend_time.Time = Settings.SleepOffTime;
        }		

		
        /// <summary>
        /// Turns the picker position into a threshold from the table 5, 10, 15, 30, 45, 60, 120 and
        /// stores it. An index of -1 means nothing is selected and stores nothing, and any index
        /// past 6 stores 60.
        /// </summary>
        void _inactivity_Time_Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            ushort value = 60;

            if (_inactivity_time_picker.SelectedIndex != -1)
            {
                switch (_inactivity_time_picker.SelectedIndex)
                {
                    case 0:
                        value = 5;
                        break;
                    case 1:
                        value = 10;
                        break;
                    case 2:
                        value = 15;
                        break;
                    case 3:
                        value = 30;
                        break;
                    case 4:
                        value = 45;
                        break;
                    case 5:
                        value = 60;
                        break;
                    case 6:
                        value = 120;
                        break;
                    default:
                        value = 60;
                        break;
                }
                Set_InactivityThreshold(value);
            }
        }

        /// <summary>
        /// Reverse of the picker handler: the stored threshold is rounded up to the next table
        /// entry, so 20 selects index 3 (30), 0 selects index 0 and 90 selects index 6. Every value
        /// falls into exactly one branch.
        /// </summary>
        private void InactivityThreshold_Updated()
        {
            if (Settings.InactivityThreshold <= 5)
            {
                _inactivity_time_picker.SelectedIndex = 0;
            }
            else if ((Settings.InactivityThreshold > 5) && (Settings.InactivityThreshold <= 10))
            {
                _inactivity_time_picker.SelectedIndex = 1;
            }
            else if ((Settings.InactivityThreshold > 10) && (Settings.InactivityThreshold <= 15))
            {
                _inactivity_time_picker.SelectedIndex = 2;
            }
            else if ((Settings.InactivityThreshold > 15) && (Settings.InactivityThreshold <= 30))
            {
                _inactivity_time_picker.SelectedIndex = 3;
            }
            else if ((Settings.InactivityThreshold > 30) && (Settings.InactivityThreshold <= 45))
            {
                _inactivity_time_picker.SelectedIndex = 4;
            }
            else if ((Settings.InactivityThreshold > 45) && (Settings.InactivityThreshold <= 60))
            {
                _inactivity_time_picker.SelectedIndex = 5;
            }
            else if (Settings.InactivityThreshold > 60)
            {
                _inactivity_time_picker.SelectedIndex = 6;
            }
        }

		/// <summary>
		/// The nudge switch, its panel and its bottom bar all follow InactivityEnable.
		/// </summary>
		private void InactivityEnable_Updated()
        {
            _activity_nudge.IsToggled = Settings.InactivityEnable;
			_activity_nudge_inner.IsVisible = Settings.InactivityEnable;
			_activity_bottom_bar.IsVisible = Settings.InactivityEnable;
        }		

        /// <summary>
        /// Only exact matches with DBLTAP_SLOW or DBLTAP_MED select indexes 0 and 1; DBLTAP_FAST
        /// and every other value show index 2.
        /// </summary>
        private void DblTapMaxTap1Time_Updated()
        {
            if (Settings.DblTapMaxTap1Time == DBLTAP_SLOW)
            {
                _dbltap.SelectedIndex = 0;
            }
            else if (Settings.DblTapMaxTap1Time == DBLTAP_MED)
            {
                _dbltap.SelectedIndex = 1;
            }
            else
            {
                _dbltap.SelectedIndex = 2;
            }
        }		

        /// <summary>
        /// Chooses the picker index from DblTapMaxTap1Time, the same way as
        /// DblTapMaxTap1Time_Updated, so a change in DblTapMaxDelayTime alone does not move the
        /// picker.
        /// </summary>
        private void DblTapMaxDelayTime_Updated()
        {
            if (Settings.DblTapMaxTap1Time == DBLTAP_SLOW)
            {
                _dbltap.SelectedIndex = 0;
            }
            else if (Settings.DblTapMaxTap1Time == DBLTAP_MED)
            {
                _dbltap.SelectedIndex = 1;
            }
            else
            {
                _dbltap.SelectedIndex = 2;
            }
        }		

		/// <summary>
		/// Stores the whole Settings object, not just the field that changed, under the key
		/// UpdateSettings reads.
		/// </summary>
		private void SendChanged()
		{
			CommonApp.CurrentCommonApp.getDataModel().SetObjectParameter ("user-bb2-settings", Settings, false, -1);
		}

        #region Parameter Set

        /// <summary>
        /// Each setter follows one pattern: while refreshing_ is false and the value differs from
        /// Settings, assign it and call SendChanged, so equal values cause no write.
        /// </summary>
        public void Set_Tracker(int value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.CustomTrackerId))
		        {
					Settings.CustomTrackerId = value;
			        SendChanged();
		        }
	        }
	        // Runs even while refreshing or when the value is unchanged, so the picker always ends
	        // up matching Settings.CustomTrackerId.
	        Tracker_Updated();
        }		

		public void Set_Alarm1Enable(bool value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.Alarm1Enable))
		        {
					Settings.Alarm1Enable = value;
			        SendChanged();
		        }
	        }
	        // The summary is redrawn even when nothing was stored, so the labels always reflect
	        // Settings.
	        Alarm1Summary_Updated();
        }		

		public void Set_Alarm2Enable(bool value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.Alarm2Enable))
		        {
					Settings.Alarm2Enable = value;
			        SendChanged();
		        }
	        }
	        Alarm2Summary_Updated();
        }		

		public void Set_Alarm3Enable(bool value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.Alarm3Enable))
		        {
					Settings.Alarm3Enable = value;
			        SendChanged();
		        }
	        }
	        Alarm3Summary_Updated();
        }		

		/// <summary>
		/// Unlike the alarm setters, this one redraws no controls; the sleep switch shows the new
		/// state only after SleepEnable_Updated runs.
		/// </summary>
		public void Set_SleepEnable(bool value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.SleepEnable))
		        {
					Settings.SleepEnable = value;
			        SendChanged();
		        }
	        }
        }		

		/// <summary>
		/// NotificationEnable and NotificationMask are stored here, but UpdateSettings does not
		/// copy them back from the model.
		/// </summary>
		public void Set_NotificationEnable(bool value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.NotificationEnable))
		        {
					Settings.NotificationEnable = value;
			        SendChanged();
		        }
	        }
        }		

		public void Set_NotificationMask(ushort value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.NotificationMask))
		        {
					Settings.NotificationMask = value;
			        SendChanged();
		        }
	        }
        }		

		/// <summary>
		/// The mask uses the weekday bit layout decoded in Alarm1Summary_Updated, so the value
		/// should keep bits 1 through 64 only.
		/// </summary>
		public void Set_Alarm1Mask(ushort value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.Alarm1Mask))
		        {
					Settings.Alarm1Mask = value;
			        SendChanged();
		        }
	        }
	        Alarm1Summary_Updated();
        }		

		public void Set_Alarm2Mask(ushort value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.Alarm2Mask))
		        {
					Settings.Alarm2Mask = value;
			        SendChanged();
		        }
	        }
	        Alarm2Summary_Updated();
        }		

		public void Set_Alarm3Mask(ushort value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.Alarm3Mask))
		        {
					Settings.Alarm3Mask = value;
			        SendChanged();
		        }
	        }
	        Alarm3Summary_Updated();
        }		

		/// <summary>
		/// TimeSpan equality compares ticks, so a value that differs only in seconds still counts
		/// as a change and is stored.
		/// </summary>
		public void Set_Alarm1Time(TimeSpan value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.Alarm1Time))
		        {
					Settings.Alarm1Time = value;
			        SendChanged();
		        }
	        }
	        Alarm1Summary_Updated();
        }		

		public void Set_Alarm2Time(TimeSpan value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.Alarm2Time))
		        {
					Settings.Alarm2Time = value;
			        SendChanged();
		        }
	        }
	        Alarm2Summary_Updated();
        }		

		public void Set_Alarm3Time(TimeSpan value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.Alarm3Time))
		        {
					Settings.Alarm3Time = value;
			        SendChanged();
		        }
	        }
	        Alarm3Summary_Updated();
        }		

		/// <summary>
		/// Sets only the Settings field and stores it; _sleepstart_time is changed only by
		/// SleepOnTime_Updated.
		/// </summary>
		public void Set_SleepOnTime(TimeSpan value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.SleepOnTime))
		        {
					Settings.SleepOnTime = value;
			        SendChanged();
		        }
	        }
        }		

		public void Set_SleepOffTime(TimeSpan value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.SleepOffTime))
		        {
					Settings.SleepOffTime = value;
			        SendChanged();
		        }
	        }
        }		

		/// <summary>
		/// Called by the inactivity picker handler with one of its table values; no control is
		/// redrawn here.
		/// </summary>
		public void Set_InactivityThreshold(ushort value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.InactivityThreshold))
		        {
					Settings.InactivityThreshold = value;
			        SendChanged();
		        }
	        }
        }		

		public void Set_InactivityEnable(bool value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.InactivityEnable))
		        {
					Settings.InactivityEnable = value;
			        SendChanged();
		        }
	        }
        }		

		/// <summary>
		/// The value is stored as given, and DblTapMaxTap1Time_Updated later selects index 2 for
		/// anything other than the slow or medium constant.
		/// </summary>
		public void Set_DblTapMaxTap1Time(ushort value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.DblTapMaxTap1Time))
		        {
					Settings.DblTapMaxTap1Time = value;
			        SendChanged();
		        }
	        }
        }		

		/// <summary>
		/// Stores the delay separately, but the picker index never depends on this field.
		/// </summary>
		public void Set_DblTapMaxDelayTime(ushort value)
        {
	        if (!refreshing_)
	        {
		        if ((value != Settings.DblTapMaxDelayTime))
		        {
					Settings.DblTapMaxDelayTime = value;
			        SendChanged();
		        }
	        }
        }		
        #endregion
    }
    #endregion
}
