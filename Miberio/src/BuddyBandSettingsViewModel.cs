/*
 * Bindable view model for a band's settings page: it loads color and alarm settings from an
 * IBuddyBand into bindable properties, and the OnPropertyChanged override writes each changed
 * setting back to the band. Connection state and the latest step count are refreshed when
 * MessagingCenter messages arrive from the band or from the health data service. The step count
 * also drives StepsFill, a height computed against the current user's step target. Each color
 * setter also sets an icon name. The icon, label, step and connection property names are excluded
 * from the write-back, so display-only changes do not call SetSettings.
 */
using System;
using Xamarin.Forms;
using Autofac;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using System.Windows.Input;
using Xamarin.Forms.Xaml;
using Miberio.Core.Interfaces;
using Miberio.Model;

namespace Miberio
{
    public class BuddyBandSettingsViewModel : BindableObject
    {

        private IHealthDataService _healthdata;

        /// <summary>
        /// Color settings are stored as ints rather than BuddyBandColor values, and
        /// OnPropertyChanged casts them back to BuddyBandColor, with no range check, when it builds
        /// the data sent to the band.
        /// </summary>
        public static readonly BindableProperty MediumColorProperty = BindableProperty.Create<BuddyBandSettingsViewModel, int>(p => p.MediumColor, 0);
        public static readonly BindableProperty HighColorProperty = BindableProperty.Create<BuddyBandSettingsViewModel, int>(p => p.HighColor, 0);
        public static readonly BindableProperty LowColorProperty = BindableProperty.Create<BuddyBandSettingsViewModel, int>(p => p.LowColor, 0);
       
        /// <summary>
        /// Alarm times default to a zero TimeSpan and their enables to false until the constructor
        /// copies the band's settings in.
        /// </summary>
        public static readonly BindableProperty Alarm1TimeProperty = BindableProperty.Create<BuddyBandSettingsViewModel, TimeSpan>(p => p.Alarm1Time, new TimeSpan());
        public static readonly BindableProperty Alarm2TimeProperty = BindableProperty.Create<BuddyBandSettingsViewModel, TimeSpan>(p => p.Alarm2Time, new TimeSpan());
        public static readonly BindableProperty Alarm3TimeProperty = BindableProperty.Create<BuddyBandSettingsViewModel, TimeSpan>(p => p.Alarm3Time, new TimeSpan());

        public static readonly BindableProperty Alarm1EnableProperty = BindableProperty.Create<BuddyBandSettingsViewModel, bool>(p => p.Alarm1Enable, false);
        public static readonly BindableProperty Alarm2EnableProperty = BindableProperty.Create<BuddyBandSettingsViewModel, bool>(p => p.Alarm2Enable, false);
        public static readonly BindableProperty Alarm3EnableProperty = BindableProperty.Create<BuddyBandSettingsViewModel, bool>(p => p.Alarm3Enable, false);

        /// <summary>
        /// These initial values match the disconnected state, because the IsConnected setter only
        /// updates the icon and label on a real change; the constructor's false assignment
        /// therefore leaves them as they are.
        /// </summary>
        bool _isConnected = false;
        string _connectionIcon = "upload_bluetooth_off.png";
        string _connectionLabel = "Disconnected";

        /// <summary>
        /// Null until SetStepTotal first runs, which only happens when one of the two subscribed
        /// messages arrives.
        /// </summary>
        string _stepCount;
        /// <summary>
        /// Stays 0 until a step record is found.
        /// </summary>
        int _stepsFill;

        /// <summary>
        /// Set by the color setters, which already run during the constructor's SetValue call.
        /// </summary>
        string _highActivityIcon;
        string _mediumActivityIcon;
        string _lowActivityIcon;

        public BuddyBandSettingsViewModel(IBuddyBand bb, IHealthDataService healthdata, IAuthenticationService auth, INavigator nav)
        {
            // BuddyBand must be assigned before the SetValue call below, because each changed
            // setting raises OnPropertyChanged, which calls BuddyBand.SetSettings.
            BuddyBand = bb;
            Authentication = auth;
            _healthdata = healthdata;

            // Copies the band's stored settings in. Each field that differs from its current value
            // raises a change, so the band gets one SetSettings call per such field, each carrying
            // the fields copied so far and the earlier values of the rest.
            SetValue(BuddyBand.GetSettings());

            // Any status other than NOT_CONNECTED counts as connected.
            IsConnected = BuddyBand.GetStatus() != BuddyBandStatus.NOT_CONNECTED;

            // Runs on each band status message: it reloads the settings, updates the connection
            // state and recomputes the steps.
            MessagingCenter.Subscribe<IBuddyBand>(this, Messages.BuddyBandStatusChanged, (sender) =>
            {
                // refresh the local properties
                SetValue(BuddyBand.GetSettings());
                bool val = BuddyBand.GetStatus() != BuddyBandStatus.NOT_CONNECTED;
                if (IsConnected != val)
                {
                    IsConnected = val;
                    OnPropertyChanged("IsConnected");
                }

                SetStepTotal();
            });
            // Recomputes the step count whenever the health data service reports new last values.
            MessagingCenter.Subscribe<IHealthDataService>(this, Messages.HealthDataLastValuesChangedMessage, (s) =>
            {
                SetStepTotal();
            });


            // Calls ConnectToBand with Guid.Empty, then pops the current page without awaiting the
            // PopAsync task.
            DisconnectBuddyBand = new Command(() => 
            {
                BuddyBand.ConnectToBand(Guid.Empty);
                nav.PopAsync();
            });
        }

