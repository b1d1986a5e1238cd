/*
 * Base view model for a device screen driven by a state object. Assigning CurrentState ends the
 * old state, starts the new one and raises a change notification. A 0.25-second periodic timer,
 * started in the constructor, calls CheckTimer on whatever state is current. Cleanup must be
 * called to cancel that timer.
 */
using System;
using Xamarin.Forms;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
    public abstract class ForegroundDeviceViewModel : ViewModelBase
    { 
        private BaseDeviceState _state;
        private SimpleTimer _timer;

        /// <summary>
        /// The timer starts here, before any derived constructor runs, so ticks that come before a
        /// derived class assigns its first state see a null _state and do nothing.
        /// </summary>
        public ForegroundDeviceViewModel(INavigator nav, IAuthenticationService auth, IHealthDataService upload, string device_name)
        {
            Logger = DependencyService.Get<ILogger> ();
            DeviceName = device_name;
            Navigator = nav;
            Authentication = auth;
            HealthData = upload;
            StartTimer ();
        }

        public INavigator Navigator { get; private set; }
        public IAuthenticationService Authentication { get; private set; }
        public IHealthDataService HealthData { get; private set; }
        public ILogger Logger { get; private set; }

        public virtual void LeftState(BaseDeviceState state)
        {
            state.StateEnded ();
        }

        public virtual void EnteredState(BaseDeviceState state)
        {
            state.StateStarted ();
        }
  
        public BaseDeviceState CurrentState {
            get {
                return _state;
            }
            // Order on change: LeftState on the old state, then the field is set, then
            // EnteredState on the new one, then PropertyChanged. Assigning null ends the old state
            // and still raises the notification.
            set
            {
                if (_state != null)
                {
                    Logger.Log ("Leaving state {0}", _state.Name);
                    LeftState (_state);
                    _state = null;
                }
                _state = value;
                if (_state != null)
                {
                    Logger.Log ("Entering state {0}", _state.Name);
                    EnteredState (_state);
                    // if the state changed runnning EnteredState then go back
                    // and start again or we'll announce the old state instead
                    if (_state != value)
                        return;
                }
                OnPropertyChanged ("CurrentState");
            }
        }

        public string DeviceName { get; private set; }

        public virtual void Cleanup()
        {
            Logger.Log ("Cleanup of ForegroundDeviceViewModel");
            StopTimer ();
        }

        void StopTimer()
        {
            if (_timer != null)
                _timer.Cancel ();
        }

        /// <summary>
        /// Any earlier timer is cancelled first, so only one periodic callback runs per instance.
        /// </summary>
        void StartTimer()
        {
            StopTimer ();
            _timer = new SimpleTimer ();
            _timer.PeriodicTimer (TimeSpan.FromSeconds (0.25),
                                  () => {
                                      if (_state!=null)
                                          _state.CheckTimer (); 
                                  });
        }
    }
}
