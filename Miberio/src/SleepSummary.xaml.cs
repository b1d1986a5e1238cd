/*
 * Shows one day's sleep as a list of per-session summary spans and as a graph, with the day chosen
 * by a date picker and previous/next buttons. Choosing a date, or a data change that touches the
 * tracked keys, reruns two Updater objects: one calls UpdateSummary, which gathers SummaryData and
 * returns an action that rebuilds the span list, and the other calls UpdateGraph, which gathers
 * SleepData and passes it to the graph. Both gathering methods read events from the shared data
 * model over the two days before midnight ending the selected day and keep sessions whose end
 * falls in that window. RemoveAction gives the owner a way to unsubscribe this view from data
 * updates.
 */
using System;
using System.Collections.Generic;
using SelviTro;
using Vernacular;
using Vernacular.Xaml;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using NGraphics;
using TextAlignment = Xamarin.Forms.TextAlignment;
using Catalog = Vernacular.Catalog;

namespace Miberio
{
	public partial class SleepSummary	: StackLayout, IDataSubscriber
	{
		public SleepSummary (DateTime? target_date = null)
		{
			// Resources are assigned before InitializeComponent so they are in place when the
			// markup loads.
			Resources = Theme.GetResourceDictionary ();

			InitializeComponent ();

			// With no date given the view opens on today, and MaximumDate below keeps the picker
			// from going past today.
			_date.Date = target_date ?? DateTime.Today;

			_date.Format = Catalog.GetString ("ddd, MMMM dd, yyyy", "Sleep Summary Date Format");
			_date.HorizontalAlignment = TextAlignment.Center;
			_date.MaximumDate = DateTime.Today;

			// Each Updater gets a name, the number 20 and the method it reruns whenever Run is
			// called.
			main_updater_ = new Updater ("Sleep Summary", 20, UpdateSummary);
			graph_updater_ = new Updater ("Sleep Summary Graph", 20, UpdateGraph);

			// The buttons only move the picker's date; the DateSelected handler below does the
			// refreshing.
			_prev.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays (-1);
			};

			_next.OnClickEvent += delegate {
				_date.Date = _date.Date.AddDays (1);
			};

			_date.DateSelected += delegate	{
				main_updater_.Run ();
				graph_updater_.Run ();
			};

			// Passes this view to MessageCenterUtils, the same helper RemoveAction later
			// unsubscribes it from.
			MessageCenterUtils.DataUpdated (this);

            // The first load is delayed by AnimateDelays.TOTALDELAY, cast to int for Run.
            main_updater_.Run ((int)AnimateDelays.TOTALDELAY);
            graph_updater_.Run((int)AnimateDelays.TOTALDELAY);
		}

		public void DataUpdated (ISet<string> changes, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null change set refreshes unconditionally; otherwise only a change to one of the
			// listed keys does.
			if (changes == null || changes.Overlaps (data_types_summary_)) {
				main_updater_.Run ();
			}

            // The graph also reacts to "Sleep" because its points come from that tracker's numeric
            // data.
            if (changes == null || changes.Overlaps(data_types_graph_) || changes.Contains("Sleep"))
            {
                graph_updater_.Run();
            }
		}

		/// <summary>
		/// Each read returns a new closure; invoking it calls MessageCenterUtils.Unsubscribe for
		/// this view.
		/// </summary>
		public System.Action RemoveAction {
			get {
				return () => { 
					MessageCenterUtils.Unsubscribe (this); 
				};
			}
		}

		~SleepSummary ()
		{
		}

		/// <summary>
		/// Maps a movement count to a graph level: below 2 is good (y 2), from 2 to below 8
		/// disturbed (y 3), 8 or more awake (y 4); for example 5 movements gives y 3 in the
		/// disturbed color, because the later test overrides the earlier one.
		/// </summary>
		private SleepPoint GetY (double x, double movements)
		{
			double y = 2;
			NGraphics.Color color = Colors.SLEEP_GRAPH_GOOD_N;
			if (movements >= 2)	{
				y = 3;
				color = Colors.SLEEP_GRAPH_DISTURBED_N;
			}
			if (movements >= 8)	{
				y = 4;
				color = Colors.SLEEP_GRAPH_AWAKE_N;
			}

			return new SleepPoint() { x = x, y = y, c = color };
		}