        public IBuddyBand BuddyBand { get; private set; }
        public IAuthenticationService Authentication { get; private set; }

        public ICommand DisconnectBuddyBand
        {
            get;
            set;
        }

        /// <summary>
        /// Assigns through the public setters rather than the bindable properties, so the color
        /// setters also refresh the icon names.
        /// </summary>
        public void SetValue(BuddyBandData new_data)
        {
            HighColor = (int)(new_data.HighColor);
            MediumColor = (int)(new_data.MediumColor);
            LowColor = (int)(new_data.LowColor);
            Alarm1Time = new_data.Alarm1Time;
            Alarm2Time = new_data.Alarm2Time;
            Alarm3Time = new_data.Alarm3Time;
            Alarm1Enable = new_data.Alarm1Enable;
            Alarm2Enable = new_data.Alarm2Enable;
            Alarm3Enable = new_data.Alarm3Enable;
        }

        private void SetStepTotal()
        {
            // Asks for the most recent STEPS record; a null result means none was found.
            LatestEntry steps = _healthdata.RetrieveLastRecorded(BackendDataTypes.STEPS, 1);

            if (steps == null)
            {
                // StepsFill keeps its previous value in this case.
                StepCount = "0";
            }
            else
            {
                // A value of 5000, for example, becomes the text "5000". ToString formats it with
                // the current culture.
                double val = (double)steps.value;

                StepCount = val.ToString();

                // The target comes from the current user's settings, so CurrentUserSettings must
                // be available by the time a step record exists.
                SetStepsFill(val, (float)Authentication.CurrentUserSettings.step_target);
            }
        }

        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                // The icon, label and notification only change on a real transition.
                if (_isConnected != value)
                {
                    _isConnected = value;

                    if (_isConnected)
                    {
                        ConnectionIcon = "upload_bluetooth_on.png";
                        ConnectionLabel = "Connected";
                    }
                    else
                    {
                        ConnectionIcon = "upload_bluetooth_off.png";
                        ConnectionLabel = "Disconnected";
                    }

                    OnPropertyChanged("IsConnected");
                }
            }
        }

        /// <summary>
        /// Computed from IsConnected on each read.
        /// </summary>
        public bool NotConnected
        {
            get
            {
                return !IsConnected;
            }
        }

        public int HighColor
        {
            get
            {
                return (int)GetValue(HighColorProperty);
            }
            set
            {
                // The icon is set on every assignment, even when the stored color does not change.
                // Its name is excluded from the write-back in OnPropertyChanged.
                HighActivityIcon = GetIconFromColor(value);
                // BindableObject.SetValue raises OnPropertyChanged("HighColor") only when the
                // value changes, and that then sends the settings to the band.
                SetValue(HighColorProperty, value);
            }
        }

        public int MediumColor
        {
            get
            {
                return (int)GetValue(MediumColorProperty);
            }
            set
            {
                MediumActivityIcon = GetIconFromColor(value);
                SetValue(MediumColorProperty, value);
            }
        }

        public int LowColor
        {
            get
            {
                return (int)GetValue(LowColorProperty);
            }
            set
            {
                LowActivityIcon = GetIconFromColor(value);
                SetValue(LowColorProperty, value);
            }
        }

        /// <summary>
        /// Each alarm setter stores through its bindable property. A changed value raises
        /// OnPropertyChanged and so sends the full settings to the band.
        /// </summary>
        public bool Alarm1Enable
        {
            get
            {
                return (bool)GetValue(Alarm1EnableProperty);
            }
            set
            {
                SetValue(Alarm1EnableProperty, value);
            }
        }

        public bool Alarm2Enable
        {
            get
            {
                return (bool)GetValue(Alarm2EnableProperty);
            }
            set
            {
                SetValue(Alarm2EnableProperty, value);
            }
        }

        public bool Alarm3Enable
        {
            get
            {
                return (bool)GetValue(Alarm3EnableProperty);
            }
            set
            {
                SetValue(Alarm3EnableProperty, value);
            }
        }

        public TimeSpan Alarm1Time
        {
            get
            {
                return (TimeSpan)GetValue(Alarm1TimeProperty);
            }
            set
            {
                SetValue(Alarm1TimeProperty, value);
            }
        }

        public TimeSpan Alarm2Time
        {
            get
            {
                return (TimeSpan)GetValue(Alarm2TimeProperty);
            }
            set
            {
                SetValue(Alarm2TimeProperty, value);

            }
        }

        public TimeSpan Alarm3Time
        {
            get
            {
                return (TimeSpan)GetValue(Alarm3TimeProperty);
            }
            set
            {
                SetValue(Alarm3TimeProperty, value);

            }
        }

        public string ConnectionIcon
        {
            get
            {
                return _connectionIcon;
            }
            set
            {
                if (_connectionIcon != value)
                {
                    _connectionIcon = value;
                    OnPropertyChanged("ConnectionIcon");
                }
            }
        }

        public string ConnectionLabel
        {
            get
            {
                return _connectionLabel;
            }
            set
            {
                if (_connectionLabel != value)
                {
                    _connectionLabel = value;
                    OnPropertyChanged("ConnectionLabel");
                }
            }
        }

        public string StepCount
        {
            get
            {
                return _stepCount;
            }
            set
            {
                if (_stepCount != value)
                {
                    _stepCount =  value;
                    OnPropertyChanged("StepCount");
                }
            }
        }

        /// <summary>
        /// Gives the unfilled part of the scaled height. With a scaled height of 71, 2500 steps
        /// against a target of 10000 give a factor of 0.25, so StepsFill is (int)(71 - 17.75) = 53.
        /// Reaching or passing the target caps the factor at 1 and gives 0. A target of 0 with a
        /// positive count divides to infinity, which is also capped at 1.
        /// </summary>
        private void SetStepsFill(double stepCount, float stepTarget)
        {
            //The map of steps is 71 pixels high
            float StepSystemHeight = (float)Helpers.UI.Scale(71);
            //Work out the fill factor, number of steps / target
            float fillFactor = Math.Min(1.0f , ((float)stepCount / stepTarget));
            //Fall back from the base system height and make it float, just to make sure theres no remainder and give us an int at the end
            StepsFill = (int)(StepSystemHeight - StepSystemHeight * fillFactor);
        }

        /// <summary>
        /// Excluded from the write-back, so a change here only notifies the view.
        /// </summary>
        public int StepsFill
        { 
            get
            {
                return _stepsFill;
            }
            set
            {
                if(_stepsFill != value)
                {
                    _stepsFill = value;
                    OnPropertyChanged("StepsFill");
                }
            }
        }

        /// <summary>
        /// Any value outside 0 to 3 falls through to the disabled icon name.
        /// </summary>
        private string GetIconFromColor(int color)
        {
            switch (color)
            {
                case 0: // off
                    return "led_disabled";
                case 1: // red
                    return "led_red";
                case 2: // green
                    return "led_green";
                case 3: // blue
                    return "led_blue";
            }

            return "led_disabled"; // this shuldnt be possible

        }

        public string HighActivityIcon
        {
            get
            { 
                return _highActivityIcon;
            }
            set
            {
                if(_highActivityIcon != value )
                {
                    _highActivityIcon = value;
                    OnPropertyChanged("HighActivityIcon");
                }
            }
        }

        public string MediumActivityIcon
        {
            get
            {
                return _mediumActivityIcon;
            }
            set
            {
                if (_mediumActivityIcon != value)
                {
                    _mediumActivityIcon = value;
                    OnPropertyChanged("MediumActivityIcon");
                }
            }
        }

        public string LowActivityIcon
        {
            get
            {
                return _lowActivityIcon;
            }
            set
            {
                if (_lowActivityIcon != value)
                {
                    _lowActivityIcon = value;
                    OnPropertyChanged("LowActivityIcon");
                }
            }
        }

        /// <summary>
        /// Every property change on this object passes through here. Names outside the list below,
        /// such as the nine color and alarm properties, build a new BuddyBandData from all current
        /// values and send it with SetSettings. propertyName must not be null, because Equals is
        /// called on it.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (!propertyName.Equals("IsConnected") && 
                !propertyName.Equals("StepsFill") && 
                !propertyName.Equals("StepCount") && 
                !propertyName.Equals("ConnectionLabel") && 
                !propertyName.Equals("ConnectionIcon") && 
                !propertyName.Equals("HighActivityIcon") && 
                !propertyName.Equals("MediumActivityIcon") && 
                !propertyName.Equals("LowActivityIcon"))
            {

                BuddyBandData data = new BuddyBandData
                {
                    HighColor = (BuddyBandColor)HighColor,
                    MediumColor = (BuddyBandColor)MediumColor,
                    LowColor = (BuddyBandColor)LowColor,
                    Alarm1Time = Alarm1Time,
                    Alarm2Time = Alarm2Time,
                    Alarm3Time = Alarm3Time,
                    Alarm1Enable = Alarm1Enable,
                    Alarm2Enable = Alarm2Enable,
                    Alarm3Enable = Alarm3Enable
                };

                BuddyBand.SetSettings(data);
            }
           
            
        }
    }
}
