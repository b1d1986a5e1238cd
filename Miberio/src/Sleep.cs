/*
 * Models sleep records and draws them as a bar chart. A SleepData holds SleepZones keyed by start
 * time, and each zone holds SleepPoints keyed by x. UpdateGraph stores new data under a lock and
 * posts a redraw to the main thread. Draw snapshots that data under the same lock and splits the
 * width into zones proportional to their minutes, with label-sized gaps. It then draws time labels
 * plus either point bars or a filled quality block for each zone. SleepUtil formats durations and
 * clock times as two-digit hours and minutes.
 */
using System;
using System.Collections.Generic;

using NGraphics;
using Vernacular;
using Xamarin.Forms;
using SelviTro;

using Color = NGraphics.Color;
using Font = NGraphics.Font;
using Point = NGraphics.Point;
using Rect = NGraphics.Rect;

namespace Miberio
{
	public class SleepZone : SelviTro.SortedList<double, SleepPoint>
	{
		public DateTime		StartTime;
		public DateTime		EndTime;
		public int			Quality;
		public Color		Color;

		/// <summary>
		/// Span from StartTime to EndTime; Draw uses it both for the zone's width and for advancing
		/// to the next zone.
		/// </summary>
		public double TotalMinutes { get { return (EndTime - StartTime).TotalMinutes; } }

		public SleepZone() : base((SleepPoint arg) => arg.x, Comparer<double>.Default) {}
	}

	public class SleepData : SelviTro.SortedList<DateTime, SleepZone>
	{
		/// <summary>
		/// Set by whoever fills the data rather than computed from the zones; Draw divides the
		/// width left after padding by it, and UpdateGraph treats zero or less as no data.
		/// </summary>
		public double	TotalMinutes;

		public SleepData() : base((SleepZone arg) => arg.StartTime, SelviTro.SaneDateComparer.Default) {}
	}

	public static class SleepUtil
	{
		/// <summary>
		/// Format strings go through Catalog.GetString, so a translation may change their layout.
		/// </summary>
		public static readonly string TIME_FORMAT = Catalog.GetString("{0:D2}:{1:D2}");
		public static readonly string TIME_FORMAT_ACCESSIBLE = Catalog.GetString("{0:D2} hours {1:D2} minutes");

		public static string FormatTime(TimeSpan ts)
		{
			return String.Format(TIME_FORMAT, ts.Hours, ts.Minutes);
		}

		public static string FormatTimeAccessible(TimeSpan ts)
		{
			return String.Format(TIME_FORMAT_ACCESSIBLE, ts.Hours, ts.Minutes);
		}
		public static string FormatTime(DateTime ts)
		{
			return FormatTime(ts.TimeOfDay);
		}

		public static string FormatMinutes(double minutes)
		{
			// Fractional minutes are truncated and overflow rolls into hours, e.g. 90.7 gives
			// 01:30; whole days are dropped since only Hours and Minutes are printed.
			return FormatTime(new TimeSpan(0, (int)minutes, 0));
		}

		public static string FormatSeconds(double seconds)
		{
			// Seconds are truncated and not shown, so 3725 gives 01:02.
			return FormatTime(new TimeSpan(0, 0, (int)seconds));
		}

		public static string FormatSecondsAccessible(double seconds)
		{
			return FormatTimeAccessible(new TimeSpan(0, 0, (int)seconds));
		}
	}


	public class SleepGraph : NControlViewBase
	{
		private const double GRAPH_HEIGHT_CM = 3.0;
		private const double ZONE_PAD_CM = 0.5;

		private SleepData data_;
		private Font empty_font_;
		private Font label_font_;
		private TextMetrics empty_size_;
		private TextMetrics label_size_;

		private readonly string EMPTY_TEXT = Catalog.GetString("No data to display");

		private IPlatform graphics_;

		public SleepGraph()
		    : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			graphics_ = CommonApp.CurrentCommonApp.getGraphicsPlatform();

			empty_font_ = new Font()
			{
				Name = graphics_.FontName,
				Size = X2N(18),
			};

			label_font_ = new Font()
			{
				Name = graphics_.FontName,
				Size = X2N(10),
			};

