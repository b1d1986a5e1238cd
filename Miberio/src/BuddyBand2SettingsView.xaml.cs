/*
 * Shows and edits the settings of a paired BuddyBand2. Each control's handler forwards the new
 * value to a matching Set_ method, and the Settings object seeds the controls when the screen is
 * built. The view receives parameter, firmware-version and band-status messages, and each one
 * triggers a refresh. A refresh reads the band status after a delay and then updates the firmware
 * offer, battery icon, status label and raw-data box on the main thread. UpdateFirmware and
 * FirmwareUpgrade share version_available_ and version_current_, and RemoveAction ends the message
 * subscriptions when the view is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NGraphics;

using SelviTro;

namespace Miberio
{
    public partial class BuddyBand2SettingsView : ContentView, IBB2StatusSubscriber, IBB2VersionSubscriber, IParamSubscriber
    {
        /// <summary>
        /// Read during construction to set the nudge toggle, the tracker picker selection and the
        /// notification reset.
        /// </summary>
        public BuddyBand2Settings Settings = new BuddyBand2Settings();

        private bool refreshing_ = false;
        /// <summary>
        /// Called after the user confirms unpairing. It stays null when the parameterless
        /// constructor is used, so confirming then only clears the stored device.
        /// </summary>
        private Action done_ = null;

        private IBuddyBand2 buddyband2_;
        /// <summary>
        /// Holds the firmware release offered for install. It is non-null only after a refresh
        /// found the upgrade allowed, and it is reset to null at the start of every refresh.
        /// </summary>
        private Tuple<FirmwareVersion, bool> version_available_;
        private int                          version_current_;

        /// <summary>
        /// Holds the counted custom trackers in delivery order. Entry i appears at picker index i +
        /// 1, because index 0 is "None".
        /// </summary>
        private List<Tracker> custom_ = new List<Tracker>();

        /// <summary>
        /// Loads only the theme and the XAML. No handlers, subscriptions or picker items are set up
        /// here.
        /// </summary>
        public BuddyBand2SettingsView ()
        {
            Resources = Theme.GetResourceDictionary ();
            InitializeComponent ();
        }

        public BuddyBand2SettingsView (Action done)
        {
            done_ = done;

            Resources = Theme.GetResourceDictionary ();
            InitializeComponent ();
            _activity_nudge.IsToggled = Settings.InactivityEnable;

            // The order of these seven entries must match the index-to-minutes switch in the nudge
            // toggle handler.
            _inactivity_time_picker.Items.Add ("5 minutes");
            _inactivity_time_picker.Items.Add ("10 minutes");
            _inactivity_time_picker.Items.Add ("15 minutes");
            _inactivity_time_picker.Items.Add ("30 minutes");
            _inactivity_time_picker.Items.Add ("45 minutes");
            _inactivity_time_picker.Items.Add ("1 hour");
            _inactivity_time_picker.Items.Add ("2 hours");

            _inactivity_time_picker.SelectedIndexChanged += _inactivity_Time_Picker_SelectedIndexChanged;

            // Passes this view as the parameter subscriber, so that ParamsUpdated receives later
            // parameter changes.
            MessageCenterUtils.ParamsUpdated (this);

            MessageCenterUtils.SubscribeToBB2FirmwareVersion (this);
            MessageCenterUtils.SubscribeToBB2Status          (this);

            // Keeps only trackers marked Counted. custom_ is read at the tracker section below, so
            // it holds whatever trackers were delivered by that point.
            CommonApp.CurrentCommonApp.getDataModel().GetCustomTrackers ((Tracker tracker) => {
                if (tracker.Counted) {
                    custom_.Add (tracker);
                }
            }, -1, null);

            // Each help button and its message toggle the same visibility flag, so tapping either
            // one shows or hides the message.
            _activity_nudge_help.OnClickEvent += (sender, e) => {
                _activity_nudge_help_msg.IsVisible = !_activity_nudge_help_msg.IsVisible;
            }; 

            _activity_nudge_help_msg.OnClickEvent += (sender, e) => {
                _activity_nudge_help_msg.IsVisible = !_activity_nudge_help_msg.IsVisible;
            }; 

            _sleep_schedule_help.OnClickEvent += (sender, e) => {
                _sleep_schedule_help_msg.IsVisible = !_sleep_schedule_help_msg.IsVisible;
            }; 

            _sleep_schedule_help_msg.OnClickEvent += (sender, e) => {
                _sleep_schedule_help_msg.IsVisible = !_sleep_schedule_help_msg.IsVisible;
            }; 

            _alarms_help.OnClickEvent += (sender, e) => {
                _alarms_help_msg.IsVisible = !_alarms_help_msg.IsVisible;
            }; 

            _alarms_help_msg.OnClickEvent += (sender, e) => {
                _alarms_help_msg.IsVisible = !_alarms_help_msg.IsVisible;
            }; 

            _unpair_help.OnClickEvent += (sender, e) => {
                _unpair_help_msg.IsVisible = !_unpair_help_msg.IsVisible;
            }; 

            _unpair_help_msg.OnClickEvent += (sender, e) => {
                _unpair_help_msg.IsVisible = !_unpair_help_msg.IsVisible;
            }; 

            _alarm1.Clicked += PushAlarm1;
            _alarm2.Clicked += PushAlarm2;
            _alarm3.Clicked += PushAlarm3;

            // Sends the threshold before the enable flag. Example: picker index 3 gives t = 30
            // minutes. If no picker entry is selected, no threshold is sent and only the enable
            // flag goes out.
            _activity_nudge.Toggled += (sender,e) => {
                if (_activity_nudge.IsToggled) {
                    _activity_nudge_inner.IsVisible = true;
                    _activity_bottom_bar.IsVisible  = true;
                    ushort t = 60;
                    if (_inactivity_time_picker.SelectedIndex != -1) {
                        switch (_inactivity_time_picker.SelectedIndex) {
                            case 1:  t =  10; break;
                            case 2:  t =  15; break;
                            case 3:  t =  30; break;
                            case 4:  t =  45; break;
                            case 5:  t =  60; break;
                            case 6:  t = 120; break;
                            case 0:
                            default: t =   5; break;
                        }
                        Set_InactivityThreshold (t);
                    }
                } else {
                    _activity_nudge_inner.IsVisible = false;
                    _activity_bottom_bar.IsVisible  = false;
                }
                Set_InactivityEnable (_activity_nudge.IsToggled);
            };

            _alarms.OnClickEvent += (sender, e) => {
                // The chained assignment keeps the bottom bar in step with the inner panel, and
                // the button text then follows the new state.
                _alarms_bottom_bar.IsVisible = _alarms_inner.IsVisible = !_alarms_inner.IsVisible;
                _alarms.Text = _alarms_inner.IsVisible ? "Hide" : "Show";
            };

            _sleep_schedule.Toggled += (sender,e) => {
                Set_SleepEnable            (_sleep_schedule.IsToggled);
                _sleep_schedule_inner.IsVisible      = _sleep_schedule.IsToggled;
                _sleep_schedule_bottom_bar.IsVisible = _sleep_schedule.IsToggled;
            };

            // PropertyChanged fires for any property of the picker, so Set_SleepOnTime can receive
            // an unchanged time.
            _sleepstart_time.PropertyChanged += (sender, e) => {
                Set_SleepOnTime (_sleepstart_time.Time);
            };

            _sleepend_time.PropertyChanged += (sender, e) => {
                Set_SleepOffTime (_sleepend_time.Time);
            };

            _trackers.OnClickEvent += (sender, e) => {
                _trackers_inner.IsVisible = !_trackers_inner.IsVisible;
                _trackers.Text = _trackers_inner.IsVisible ? "Hide" : "Show";
            };

            // The tracker picker, and also the double-tap picker, are filled and wired only when
            // at least one counted custom tracker exists.
            if (custom_.Count > 0) {
                _trackers.Text             = Settings.CustomTrackerId > 0 ? "Hide" : "Show";
                _trackers_inner.IsVisible  = Settings.CustomTrackerId > 0;

                _trackers_picker.Items.Add (Vernacular.Catalog.GetString ("None"));

                // Example: trackers with Id 7 and 9 and a CustomTrackerId of 9 give sel = 2. When
                // no Id matches, sel stays 0, which selects "None".
                int sel = 0;
                for (int i = 0; i < custom_.Count; i++) {
                    _trackers_picker.Items.Add (custom_[i].Description);
                    if (custom_[i].Id == Settings.CustomTrackerId) {
                        sel = i + 1;
                    }
                }

                // The selection is set before the change handler is attached, so this initial
                // value does not send Set_Tracker.
                _trackers_picker.SelectedIndex =  sel;

                _trackers_picker.SelectedIndexChanged += (sender, e) => {
                    if (_trackers_picker.SelectedIndex > 0) {
                        // Index 1 maps to custom_[0]. The value sent is ServerId, while the
                        // initial selection was matched on Id.
                        Set_Tracker (custom_[_trackers_picker.SelectedIndex - 1].ServerId);
                    } else {
                        Set_Tracker (0);
                    }
                };

                _dbltap.Items.Add (Vernacular.Catalog.GetString ("Slow",   "BB2 Double tap speed"));
                _dbltap.Items.Add (Vernacular.Catalog.GetString ("Medium", "BB2 Double tap speed"));
                _dbltap.Items.Add (Vernacular.Catalog.GetString ("Fast",   "BB2 Double tap speed"));

                _dbltap.SelectedIndexChanged += (sender, e) => {
                    // Each speed writes the same constant to both timing values. Any index other
                    // than 0 or 1, including -1, selects the fast setting.
                    if (_dbltap.SelectedIndex == 0) {
                        Set_DblTapMaxTap1Time  (DBLTAP_SLOW);
                        Set_DblTapMaxDelayTime (DBLTAP_SLOW);
                    } else if (_dbltap.SelectedIndex == 1) {
                        Set_DblTapMaxTap1Time  (DBLTAP_MED);
                        Set_DblTapMaxDelayTime (DBLTAP_MED);
                    } else {
                        Set_DblTapMaxTap1Time  (DBLTAP_FAST);
                        Set_DblTapMaxDelayTime (DBLTAP_FAST);
                    }
                };

                _no_trackers.IsVisible      = false;
                _trackers_innermost.IsVisible = true;
            
            } else {
                _trackers_inner.IsVisible     = false;
                _no_trackers.IsVisible        = true;
                _trackers_innermost.IsVisible = false;
            }

            _unpair.Clicked += UnPair;

            _fw_action.Clicked += FirmwareUpgrade;

            // Runs after all handlers are attached, with true as its argument, whereas parameter
            // updates pass false.
            UpdateSettings (true);

            // The raw-data button and UpdateFirmware both read the band status through this
            // reference.
            buddyband2_ = CommonApp.CurrentCommonApp.getBuddyBand2 ();

            // The box is hidden before the view is pushed. The view opens only while data is
            // COLLECTED; otherwise the box stays hidden until the next status update.
            _raw_action.Clicked += (sender, e) => {
                // The status is fetched at click time, so the view opens only if collection is
                // still complete at that moment.
                BuddyBand2Status status = buddyband2_.GetStatus ();

                _raw_box.IsVisible = false;

                if (status.RawDataState == BuddyBand2RawCollectionState.COLLECTED) {
                    CommonApp.CurrentCommonApp.PushDirect (new BuddyBand2RawDataView (buddyband2_, status.RawDataTime), Direction.RightToLeft);
                }
            };

            // Disable Watcher Notification Setting

            if (Settings.NotificationEnable) {
                // Opening the screen always leaves notifications off. The enable flag is sent only
                // when it is set, and the mask is reset only when it is positive.
                Set_NotificationEnable(false);
            }

            if (Settings.NotificationMask > 0) {
                Set_NotificationMask (0);
            }
        }

        /// <summary>
        /// Each read of this property returns a new delegate that starts a firmware and status
        /// refresh.
        /// </summary>
        public Action AppearAction {
            get {
                return () => {
                    UpdateFirmware ();
                };
            }
        }

        public void ParamsUpdated(ISet<string> names) {
            // A null set is treated as "everything changed", so the settings are reloaded.
            if (names == null || names.Contains ("user-bb2-settings")) {
                UpdateSettings (false);
            }
        }

        /// <summary>
        /// Ends every message subscription made by this view, so that status and parameter
        /// callbacks stop.
        /// </summary>
        public Action RemoveAction {
            get {
                return () => {
                    MessageCenterUtils.Unsubscribe (this);
                };
            }
        }

        private void UpdateFirmware() {
            // The continuation runs after AnimateDelays.TOTALDELAY milliseconds, off the UI
            // thread. All control changes are therefore moved to the main thread further down.
            Task.Delay ((int)AnimateDelays.TOTALDELAY).ContinueWith ((t) => {
                BuddyBand2Status           status            = buddyband2_.GetStatus ();
                Tuple<FirmwareVersion,bool> version_available = CommonApp.CurrentCommonApp.getFirmwareChecker().GetCurrentReleaseVersion (FirmwareDeviceType.BUDDYBAND2);

                bool   show_updowngrade  = false;
                bool   allow_updowngrade = false;

                string battery_imgname   = null;
                string status_text       = "battery_0";

                // Clearing the offer first means that a stale offer cannot be installed unless
                // this run allows it again.
                version_available_ = null;


                if (status != null) {
                    if ((status.State == BuddyBand2PublicState.CONFIGURING) || (status.State == BuddyBand2PublicState.SYNCHRONISING) || (status.State == BuddyBand2PublicState.TRACKING)) {
                        if (status.Version > 0 && version_available != null) {
                            // When Item2 is true, any version difference is offered, whether newer
                            // or older. When it is false, only a newer release is offered.
                            // Example: device 12 and release 10 is offered only when Item2 is
                            // true.
                            if (version_available.Item2 && version_available.Item1.Code != status.Version) {
                                show_updowngrade = true;
                            }

                            if (!version_available.Item2 && version_available.Item1.Code > status.Version) {
                                show_updowngrade = true;
                            }

                            // The offer can be shown but still blocked. The action is enabled only
                            // in TRACKING with enough battery; otherwise the warning is shown
                            // instead.
                            if (show_updowngrade && status.Battery >= BB2_MIN_UPGRADE_BATTERY && status.State == BuddyBand2PublicState.TRACKING) {
                                allow_updowngrade  = true;
                                version_available_ = version_available;
                                version_current_   = status.Version;
                            }
                        }
                    }

                    // The battery icon is set only in TRACKING. In other states, or for a
                    // negative level, it stays null and the image is cleared. Levels of 5 and
                    // above use the same icon.
                    if (status.State == BuddyBand2PublicState.TRACKING) {
                        // A negative level leaves the icon null. Levels 0 to 4 each have their own
                        // icon.
                        if        (status.Battery == 0) {
                            battery_imgname = "battery_0";
                        } else if (status.Battery == 1) {
                            battery_imgname = "battery_1";
                        } else if (status.Battery == 2) {
                            battery_imgname = "battery_2";
                        } else if (status.Battery == 3) {
                            battery_imgname = "battery_3";
                        } else if (status.Battery == 4) {
                            battery_imgname = "battery_4";
                        } else if (status.Battery >= 5) {
                            battery_imgname = "battery_5";
                        }
                    }

                    // The label is computed for every non-null status, not only in TRACKING.
                    status_text = BuddyBand2Comms.labelForState(status.State);
                }

                Device.BeginInvokeOnMainThread (() => {
                    if (show_updowngrade) {
                        _fw_box.IsVisible = true;
                        // version_available is the local captured in this closure, and it is
                        // non-null whenever show_updowngrade is true.
                        _fw_summary.Text  = version_available.Item1.Summary;
                        _fw_version.Text  = string.Format (Vernacular.Catalog.GetString ("Version: {0}"), version_available.Item1.Code.ToString());
                        if (allow_updowngrade) {
                            _fw_warning.IsVisible = false;
                            _fw_action.IsEnabled  = true;
                            _fw_action.IsVisible  = true;
                        } else {
                            _fw_warning.IsVisible = true;
                            _fw_action.IsEnabled  = false;
                            _fw_action.IsVisible  = false;
                        }
                    } else {
                        _fw_box.IsVisible = false;
                    }

                    // A null name clears the battery image.
                    _bb2_battery.Source = battery_imgname;

                    if (status != null) {
                        _bb2_status.Text      = status_text;
                        _bb2_status.TextColor = BuddyBand2Comms.colorForState (status.State).ToForms ();
                    } else {
                        // Without a status the view resets the label, hides both raw-data
                        // indicators and returns before the raw-data checks.
                        _bb2_status.Text      = "";
                        _bb2_status.TextColor = Colors.A8_BLUE_X;
                        _raw_box.IsVisible    = false;
                        _bb2_collecting.IsVisible = false;
                        return;
                    }

                    if (status.RawDataState == BuddyBand2RawCollectionState.COLLECTED) {
                        // The collection time is shown in local time as an informal date, followed
                        // by the culture's long time pattern ("T").
                        var       ready = status.RawDataTime.ToLocalTime ();
                        _raw_date.Text     =  string.Format ("{0} at {1:T}", PrettyDate.InformalDate (ready), ready);
                        _raw_box.IsVisible = true;
                        _bb2_collecting.IsVisible = false;
                    } else if (status.RawDataState == BuddyBand2RawCollectionState.COLLECTING) {
                        _raw_box.IsVisible = false;
                        _bb2_collecting.IsVisible = true;
                    } else {
                        _raw_box.IsVisible = false;
                        _bb2_collecting.IsVisible = false;
                    }
                });
            });
        }


        /// <summary>
        /// A status change runs the same full refresh as a firmware-version change or an
        /// appearance.
        /// </summary>
        public void BB2StatusChanged() {
            UpdateFirmware ();
        }

        public void BB2AvailableVersionChanged() {
            UpdateFirmware ();
        }

        /// <summary>
        /// Takes a local copy of the offer, so a refresh that resets the field during the click
        /// cannot null it here. Nothing happens when no allowed offer exists. Otherwise a
        /// confirmation view is pushed with the current and target versions, PopDirect as its back
        /// action, and pushView, which replaces that view with the upgrade view.
        /// </summary>
        private void FirmwareUpgrade (object sender, EventArgs args) {
            var available = version_available_;
            if (available != null) {
                Action pushView = () => {
                    CommonApp.CurrentCommonApp.Replace (new BuddyBand2FirmwareUpgradeView (available.Item1,
                        CommonApp.CurrentCommonApp.PopDirect), Direction.RightToLeft);
                };

                CommonApp.CurrentCommonApp.Push (new BuddyBand2Settings_Firmware (version_current_, available.Item1,
                    CommonApp.CurrentCommonApp.PopDirect, pushView), Direction.RightToLeft);
            }
        }

        ~BuddyBand2SettingsView () {

        }

        /// <summary>
        /// Also used to build the help page title.
        /// </summary>
        public string Title {
            get { return Vernacular.Catalog.GetString ("BuddyBand2 Settings"); }
        }

        public System.Action HelpAction {
            get {
                return () => {
                    CommonApp.CurrentCommonApp.PushDirect (WebFactory.MakeWebPage ("help/#/asthma/device_bb2",
                        Vernacular.Catalog.GetString (string.Format ("{0} Help", Title)),
                        null, null, null, null, null), Direction.RightToLeft);
                };
            }
        }

        /// <summary>
        /// Cancelling the dialog changes nothing. Confirming stores Guid.Empty as the bb2-device
        /// parameter and then calls done_ if one was given.
        /// </summary>
        private async void UnPair (object sender, EventArgs args) {
            string text = "";

            text += "Are you sure you want to unpair this BuddyBand2?";

            bool result = await Application.Current.MainPage.DisplayAlert ("Unpair this BuddyBand2?", text, "Unpair", "Cancel");

            if (result) {
                CommonApp.CurrentCommonApp.Log ("BB2 Disconnecting in UnPair");

                CommonApp.CurrentCommonApp.getDataModel ().SetObjectLocalParameter<Guid> ("bb2-device", Guid.Empty);

                if (done_ != null) {
                    done_ ();
                }
            }
        }

        /// <summary>
        /// Each alarm button opens the alarm editor with this view and its 1-based alarm slot.
        /// </summary>
        private void PushAlarm1 (object sender, EventArgs args) {
            CommonApp.CurrentCommonApp.PushDirect (new BuddyBand2Settings_AlarmView (this, 1), Direction.BottomToTop);
        }

        private void PushAlarm2 (object sender, EventArgs args) {
            CommonApp.CurrentCommonApp.PushDirect (new BuddyBand2Settings_AlarmView (this, 2), Direction.BottomToTop);
        }

        private void PushAlarm3 (object sender, EventArgs args) {
            CommonApp.CurrentCommonApp.PushDirect (new BuddyBand2Settings_AlarmView (this, 3), Direction.BottomToTop);
        }
    }
}
