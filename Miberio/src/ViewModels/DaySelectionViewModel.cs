/*
 * Offers the last seven days for the user to choose from. Setup runs from the constructor and
 * fills DayOptions with today and each of the six days before it. DaySelectedCommand stores the
 * chosen Day, broadcasts DaySelectionChangedMessage through MessagingCenter and then pops the page
 * through the navigator.
 */
using System.Windows.Input;
using Autofac;
using Xamarin.Forms;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using System;
using System.Collections.Generic;

namespace Miberio.ViewModels
{
	public class DaySelectionViewModel : ViewModelBase
	{
		private readonly INavigator _navigator;
		const int MaxDays = 7;

		public DaySelectionViewModel(INavigator navigator)
			: base()
		{
			_navigator = navigator;

			// Ignores parameters that are not a Day, so no message is sent and no page is popped
			// for them.
			DaySelectedCommand = new Command(async (daySelected) =>
			{
				var day = daySelected as Day;
				if(day !=null)
				{
					DaySelected = day;
					MessagingCenter.Send(this, Messages.DaySelectionChangedMessage);
					await _navigator.PopAsync();
				}
			});

			this.Setup();
		}

		public ICommand DaySelectedCommand { get; set; }

		private List<Day> _dayOptions = new List<Day>();
		public List<Day> DayOptions
		{
			get { return _dayOptions; }
			set
			{
				if (_dayOptions != value)
				{
					_dayOptions = value;
					OnPropertyChanged("DayOptions");
					OnIsBusyChanged();
				}
			}
		}

		private Day _daySelected;
		public Day DaySelected
		{
			get { return _daySelected; }
			set
			{
				if (_daySelected != value)
				{
					_daySelected = value;
					OnPropertyChanged("DaySelected");
					OnIsBusyChanged();
				}
			}
		}

		public void Setup()
		{
			// Adds to the existing list without raising property change, so the seven entries are
			// in place before any binding reads DayOptions.
			for (int day = 0; day < MaxDays; day++)
			{
				var targetDate = DateTime.Now.AddDays(-day);
				var targetDateTimeSpan = (DateTime.Now - targetDate);
				// The two DateTime.Now reads differ by a few ticks, so TotalDays comes out as the
				// loop count plus a tiny fraction; rounding brings it back, for example 2.0000001
				// becomes 2.
				int daysDifference = Convert.ToInt16(targetDateTimeSpan.TotalDays);
				switch(daysDifference)
				{
					case 0:
						_dayOptions.Add(new Day() { Title = "Today", Date = targetDate });
						break;
					case 1:
						_dayOptions.Add(new Day() { Title = "Yesterday", Date = targetDate });
						break;
					default:
						// Older days get a short weekday, month and day-of-month title in the
						// current culture.
						_dayOptions.Add(new Day() { Title = targetDate.ToString("ddd MMM d"), Date = targetDate });
						break;
				}
			}
		}

	}
}