			empty_size_ = graphics_.MeasureText(EMPTY_TEXT, empty_font_);
			// A sample formatted time is measured once, and its width sets the size of every time
			// label and of the gap between zones.
			label_size_ = graphics_.MeasureText(SleepUtil.FormatTime(new TimeSpan(24, 59, 0)), label_font_);
		}

		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			return new SizeRequest(new Xamarin.Forms.Size(widthConstraint, XCM(GRAPH_HEIGHT_CM)));
		}

		public override void Draw(ICanvas canvas, Rect rect)
		{
			SleepData data = null;

			// Pairs with the lock in UpdateGraph so Draw works on one consistent reference for the
			// whole pass.
			lock (this)
			{
				// save a copy of data, in case it changes while we are drawing
				data = data_;
			}

			double width = rect.Width;
			double height = rect.Height;

			if (width <= 0 || height <= 0)
				return;

			if (data == null)
			{
				// draw empty message
				CanvasEx.DrawText(canvas, EMPTY_TEXT,
				                  new Point(width/2 - empty_size_.Width/2, height/2 - empty_size_.Ascent),
				                  empty_font_, Colors.SLEEP_GRAPH_TEXT_N);
				AccessibilityLabel = EMPTY_TEXT;
				return;
			}

			AccessibilityLabel = "";

			// padding between zones, slightly wider than a time label
			double padding = 1.1 * label_size_.Width;

			// One gap before each zone plus one after the last.
			double total_padding = (data.Count + 1) * padding;

			// this gives us the number of pixels per minute
			double scale_x  = (width - total_padding) / data.TotalMinutes;
			double label_y= height - label_size_.Size.Height;
			double avail_height = label_y;
			double x = padding;

			foreach (SleepZone zone in data)
			{
				// this is the width of a zone based on total number of minutes
				double zone_width = zone.TotalMinutes * scale_x;
				double zone_x = x;
				double zone_xmax = zone_x + zone_width;
				double center_x = (zone_x + zone_xmax) / 2;

				// A zone narrower than about two labels gets a single label at its midpoint time
				// instead of separate start and end labels.
				if (zone_width <= (2.2 * label_size_.Width))
				{
					// label won't fit, draw centered in zone, inside rectangle
					string time_txt = SleepUtil.FormatTime(zone.StartTime.AddMinutes(zone.TotalMinutes / 2));
					CanvasEx.DrawText(canvas, time_txt,
						              new Point(center_x - label_size_.Width / 2, label_y + label_size_.Ascent - 5),
						              label_font_, Colors.SLEEP_GRAPH_TEXT_N);
				}
				else
				{
					// draw time labels below graph

					// draw start and end label
					String start_tm = SleepUtil.FormatTime(zone.StartTime);
					String end_tm = SleepUtil.FormatTime(zone.EndTime);

					// Despite its name this is the vertical baseline shared by both the start and
					// end labels.
					double label_x = label_y + label_size_.Ascent - 5;


					CanvasEx.DrawText(canvas, start_tm,
					                  new Point(zone_x, label_x),
					                  label_font_, Colors.SLEEP_GRAPH_TEXT_N);

					CanvasEx.DrawText(canvas, end_tm,
					                  new Point(zone_xmax - label_size_.Width, label_x),
					                  label_font_, Colors.SLEEP_GRAPH_TEXT_N);

				}

				if (zone.Count == 0)
				{
					// no data, draw quality score in a filled zone
					string good_str = String.Format("{0:N0}%", zone.Quality);
					TextMetrics good_size = graphics_.MeasureText(good_str, label_font_);

					// The block spans from 10 down to 5 above the label row, leaving room for the
					// centered percentage.
					CanvasEx.FillRectangle(canvas, new Rect(zone_x, 10, zone_width, label_y - 15), zone.Color);
					CanvasEx.DrawText(canvas, good_str,
					                  new Point(center_x - good_size.Width / 2, label_y / 2 - good_size.Ascent),
					                  label_font_, Colors.SLEEP_GRAPH_TEXT_N);
				}
				else
				{
					// draw contents
					foreach (SleepPoint pt in zone)
					{
						// pt.x is scaled like minutes from the zone start; each bar is one minute
						// wide and centered on that position.
						var point_x = zone_x + (pt.x * scale_x);
						// A y of 4 gives a bar as tall as the space above the labels; a y of 2
						// gives half that.
						var point_height = avail_height * pt.y / 4;
						var point_y = label_y - point_height + 10;
						CanvasEx.FillRectangle(canvas, new Rect(point_x - scale_x / 2, point_y, scale_x, point_height - 15), pt.c);
					}
				}
				// Moves past this zone and the gap after it, matching zone_width plus padding.
				x += (scale_x * zone.TotalMinutes) + padding;
			}
		}

		public void UpdateGraph(SleepData data)
		{
			// Zero or negative total minutes would make scale_x divide by zero or flip sign, so
			// such data is shown as the empty message instead.
			if (data != null && data.TotalMinutes <= 0)
				data = null;
			lock (this)
			{
				// update our data
				data_ = data;
			}
			// The redraw request runs on the UI thread whichever thread supplied the data.
			Device.BeginInvokeOnMainThread(() => {
				Invalidate();
			});
		}
	}
}
