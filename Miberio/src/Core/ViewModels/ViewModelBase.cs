/*
 * Gives view models the shared plumbing that views bind to: SetProperty stores a value and raises
 * PropertyChanged under the caller's property name, but only when the value really changes. IsBusy
 * drives its derived IsNotBusy, and IsValid reports whether the ValidationErrors list is empty.
 * Dispose follows the usual pattern, leaving Dispose(bool) empty for subclasses to override.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Miberio.Core.Exceptions;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// Base of this generation's view models: property change events, a busy flag, a help key and
    /// the list of fields that failed validation.
    /// </summary>
    public abstract class ViewModelBase : IViewModel, IDisposable
    {
        bool _isBusy;
        string _title;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public string HelpKey { get; set; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                // The guard means setting IsBusy to its current value raises no events at all.
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnIsBusyChanged();
                }
            }
        }

        public bool IsNotBusy
        {
            get { return !_isBusy; }
        }

        public List<string> ValidationErrors { get; } = new List<string>();

        /// <summary>
        /// Errors to show to the user; the view reads them when the view model sends
        /// Messages.AlertUserMessage.
        /// </summary>
        public List<FriendlyException> Exceptions { get; } = new List<FriendlyException>();

        public virtual void Init()
        {
        }

        public virtual bool IsValid()
        {
            return ValidationErrors.Count == 0;
        }

        /// <summary>
        /// The `as` cast yields null when this instance is not a T, so action then receives null
        /// rather than the view model.
        /// </summary>
        public void SetState<T>(Action<T> action) where T : class, IViewModel
        {
            action(this as T);
        }

        /// <summary>
        /// IsNotBusy has no field of its own, so it must be announced whenever IsBusy changes, or
        /// bindings to it would keep the old value.
        /// </summary>
        protected void OnIsBusyChanged()
        {
            OnPropertyChanged("IsBusy");
            OnPropertyChanged("IsNotBusy");
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local means the null check and the call see the same
            // delegate, even if a subscriber is removed in between.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// With Title "A", setting "A" again returns false and raises nothing, while setting "B"
        /// stores it, raises "Title" (the caller's name) and returns true.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subclasses override this to release their resources; it receives true when called
        /// through Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
