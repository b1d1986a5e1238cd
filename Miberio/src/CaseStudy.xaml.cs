/*
 * Displays a case study screen with one key tracker chart and optional extra tracker charts. The
 * constructor only stores the tracker names, start date, day count and alert statuses. The charts
 * are built later, when the caller runs AppearAction. The finish button pops the screen.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace Miberio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CaseStudy : StackLayout
	{
		Graph.Factory factory;
		TrackerInsight mainTracker;
		TrackerInsight[] extraTrackers;
		DateTime startDate;
		string mainTrackerName;
		string[] extraTrackerNames;

        int days = 14;

		GraphPreferences preferences = new GraphPreferences {
			isBig = false,
			avgSize = Double.NaN,
			bucketSize = 24,
			bucketVisibility = 14,
			largeHeight = CommonApp.CurrentCommonApp.cmToPx(4),
			smallHeight = CommonApp.CurrentCommonApp.cmToPx(2.5),
			isColored = true,
			IsFitted = false,
			isMetric = false,
			IsStandard = true
		};

		Dictionary<string, Dictionary<string, Dictionary<string, string>>> alert_statuses = null;

		public CaseStudy(
			string keyTrackerName,
			int daysToDisplay,
			string[] extraTrackerNames,
			DateTime? startDate = null,
			Dictionary<string, Dictionary<string, Dictionary<string, string>>> alert_statuses = null
		)
		{
			factory = new Graph.Factory();

			// When no start date is given, the current time at construction is used, not the time
			// the screen appears.
			if (!startDate.HasValue)
				startDate = DateTime.Now;
			this.startDate = startDate.Value;
			this.alert_statuses = alert_statuses;
			this.days = daysToDisplay;
			// The preset visibility of 14 is always replaced by the requested day count.
			this.preferences.bucketVisibility = days;
			this.mainTrackerName = keyTrackerName;
			this.extraTrackerNames = extraTrackerNames; 

			Resources = Theme.GetResourceDictionary();

			InitializeComponent();

			_finish.Clicked += Done;
		}

		public Action AppearAction
		{
			get
			{
				return () =>
				{
					// The date is computed once, so the key tracker and every extra tracker share
					// the same graph date.
					DateTime datetime = this.GraphDate();
					mainTracker = new TrackerInsight(mainTrackerName, factory, datetime, this.preferences, this.alert_statuses);
					if (extraTrackerNames != null)
					{
						this.extraTrackers = new TrackerInsight[this.extraTrackerNames.Length];
						for (int i = 0; i < extraTrackers.Length; i++)
						{
							this.extraTrackers[i] = new TrackerInsight(extraTrackerNames[i], this.factory, datetime, this.preferences, this.alert_statuses);
						}
					}

					// Changes to Children are posted to the main thread, so the action can be run
					// from another thread.
					Device.BeginInvokeOnMainThread(() =>
					{
						_keyTrackerChart.Children.Add(this.mainTracker);
						if (extraTrackers != null)
						{
							foreach (TrackerInsight tracker in extraTrackers)
							{
								_extraTrackerCharts.Children.Add(tracker);
							}
						}
						// Once the charts are added, the extra chart area is shown and the
						// activity indicator is hidden.
						this._extraTrackerCharts.IsVisible = true;
						this._activity.IsVisible = false;
					});
				};
			}
		}

		void Done(Object sender, EventArgs args)
		{
			CommonApp.CurrentCommonApp.Pop();
		}


		DateTime GraphDate()
		{
			// The result is midnight of the day after startDate, for example 3 May 15:42:10.500
			// becomes 4 May 00:00:00.000.
			var start = this.startDate.AddDays(1);

			start = start.AddHours(-start.Hour);
			start = start.AddMinutes(-start.Minute);
			start = start.AddSeconds(-start.Second);
			start = start.AddMilliseconds(-start.Millisecond);

			return start;
		}

		string AwareDateString(DateTime date)
		{
			DateTime now = DateTime.Now;

			string format = "dd MMMM";
			// The year is added only when the date falls in a year other than the current one.
			if (now.Year != date.Year)
				format = format + " yyyy";
			return date.ToLocalTime().ToString(format, CultureInfo.CurrentUICulture);
		}

		public string Title => Vernacular.Catalog.GetString("Case Study");
	}
}