		private SleepData CollateGraphData ()
		{
			// Events are fetched from a day before the selected date so sessions that began the
			// previous evening are included; only their end time must land in the selected day.
			DateTime selected = _date.Date.ToLocalTime ().Date;
			DateTime start = selected.AddDays (-1);
			DateTime finish = selected.AddDays (1);

			var data = CommonApp.CurrentCommonApp.getDataModel ().GetEventsForTrackers (data_types_graph_, start, finish);

			SleepData result = new SleepData ();
			result.TotalMinutes = 0.0;

			if (data != null) {
				foreach (var day in data) {
					if (day.Value != null) {
						foreach (var evt in day.Value) {
							DateTime e_start = evt.StartDate.ToLocalTime ();
							DateTime e_end = evt.EndDate.ToLocalTime ();

							double quality = 0;
							// Events without a quality value are skipped and never become zones.
							if (evt.NumericItems.TryGetValue ("Sleep-End-Quality", out quality)) {

                                double total_sleep_time = 0;
                                if (evt.NumericItems.TryGetValue("Sleep-End-Total", out total_sleep_time))
                                {
                                    // A recorded total in seconds rebuilds the end from the start,
                                    // e.g. a 23:00 start with 27000 s gives 06:30.
                                    e_end = e_start.AddSeconds(total_sleep_time);
                                }

                                if (e_end >= selected && e_end <= finish)
                                {
									// Zero-length or reversed sessions are dropped.
									if ((e_end - e_start).TotalMinutes > 0.0)
                                    {
										SleepZone zone = new SleepZone ();
										zone.StartTime = e_start;
										zone.EndTime = e_end;
										zone.Quality = (int) quality;
										zone.Color = MetaData.SLEEP_END_QUALITY.ragColor (quality, NGraphics.Colors.Green);
										result.TotalMinutes += zone.TotalMinutes;

										// Each Sleep reading inside the session becomes a point,
										// with x in minutes since the session start (a 01:30
										// reading in a session from 23:00 gives x 150) and a level
										// from the same thresholds as GetY.
										CommonApp.CurrentCommonApp.getDataModel().NumericDataForTracker ("Sleep", e_start, e_end,
											(time, value) => {
											double x = (time.ToLocalTime () - e_start).TotalMinutes;

											SleepPoint p = new SleepPoint ();
											p.x = x;

                                            if (value >= 8)
                                            {
                                                p.c = Colors.SLEEP_GRAPH_AWAKE_N;
                                                p.y = 4;
                                            }
                                            else if (value >= 2)
                                            {
                                                p.c = Colors.SLEEP_GRAPH_DISTURBED_N;
                                                p.y = 3;
                                            }
                                            else
                                            {
                                                p.c = Colors.SLEEP_GRAPH_GOOD_N;
                                                p.y = 2;
                                            }

											zone.Add (p);
										});

										result.Add (zone);
									}
								}
                            }
                        }
					}
				}
			}

			// Null comes back only for a negative total; with no matching sessions an empty
			// SleepData is returned.
			if (result.TotalMinutes < 0.0) {
				return null;
			}

			return result;
		}

