/*
 * Builds a date bar (minus, picker, plus) above a scrolling list with one row per tracker of the
 * chosen activity group, each row showing the tracker's label, its latest value and a trend arrow.
 * Changing the date, or a data update that touches one of the trackers, reruns UpdateValues.
 * UpdateValues reads the model on a background task and writes the labels and images back on the
 * main thread. The values_ and trends_ dictionaries, keyed by tracker name, link the rows built
 * here to those updates. RemoveAction returns the delegate that ends the data subscription made in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelviTro;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// Body composition summary: the latest reading on or before the chosen day of each
	/// composition tracker (weight, body fat...), with its trend; tapping a row opens its editor.
	/// Under-16s (hide_analysis) get the "composition-under16" trackers only.
	/// </summary>
	public class CompositionSummary : StackLayout, IDataSubscriber
	{
		DataModel model_;
		Activ8DatePicker _date;
		List<string> trackers_;
		/// <summary>
		/// Holds each row's value label and trend image so UpdateValues can reach them by tracker
		/// name; if a tracker were listed twice, only its last row's controls would be kept here.
		/// </summary>
		Dictionary<string, Label> values_ = new Dictionary<string, Label> ();
		Dictionary<string, Image> trends_ = new Dictionary<string, Image> ();

		public CompositionSummary (DateTime? target_date, bool hide_analysis)
			: this (target_date, hide_analysis ? "composition-under16" : "composition")
		{
		}

		/// <summary>
		/// The same summary over the trackers of another activity group (SpirometrySummary).
		/// </summary>
		protected CompositionSummary (DateTime? target_date, string activity)
		{
			Resources = Theme.GetResourceDictionary ();
			model_ = CommonApp.CurrentCommonApp.getDataModel ();
			trackers_ = TrackerGroups.CreateTrackerListForActivity (activity);
			var theme = Theme.GetTheme ();
			Spacing = 0;
			BackgroundColor = Color.White;

			var prev = new Activ8ClickableLabel { Text = "-", TextColor = theme.DatePickerButtonsColor, WidthRequest = 32, HeightRequest = 32, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
			var next = new Activ8ClickableLabel { Text = "+", TextColor = theme.DatePickerButtonsColor, WidthRequest = 32, HeightRequest = 32, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
			_date = new Activ8DatePicker { HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = theme.DatePickerBGColor, TextColor = theme.DatePickerTextColor };
			var bar = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = theme.DatePickerFrameColor, Padding = new Thickness (5) };
			bar.Children.Add (prev);
			bar.Children.Add (_date);
			bar.Children.Add (next);
			Children.Add (bar);

			var content = new StackLayout { Padding = new Thickness (10, 0, 10, 10) };
			foreach (string tracker in trackers_) {
				MetaData md = MetaData.find_builtin (tracker);
				var row = new Activ8ClickableStackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness (0, 5, 10, 5) };
				// When no built-in metadata is found, the row uses the raw tracker name as its
				// label.
				row.Children.Add (new Label { Text = md != null ? md.Label : tracker, FontSize = 16, TextColor = theme.PageTextColor, VerticalOptions = LayoutOptions.Center });
				values_ [tracker] = new Label { Text = "--", FontSize = 32, FontAttributes = FontAttributes.Bold, TextColor = theme.PageHeaderTextColor, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center };
				trends_ [tracker] = new Image { HeightRequest = 40 };
				row.Children.Add (values_ [tracker]);
				row.Children.Add (trends_ [tracker]);
				string t = tracker;
				row.OnClickEvent += delegate {
					// The date is read when the row is tapped, so the editor opens on whatever day
					// the picker shows at that moment.
					CommonApp.CurrentCommonApp.Push (EditorFactory.CreateEditorFor (t, _date.Date), Direction.RightToLeft);
				};
				content.Children.Add (row);
				content.Children.Add (new BoxView { Color = theme.DividingBarColor, HeightRequest = 1, HorizontalOptions = LayoutOptions.FillAndExpand });
			}
			Children.Add (new ScrollView { Content = content });

			_date.Date = target_date ?? DateTime.Today;
			_date.MaximumDate = DateTime.Today;
			// The buttons only change the date; refreshing is left to the DateSelected handler
			// below.
			prev.OnClickEvent += delegate { _date.Date = _date.Date.AddDays (-1); };
			next.OnClickEvent += delegate { _date.Date = _date.Date.AddDays (1); };
			_date.DateSelected += delegate { UpdateValues (); };

			// Subscribes to data updates before the first read; the delegate from RemoveAction
			// undoes this subscription.
			MessageCenterUtils.DataUpdated (this);
			UpdateValues ();
		}

		public void DataUpdated (ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null change set is taken to mean anything may have changed, so the summary
			// refreshes; otherwise it refreshes only when a changed type is one of its trackers.
			if (changes == null || changes.Overlaps (trackers_))
				UpdateValues ();
		}

		public System.Action RemoveAction {
			get { return () => { MessageCenterUtils.Unsubscribe (this); }; }
		}

		/// <summary>
		/// Reads the values off the UI thread after the page animation, then shows them.
		/// </summary>
		void UpdateValues ()
		{
			// Captures the day on the calling thread, so the background read uses a fixed date
			// even if the picker moves in the meantime.
			DateTime day = _date.Date.Date;
			// Each call waits TOTALDELAY milliseconds and then reads on its own continuation;
			// overlapping calls each post their results, and the last to finish sets the screen.
			Task.Delay ((int)AnimateDelays.TOTALDELAY).ContinueWith (t => {
				// For today the search ends now; for a past day it ends at midnight after that
				// day, so readings at any time on the day count (a chosen 3rd gives an end of the
				// 4th at 00:00).
				DateTime end = PrettyDate.IsToday (day) ? DateTime.Now : day.AddDays (1);
				var latest = new Dictionary<string, NumericItem> ();
				var previous = new Dictionary<string, NumericItem> ();
				foreach (string tracker in trackers_) {
					latest [tracker] = model_.GetLatestNumericItemForType (tracker, end);
					// The previous reading is the latest one looked up with the latest reading's
					// StartDate as the end, giving the pair the trend compares; when there is no
					// latest reading there is no previous one either.
					previous [tracker] = latest [tracker] != null ? model_.GetLatestNumericItemForType (tracker, latest [tracker].StartDate) : null;
				}
				Device.BeginInvokeOnMainThread (() => {
					foreach (string tracker in trackers_) {
						MetaData md = MetaData.find_builtin (tracker);
						NumericItem item = latest [tracker];
						// Shows "--" when there is no reading, otherwise the value formatted by
						// the tracker's metadata, or its plain ToString when there is no metadata.
						values_ [tracker].Text = item == null ? "--" : (md != null ? md.ToHumanString (item.Value) : item.Value.ToString ());
						// An arrow appears only when both readings exist; in every other case the
						// image source is cleared.
						trends_ [tracker].Source = item != null && previous [tracker] != null ? Trends.GetTrendArrow (item.Value, previous [tracker].Value) : null;
					}
				});
			});
		}
	}
}
