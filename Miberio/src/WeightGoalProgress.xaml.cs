/*
 * Shows progress toward a weight goal for one chosen day. The constructor ties the day-stepping
 * buttons and the date picker to Update, subscribes to data-change messages, and runs Update once.
 * DataUpdated runs Update again when weight or goal data change. Update finds the goal whose event
 * spans the chosen day, passes it to the graph, then on the main thread either shows a placeholder
 * or fills the labels with elapsed days, percentage, weight change, a BMI colour and a trend
 * arrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

using NGraphics;
using ZXing.Net.Mobile.Forms;
using Vernacular;

using SelviTro;
using Newtonsoft.Json;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace Miberio
{
	public partial class WeightGoalProgress : ScrollView, IDataSubscriber
	{
		DataModel model_;

		public WeightGoalProgress(WeightGoalPage main_page, DateTime? target_date)
		{
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();

			model_ = CommonApp.CurrentCommonApp.getDataModel();

			// A null target date falls back to today, and MaximumDate keeps the picker from
			// choosing a later day.
			_date.Date = target_date == null ? DateTime.Today : (DateTime)target_date;
			_date.Format = Catalog.GetString("D");
			_date.HorizontalAlignment = TextAlignment.Center;
			_date.MaximumDate = DateTime.Today;
			// The step buttons only change the date; the DateSelected handler below is what
			// refreshes the display.
			_prev.OnClickEvent += (sender, e) => { _date.Date = _date.Date.AddDays(-1); };
			_next.OnClickEvent += (sender, e) => { _date.Date = _date.Date.AddDays(1); };
			_date.DateSelected += (sender, e) => { Update(); };

			_measure.Clicked += (sender, e) => {
				CommonApp.CurrentCommonApp.Push(new BluetoothSmartScalesView((IList<string> cid, string name) => CommonApp.CurrentCommonApp.Pop()), Direction.RightToLeft);
			};
			_manual.Clicked += (sender, e) => {
				CommonApp.CurrentCommonApp.Push(new EventCreator(new List<string>() { "Weight" }), Direction.RightToLeft);
			};

			MessageCenterUtils.DataUpdated(this);
			Update();
		}

		/// <summary>
		///  DataUpdated message handler
		/// 
		/// Refresh the progress display when weight or weight goal data change
		/// </summary>
		/// <param name="changes">Changes</param>
		public void DataUpdated(ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null change set is treated as meaning anything may have changed.
			if ((changes == null) || changes.Contains("Weight") || changes.Contains("Weight-Goal"))
			{
				Update();
			}
		}

		void Update()
		{
			DateTime local_target_date = _date.Date.Date;
			// The limit is the day after the chosen date, so items recorded during the chosen day
			// still count.
			JsonItem wgi = model_.GetLatestJsonItemForType("Weight-Goal", local_target_date.AddDays(1), -1, null);
			Event wge = null;
			WeightGoalObject wgo = null;
			WeightGoalGraphDefinition wgd = null;
			double current_weight = 0;

			if (wgi != null)
			{
				wge = model_.GetEventByGuid(wgi.Guid, -1, null);

				// A goal only applies if its event's span covers the chosen day; otherwise wgo
				// stays null and the placeholder is shown.
				if ((wge != null) && (wge.EndDate >= local_target_date) && (wge.StartDate <= local_target_date))
				{
					try
					{
						wgo = JsonConvert.DeserializeObject<WeightGoalObject>(wgi.Value);
						// The start weight is the fallback current weight when no weight reading
						// is found below.
						current_weight = wgo.start_weight;
					}
					catch (Exception)
					{
					}
				}
			}

			if (wgo != null) {
				wgd = new WeightGoalGraphDefinition() {
					Definition = wgo,
					StartDate = wge.StartDate.ToLocalTime(),
					EndDate = wge.EndDate.ToLocalTime()
				};
				_graph.SetGoal(wgd, local_target_date.AddDays(1));
			} else {
				_graph.SetGoal(null, DateTime.MinValue);
			}

			NumericItem wi = model_.GetLatestNumericItemForType("Weight", local_target_date.AddDays(1), -1, null);
			// The earlier weight is looked up with the current reading's start date as the limit
			// and is used only for the trend arrow.
			NumericItem wp = (wi != null) ? model_.GetLatestNumericItemForType("Weight", wi.StartDate, -1, null) : null;
			NumericItem hi = model_.GetLatestNumericItemForType("Height", local_target_date.AddDays(1), -1, null);

			if (wi != null) {
				current_weight = wi.Value;
			}

			Device.BeginInvokeOnMainThread(() => {
				// A missing height or a zero weight hides the figures, since the BMI below divides
				// by height squared.
				if ((wgo == null) || (wgd == null) || (wge == null) || (current_weight == 0) || (hi == null)) {
					_data_placeholder.IsVisible = false;
					_progress_placeholder.IsVisible = true;
					return;
				}

				_data_placeholder.IsVisible = true;
				_progress_placeholder.IsVisible = false;

				double programme_ticks = local_target_date.Ticks - wgd.StartDate.Ticks;
				double programme_duration_ticks = wge.EndDate.Ticks - wgd.StartDate.Ticks;
				double programme_weight_change = current_weight - wgo.start_weight;
				// One day is 864000000000 ticks. For a 30-day goal that is 12 days in, the
				// percentage is 100 * 12 / 30 = 40, with days remaining 18.
				long programme_duration_days = (long)(programme_duration_ticks / 864000000000.0);
				long programme_days = (long)(programme_ticks / 864000000000.0);
				long programme_percentage = (long)(100.0 * programme_days / programme_duration_days);
				long programme_days_remaining = programme_duration_days - programme_days;
				string programme_weight_change_text = MetaData.WEIGHT.ToHumanString(programme_weight_change);

				// Gains get an explicit plus sign.
				if (programme_weight_change > 0) {
					programme_weight_change_text = "+" + programme_weight_change_text;
				}

				_weight_change.Text = programme_weight_change_text;
				_days_into_programme.Text = programme_days.ToString() + " (" + programme_percentage.ToString() + "%)";
				_programme_start_weight.Text = MetaData.WEIGHT.ToHumanString(wgo.start_weight);
				_program_finish_weight.Text = MetaData.WEIGHT.ToHumanString(wgo.target_weight);
				_days_to_go.Text = programme_days_remaining.ToString();

				_current_weight.Text = MetaData.WEIGHT.ToHumanString(current_weight);
				// weight * 10000 / height² gives BMI, e.g. 80 and 180 give 800000 / 32400 ≈ 24.7.
				_current_weight.TextColor = MetaData.BMI.ragColor(current_weight * 10000 / (hi.Value * hi.Value), Theme.GetTheme().PageHeaderTextColor.ToNGraphics()).ToForms();

				// wp is only non-null when wi is, so wi is set here.
				if (wp != null) {
					_weight_t.Source = Trends.GetTrendArrow(wi.Value, wp.Value);
				} else {
					_weight_t.Source = null;
				}
			});
		}
    }
}
