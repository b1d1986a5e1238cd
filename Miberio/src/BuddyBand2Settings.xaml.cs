/*
 * Code-behind for a settings view that shows and edits a BuddyBand2 view model supplied as the
 * binding context. When the binding context changes, it detaches from the previous model, refills
 * the tracker and double-tap pickers and subscribes to the model's PropertyChanged, so alarm
 * times, alarm-day styles, notification icons and the tracker selection follow the model. Picker
 * changes write back into the model. Row taps open modal alarm or notification pages that share
 * the same model, or send firmware-update and disconnect messages to its band. _vm stays null
 * until the pickers are filled, so picker events raised during setup change nothing.
 */
using System;
using Miberio.Controls;
using Miberio.Model.Entities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio.Controls
{
	public partial class BuddyBand2Settings : ContentView
	{
		private BuddyBand2SettingsViewModel _vm;
		/// <summary>
		/// TypeName of the tracker last synchronised between the picker and the model, or null for
		/// "None"; SetTracker compares against it to skip redundant updates.
		/// </summary>
		private string _tracker;
		/// <summary>
		/// Kept so the same delegate can be detached when the binding context changes.
		/// </summary>
		private System.ComponentModel.PropertyChangedEventHandler _vmChanged;

		public BuddyBand2Settings()
		{
			InitializeComponent();

			CustomTrackers.SelectedIndexChanged += (sender, e) => { HandleSelection(); };
			// The embedded newline splits each label over two lines.
			_sleepStartLabel.Text = "Sleep\nStart";
			_sleepEndLabel.Text = "Sleep\nEnd";
			_alarm1Row.ClickAction = Alarm1Clicked;
			_alarm2Row.ClickAction = Alarm2Clicked;
			_alarm3Row.ClickAction = Alarm3Clicked;
			_notificationRow.ClickAction = NotificationClicked;
			_firmwareRow.ClickAction = FirmwareClicked;
			_disconnectRow.ClickAction = DisconnectClicked;
			_doubleTapPicker.SelectedIndexChanged += DoubleTapSelectionChanged;
		}

		/// <summary>
		/// Walks up the ParentView chain starting with this view itself and returns the first
		/// element of type V, or null if the chain ends without one.
		/// </summary>
		public V FindParentOfType<V>() where V : class
		{
			VisualElement v = this;
			while (v != null)
			{
				if (v as V != null)
				{
					return v as V;
				}
				v = v.ParentView;
			}
			return (V)null;
		} 

		public void Alarm1Clicked(string action, string[] args)
		{
			// The number selects alarm slot 1 to 3; the modal page shares this view's model, so
			// its edits reach the same object.
			var alarmPage = new Buddy2AlarmPage(1);
			alarmPage.BindingContext = _vm;
			Navigation.PushModalAsync(alarmPage);
		}

		public void Alarm2Clicked(string action, string[] args)
		{
			var alarmPage = new Buddy2AlarmPage(2);
			alarmPage.BindingContext = _vm;
			Navigation.PushModalAsync(alarmPage);
		}

		public void Alarm3Clicked(string action, string[] args)
		{
			var alarmPage = new Buddy2AlarmPage(3);
			alarmPage.BindingContext = _vm;
			Navigation.PushModalAsync(alarmPage);
		}

		public void NotificationClicked(string action, string[] args)
		{
			var alarmPage = new Buddy2NotificationsPage();
			alarmPage.BindingContext = _vm;
			Navigation.PushModalAsync(alarmPage);
		}

		public void FirmwareClicked(string action, string[] args)
		{
			_vm.BuddyBand.SendUpdateMessage();
		}

		/// <summary>
		/// Climbs one level per call: a null or a Page is returned unchanged, otherwise the
		/// element's Parent, so the caller loops until it gets one of those.
		/// </summary>
		Element GetParentPage(Element view)
		{
			if (view == null || view is Xamarin.Forms.Page)
			{
				return view;
			}
			view = view.Parent;
			return view;

		}

		public async void DisconnectClicked(string action, string[] args)
		{
			bool exitLoop = false;
			Element v = this.ParentView;
			while (!exitLoop)
			{
				// Repeats single steps up the tree until a Page or the top is reached; with no
				// Page found the method returns without asking.
				v = GetParentPage(v);
				if (v == null || v as Xamarin.Forms.Page != null)
				{
					exitLoop = true;
				}
			}

			if (v == null)
			{
				return;
			}

			var page = (v as Xamarin.Forms.Page);

			var answer = await page.DisplayAlert("Unpair BuddyBand2", "Are you sure you wish to unpair your BuddyBand2?", "Yes", "No");
			if (answer)
			{
				// Only a "Yes" answer sends the disconnect message.
				_vm.BuddyBand.SendDisconnectMessage();
			}
		}

		void DoubleTapSelectionChanged(object sender, EventArgs e)
		{
			// Also guards setup, when OnBindingContextChanged fills this picker before assigning
			// _vm.
			if (_vm == null) return;

			var picker = sender as Activ8Picker;
			// Index 0 is Slow, 1 is Medium and any other index is Fast; the tap time and the delay
			// time always get the same constant.
			if (picker.SelectedIndex == 0)
			{
				_vm.DblTapMaxTap1Time = BuddyBand2Constants.DBLTAP_SLOW;
				_vm.DblTapMaxDelayTime = BuddyBand2Constants.DBLTAP_SLOW;
			}
			else if (picker.SelectedIndex == 1)
			{
				_vm.DblTapMaxTap1Time = BuddyBand2Constants.DBLTAP_MED;
				_vm.DblTapMaxDelayTime = BuddyBand2Constants.DBLTAP_MED;
			}
			else
			{
				_vm.DblTapMaxTap1Time = BuddyBand2Constants.DBLTAP_FAST;
				_vm.DblTapMaxDelayTime = BuddyBand2Constants.DBLTAP_FAST;
			}
		}

		void HandleSelection()
		{
			if (_vm != null)
			{
				var index = CustomTrackers.SelectedIndex;
				// Index 0 is the "None" entry; index n maps to the nth value of CustomTrackerList,
				// matching the order in which descriptions were added to the picker.
				if (index == 0)
				{
					_tracker = null;
					_vm.CustomTracker = null;
				}
				else
				{
					var count = 1;
					foreach (var tracker in _vm.CustomTrackerList.Values)
					{
						if (count == index)
						{
							// _tracker is set before the model so that, if the model raises
							// CustomTracker, SetTracker finds them equal and does not set the
							// picker again.
							_tracker = tracker.TypeName;
							_vm.CustomTracker = _tracker;
							return;
						}
						count++;
					}
					// An index beyond the list falls back to no tracker.
					_tracker = null;
					_vm.CustomTracker = null;
				}
			}
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			if (_vm != null && _vmChanged != null)
			{
				_vm.PropertyChanged -= _vmChanged;
			}
			// Cleared before touching the pickers so the SelectedIndexChanged events raised by
			// Clear and SelectedIndex = 0 reach HandleSelection with no model and write nothing.
			_vm = null;
			CustomTrackers.Items.Clear();
			CustomTrackers.Items.Add("None");
			CustomTrackers.SelectedIndex = 0;

			var vm = BindingContext as BuddyBand2SettingsViewModel;
			if (vm == null) return;

			_doubleTapPicker.Items.Clear();
			_doubleTapPicker.Items.Add("Slow");
			_doubleTapPicker.Items.Add("Medium");
			_doubleTapPicker.Items.Add("Fast");
			// Only the tap time is checked; any value other than FAST or MED shows as Slow.
			if (vm.DblTapMaxTap1Time == BuddyBand2Constants.DBLTAP_FAST)
			{
				_doubleTapPicker.SelectedIndex = 2;
			}
			else if (vm.DblTapMaxTap1Time == BuddyBand2Constants.DBLTAP_MED)
			{
				_doubleTapPicker.SelectedIndex = 1;
			}
			else
			{
				_doubleTapPicker.SelectedIndex = 0;
			}

			foreach (var tracker in vm.CustomTrackerList.Values)
			{
				CustomTrackers.Items.Add(tracker.Description);
			}

			_vm = vm;
			// Reset so SetTracker does not skip a tracker left over from the previous model.
			_tracker = null;

			_vmChanged = (sender, e) => 
			{ 
				// A CustomTracker change only moves the picker; any other property refreshes both
				// alarms and notifications.
				if (e.PropertyName == "CustomTracker")
				{
					SetTracker();
				}
				else
				{
					SetAlarmDays();
					SetNotifications();
				}
			};
			// Subscribed only after _vm is set, because the Set methods read _vm without a null
			// check.
			vm.PropertyChanged += _vmChanged;
			SetTracker();
			SetAlarmDays();
			SetNotifications();
		}

		/* 
		 * Change the colour of alarms dependent on whether they have been set
		*/
		void SetAlarmDays()
		{
			// An enabled alarm shows its time as hours and minutes, e.g. 7 h 5 min gives "07:05";
			// a disabled one shows "Set".
			_alarm1Time.Text = _vm.Alarm1Enable ? _vm.Alarm1Time.Hours.ToString("00")+":"+ _vm.Alarm1Time.Minutes.ToString("00"): "Set";
			_alarm2Time.Text = _vm.Alarm2Enable ? _vm.Alarm2Time.Hours.ToString("00") + ":" + _vm.Alarm2Time.Minutes.ToString("00") : "Set";
			_alarm3Time.Text = _vm.Alarm3Enable ? _vm.Alarm3Time.Hours.ToString("00") + ":" + _vm.Alarm3Time.Minutes.ToString("00") : "Set";

			// A selected day gets the "VersionNumberText" style, an unselected one
			// "AlarmDayDisabledText".
			_alarm1Mon.Style = _vm.Alarm1Monday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm1Tue.Style = _vm.Alarm1Tuesday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm1Wed.Style = _vm.Alarm1Wednesday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm1Thu.Style = _vm.Alarm1Thursday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm1Fri.Style = _vm.Alarm1Friday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm1Sat.Style = _vm.Alarm1Saturday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm1Sun.Style = _vm.Alarm1Sunday ? "VersionNumberText" : "AlarmDayDisabledText";

			_alarm2Mon.Style = _vm.Alarm2Monday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm2Tue.Style = _vm.Alarm2Tuesday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm2Wed.Style = _vm.Alarm2Wednesday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm2Thu.Style = _vm.Alarm2Thursday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm2Fri.Style = _vm.Alarm2Friday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm2Sat.Style = _vm.Alarm2Saturday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm2Sun.Style = _vm.Alarm2Sunday ? "VersionNumberText" : "AlarmDayDisabledText";

			_alarm3Mon.Style = _vm.Alarm3Monday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm3Tue.Style = _vm.Alarm3Tuesday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm3Wed.Style = _vm.Alarm3Wednesday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm3Thu.Style = _vm.Alarm3Thursday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm3Fri.Style = _vm.Alarm3Friday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm3Sat.Style = _vm.Alarm3Saturday ? "VersionNumberText" : "AlarmDayDisabledText";
			_alarm3Sun.Style = _vm.Alarm3Sunday ? "VersionNumberText" : "AlarmDayDisabledText";
		}

		/*
		 * Update notification icons if they are enabled/disabled
		 * 
		*/
		void SetNotifications()
		{
			// Each flag picks the "_on" or "_off" variant of its icon.
			_notificationCalendar.RawSource = _vm.ScheduleEnable ? "notification_calendar_on.png" : "notification_calendar_off.png";
			_notificationCall.RawSource = _vm.IncomingCallEnable ? "notification_call_on.png" : "notification_call_off.png";
			_notificationEmail.RawSource = _vm.EmailEnable ? "notification_mail_on.png" : "notification_mail_off.png";
			_notificationSocialMedia.RawSource = _vm.SocialEnable ? "notification_socialmedia_on.png" : "notification_socialmedia_off.png";
			_notificationText.RawSource = _vm.OtherEnable ? "notification_text_on.png" : "notification_text_off.png";
			_notificationVoiceMail.RawSource = _vm.VoiceMailEnable ? "notification_voicemail_on.png" : "notification_voicemail_off.png";
		}

		void SetTracker()
		{
			if (_vm != null)
			{
				// Equal values mean the picker already shows this tracker, which also stops
				// HandleSelection and this method from re-triggering each other.
				if (_tracker == _vm.CustomTracker)
				{
					return;
				}
				_tracker = _vm.CustomTracker;
				// Starts at 1 because index 0 of the picker is "None".
				var index = 1;
				foreach (var tracker in _vm.CustomTrackerList.Values)
				{
					if (tracker.TypeName == _tracker)
					{
						CustomTrackers.SelectedIndex = index;
						return;
					}
					index++;
				}
				// A TypeName not found in the list is shown as "None".
				_tracker = null;
				CustomTrackers.SelectedIndex = 0;
			}
		}
	}
}
