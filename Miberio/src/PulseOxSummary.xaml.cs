/*
 * Shows oxygen saturation and pulse for a chosen day, with a trend arrow against the reading
 * before each, plus the three most recent oxygen readings regardless of day. The constructor wires
 * the date picker, its previous/next buttons and the editor taps, then subscribes to data
 * notifications and runs a first refresh. UpdateValues fills the day-specific fields and Update
 * fills the last-three list. Each waits a fixed delay on a background task, queries the shared
 * data model there, and only assigns to views inside BeginInvokeOnMainThread. DataUpdated reruns
 * both when Oxygen or Pulse data changes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using Xamarin.Forms;
using NGraphics;

using SelviTro;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Miberio
{
    public partial class PulseOxSummary : StackLayout,IDataSubscriber
    {
        /// <summary>
        /// Shared data model, assigned once in the constructor and read from the background
        /// continuations of both refresh methods.
        /// </summary>
        DataModel model_ = null;
        public PulseOxSummary(DateTime? target_date = null)
        {
            // Assigned before InitializeComponent so the markup can resolve theme resources while
            // it loads.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            model_ = CommonApp.CurrentCommonApp.getDataModel();

            // Placeholders stay visible until the delayed background refresh fills real values.
            _oxy_v.Text = "--";
            _hr_v.Text = "--";
            _oxy1_v.Text = "--";
            _oxy2_v.Text = "--";
            _oxy3_v.Text = "--";

            _date.Date = (target_date.HasValue) ? target_date.Value : DateTime.Today;
            _date.Format = Vernacular.Catalog.GetString("D");
            _date.HorizontalAlignment = TextAlignment.Center;
            _date.MaximumDate = DateTime.Today;

            // The buttons only move the date; the DateSelected handler below does the refresh.
            _prev.OnClickEvent += (sender, e) =>
            {
                _date.Date = _date.Date.AddDays(-1);
            };
            _next.OnClickEvent += (sender, e) =>
            {
                _date.Date = _date.Date.AddDays(1);
            };

            _oxy.OnClickEvent += (sender, e) =>
            {
                // The editor is created for the day being viewed, so a new entry is tied to that
                // day rather than to today.
                View editor = EditorFactory.CreateEditorFor("Oxygen", _date.Date); // Ensure we have the correct entry editor for the selected date.
                CommonApp.CurrentCommonApp.Push(editor, Direction.RightToLeft);
            };
            _hr.OnClickEvent += (sender, e) =>
            {
                View editor = EditorFactory.CreateEditorFor("Pulse", _date.Date);
                CommonApp.CurrentCommonApp.Push(editor, Direction.RightToLeft);
            };

            // Only the day-specific values depend on the picked date; the last-three list is left
            // alone.
            _date.DateSelected += (object sender, DateChangedEventArgs e) =>
            {
                UpdateValues();
            };

            // Keeps receiving DataUpdated until the delegate from RemoveAction is invoked.
            MessageCenterUtils.DataUpdated(this);
            UpdateAll();
        }
		/// <summary>
		/// A null change set is treated as "anything may have changed". Other data types are
		/// ignored, and sources and the date range are not used.
		/// </summary>
		public void DataUpdated(ISet<string> changes, ISet<string> sources, System.DateTime min_date, System.DateTime max_date)
		{
			if (changes == null || changes.Contains("Oxygen") || changes.Contains("Pulse"))
            {
                UpdateAll();
            }
		}
        /// <summary>
        /// Hands the owner a delegate that unsubscribes this view. It must be invoked when the view
        /// is removed, because nothing else here ends the subscription.
        /// </summary>
        public System.Action RemoveAction
        {
            get
            {
                return () => { MessageCenterUtils.Unsubscribe(this); };
            }
        }

        ~PulseOxSummary()
        {
        }
        private void UpdateAll()
        {
            // Day values first, then the last-three list; the two run independently, each on its
            // own delayed task.
            UpdateValues();
            Update();
        }

        private void UpdateValues()
        {
            // Colours are read on the calling thread, before the work moves to a background task.
            var _value_color = Theme.GetTheme().PageHeaderTextColor.ToNGraphics();
            var _no_value_color = Theme.GetTheme().NoValueTextColor.ToForms();
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t =>
            {
                // Strips the time of day, so target_date is local midnight of the picked day.
                DateTime target_date = _date.Date.Date;
                // Past dates take the entire day as target, from midnight to midnight.
                // For today, we cannot look into the future. So we look from midnight to time now.
                DateTime target_end_date = PrettyDate.IsToday(target_date) ? DateTime.Now : target_date.AddDays(1);

                // The end of the window bounds the query. For a past day such as the 10th, the
                // window runs from 10th 00:00 to 11th 00:00.
                NumericItem oxy = model_.GetLatestNumericItemForType("Oxygen", target_end_date);
                NumericItem hr = model_.GetLatestNumericItemForType("Pulse", target_end_date);
                // Drops a reading that starts before the day began, because it belongs to an
                // earlier day. The comparison is against midnight converted to UTC.
                if (oxy != null && oxy.StartDate < target_date.ToUniversalTime())
                    oxy = null;
                if (hr != null && hr.StartDate < target_date.ToUniversalTime())
                    hr = null;
                // The earlier reading is looked up with the current reading's own start as the
                // end, so it may come from an earlier day.
                NumericItem oxy_prev = oxy != null ? model_.GetLatestNumericItemForType("Oxygen", oxy.StartDate) : null;
                NumericItem hr_prev = hr != null ? model_.GetLatestNumericItemForType("Pulse", hr.StartDate) : null;

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (oxy != null)
                    {
                        _oxy_v.Text = MetaData.OXYGEN.ToHumanString(oxy.Value);

                        _oxy_v.TextColor = MetaData.OXYGEN.ragColor(oxy.Value, _value_color, double.NaN).ToForms();
                        AccessibilityEffect.SetAccessibilityLabel(_oxy, string.Format(Vernacular.Catalog.GetString("Oxygen saturation {0}", "Accessibility text"), _oxy_v.Text));

                        // The arrow is cleared when there is no earlier reading, so one from a
                        // previously viewed day does not linger.
                        if (oxy_prev != null)
                            _oxy_t.Source = Trends.GetTrendArrow(oxy.Value, oxy_prev.Value);
                        else
                            _oxy_t.Source = null;
                    }
                    else
                    {
                        // Resets value, colour, arrow and label together, so nothing from the
                        // previously shown day remains.
                        _oxy_v.Text = "--";
                        _oxy_v.TextColor = _no_value_color;
                        _oxy_t.Source = null;
                        AccessibilityEffect.SetAccessibilityLabel(_oxy, Vernacular.Catalog.GetString("Oxygen saturation not recorded", "Accessibility text"));
                    }

                    if (hr != null)
                    {
                        _hr_v.Text = MetaData.PULSE.ToHumanString(hr.Value);
                        _hr_v.TextColor = MetaData.PULSE.ragColor(hr.Value, _value_color, double.NaN).ToForms();
                        AccessibilityEffect.SetAccessibilityLabel(_hr, string.Format(Vernacular.Catalog.GetString("Heart rate {0}", "Accessibility text"), _hr_v.Text));

                        if (hr_prev != null)
                            _hr_t.Source = Trends.GetTrendArrow(hr.Value, hr_prev.Value);
                        else
                            _hr_t.Source = null;
                    }
                    else
                    {
                        _hr_v.Text = "--";
                        _hr_v.TextColor = _no_value_color;
                        _hr_t.Source = null;
                        AccessibilityEffect.SetAccessibilityLabel(_hr, Vernacular.Catalog.GetString("Heart rate not recorded", "Accessibility text"));
                    }
                });
            });
        }
        private void Update()
        {
            var _value_color = Theme.GetTheme().PageHeaderTextColor.ToNGraphics();
            var _no_value_color = Theme.GetTheme().NoValueTextColor.ToForms();
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t =>
            {
                // Starts from now and ignores the picked date.
                DateTime target_end_date = DateTime.Now;

                var latest_oxy = new NumericItem[3];
                // Walks backwards: each found reading's start becomes the next end. With readings
                // at 09:00, 08:00 and 07:00, the three queries return them in that order. A null
                // result leaves the end unchanged.
                for (int i = 0; i < 3; ++i)
                {
                    var last = model_.GetLatestNumericItemForType("Oxygen", target_end_date);
                    latest_oxy[i] = last;
                    if (last != null)
                    {
                        target_end_date = last.StartDate;
                    }
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The spoken summary is built in slot order and assigned once, after all three
                    // slots are set.
                    var last3_accessibility = Vernacular.Catalog.GetString("Your last 3 oxygen readings: ");
                    if (latest_oxy[0] != null)
                    {
                        _oxy1_d.Text = latest_oxy[0].StartDate.ToString("dddd dd MMMM yyyy");
                        _oxy1_v.Text = MetaData.OXYGEN.ToHumanString(latest_oxy[0].Value);
                        _oxy1_v.TextColor = MetaData.OXYGEN.ragColor(latest_oxy[0].Value, _value_color, double.NaN).ToForms();
                        last3_accessibility += string.Format(Vernacular.Catalog.GetString("1: {0}. {1:F0}. "), _oxy1_d.Text, _oxy1_v.Text);
                    }
                    else
                    {
                        // Empty slots show the placeholder and say "Not recorded" in the spoken
                        // summary.
                        _oxy1_v.Text = "--";
                        _oxy1_v.TextColor = _no_value_color;
                        last3_accessibility += Vernacular.Catalog.GetString("1: Not recorded. ");
                    }
                    if (latest_oxy[1] != null)
                    {
                        _oxy2_d.Text = latest_oxy[1].StartDate.ToString("dddd dd MMMM yyyy");
                        _oxy2_v.Text = MetaData.OXYGEN.ToHumanString(latest_oxy[1].Value);
                        _oxy2_v.TextColor = MetaData.OXYGEN.ragColor(latest_oxy[1].Value, _value_color, double.NaN).ToForms();
                        last3_accessibility += string.Format(Vernacular.Catalog.GetString("2: {0}. {1:F0}. "), _oxy2_d.Text, _oxy2_v.Text);
                    }
                    else
                    {
                        _oxy2_v.Text = "--";
                        _oxy2_v.TextColor = _no_value_color;
                        last3_accessibility += Vernacular.Catalog.GetString("2: Not recorded. ");
                    }
                    if (latest_oxy[2] != null)
                    {
                        _oxy3_d.Text = latest_oxy[2].StartDate.ToString("dddd dd MMMM yyyy");
                        _oxy3_v.Text = MetaData.OXYGEN.ToHumanString(latest_oxy[2].Value);
                        _oxy3_v.TextColor = MetaData.OXYGEN.ragColor(latest_oxy[2].Value, _value_color, double.NaN).ToForms();
                        last3_accessibility += string.Format(Vernacular.Catalog.GetString("3: {0}. {1:F0}. "), _oxy3_d.Text, _oxy3_v.Text);
                    }
                    else
                    {
                        _oxy3_v.Text = "--";
                        _oxy3_v.TextColor = _no_value_color;
                        last3_accessibility += Vernacular.Catalog.GetString("3: Not recorded. ");
                    }
                    // One label for the whole group, so a screen reader speaks all three readings
                    // together.
                    AccessibilityEffect.SetAccessibilityLabel(_last3, last3_accessibility);
                });
            });
        }
    }
}
