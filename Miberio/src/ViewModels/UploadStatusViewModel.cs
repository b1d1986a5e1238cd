/*
 * Mirrors the uploader service's state into bindable properties for an upload status screen. The
 * constructor reads the initial state. After that, a MessagingCenter subscription re-reads
 * everything whenever the service posts a context-changed message. A 200 ms timer refreshes only
 * the relative last-upload text. UploadsAvailable is derived from IsBusy, the task count and the
 * service's best connection type, so it is recomputed after those are assigned.
 */
using Miberio.Helpers;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using Xamarin.Forms;
using System;
using static Miberio.Services.NetworkSevice;

namespace Miberio.ViewModels
{
    public class UploadStatusViewModel : ViewModelBase
    {

        IUploaderService _uploadService;
        IAuthenticationService _authenticationService;
        private readonly INavigator _navigator;
        string _currentStatus = string.Empty;
        string _currentConnectionType = string.Empty;
        int _currentTaskCount;
        string _lastUpload = "None";
        bool _uploadsAvailable;

        public System.Windows.Input.ICommand UploadNowCommand { get; set; }

        public UploadStatusViewModel(IUploaderService uploadService, IAuthenticationService authenticationService, INavigator navigator)
        {
            _uploadService = uploadService;
            _authenticationService = authenticationService;
            _navigator = navigator;
            // IsBusy and CurrentTaskCount must be set before CheckForCarrierNetworkUploads, which
            // reads both.
            this.IsBusy = _uploadService.IsBusy;
            this.CurrentStatus = _uploadService.CurrentStatus();
            this.CurrentTaskCount = _uploadService.CurrentUploadCount();
            this.CurrentConnectionType = _uploadService.CurrentConnectionType();
            this.CheckForCarrierNetworkUploads();

            UploadNowCommand = new Command(async () =>
            {
                // The command only starts a manual upload; the resulting state reaches this view
                // model through the status message.
                await _uploadService.ManualUpload();
            });

            // Returning true from OnTimerTick keeps this 200 ms timer running. That keeps relative
            // texts such as "2 minutes ago" current between status messages.
            // The timer holds this view model weakly and stops once it has been collected.
            var weakSelf = new WeakReference<UploadStatusViewModel>(this);
            Device.StartTimer(TimeSpan.FromMilliseconds(200), () =>
            {
                UploadStatusViewModel target;
                return weakSelf.TryGetTarget(out target) && target.OnTimerTick();
            });

            // This view model is the subscriber key, and the handler repeats the constructor's
            // reads in the same order, so UploadsAvailable sees the fresh IsBusy and task count.
            MessagingCenter.Subscribe<IUploaderService>(this, Messages.UploadStatusContextChangedMessage, (sender) =>
            {
                this.CurrentStatus = _uploadService.CurrentStatus();
                this.CurrentTaskCount = _uploadService.CurrentUploadCount();
                this.CurrentConnectionType = _uploadService.CurrentConnectionType();
                this.RefreshLastUploadTime();
                this.IsBusy = _uploadService.IsBusy;
                this.CheckForCarrierNetworkUploads();
            });

        }

        /// <summary>
        /// The result is true only when the service is idle, tasks are queued and the best
        /// connection is Carrier; for example, IsBusy false, 3 tasks and Carrier give true, and any
        /// other mix gives false.
        /// </summary>
        private void CheckForCarrierNetworkUploads()
        {
            if (!IsBusy && CurrentTaskCount > 0 && _uploadService.BestConnectionType == BestConnectionType.Carrier)
            {
                this.UploadsAvailable = true;
            }
            else
            {
                this.UploadsAvailable = false;
            }
        }

        /// <summary>
        /// Always returns true, so only the weak reference losing its target ends the timer.
        /// </summary>
        bool OnTimerTick()
        {
            this.RefreshLastUploadTime();
            return true;
        }

        private void RefreshLastUploadTime()
        {
            var lastDate = _uploadService.LastUploadOn();
            // DateTime.MinValue is the service's value for no upload yet, shown as "None". A
            // future date makes GetPrettyDate return null, which sets LastUploaded to null.
            if (lastDate == DateTime.MinValue)
            {
                LastUploaded = "None";
            }
            else
            {
                LastUploaded = Formatting.GetPrettyDate(lastDate);
            }

        }

        //Describes number of tasks to be actioned
        public int CurrentTaskCount
        {
            get { return _currentTaskCount; }
            // Each setter raises a change notification only when the value differs, and also calls
            // the base OnIsBusyChanged, as do the setters below.
            set
            {
                if (_currentTaskCount != value)
                {
                    _currentTaskCount = value;
                    OnPropertyChanged("CurrentTaskCount");
                    OnIsBusyChanged();
                }
            }
        }

        //Current status detailing on the state of uploader service
        public string CurrentStatus
        {
            get { return _currentStatus; }
            set
            {
                if (_currentStatus != value)
                {
                    _currentStatus = value;
                    OnPropertyChanged("CurrentStatus");
                    OnIsBusyChanged();
                }
            }
        }

        //Describes what type of network connection device has 
        public string CurrentConnectionType
        {
            get { return _currentConnectionType; }
            set
            {
                if (_currentConnectionType != value)
                {
                    _currentConnectionType = value;
                    OnPropertyChanged("CurrentConnectionType");
                    OnIsBusyChanged();
                }
            }
        }

        //Stores last upload DateTime for user feedback 
        public string LastUploaded
        {
            get { return _lastUpload; }
            set
            {
                if (_lastUpload != value)
                {
                    _lastUpload = value;
                    OnPropertyChanged("LastUploaded");
                    OnIsBusyChanged();
                }
            }
        }

        //Stores Availability of uploading files over a metered network connection 
        public bool UploadsAvailable
        {
            get { return _uploadsAvailable; }
            set
            {
                if (_uploadsAvailable != value)
                {
                    _uploadsAvailable = value;
                    OnPropertyChanged("UploadsAvailable");
                    OnIsBusyChanged();
                }
            }
        }
    }
}
