/*
 * Holds two upload data classes, two sets of status text, and a service that pushes queued work to
 * the server in the background. UploaderService starts a five-second timer when it is built. On
 * each tick, if it is not busy, it re-reads the best connection and, on Wi-Fi, runs
 * GetUploadQueues. That marks the service busy, starts a platform background task and uploads in
 * parallel whichever queues hold items. Status and connection text are kept in fields read through
 * the IUploaderService members, and each change is announced with
 * UploadStatusContextChangedMessage.
 */
using Miberio.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Miberio.Core.Interfaces;
using Miberio.Core.Services;
using Autofac;
using Miberio.Core.ViewModels;
using Miberio.Model.Enums;
using Miberio.ViewModels;
using Miberio.Helpers;
using Miberio.Interfaces;
using Miberio.Services;
using Telerik.XamarinForms.Chart;
using Miberio.Controls;
using Miberio.Model.Entities;

namespace Miberio.Model.Entities
{
    /// <summary>
    /// Data for one food diary entry; its picture is held as a Base64 string and tagged by meal and
    /// choice type.
    /// </summary>
    public class FoodDiaryItem
    {
        public FoodDiaryItem() {
        }
        public ChoiceTypes ChoiceType { get; set; }
        public MealTypes MealType { get; set; }
        public string ImageAsBase64 { get; set; }
        public DateTime DiaryDate { get; set; }
        public int UID { get; set; }

    }

    /// <summary>
    /// Data for one posted message, pairing the Message with a Base64 picture and its post date.
    /// </summary>
    public class PostMessageItem
    {
        public PostMessageItem() { }

        public Message Message { get; set; }
        public int UID { get; set; }
        public string ImageAsBase64 { get; set; }
        public DateTime PostDate { get; set; }
    }
}

namespace Miberio.Services
{
    /// <summary>
    /// Status texts used as they stand; _currentStatus holds one of them and CurrentStatus()
    /// returns it.
    /// </summary>
    public static class UploadStates
    {
        public static readonly string SUCCESS = "Upload successful";
        public static readonly string FAILED = "Upload failed";
        public static readonly string IDLE = "No Data to be uploaded";
        public static readonly string UPLOADING = "Uploading";
        public static readonly string WAITING = "Waiting to upload";
    }
    /// <summary>
    /// Connection labels kept in _currentConnectionType; RefreshConnectionStatus compares them by
    /// string value to spot a change.
    /// </summary>
    public static class ConnectionStates
    {
        public static readonly string WiFi = "WiFi";
        public static readonly string Cell = "Mobile Data";
        public static readonly string None = "None";
    }
    /// <summary>
    /// CurrentBestConnectionType(), called in RefreshConnectionStatus, is inherited from
    /// NetworkSevice, since this class does not define it.
    /// </summary>
    public class UploaderService : NetworkSevice, IUploaderService
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IHealthDataService _healthDataService;
        private readonly IMessagesService _messageService;
        private readonly ILogger _logger;
        private readonly IBackgroundTask _backgroundTask;

        /// <summary>
        /// Read directly by TimerTick and GetUploadQueues; in this class writes go through IsBusy
        /// so each change is logged.
        /// </summary>
        public bool _isBusy = false;
        public int _currentUploadCount = 0;

        string _currentStatus = UploadStates.IDLE;
        /// <summary>
        /// Result of the last refresh; it keeps its default until the first tick, five seconds
        /// after construction, and gates both the automatic upload and the settings upload.
        /// </summary>
        BestConnectionType _currentBestConnection;
        string _currentConnectionType = ConnectionStates.None;

        public UploaderService(IAuthenticationService authenticationService,
                               IHealthDataService healthDataService,
                               IMessagesService messagesService,
                               ILogger logger)
        {
            _authenticationService = authenticationService;
            _healthDataService = healthDataService;
            _messageService = messagesService;
            _logger = logger;
            // The helper comes from DependencyService rather than the constructor, so a platform
            // implementation must be registered before the first upload starts it.
            _backgroundTask = DependencyService.Get<IBackgroundTask>();


            // Set up listeners
            MessagingCenter.Subscribe<IUploaderService>(this, Messages.UploadStatusFinishedTaskMessage, (sender) =>
            {
                // Within this class this handler is the only place busy goes back to false and
                // success is recorded; listeners are then told to refresh.
                _currentStatus = UploadStates.SUCCESS;
                Settings.LastUpload = DateTime.Now;
                _currentUploadCount = 0;
                IsBusy = false;
                MessagingCenter.Send<IUploaderService>(this,
                                                       Messages.UploadStatusContextChangedMessage);

            });

            // Constructing the service is enough to begin polling, because Init starts the timer.
            Init();
        }

        public void Init()
        {
            // Device.StartTimer keeps calling TimerTick while it returns true, and each Init call
            // starts one more timer.
            Device.StartTimer(TimeSpan.FromSeconds(5), TimerTick);
        }

        private bool TimerTick()
        {
            // Ticks are skipped while busy, and busy stays set until the finished-task message
            // arrives.
            if (!_isBusy)
            {
                RefreshConnectionStatus();
                if (_currentBestConnection == BestConnectionType.WiFi)
                {
                    GetUploadQueues();
                }
                else
                {
                    // Off Wi-Fi the status drops to idle even when items are queued, because
                    // nothing is uploaded automatically then.
                    _currentStatus = UploadStates.IDLE;
                }
            }

            // Returning true keeps the five-second timer running.
            return true;
        }

        /// <summary>
        /// Runs the queues on demand whatever the connection, though settings still need the last
        /// refresh to have found Wi-Fi; when busy it returns true without uploading.
        /// </summary>
        public async Task<bool> ManualUpload()
        {
           return await GetUploadQueues();
        }

