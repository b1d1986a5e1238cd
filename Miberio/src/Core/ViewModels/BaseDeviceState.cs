using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// One step of a device screen. ForegroundDeviceView shows the view of type Slide (and SlideEnd
    /// below it) bound to the state, and the view model ticks CheckTimer four times a second.
    /// </summary>
    public abstract class BaseDeviceState : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected BaseDeviceState(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Type Slide { get; set; }
        public Type SlideEnd { get; set; }
        public bool SetNoBinding { get; set; }
        public bool SetNoEndBinding { get; set; }

        public virtual void StateStarted()
        {
        }

        public virtual void StateEnded()
        {
        }

        public virtual void CheckTimer()
        {
        }

        /// <summary>
        /// True when the screen is to be closed as the app goes into the background.
        /// </summary>
        public virtual bool StateShouldQuitInBackground()
        {
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
