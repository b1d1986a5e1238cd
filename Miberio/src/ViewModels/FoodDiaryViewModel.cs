/*
 * Shows one seven-day window of the food diary and counts each day's meals by good or bad status
 * for charting. _startOfWeek sets the window. The next and previous commands shift it and call
 * RefreshData, which loads the WeekDiaryEntry and rebuilds the title. The Good and Bad properties
 * project that loaded week into CategoricalData points. Selecting a point finds the matching day
 * entry and broadcasts a message. Init must finish its first RefreshData before the Good, Bad or
 * day-selection members are used, because they all read _weekEntry.
 */
using Miberio.Core.ViewModels;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Miberio.Interfaces;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Miberio.Model.Entities;

namespace Miberio.ViewModels
{
    public class FoodDiaryViewModel : ViewModelBase
    {
        /// <summary>
        /// Starting six days back makes the first seven-day window end on the current day. The
        /// value keeps the current time of day, not midnight.
        /// </summary>
        private DateTime _startOfWeek = DateTime.Now.AddDays(-6);        
        private IHealthDataService _healthDataService;

        private WeekDiaryEntry _weekEntry;
        private const string _dateFormat = "d MMM";
        private string _weekTitle = "Loading..";
        private string _selectedDay = string.Empty;
        private DayDiaryEntry _selectedDayEntry;

        public FoodDiaryViewModel(IHealthDataService healthDataService)
            : base()
        {
            HelpKey = "help_fooddiary";
            _healthDataService = healthDataService;

            // Each step moves exactly seven days, so successive windows stay contiguous. No bound
            // is applied in either direction.
            NextWeekCommand = new Command(async (x) =>
            {
                _startOfWeek = _startOfWeek.AddDays(7);
                await RefreshData();
            });

            PreviousWeekCommand = new Command(async (x) =>
            {
                _startOfWeek = _startOfWeek.AddDays(-7);
                await RefreshData();
            });

            DaySelectedCommand = new Command(async (day) =>
            {
                IsBusy = true;
                var data = day as CategoricalData;
                // The match is exact DateTime equality. It works because each chart point's Date
                // is copied from its day entry in GetChoiceDataEntries.
                SelectedDayEntry = _weekEntry.DayEntries.FirstOrDefault(c => c.Date == data.Date);
                SelectedDayTitle = SelectedDayEntry.Date.ToString("d MMMM");

                // The message is sent after SelectedDayEntry and SelectedDayTitle are assigned, so
                // subscribers read the new selection.
                MessagingCenter.Send(this, Messages.DaySelectionChangedMessage);
                IsBusy = false;
            });
        }

        public ICommand NextWeekCommand { get; set; }

        public ICommand PreviousWeekCommand { get; set; }

        public ICommand DaySelectedCommand { get; set; }

        public string CurrentWeekTitle
        {
            get { return _weekTitle; }
            // Change notification is raised only when the value actually differs.
            set { if (_weekTitle != value) { _weekTitle = value; OnPropertyChanged(nameof(CurrentWeekTitle)); OnIsBusyChanged(); } }
        }

        public string SelectedDayTitle
        {
            get { return _selectedDay; }
            set { if (_selectedDay != value) { _selectedDay = value; OnPropertyChanged(nameof(SelectedDayTitle)); OnIsBusyChanged(); } }
        }

        public DayDiaryEntry SelectedDayEntry
        {
            get { return _selectedDayEntry; }
            set { if (_selectedDayEntry != value) { _selectedDayEntry = value; OnPropertyChanged(nameof(SelectedDayEntry)); OnIsBusyChanged(); } }
        }

        public List<CategoricalData> GetGoodDataEntries
        {
            get
            {
                return GetChoiceDataEntries(Miberio.Model.Enums.ChoiceTypes.Good);
            }
        }

        public List<CategoricalData> GetBadDataEntries
        {
            get
            {
                return GetChoiceDataEntries(Miberio.Model.Enums.ChoiceTypes.Bad);
            }
        }

        public async override void Init()
        {
            base.Init();
            await RefreshData();
        }

        private async Task<bool> RefreshData()
        {
            var dates = new List<string>();
            // The service reads the seven days from the start of the week.
            _weekEntry = await _healthDataService.GetFoodDiaryDataWeeklyAsync(_startOfWeek);
            // The title joins the first and last loaded days in "d MMM" form, a day number
            // followed by an abbreviated month name.
            CurrentWeekTitle = $"{_weekEntry.DayEntries.FirstOrDefault().Date.ToString(_dateFormat)} - {_weekEntry.DayEntries.LastOrDefault().Date.ToString(_dateFormat)}";
            return SelectedDayEntry != null && SelectedDayEntry != null;
        }

        /// <summary>
        /// Example: for a day with three meals, two of whose MealStatusID equals
        /// (int)ChoiceTypes.Good, that day's point gets Value 2 in the good series and Category set
        /// to its "d MMM" date.
        /// </summary>
        private List<CategoricalData> GetChoiceDataEntries(Miberio.Model.Enums.ChoiceTypes choiceType)
        {
            var choiceTypeAsInt = (int)choiceType;
            var data = _weekEntry.DayEntries.Select(x => new CategoricalData()
            {
                Category = x.Date.ToString(_dateFormat),
                Date = x.Date,
                Value = x.Meals.Count(c => c.MealStatusID == choiceTypeAsInt)
            }).ToList();
            return data;
        }

    }
}