        async Task<bool> GetUploadQueues()
        {
            if (!_isBusy)
            {

                // Busy is set before any await, so a tick during the upload sees it and backs off.
                IsBusy = true;
                _currentStatus = UploadStates.UPLOADING;
                MessagingCenter.Send<IUploaderService>(this,
                                                       Messages.UploadStatusContextChangedMessage);

                // Only started tasks go into this list; the typed variables stay null for empty
                // queues, which the result checks below rely on.
                var tasks = new List<Task>();
                Task<bool> taskSettings = null;
                Task<bool> taskFoodDiary = null;
                Task<bool> taskPayload = null;
                Task<bool> taskMessage = null;

                // The platform background task is started before any upload, so uploads can carry
                // on when the app leaves the foreground on iOS; it ends when they have all run.
                int background_task = _backgroundTask.StartBackgroundTask();

                if (_currentBestConnection == BestConnectionType.WiFi)
                {
                    // Settings go up only on Wi-Fi, as soon as a change is queued.
                    if (_authenticationService.GetUploadCount() >= 1)
                    {
                        taskSettings = _authenticationService.UploadQueue();
                        tasks.Add(taskSettings);
                    }
                }

                // Health payloads, food diaries and messages go up as soon as one is queued.
                if (_healthDataService.GetPayloadCount() >= 1)
                {
                    taskPayload = _healthDataService.UploadPayload();
                    tasks.Add(taskPayload);
                }

                if (_healthDataService.GetFoodDiaryCount() >= 1)
                {
                    taskFoodDiary = _healthDataService.UploadFoodItems();
                    tasks.Add(taskFoodDiary);
                }

                if (_messageService.GetUploadCount() >= 1)
                {
                    taskMessage = _messageService.UploadQueue();
                    tasks.Add(taskMessage);
                }

                // Waits for every started upload before ending the background task; with an empty
                // list this finishes at once.
                await Task.WhenAll(tasks.ToArray());
                _backgroundTask.EndBackgroundTask(background_task);


                // A false result counts as a failed upload, and WriteIssues then logs which kind
                // and sets the status to failed.
                if ((taskSettings != null) && (taskSettings.IsFaulted==false))
                {
                    WriteIssues(taskSettings.Result, "Settings");
                }

                if ((taskPayload != null) && (taskPayload.IsFaulted == false))
                {
                    WriteIssues(taskPayload.Result, "Health Payload");
                }

                if ((taskFoodDiary != null) && (taskFoodDiary.IsFaulted == false))
                {
                    WriteIssues(taskFoodDiary.Result, "Food Diary");
                }

                if ((taskMessage != null) && (taskMessage.IsFaulted == false))
                {
                    WriteIssues(taskMessage.Result, "Message");
                }
            }

            // Returns true whether or not anything was uploaded or succeeded; failures show only
            // through CurrentStatus().
            return true;
        }

        /// <summary>
        /// A true result leaves the status as it is, so one failing queue marks the whole run
        /// failed even when the others succeed.
        /// </summary>
        void WriteIssues(bool isSuccessful, string uploadType)
        {
            if (!isSuccessful)
            {
                _logger.Log("Uploader: One or more {0} items could not be uploaded.", uploadType);
                _currentStatus = UploadStates.FAILED;
            }
        }

        void RefreshConnectionStatus()
        {
            _currentBestConnection = CurrentBestConnectionType();
            string status = string.Empty;

            switch (_currentBestConnection)
            {
                case BestConnectionType.WiFi:
                    status = ConnectionStates.WiFi;
                    break;

                case BestConnectionType.Carrier:
                    status = ConnectionStates.Cell;
                    break;

                default:
                    status = ConnectionStates.None;
                    break;
            }

            //TESTING
            ISystemInfoService sys = DependencyService.Get<ISystemInfoService>();
            // Only the reported label changes on a simulator; _currentBestConnection, which gates
            // uploads, keeps the real value.
            if (sys.IsSimulator()){
                status = ConnectionStates.WiFi;
            }
            //TESTING
           
            if (status != _currentConnectionType)
            {
                // Only real changes reach listeners and the log: going from WiFi to Mobile Data
                // sends one message and one log line, while repeated ticks on the same connection
                // send nothing.
                _currentConnectionType = status;
                MessagingCenter.Send<IUploaderService>(this,
                                                       Messages.UploadStatusContextChangedMessage);


                _logger.Log("Uploader: Connection status changed to {0}.", status);
            }
        }

        #region IUploaderService Implementation

        public bool IsBusy
        {
            get { return _isBusy; }

            set
            {
                // Every assignment is logged, including ones that leave the value the same.
                _isBusy = value;
                _logger.Log("Uploader: Busy status changes to {0}", value);
            }
        }

        public string CurrentConnectionType()
        {
            return _currentConnectionType;
        }

        public DateTime LastUploadOn()
        {
            return Settings.LastUpload;
        }

        /// <summary>
        /// Reports the connection found at the last refresh, not a live check.
        /// </summary>
        public BestConnectionType BestConnectionType {
            get { return _currentBestConnection; }
        }

        public string CurrentStatus()
        {
            return _currentStatus;
        }

        public int CurrentUploadCount()
        {
            // Adds up the three item queues from their services on each call, without queued
            // settings; for example 2 food diary items, 3 payloads and 1 message give 6.
            return _healthDataService.GetFoodDiaryCount() +_healthDataService.GetPayloadCount()+_messageService.GetUploadCount();
        }

        #endregion
    }
}
