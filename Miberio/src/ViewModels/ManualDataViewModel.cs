using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Model.Entities;

namespace Miberio.ViewModels
{
	/// <summary>
	/// View model of the manual data entry screen: the tracker categories of the health data service
	/// and the values recorded on the selected day, which its rows read and write.
	/// </summary>
	public class ManualDataViewModel : ViewModelBase
	{
		readonly IHealthDataService _healthDataService;
		readonly INavigator _navigator;
		Day _selectedDay;
		DayMetaData _dayData = new DayMetaData ();

		public ManualDataViewModel (IAuthenticationService authenticationService, IHealthDataService healthDataService, INavigator navigator)
		{
			AuthenticationService = authenticationService;
			_healthDataService = healthDataService;
			_navigator = navigator;
			HelpKey = "help_manualdata";

			TrackerCategories = _healthDataService.GetTrackerCategories ();
			SelectDateCommand = new Command (async () => await _navigator.PushAsync<DaySelectionViewModel> ());

			// The day picked on the day selection screen becomes the day whose values the rows show.
			MessagingCenter.Subscribe<DaySelectionViewModel> (this, Messages.DaySelectionChangedMessage, (sender) => {
				SelectedDay = sender.DaySelected;
			});

			SelectedDay = new Day () { Title = "Today", Date = DateTime.Today };
		}

		public IAuthenticationService AuthenticationService { get; private set; }

		public List<TrackerCategory> TrackerCategories { get; private set; }

		public ICommand SelectDateCommand { get; private set; }

		/// <summary>
		/// Setting the day loads its recorded values, then tells the rows to read them again.
		/// </summary>
		public Day SelectedDay
		{
			get { return _selectedDay; }
			set
			{
				_selectedDay = value;
				OnPropertyChanged ("SelectedDay");
				var date = value.Date.Date;
				_healthDataService.GetHealthDataAsync (date, date).ContinueWith (t => {
					_dayData = t.Result.FirstOrDefault (d => d.Date.Date == date) ?? new DayMetaData () { Date = date };
					Device.BeginInvokeOnMainThread (() => MessagingCenter.Send (this, Messages.DayItemSelectionChangedMessage));
				});
			}
		}

		/// <summary>
		/// The value recorded for the tracker on the selected day; false when there is none. A value
		/// outside the tracker's range cannot be edited, and is reported as bad.
		/// </summary>
		public bool GetTrackerValue (CustomTracker tracker, out double value, out bool badValue)
		{
			var exists = _dayData.MetaData.TryGetValue (tracker.Key, out value);
			badValue = exists && (value < (double)tracker.Min || value > (double)tracker.Max);
			return exists;
		}

		public void SetTrackerValue (CustomTracker tracker, double value)
		{
			_dayData.MetaData [tracker.Key] = value;
			_healthDataService.RecordNewData (tracker.DataType, tracker.DeviceType, tracker.DataPos, value, _selectedDay.Date, tracker.Units);
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			MessagingCenter.Unsubscribe<DaySelectionViewModel> (this, Messages.DaySelectionChangedMessage);
		}
	}
}
