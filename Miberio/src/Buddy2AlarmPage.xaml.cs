/*
 * Edits one of three alarms, chosen by the number passed to the constructor, on the shared band
 * settings view model. When the binding context becomes that view model, SetToggles loads that
 * alarm's seven day flags and enable switch, and the picker gets the stored time. Later property
 * changes re-run SetToggles. Day and shortcut taps flip local flags, repaint tiles through
 * SetState and write through SetDayToggled, which routes a day key to the right alarm's property.
 * The picked time is written back only when Done is tapped, just before the modal page closes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Miberio.Controls;
using Miberio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [ExcludeFromCodeCoverage]
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class Buddy2AlarmPage : Activ8ContentPage
    {
        /// <summary>
        /// Set when the binding context is the settings view model and cleared otherwise; every
        /// handler reads and writes through it.
        /// </summary>
        BuddyBand2SettingsViewModel _vm;
        /// <summary>
        /// Selects which alarm's properties are used: 1, 2 or 3. Any other value makes every switch
        /// here do nothing, though the title still shows the number.
        /// </summary>
        private int _alarmNum;
        /// <summary>
        /// Each day flag is loaded from the view model's stored day value by SetToggles and is
        /// flipped on every tap; the highlight and the stored value come from this flag.
        /// </summary>
        private bool _mon = false, _tue = false, _wed = false, _thu = false, _fri = false, _sat = false, _sun = false, _weekday = false, _weekend = false;

        public Buddy2AlarmPage(int alarmNum)
        {
            InitializeComponent();

            // The named controls exist only after InitializeComponent, so the wiring must follow
            // it; the day tiles take a ClickAction callback whose action and args are ignored.
            _switchMon.ClickAction = MonToggled;
            _switchTue.ClickAction = TueToggled;
            _switchWed.ClickAction = WedToggled;
            _switchThu.ClickAction = ThuToggled;
            _switchFri.ClickAction = FriToggled;
            _switchSat.ClickAction = SatToggled;
            _switchSun.ClickAction = SunToggled;
            _switchWeekday.ClickAction = WeekdayToggled;
            _switchWeekend.ClickAction = WeekendToggled;

            // The enable control is a real Switch, so it uses the Toggled event rather than a tap
            // callback.
            _switchEnable.Toggled += EnabledToggled;

            _alarmNum = alarmNum;
            _alarmTitle.Text = "Alarm " + _alarmNum;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Cleared first so that a context of another type leaves no earlier view model behind
            // for the handlers to write to.
            _vm = null;

            if (!(BindingContext is BuddyBand2SettingsViewModel vm)) return;

            _vm = vm;

            SetToggles();

            // The time is read once here; unlike the day flags, it is not refreshed on later
            // property changes.
            switch (_alarmNum)
            {
                case 1:
                    _alarmTime.Time = _vm.Alarm1Time;
                    break;
                case 2:
                    _alarmTime.Time = _vm.Alarm2Time;
                    break;
                case 3:
                    _alarmTime.Time = _vm.Alarm3Time;
                    break;
            }

            // Any property change on the view model, whichever property it is, re-runs SetToggles,
            // so the tiles and the enable switch follow values changed elsewhere, including the
            // ones this page writes.
            vm.PropertyChanged += (sender, e) =>
            {
                SetToggles();
            };
        }

        /// <summary>
        /// On is shown as a blue tile with white text, off as dark grey with mid grey text.
        /// </summary>
        private void SetState(Controls.Activ8ClickableStackLayout layout, Activ8Label label, bool state)
        {
            layout.BackgroundColor = state ? UI.ColorBlue: UI.ColorDarkGrey;
            label.TextColor = state ? UI.ColorWhite : UI.ColorMidGrey;
        }

        /// <summary>
        /// Each assignment inside the argument both stores the view model's value in the local flag
        /// and passes it to SetState, so the next tap flips from the stored value.
        /// </summary>
        private void SetToggles()
        {
            switch(_alarmNum)
            {
                case 1:
                    SetState(_switchMon, _labelMon, _mon = _vm.Alarm1Monday);
                    SetState(_switchTue, _labelTue, _tue = _vm.Alarm1Tuesday);
                    SetState(_switchWed, _labelWed, _wed = _vm.Alarm1Wednesday);
                    SetState(_switchThu, _labelThu, _thu = _vm.Alarm1Thursday);
                    SetState(_switchFri, _labelFri, _fri = _vm.Alarm1Friday);
                    SetState(_switchSat, _labelSat, _sat = _vm.Alarm1Saturday);
                    SetState(_switchSun, _labelSun, _sun = _vm.Alarm1Sunday);
                    // Setting IsToggled raises Toggled when the value changes, which runs
                    // EnabledToggled and writes the same value back to the view model.
                    _switchEnable.IsToggled = _vm.Alarm1Enable;
                    break;
                case 2:
                    SetState(_switchMon, _labelMon, _mon = _vm.Alarm2Monday);
                    SetState(_switchTue, _labelTue, _tue = _vm.Alarm2Tuesday);
                    SetState(_switchWed, _labelWed, _wed = _vm.Alarm2Wednesday);
                    SetState(_switchThu, _labelThu, _thu = _vm.Alarm2Thursday);
                    SetState(_switchFri, _labelFri, _fri = _vm.Alarm2Friday);
                    SetState(_switchSat, _labelSat, _sat = _vm.Alarm2Saturday);
                    SetState(_switchSun, _labelSun, _sun = _vm.Alarm2Sunday);
                    _switchEnable.IsToggled = _vm.Alarm2Enable;
                    break;
                case 3:
                    SetState(_switchMon, _labelMon, _mon = _vm.Alarm3Monday);
                    SetState(_switchTue, _labelTue, _tue = _vm.Alarm3Tuesday);
                    SetState(_switchWed, _labelWed, _wed = _vm.Alarm3Wednesday);
                    SetState(_switchThu, _labelThu, _thu = _vm.Alarm3Thursday);
                    SetState(_switchFri, _labelFri, _fri = _vm.Alarm3Friday);
                    SetState(_switchSat, _labelSat, _sat = _vm.Alarm3Saturday);
                    SetState(_switchSun, _labelSun, _sun = _vm.Alarm3Sunday);
                    _switchEnable.IsToggled = _vm.Alarm3Enable;
                    break;
            }
        }

        /// <summary>
        /// Copies the picker's time into the selected alarm's time property; an alarm number
        /// outside 1 to 3 writes nothing.
        /// </summary>
        private void AlarmTimeSet()
        {
            switch(_alarmNum)
            {
                case 1:
                    _vm.Alarm1Time = _alarmTime.Time;
                    break;
                case 2:
                    _vm.Alarm2Time = _alarmTime.Time;
                    break;
                case 3:
                    _vm.Alarm3Time = _alarmTime.Time;
                    break;
            }
        }

        /// <summary>
        /// Like each single-day handler below: flip the local flag, repaint that tile, then store
        /// the new value for the selected alarm.
        /// </summary>
        private void MonToggled(string action, string[] args)
        {
            _mon = !_mon;
            SetState(_switchMon, _labelMon, _mon);
            SetDayToggled("Mon", _mon);
        }

        private void TueToggled(string action, string[] args)
        {
            _tue = !_tue;
            SetState(_switchTue, _labelTue, _tue);
            SetDayToggled("Tue", _tue);
        }

        private void WedToggled(string action, string[] args)
        {
            _wed = !_wed;
            SetState(_switchWed, _labelWed, _wed);
            SetDayToggled("Wed", _wed);
        }

        private void ThuToggled(string action, string[] args)
        {
            _thu = !_thu;
            SetState(_switchThu, _labelThu, _thu);
            SetDayToggled("Thu", _thu);
        }

        private void FriToggled(string action, string[] args)
        {
            _fri = !_fri;
            SetState(_switchFri, _labelFri, _fri);
            SetDayToggled("Fri", _fri);
        }

        private void SatToggled(string action, string[] args)
        {
            _sat = !_sat;
            SetState(_switchSat, _labelSat, _sat);
            SetDayToggled("Sat", _sat);
        }

        private void SunToggled(string action, string[] args)
        {
            _sun = !_sun;
            SetState(_switchSun, _labelSun, _sun);
            SetDayToggled("Sun", _sun);
        }

        /// <summary>
        /// Sets Saturday and Sunday together to the shortcut's own flag, overriding whatever each
        /// day showed; _sat and _sun are updated too, so a later single-day tap flips from the
        /// shortcut's value.
        /// </summary>
        private void WeekendToggled(string action, string[] args)
        {
            _weekend = !_weekend;
            SetState(_switchSun, _labelSun, _sun = _weekend);
            SetDayToggled("Sun", _weekend);
            SetState(_switchSat, _labelSat, _sat = _weekend);
            SetDayToggled("Sat", _weekend);
            SetState(_switchWeekend, _labelWeekend, _weekend);
            // "Weekend" matches no case in SetDayToggled, so nothing is stored; the shortcut's
            // state exists only in _weekend and starts false on each new page.
            SetDayToggled("Weekend", _weekend);
        }

        /// <summary>
        /// Sets Monday to Friday together to the shortcut's new flag. _weekday is never loaded from
        /// the view model, so the first tap turns all five days on: if Monday was on and Tuesday
        /// off, both end up on.
        /// </summary>
        private void WeekdayToggled(string action, string[] args)
        {
            _weekday = !_weekday;
            SetState(_switchMon, _labelMon, _mon = _weekday);
            SetDayToggled("Mon", _weekday);
            SetState(_switchTue, _labelTue, _tue = _weekday);
            SetDayToggled("Tue", _weekday);
            SetState(_switchWed, _labelWed, _wed = _weekday);
            SetDayToggled("Wed", _weekday);
            SetState(_switchThu, _labelThu, _thu = _weekday);
            SetDayToggled("Thu", _weekday);
            SetState(_switchFri, _labelFri, _fri = _weekday);
            SetDayToggled("Fri", _weekday);
            SetState(_switchWeekday, _labelWeekday, _weekday);
            // As with the weekend shortcut, the "Weekday" key is not handled by SetDayToggled, so
            // only the five day properties change.
            SetDayToggled("Weekday", _weekday);
        }

        private void EnabledToggled(object sender, EventArgs args)
        {
            Switch s = sender as Switch;
            // The sender is the enable switch; its new state is stored under the "Enabled" key for
            // the selected alarm.
            SetDayToggled("Enabled", s.IsToggled);
        }

        /// <summary>
        /// Dispatches first on the alarm number, then on the key. For example, alarm 2 with "Sat"
        /// and true sets Alarm2Saturday to true. An unknown key or an alarm number outside 1 to 3
        /// changes nothing.
        /// </summary>
        private void SetDayToggled(string day, bool value)
        {
            switch(_alarmNum)
            {
                case 1:
                    switch (day)
                    {
                        case "Mon":
                            _vm.Alarm1Monday = value;
                            break;
                        case "Tue":
                            _vm.Alarm1Tuesday = value;
                            break;
                        case "Wed":
                            _vm.Alarm1Wednesday = value;
                            break;
                        case "Thu":
                            _vm.Alarm1Thursday = value;
                            break;
                        case "Fri":
                            _vm.Alarm1Friday = value;
                            break;
                        case "Sat":
                            _vm.Alarm1Saturday = value;
                            break;
                        case "Sun":
                            _vm.Alarm1Sunday = value;
                            break;
                        case "Enabled":
                            _vm.Alarm1Enable = value;
                            break;
                        default:
                            break;

                    }
                    break;
                case 2:
                    switch (day)
                    {
                        case "Mon":
                            _vm.Alarm2Monday = value;
                            break;
                        case "Tue":
                            _vm.Alarm2Tuesday = value;
                            break;
                        case "Wed":
                            _vm.Alarm2Wednesday = value;
                            break;
                        case "Thu":
                            _vm.Alarm2Thursday = value;
                            break;
                        case "Fri":
                            _vm.Alarm2Friday = value;
                            break;
                        case "Sat":
                            _vm.Alarm2Saturday = value;
                            break;
                        case "Sun":
                            _vm.Alarm2Sunday = value;
                            break;
                        case "Enabled":
                            _vm.Alarm2Enable = value;
                            break;
                        default:
                            break;
                    }
                    break;
                case 3:
                    switch (day)
                    {
                        case "Mon":
                            _vm.Alarm3Monday = value;
                            break;
                        case "Tue":
                            _vm.Alarm3Tuesday = value;
                            break;
                        case "Wed":
                            _vm.Alarm3Wednesday = value;
                            break;
                        case "Thu":
                            _vm.Alarm3Thursday = value;
                            break;
                        case "Fri":
                            _vm.Alarm3Friday = value;
                            break;
                        case "Sat":
                            _vm.Alarm3Saturday = value;
                            break;
                        case "Sun":
                            _vm.Alarm3Sunday = value;
                            break;
                        case "Enabled":
                            _vm.Alarm3Enable = value;
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }

        //Events
        async void AlarmDoneClicked(object sender, EventArgs args)
        {
            // The time is saved before the page is popped, so the value is stored even though the
            // page then goes away.
            AlarmTimeSet();
            await Navigation.PopModalAsync();
        }
    }
}