		private SummaryData CollateSummaryData()
		{
			DateTime selected = _date.Date.ToLocalTime().Date;
			DateTime start = selected.AddDays(-1);
			DateTime finish = selected.AddDays(1);

			SummaryData summary = new SummaryData ();

			var data = CommonApp.CurrentCommonApp.getDataModel().GetEventsForTrackers (data_types_summary_, start, finish);
			if (data != null) {
				foreach (var day in data) {
					if (day.Value != null) {
						foreach (var evt in day.Value) {
							DateTime e_start = evt.StartDate.ToLocalTime();
							DateTime e_end = evt.EndDate.ToLocalTime();

                            double total_sleep_time = 0;
                            // Same end-time rebuild as the graph, so both views select the same
                            // sessions.
                            if (evt.NumericItems.TryGetValue("Sleep-End-Total", out total_sleep_time))
                            {
                                e_end = e_start.AddSeconds(total_sleep_time);
                            }

                            // The summary tests against the same window as the graph, from
                            // midnight of the selected day to midnight after it.
                            if (e_end >= selected && e_end <= finish)
                            {
								if ((e_end - e_start).TotalMinutes > 0)	{
									SummaryZone zone = new SummaryZone ();
									zone.StartTime = e_start;
									zone.EndTime = e_end;
									// Values are added rather than assigned, so repeated keys
									// accumulate.
									foreach (var item in evt.NumericItems) {
										if ("Sleep-End-Good".Equals (item.Key)) {
											zone.TotalGood += item.Value;
										} else if ("Sleep-End-Awake".Equals (item.Key)) {
											zone.TotalAwake += item.Value;
										} else if ("Sleep-End-Disturbed".Equals (item.Key)) {
											zone.TotalDisturbed += item.Value;
										} else if ("Sleep-End-Quality".Equals (item.Key)) {
											zone.Quality += item.Value;
										}
									}
									// With no stored quality, or a zero one, it falls back to the
									// share of good time: 21600 good seconds in a 28800 s session
									// gives floor(75.0) = 75.
									if (zone.Quality == 0) {
										zone.Quality = Math.Floor (100 * (zone.TotalGood / (e_end - e_start).TotalSeconds));
									}

									summary.Add (zone);
								}
							}
						}
					}
				}
			}

			return summary;
		}

		private void UpdateSummaryMainThread (SummaryData data)
		{
			// Clearing first means a null or empty result leaves no spans from the previous date.
			_spans_container.Children.Clear ();

			if (data == null) {
				return;
			}

			foreach (SummaryZone zone in data) {
				SleepSpan span = new SleepSpan(_date.Date,
										SleepUtil.FormatTime(zone.StartTime),
										SleepUtil.FormatTime(zone.EndTime),
										SleepUtil.FormatSeconds(zone.TotalGood),
										SleepUtil.FormatSeconds(zone.TotalDisturbed),
										SleepUtil.FormatSeconds(zone.TotalAwake),
										zone.Quality.ToString("N0") + "%");

				_spans_container.Children.Add (span);

				// The spoken label uses the accessible time format rather than the visible one.
				AccessibilityEffect.SetAccessibilityLabel (span, 
					string.Format(Catalog.GetString("Sleep span summary: Start time: {0}. End time: {1}. Sleep quality {2}. Good sleep time: {3}. Disturbed sleep time {4}. Awake time {5}."), 
								SleepUtil.FormatTime(zone.StartTime),
								SleepUtil.FormatTime(zone.EndTime),
								zone.Quality.ToString("N0") + "%",
								SleepUtil.FormatSecondsAccessible(zone.TotalGood),
								SleepUtil.FormatSecondsAccessible(zone.TotalDisturbed),
								SleepUtil.FormatSecondsAccessible(zone.TotalAwake)));
			}
		}

		/// <summary>
		/// Collecting happens when the updater calls this; rebuilding the views is left to the
		/// returned action.
		/// </summary>
		private Action UpdateSummary ()
		{
			var data = CollateSummaryData ();

			return () => { UpdateSummaryMainThread (data); };
		}

        /// <summary>
        /// The data goes straight to the graph and null is returned, leaving nothing for the
        /// updater to run afterwards.
        /// </summary>
        private Action UpdateGraph()
        {
			_graph.UpdateGraph( CollateGraphData ());
            return null;
        }

		/// <summary>
		/// These keys are both the event query for the summary and the change filter in
		/// DataUpdated.
		/// </summary>
		private List<string> data_types_summary_ = new List<string> () {
			"Sleep-End-Awake", 
			"Sleep-End-Disturbed",
			"Sleep-End-Good", 
			"Sleep-End-Quality"
		};

		/// <summary>
		/// Used both for the graph's event query and for its change filter in DataUpdated.
		/// </summary>
		private List<string> data_types_graph_ = new List<string> () {
			"Sleep-End-Quality"
		};

		private Updater main_updater_;
		private Updater graph_updater_;
	}
}
