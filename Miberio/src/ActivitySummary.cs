/*
 * Shows one day's step, distance, duration and calorie totals, each with a trend arrow against the
 * day before, plus a seven-day step history and all-time points and medal counts. The constructor
 * wires up the date picker, the previous/next buttons and four tappable tiles, registers with
 * MessageCenterUtils, then calls Update. Update waits a fixed delay on a background task and
 * queries the data model there. It then hands the results to the main thread through
 * Device.BeginInvokeOnMainThread, which sets labels, colours and accessibility text. A date change
 * refreshes only the per-day figures; construction and data notifications also refresh the history
 * and medal summary.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;

using Xamarin.Forms;
using NGraphics;
using SelviTro;
using ZXing;
using ZXing.Net.Mobile.Forms;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Miberio
{
    public partial class ActivitySummary : StackLayout, IDataSubscriber
    {
        /// <summary>
        /// A null target_date shows today.
        /// </summary>
        public ActivitySummary(DateTime? target_date = null)
        {
            CommonApp.CurrentCommonApp.Log("ActivitySummary ctor start");
            this.Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            model_ = CommonApp.CurrentCommonApp.getDataModel();

            steps_meta_ = MetaData.STEPS;
            distance_meta_ = MetaData.DISTANCE;
            duration_meta_ = MetaData.DURATION;
            calories_meta_ = MetaData.CALORIES;

            _date.Date = target_date ?? DateTime.Today;
            _date.Format = Vernacular.Catalog.GetString("D");
            _date.HorizontalAlignment = TextAlignment.Center;
            // Capping the picker at today keeps it from offering future days.
            _date.MaximumDate = DateTime.Today;

            // The buttons only shift _date.Date by one day and rely on the DateSelected handler
            // below to refresh. That handler calls Update(false), so the seven-day history and
            // medal totals are not re-queried on navigation.
            _prev.OnClickEvent += (sender,e) => { _date.Date = _date.Date.AddDays(-1); };
            _next.OnClickEvent += (sender,e) => { _date.Date = _date.Date.AddDays(1); };
            _date.DateSelected += (sender, e) => { Update(false); };

            // Each tile builds the editor for its own tracker and the currently selected day, then
            // pushes it sliding right to left.
            _steps.OnClickEvent += (sender, e) =>
            {
                View v = EditorFactory.CreateEditorFor("Steps", _date.Date);
                CommonApp.CurrentCommonApp.Push(v, Direction.RightToLeft);
            };
            _duration.OnClickEvent += (sender, e) =>
            {
                View v = EditorFactory.CreateEditorFor("Duration", _date.Date);
                CommonApp.CurrentCommonApp.Push(v, Direction.RightToLeft);
            };
            _calories.OnClickEvent += (sender, e) =>
            {
                View v = EditorFactory.CreateEditorFor("Calories", _date.Date);
                CommonApp.CurrentCommonApp.Push(v, Direction.RightToLeft);
            };
            _distance.OnClickEvent += (sender, e) =>
            {
                View v = EditorFactory.CreateEditorFor("Distance", _date.Date);
                CommonApp.CurrentCommonApp.Push(v, Direction.RightToLeft);
            };

            // Passes this instance to MessageCenterUtils so that DataUpdated below can be invoked.
            MessageCenterUtils.DataUpdated(this);

            CommonApp.CurrentCommonApp.Log("ActivitySummary ctor about to update");
            Update();
            CommonApp.CurrentCommonApp.Log("ActivitySummary ctor end");
        }
        /// <summary>
        /// A null change set counts as "everything changed". Otherwise a full refresh runs only
        /// when Steps, Distance, Duration or Calories is named, and a change set naming only other
        /// trackers is ignored.
        /// </summary>
        public void DataUpdated(ISet<string> changes,ISet<string> sources,DateTime min_date,DateTime max_date)
        {
            if (changes == null || changes.Contains("Steps") || changes.Contains("Distance") || changes.Contains("Duration") || changes.Contains("Calories"))
            {
                Update();
            }
        }
        /// <summary>
        /// Each read returns a new delegate that calls MessageCenterUtils.Unsubscribe for this
        /// instance when invoked; nothing in this class invokes it.
        /// </summary>
        public Action RemoveAction
        {
            get { return () => MessageCenterUtils.Unsubscribe(this); }
        }

        ~ActivitySummary() {}

        // Private members

        private DataModel model_;
        /// <summary>
        /// These MetaData instances format raw tracker values into display text; colour rules are
        /// read from the MetaData statics directly.
        /// </summary>
        private MetaData steps_meta_;
        private MetaData distance_meta_;
        private MetaData duration_meta_;
        private MetaData calories_meta_;

        /// <summary>
        /// The work runs in a continuation after Task.Delay, so the database queries stay off the
        /// UI thread. With full false only UpdateTarget runs.
        /// </summary>
        private void Update(bool full=true)
        {
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) =>
            {
                CommonApp.CurrentCommonApp.Log("ActivitySummary update start");
                UpdateTarget();
                if (full)
                    UpdateSummary();
                CommonApp.CurrentCommonApp.Log("ActivitySummary update end");
            });
         }

        private void UpdateTarget()
        {
            NGraphics.Color _value_color = Theme.GetTheme().PageHeaderTextColor.ToNGraphics();
            CommonApp.CurrentCommonApp.Log("ActivitySummary UpdateTarget start");
            // The day window runs from midnight of the selected date up to midnight of the next
            // day. For example, picking the 5th queries the 5th 00:00 to the 6th 00:00.
            DateTime start = _date.Date.Date;
            DateTime end = start.AddDays(1);

            double calories = this.model_.SmartSummedNumericDataForTracker("Calories", start, end);
            double duration = this.model_.SmartSummedNumericDataForTracker("Duration", start, end);
            double distance = this.model_.SmartSummedNumericDataForTracker("Distance", start, end);
            double steps = this.model_.SmartSummedNumericDataForTracker("Steps", start, end);

            // The same four sums for the preceding day feed only the trend arrows.
            double calories_prev = this.model_.SmartSummedNumericDataForTracker("Calories", start.AddDays(-1), start);
            double duration_prev = this.model_.SmartSummedNumericDataForTracker("Duration", start.AddDays(-1), start);
            double distance_prev = this.model_.SmartSummedNumericDataForTracker("Distance", start.AddDays(-1), start);
            double steps_prev = this.model_.SmartSummedNumericDataForTracker("Steps", start.AddDays(-1), start);

            CommonApp.CurrentCommonApp.Log("ActivitySummary UpdateTarget finished DB ops");

            // Label updates must happen on the main thread, so the computed values are captured by
            // this closure and applied there.
            Device.BeginInvokeOnMainThread(() =>
            {
                CommonApp.CurrentCommonApp.Log("ActivitySummary UpdateTarget main  thread start");

                _calories_v.Text = this.calories_meta_.ToHumanString(calories);
                _distance_v.Text = this.distance_meta_.ToHumanString(distance);
                _duration_v.Text = this.duration_meta_.ToHumanString(duration);
                _today_v.Text = this.steps_meta_.ToHumanString(steps);

                // Only steps and duration receive a ragColor based on their value; distance and
                // calories keep whatever colour they already have.
                _today_v.TextColor = MetaData.STEPS.ragColor(steps, _value_color).ToForms();
                _duration_v.TextColor = MetaData.DURATION.ragColor(duration, _value_color).ToForms();
                
                _today_t.Source = Trends.GetTrendArrow(steps, steps_prev);
                _duration_t.Source = Trends.GetTrendArrow(duration, duration_prev);
                _distance_t.Source = Trends.GetTrendArrow(distance, distance_prev);
                _calories_t.Source = Trends.GetTrendArrow(calories, calories_prev);

                // Steps are spoken as a whole number through {0:F0}, while the other three reuse
                // the same human-readable text shown on screen.
                AccessibilityEffect.SetAccessibilityLabel(_steps, String.Format(Vernacular.Catalog.GetString("Step count {0:F0}","Accessibility text"),steps));
                AccessibilityEffect.SetAccessibilityLabel(_duration, String.Format(Vernacular.Catalog.GetString("Activity duration {0}", "Accessibility text"), duration_meta_.ToHumanString(duration)));
                AccessibilityEffect.SetAccessibilityLabel(_calories, String.Format(Vernacular.Catalog.GetString("Calories burned {0}", "Accessibility text"), calories_meta_.ToHumanString(calories)));
                AccessibilityEffect.SetAccessibilityLabel(_distance, String.Format(Vernacular.Catalog.GetString("Distance walked {0}", "Accessibility text"), distance_meta_.ToHumanString(distance)));

                CommonApp.CurrentCommonApp.Log("ActivitySummary UpdateTarget main  thread end");
            });
        }
        private void UpdateSummary()
        {
            CommonApp.CurrentCommonApp.Log("ActivitySummary UpdateSummary start");
            NGraphics.Color _value_color = Theme.GetTheme().PageHeaderTextColor.ToNGraphics();
            // The summary is anchored on the current clock time, not on the selected date, so
            // changing the picker never changes it.
            DateTime end = DateTime.Now;
            DateTime day_start = end.Date;

            // Starting one day after DateTime.MinValue makes these sums cover everything recorded
            // up to now.
            DateTime total_start = DateTime.MinValue.AddDays(1);
            double points_total = this.model_.SummedNumericDataForTracker("Point",total_start,end);
            double gold_total = this.model_.SummedNumericDataForTracker("Medal-Gold",total_start, end);
            double silver_total = this.model_.SummedNumericDataForTracker("Medal-Silver", total_start, end);
            double bronze_total = this.model_.SummedNumericDataForTracker("Medal-Bronze",total_start, end);

            CommonApp.CurrentCommonApp.Log("ActivitySummary UpdateSummary finished main DB ops");

            // Walks backwards one day at a time from today's midnight. Index 0 is yesterday and
            // index 6 is seven days ago, so today's partial total is never included.
            int history_total = 7;
            double[] history_v = new double[history_total];
            DateTime[] history_d = new DateTime[history_total];
            int min = -1;
            int max = -1;
            double total = 0;
            for (int i=0; i < history_total; ++i)
            {
                DateTime prev_day_start = day_start.AddDays(-1);
                double v = this.model_.SmartSummedNumericDataForTracker("Steps", prev_day_start, day_start);
                // Because the comparisons are strict, a tie keeps the earlier index, which is the
                // more recent day. For example, with yesterday and the day before both at 8000 as
                // the highest, max stays 0.
                if (min < 0 || v < history_v[min])
                    min = i;
                if (max < 0 || v > history_v[max])
                    max = i;
                history_v[i] = v;
                history_d[i] = prev_day_start;
                total += v;
                day_start = prev_day_start;
            }

            CommonApp.CurrentCommonApp.Log("ActivitySummary UpdateSummary finished history DB ops");

            Device.BeginInvokeOnMainThread(() =>
            {
                CommonApp.CurrentCommonApp.Log("ActivitySummary UpdateSummary main thread start");

                // The "last 3" rows show yesterday, two days ago and three days ago, in that
                // order.
                _recstep1_v.Text = this.steps_meta_.ToHumanString(history_v[0]);
                _recstep1_d.Text = history_d[0].ToLocalTime().ToString("dddd dd MMMM yyyy");
                _recstep1_v.TextColor = MetaData.STEPS.ragColor(history_v[0], _value_color).ToForms();
                _recstep2_v.Text = this.steps_meta_.ToHumanString(history_v[1]);
                _recstep2_d.Text = history_d[1].ToLocalTime().ToString("dddd dd MMMM yyyy");
                _recstep2_v.TextColor = MetaData.STEPS.ragColor(history_v[1], _value_color).ToForms();
                _recstep3_v.Text = this.steps_meta_.ToHumanString(history_v[2]);
                _recstep3_d.Text = history_d[2].ToLocalTime().ToString("dddd dd MMMM yyyy");
                _recstep3_v.TextColor = MetaData.STEPS.ragColor(history_v[2], _value_color).ToForms();
                AccessibilityEffect.SetAccessibilityLabel(_last3_container, String.Format(Vernacular.Catalog.GetString("Last 3 daily step totals: {0} {1} steps. {2} {3} steps. {4} {5} steps.", "Accessibility text"), _recstep1_d.Text, _recstep1_v.Text, _recstep2_d.Text, _recstep2_v.Text, _recstep3_d.Text, _recstep3_v.Text));

                _most_v.Text = this.steps_meta_.ToHumanString(history_v[max]);
                _most_v.TextColor = MetaData.STEPS.ragColor(history_v[max], _value_color).ToForms();
                _least_v.Text = this.steps_meta_.ToHumanString(history_v[min]);
                _least_v.TextColor = MetaData.STEPS.ragColor(history_v[min], _value_color).ToForms();
                // The average always divides by seven, counting days with no data as zero. For
                // example, a total of 49000 steps shows 7000.
                _average_v.Text = this.steps_meta_.ToHumanString(total / history_total);
                _average_v.TextColor = MetaData.STEPS.ragColor(total / history_total, _value_color).ToForms();
                _most_d.Text = history_d[max].ToLocalTime().ToString("dddd dd MMMM yyyy");
                _least_d.Text = history_d[min].ToLocalTime().ToString("dddd dd MMMM yyyy");
                AccessibilityEffect.SetAccessibilityLabel(_summary_container, String.Format(Vernacular.Catalog.GetString("Step Totals summary (last 7 days): Average step total {0}. Lowest step total {1} {2}. Highest step total {3} {4}.", "Accessibility text"), _average_v.Text, _least_d.Text, _least_v.Text, _most_d.Text, _most_v.Text));

                _points.Text = points_total.ToString();
                _gold.Text =   gold_total.ToString();
                // Silver and bronze are displayed as the remainder after dividing by 5, so 12
                // silver shows as 2, while points and gold are shown whole. The accessibility
                // label below uses the same remainders.
                _silver.Text = (silver_total%5).ToString();
                _bronze.Text = (bronze_total%5).ToString();

               AccessibilityEffect.SetAccessibilityLabel(_points_grid, String.Format(Vernacular.Catalog.GetString("Points and medals: You have {0} points, {1} gold medals, {2} silver medals and {3} bronze medals","Accessibility text"), points_total, gold_total, silver_total%5d, bronze_total%5d));

                CommonApp.CurrentCommonApp.Log("ActivitySummary UpdateSummary main thread end");
            });
        }
    }
}
