/*
 * Keeps the last 28 days of per-day health metadata and turns the tracker keys the user has
 * selected into one plot series per key. The series are built either as a time graph or as raw
 * per-day points, depending on SelectedDataType. Init loads the metadata and tracker list first,
 * then schedules a refresh on the main thread. Selection changes, zoom changes and refreshes all
 * rebuild the shared _seriesData list from _selectedTrackers and then announce the change through
 * MessagingCenter, so views re-read GetSelectedSeriesData.
 */
using Miberio.Core.ViewModels;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using Miberio.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Miberio.ViewModels
{
    public class HealthDataViewModel : ViewModelBase
    {
        #region Fields
        private IHealthDataService _healthDataService;
        private IAuthenticationService _authenticationService;

        /// <summary>
        /// Tracker keys to plot, in the order series are built. Add does not check for duplicates,
        /// so selecting the same key twice yields two series. Remove drops only the first match.
        /// </summary>
        private List<string> _selectedTrackers = new List<string>();
        /// <summary>
        /// Day records loaded by SetUp. It stays null until that load finishes, and several readers
        /// treat null as "not loaded yet".
        /// </summary>
        private List<DayMetaData> _metaData;
        /// <summary>
        /// Set by Init once SetUp has finished and the delayed refresh has been scheduled, which
        /// may be before that refresh runs.
        /// </summary>
        public bool IsInitialised;
        private List<Activ8PlotSeries> _seriesData = new List<Activ8PlotSeries>();
        private HealthTimePeriod _selectedPeriod;
        private HealthDataType _selectedHealthDataType;
        private DateTime _selectedDate;
        private BasicSettings _account;
        private List<CustomTracker> _healthTrackers;
        private List<CustomTracker> _allTrackers;
        #endregion Fields
        #region Constructors

        public HealthDataViewModel(IHealthDataService healthDataService, IAuthenticationService authenticationService)
        {
            _healthDataService = healthDataService;
            _authenticationService = authenticationService;

            // Restores the default selection of "steps" alone and rebuilds the series.
            ResetCommand = new Command(async () => { ResetSelectedTrackers(); });

            // The one-millisecond delay with ConfigureAwait(false) moves the rest of the handler
            // off the invoking thread. The property is then set back on the main thread because it
            // raises binding notifications.
            PeriodChangedCommand = new Command<object>(async (timePeriod) =>
            {
                this.IsBusy = true;
                await Task.Delay(1).ConfigureAwait(false);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    this.SelectedPeriod = (HealthTimePeriod)timePeriod;

                    IsBusy = false;

                });
            });

            ZoomChangedCommand = new Command(async () =>
            {
                 var zoomLevel = ChartZoomLookupTable.Instance.Current();
                // Rebuilds the series synchronously from the current selection, so the zoom
                // message below is sent only after _seriesData reflects the new zoom.
                this._seriesData = UpdateSeriesData();
                MessagingCenter.Send<HealthDataViewModel>(this, Messages.HealthDataZoomedMessage);
            });

            // Follows the same busy, yield and main-thread pattern as PeriodChangedCommand, this
            // time for the graph or by-day mode.
            TypeChangedCommand = new Command<object>(async (dataType) =>
            {
                this.IsBusy = true;
                await Task.Delay(1).ConfigureAwait(false);
                Device.BeginInvokeOnMainThread(async () =>
                 {
                     this.SelectedDataType = (HealthDataType)dataType;

                     IsBusy = false;

                 });
            });
        }
        #endregion Constructors
        #region Commands
        public ICommand ResetCommand { get; set; }

        public ICommand PeriodChangedCommand { get; set; }

        public ICommand ZoomChangedCommand { get; set; }

        public ICommand TypeChangedCommand { get; set; }
        #endregion Commands
        #region Properties
        public HealthTimePeriod SelectedPeriod
        {
            get
            {
                return _selectedPeriod;
            }
            set
            {
                // Raises notifications only on a real change, so re-selecting the current period
                // is a no-op.
                if (_selectedPeriod != value)
                {
                    _selectedPeriod = value;
                    OnPropertyChanged("SelectedPeriod");
                    OnIsBusyChanged();
                }
            }
        }

        public HealthDataType  SelectedDataType
        {
            get
            {
                return _selectedHealthDataType;
            }
            set
            {
                if (_selectedHealthDataType != value)
                {
                    _selectedHealthDataType = value;
                    OnPropertyChanged("SelectedDataType");
                    OnIsBusyChanged();
                }
            }
        }

        public DateTime SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                if (_selectedDate != value)
                {
                    _selectedDate = value;
                    OnPropertyChanged("SelectedDate");
                    OnIsBusyChanged();
                }
            }
        }
        public BasicSettings UserAccount
        {
            get
            {
                return _account;
            }
            set
            {
                if (_account != value)
                {
                    _account = value;
                    OnPropertyChanged("UserAccount");
                    OnIsBusyChanged();
                }
            }
        }
        public List<CustomTracker> HealthTrackers
        {
            get
            {
                return _healthTrackers;
            }
            set
            {
                if (_healthTrackers != value)
                {
                    _healthTrackers = value;
                    OnPropertyChanged("HealthTrackers");
                    // Each notifying property also calls OnIsBusyChanged after OnPropertyChanged.
                    OnIsBusyChanged();
                }
            }
        }

        public List<CustomTracker> AllTrackers
        {
            get
            {
                return _allTrackers;
            }

            set
            {
                _allTrackers = value;
            }
        }

        public List<Activ8PlotSeries> GetSelectedSeriesData
        {
            get
            {
                 // Returns null rather than an empty list before the metadata is loaded. Callers
                 // can then tell "not loaded" apart from "nothing selected", which gives an empty
                 // list.
                 if (_metaData == null)
                {
                    return null;
                }
                return _seriesData;
            }
            set
            {
                if (_seriesData != value)
                {
                    _seriesData = value;
                    OnPropertyChanged("GetSelectedSeriesData");
                    OnIsBusyChanged();
                }
            }
        }
        #endregion Properties
        #region Events

        /// <summary>
        /// Called for each toggle of a tracker. The lock serialises changes to the selection list,
        /// and the zoom is reset from the current period before the series are rebuilt, so every
        /// bucket spec matches that period.
        /// </summary>
        public async void TrackerSelected(string key, bool selected)
        {
            lock (_selectedTrackers)
            {

                if (selected)
                {
                    _selectedTrackers.Add(key);
                }
                else
                    _selectedTrackers.Remove(key);
            }

            ChartZoomLookupTable.Instance.SetZoomFrom(SelectedPeriod);

            this._seriesData = await UpdateSeriesDataAsync();          
            MessagingCenter.Send<HealthDataViewModel>(this, Messages.HealthDataSelectionChangedMessage);
        }

        /// <summary>
        /// Replaces the list instead of clearing it, so a copy already taken by UpdateSeriesData is
        /// unaffected. RefreshData is passed false and sends the selection-changed message itself;
        /// suppressMessage controls only the second send below.
        /// </summary>
        public void ResetSelectedTrackers(bool suppressMessage = false)
        {    
            _selectedTrackers = new List<string>();

            _selectedTrackers.Add("steps");
            RefreshData(false);
            if (!suppressMessage)
            {
                MessagingCenter.Send<HealthDataViewModel>(this, Messages.HealthDataSelectionChangedMessage);
            }

        }
        #endregion Events
        #region Methods
        public override async void Init()
        {
            base.Init();

            // With ConfigureAwait(false), the code after this await may run off the main thread.
            // That is why the refresh is marshalled back through BeginInvokeOnMainThread after a
            // 500 ms delay.
            await SetUp().ConfigureAwait(false);

            Task.Delay(500).ContinueWith(t => Device.BeginInvokeOnMainThread(() => RefreshData()));

            IsInitialised = true;
        }

        private void SubscribeCacheChanges()
        {
            // Rebuilds the series whenever the health data service reports updated data.
            MessagingCenter.Subscribe<IHealthDataService>(this, Messages.HealthDataUpdatedMessage, (sender) =>
            {
                RefreshData();
            });
        }

        private async Task SetUp()
        {
            // Fetches the window from 28 days before today up to today, then filters all trackers
            // down to those flagged as health trackers. The fields are assigned directly, so no
            // property notifications fire.
            var md = await _healthDataService.GetHealthDataAsync(DateTime.Today.AddDays(-28), DateTime.Today);
            _metaData = md;

            _allTrackers = _healthDataService.GetHealthTrackers();

            _healthTrackers = _allTrackers.Where(c => (c.IsHealthTracker == true)).ToList();
        }

        /// <summary>
        /// Marks the view model busy, rebuilds the series from the current selection, optionally
        /// announces it, and then clears the busy flag.
        /// </summary>
        private async Task RefreshData(bool suppressMessage = false)
        {
            this.IsBusy = true;
            _seriesData = new List<Activ8PlotSeries>();
           
            _seriesData = await UpdateSeriesDataAsync();

            if (!suppressMessage)
            {
                MessagingCenter.Send<HealthDataViewModel>(this, Messages.HealthDataSelectionChangedMessage);
            }
            this.IsBusy = false;
        }

        /// <summary>
        /// Runs UpdateSeriesData on the calling thread and returns its result as an already
        /// completed task.
        /// </summary>
        private async Task<List<Activ8PlotSeries>> UpdateSeriesDataAsync()
        {
            List<Activ8PlotSeries> res = new List<Activ8PlotSeries>();
            res = UpdateSeriesData();
            return res;
        }

        private List<Activ8PlotSeries> UpdateSeriesData()
        {
            List<Activ8PlotSeries> serieses = new List<Activ8PlotSeries>();
            
            // Iterates over a copy so that a selection change made during the build does not alter
            // the list being enumerated.
            List<string> oldTrackers = new List<string>(_selectedTrackers);
           
            foreach (string trackerKey in oldTrackers)
            {
                // One series per key, in selection order. For example, the selection
                // ["steps","weight"] yields two series keyed "steps" and "weight".
                var data = GetData(trackerKey);

                data.SeriesKey = trackerKey;

                serieses.Add(data);
            }

            return serieses;
        }

        private Activ8PlotSeries GetData(string trackerKey)
        {
            IsBusy = true;

            Activ8PlotSeries res;
            // Graph mode builds a bucketed time series, ByDay builds plain per-day points, and any
            // other mode gives null.
            switch (SelectedDataType)
            {
                case HealthDataType.Graph:
                    res = GetStandardData(trackerKey);
                    break;

                case HealthDataType.ByDay:
                    res = GetDayData(trackerKey);
                    break;
                default:
                    res = null;
                    break;

            }

            IsBusy = false;

            return res;
           
        }

        /// <summary>
        /// Chooses the display unit for the values. Weight always uses the account's weight unit.
        /// Other trackers use the tracker's own unit only when the account is not metric. A null
        /// unit leaves the values unchanged.
        /// </summary>
        private IEnumerable<CategoricalData> DataPointsInCorrectUnit(string trackerKey)
        {
            if (_metaData == null)
            {
                return new List<CategoricalData>();
            }
            IEnumerable<CategoricalData> dataPoints;
            // Snapshots the day list, because the query below is lazy and runs only when the
            // caller enumerates it.
            var md = _metaData.ToList();

            string units = null;
            if (trackerKey == "weight")
            {
                units = UserAccount.weight_units;
            }
            else if (!UserAccount.ismetric)
            {
                var tracker = AllTrackers.Find(t => t.Key == trackerKey);

                if (tracker != null)
                {
                    units = tracker.Units;
                }

            }

            if (units == null)
            {
                // A day contributes one point per matching entry, each dated with that day's date.
                // A key with no entries gives an empty sequence.
                dataPoints = md
                .SelectMany(d => d.MetaData.Where(m => m.Key == trackerKey)
                              .Select(m => new CategoricalData
                              {
                                  Date = d.Date,
                                  Value = m.Value
                              }));
            }
            else
            {
                dataPoints = md
                .SelectMany(d => d.MetaData.Where(m => m.Key == trackerKey)
                              .Select(m => new CategoricalData
                              {
                                  Date = d.Date,
                                  Value = Units.ConvertToImperial(m.Value, units)
                              }));
            }

            return dataPoints;
        }


        /// <summary>
        /// Keeps the points in metadata order and does not sort them, unlike GetStandardData.
        /// </summary>
        private Activ8PlotSeries GetDayData(string trackerKey)
        {
            var series = new Activ8PlotSeries();

            var dataPoints = DataPointsInCorrectUnit(trackerKey);
            var points= dataPoints.ToList();
            series.SetInRangeRecords(points);

            return series;
        }

        private bool GetRoundBucket(string trackerKey)
        {
            var zoomLevel = ChartZoomLookupTable.Instance.Current();
            // With a bucket size of 1, each bucket holds a single day's value, so rounding is
            // turned off whatever the tracker.
            if (zoomLevel.BucketSize == 1)
            {
                return false;
            }
            // Only these keys are rounded when several days share a bucket.
            if (trackerKey == "steps"
                || trackerKey == "pef"
                || trackerKey == "wellness" || trackerKey == "cough" || trackerKey == "appetite" || trackerKey == "breathing" || trackerKey == "energy")
            {
                return true;
            }

            return false;
        }
  
        private Activ8PlotSeries GetStandardData(string trackerKey)
        {
            string units = null;
            if (trackerKey == "weight")
            {
                units = UserAccount.weight_units;
            }
            else if (!UserAccount.ismetric)
            {
                var tracker = AllTrackers.Find(t => t.Key == trackerKey);

                if (tracker != null )
                {
                    units = tracker.Units;
                }

            }

            // A tracker that has no entry in the account's data map is treated as continuous.
            bool isContinous = true;
            if (UserAccount.data.ContainsKey(trackerKey))
            {
                isContinous = UserAccount.data[trackerKey].IsContinuous;
            }

            var data = new Activ8PlotSeries();
            data.SeriesKey = trackerKey;

            var dataPoints = DataPointsInCorrectUnit(trackerKey);
            CategoricalData start=null;
            CategoricalData end=null;
            if (isContinous)
            {
                // These values are unconverted; only the two end points are converted below.
                var rawMetadata = _metaData.SelectMany(d =>
             d.MetaData.Where(m => m.Key == trackerKey)
                            .Select(m => new CategoricalData
                            {
                                Date = d.Date,
                                Value = m.Value


                            }));
                
                // With a newest-first order, first is the most recent point and last is the
                // oldest. For example, 10 on day 1 and 20 on day 5 give first = day 5 (20) and
                // last = day 1 (10), and SetContinuity then receives day 1 followed by day 5.
                var metadata = rawMetadata.OrderByDescending(p => p.Date);

                if (metadata.Count() > 0)
                {
                    var first = metadata.First();
                    var last = metadata.Last();

                    if (!string.IsNullOrEmpty(units))
                    {
                        first.Value = Units.ConvertToImperial(first.Value, units);
                        last.Value = Units.ConvertToImperial(last.Value, units);
                    }

                    data.Interpolate = true;
                    data.Round = GetRoundBucket(trackerKey);
                    data.SetContinuity(last, first);
                }
               
            }

            // The plotted points are sorted oldest first. The current zoom level is attached as
            // the bucket spec so the series matches the chart's buckets.
            var points = dataPoints.OrderBy(p => p.Date).ToList();


            data.SetInRangeRecords(points);
            data.BucketSpec = ChartZoomLookupTable.Instance.Current();

            return data;
        }

        /// <summary>
        /// Advances the iterator until the current point's calendar date reaches the bucket end's
        /// date, or until the iterator runs out, in which case the last point is kept. Times of day
        /// are ignored. A null dataPoint leaves both arguments unchanged.
        /// </summary>
        private void ProgressIterator(ref IEnumerator<CategoricalData> pointIterator, DateTime endOfBucket, ref CategoricalData dataPoint)
        {
            if (dataPoint != null)
            {
                while (dataPoint.Date.Date < endOfBucket.Date)
                {
                    if (pointIterator.MoveNext())
                    {
                        dataPoint = pointIterator.Current;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Linear blend between d1 and d2, where f = 0 gives d1 and f = 1 gives d2. For example, d1
        /// = 10, d2 = 20 and f = 0.25 give 12.5.
        /// </summary>
        private static double Lerp(double d1, double d2, double f)
        {
            double L = (d1 * (1 - f)) + (d2 * f);
            return L;
        }

     
        private static object _lock = new object();
        #endregion Methods
    }
}
