/*
 * Shows a height panel for a chosen day: the latest recording before the end of that day with a
 * trend arrow, the three recordings found by walking backward from it, and the values as of 30, 90
 * and 365 days before today. A date picker with previous and next buttons picks the day, and each
 * date change, or each data-change notification naming "Height", calls Update. Update waits a
 * fixed delay, queries the shared DataModel on a background continuation, then writes labels and
 * accessibility text on the main thread. RemoveAction ends the notification subscription made in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SelviTro;
using Vernacular;
using NGraphics;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Miberio {
	public partial class HeightSummary : StackLayout , IDataSubscriber {

		/// <summary>
		/// Fetched once in the constructor and read from the background continuation in Update.
		/// </summary>
		DataModel model_;

		public HeightSummary (DateTime? target_date = null) {

			// Assigned before InitializeComponent so theme resources exist when the XAML markup is
			// loaded.
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			model_ = CommonApp.CurrentCommonApp.getDataModel ();

			_height_v.Text = "--";

			_date.Date = target_date ?? DateTime.Today;
			// The format string goes through the translation catalog, so each language can supply
			// its own date format.
			_date.Format = Catalog.GetString ("D");
			_date.HorizontalAlignment = TextAlignment.Center;
			_date.MaximumDate = DateTime.Today; // Cannot switch to future measurement. Event if we want to allow this in a future version, data is not ready

			// Prev and next only change _date.Date; the reload comes from the DateSelected
			// handler, which fires on that change.
			_prev.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays (-1);
			};
			_next.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays (1);
			};
			_date.DateSelected += delegate {
				Update ();
			};

			_height.OnClickEvent += delegate {
				// The editor opens for the day currently shown, not for today.
				View h = EditorFactory.CreateEditorFor ("Height", _date.Date);
				CommonApp.CurrentCommonApp.Push (h,Direction.RightToLeft);
			};

			// Registers for data-change notifications; RemoveAction undoes this.
			MessageCenterUtils.DataUpdated (this);

			// First fill; the value label shows "--" until the delayed task finishes.
			Update ();
		}

		/// <summary>
		/// A null change set is treated as "anything may have changed", so the panel reloads;
		/// otherwise it reloads only when "Height" is named. The sources and date range are not
		/// used.
		/// </summary>
		public void DataUpdated(ISet<string>  changes, ISet<string>  sources, DateTime min_date, DateTime max_date) {

			if (changes == null || changes.Contains ("Height")) {
				Update ();
			}

		}

		void Update() {

			var dashboard_value_color = Theme.GetTheme ().DashboardWidgetValueColor;
			var _no_value_color = Theme.GetTheme ().NoValueTextColor.ToForms ();

			// Waits AnimateDelays.TOTALDELAY milliseconds, then runs all model queries on the
			// continuation, off the UI thread.
			Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t => {

				// The bound is midnight after the selected day, so recordings made during that day
				// fall below it.
				var bottom = _date.Date.AddDays(1.0);

				var height = model_.GetLatestNumericItemForType("Height", bottom, -1, null);
				if (height != null) {
					bottom = height.StartDate;
				}

				var after = height == null ? default(DateTime) : height.StartDate;
				var height_prev = model_.GetLatestNumericItemForType("Height", after, -1, null);
				// Stays null unless an earlier recording was found; it is the comparison point for
				// the trend arrow.
				NumericItem xheight_prev = null;
				if (height_prev != null) {
					xheight_prev = model_.GetLatestNumericItemForType("Height", height.StartDate, -1, null);
				}
                
				var latest_heights= new NumericItem[]{null, null, null};
				// Each pass takes the latest item below bottom and moves bottom to its StartDate,
				// stepping backward one recording at a time; when nothing is found bottom does not
				// move and that slot stays null.
				for (int i = 0; i < 3; ++i) {
					NumericItem latest_height = model_.GetLatestNumericItemForType ("Height", bottom, -1, null);
					if (latest_height != null) {
						bottom = latest_height.StartDate;
					}
					latest_heights [i] = latest_height;
				}

				var earlier30 = DateTime.Today.AddDays(-30.0);
				var earlier90 = DateTime.Today.AddDays(-90.0);
				var earlier365 = DateTime.Today.AddDays(-365.0);
				// Each value stays 0 unless its callback assigns it, and 0 is later shown as "No
				// recording.".
				double histheight_30=0, histheight_90=0, histheight_365=0;
				model_.GetLatestNumericValueForType ("Height", earlier30, (arg1, arg2) => histheight_30 = arg2, -1, null);
				model_.GetLatestNumericValueForType ("Height", earlier90, (arg1, arg2) => histheight_90 = arg2, -1, null);
				model_.GetLatestNumericValueForType ("Height", earlier365, (arg1, arg2) => histheight_365 = arg2, -1, null);


				// Labels must be changed on the main thread, while this code runs on the
				// continuation thread.
				Device.BeginInvokeOnMainThread(() => {

					String accessibility_last_3 = Catalog.GetString ("Your last 3 height recordings ");

					var valueColor = Colors.ASTHMA_BLACK_X;

					if (height != null) {
						_height_v.Text = MetaData.HEIGHT.ToHumanString (height.Value);
						_height_v.TextColor = valueColor;
						AccessibilityEffect.SetAccessibilityLabel (_height, String.Format (Catalog.GetString ("Height {0}", "Accessibility text"), _height_v.Text));
						// Without an earlier recording there is nothing to compare, so the arrow
						// is cleared.
						if (xheight_prev != null) {
							_height_t.Source = Trends.GetTrendArrow (height.Value, xheight_prev.Value);
						} else {
							_height_t.Source = null;
						}
					} else {
						_height_v.Text = "--";
						AccessibilityEffect.SetAccessibilityLabel (_height, Catalog.GetString ("Height not recorded", "Accessibility text"));
						_height_v.TextColor = _no_value_color;
						_height_t.Source = null;
					}
					// Last 3 measurement */
					if (latest_heights [0] != null) {
						_recheight1_v.Text = MetaData.HEIGHT.ToHumanString (latest_heights [0].Value);
						// A fixed pattern with full weekday and month names; the same text is
						// reused in the accessibility label.
						_recheight1_d.Text = latest_heights [0].StartDate.ToString ("dddd dd MMMM yyyy");
						accessibility_last_3 = accessibility_last_3 + "1: " + _recheight1_d.Text + " " + _recheight1_v.Text + ". ";
					} else {
						_recheight1_v.Text = "--";
						_recheight1_d.Text = "--";
						accessibility_last_3 = accessibility_last_3 + Catalog.GetString ("1: No recording. ");
					}
					if (latest_heights [1] != null) {
						_recheight2_v.Text = MetaData.HEIGHT.ToHumanString (latest_heights [1].Value);
						_recheight2_d.Text = latest_heights [1].StartDate.ToString ("dddd dd MMMM yyyy");
						accessibility_last_3 = accessibility_last_3 + "2: " + _recheight2_d.Text + " " + _recheight2_v.Text + ". ";
					} else {
						_recheight2_v.Text = "--";
						_recheight2_d.Text = "--";
						accessibility_last_3 = accessibility_last_3 + Catalog.GetString ("2: No recording. ");
					}
					if (latest_heights [2] != null) {
						_recheight3_v.Text = MetaData.HEIGHT.ToHumanString (latest_heights [2].Value);
						_recheight3_d.Text = latest_heights [2].StartDate.ToString ("dddd dd MMMM yyyy");
						accessibility_last_3 = accessibility_last_3 + "3: " + _recheight3_d.Text + " " + _recheight3_v.Text + ". ";
					} else {
						_recheight3_v.Text = "--";
						_recheight3_d.Text = "--";
						accessibility_last_3 = accessibility_last_3 + Catalog.GetString ("3: No recording. ");
					}
					AccessibilityEffect.SetAccessibilityLabel (_last3, accessibility_last_3);

					// history last 30*/
					var accessibility_history = Catalog.GetString ("Your historical height recordings. ");
					// A stored reading of exactly 0 is displayed the same way as a missing one.
					_histheight1_v.Text = (histheight_30 != 0) ? MetaData.HEIGHT.ToHumanString (histheight_30) : Catalog.GetString ("No recording.");
					accessibility_history = accessibility_history + Catalog.GetString ("30 days ago: ") + _histheight1_v.Text + ". ";
					_histheight2_v.Text = (histheight_90 != 0) ? MetaData.HEIGHT.ToHumanString (histheight_90) : Catalog.GetString ("No recording.");
					accessibility_history = accessibility_history + Catalog.GetString ("90 days ago: ") + _histheight2_v.Text + ". ";
					_histheight3_v.Text = (histheight_365 != 0) ? MetaData.HEIGHT.ToHumanString (histheight_365) : Catalog.GetString ("No recording.");
					accessibility_history = accessibility_history + Catalog.GetString ("365 days ago: ") + _histheight3_v.Text + ". ";
					AccessibilityEffect.SetAccessibilityLabel (_history, accessibility_history);


				});


			});

		}



		public Action RemoveAction { 
			get {
				// Each get returns a new delegate; invoking it stops notifications, so DataUpdated
				// no longer runs for this view.
				return delegate {
					MessageCenterUtils.Unsubscribe (this);
				};
			}
		}


	}
    
		
}
