/*
 * Shows a weight goal as a tabbed page with a graph that plots recorded weights against a
 * straight-line target. WeightGoalPage loads the goal event in effect today, picks the starting
 * tab, and stores or deletes goals in the data model. WeightGoalGraph keeps a goal definition and
 * target date. SetGoal and the data and parameter callbacks ask an Updater, built with
 * UpdateInner, to run; UpdateInner builds or reuses a ProgressChunk and then invalidates the view
 * so Draw repaints. ProgressChunk reads height and weight readings and maps dates to a 0–1
 * fraction of the goal period. It supplies the scaling, target-line and interpolation helpers that
 * Draw and the touch cursor use.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using ZXing;
using Newtonsoft.Json;
using NGraphics;
using SelviTro;
using Vernacular;
using Color = NGraphics.Color;
using Font = NGraphics.Font;
using Point = NGraphics.Point;
using Rect = NGraphics.Rect;
using IPlatform = NGraphics.IPlatform;

namespace Miberio
{
    public class WeightGoalGraphDefinition
    {
		public SelviTro.WeightGoalObject Definition { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }

		/// <summary>
		/// Two definitions match when both dates are equal and the goal objects match. A null
		/// argument gives false, but this instance's own Definition must be set.
		/// </summary>
		public bool IsSameAs(WeightGoalGraphDefinition other)
		{
			if (other == null)
				return false;
			if (!StartDate.Equals(other.StartDate))
				return false;
			if (!EndDate.Equals(other.EndDate))
				return false;
			return Definition.IsSameAs(other.Definition);
		}
    }

	/// <summary>
	/// Keeps (x, weight) tuples ordered by Item1 under the default double comparer, so
	/// ProgressChunk can search readings by horizontal position.
	/// </summary>
	public class SortedDouble: SelviTro.SortedList<double, Tuple<double, double>>
	{
		public SortedDouble() : base(arg => arg.Item1, Comparer<double>.Default) { }
	}

	/// <summary>
	/// Holds the readings and scaling for one goal definition, loaded once in the constructor.
	/// WeightGoalGraph replaces the whole chunk instead of editing it.
	/// </summary>
	internal class ProgressChunk
	{
		public WeightGoalGraphDefinition Definition { get; private set; }
		public Tuple<double,double> LatestBefore  { get; private set; }
		public Tuple<double,double> EarliestAfter  { get; private set; }
		public SortedDouble Data { get; private set; }
		public double Minimum { get; private set; }
		public double Maximum { get; private set; }
		public double Height { get; set; }

		public ProgressChunk(WeightGoalGraphDefinition def)
		{
			Definition = def;
			// Seeding the range with the start and target weights keeps the goal line inside the
			// plot even when there are no readings.
			Minimum = Math.Min (Definition.Definition.start_weight, Definition.Definition.target_weight);
			Maximum = Math.Max (Definition.Definition.start_weight, Definition.Definition.target_weight);
			Data = new SortedDouble ();
			var md = CommonApp.CurrentCommonApp.getDataModel ();

			// NaN stands for a missing height; Draw then skips the BMI bands.
			Height = md.GetLatestNumericValueForType ("Height", Double.NaN);

			// Stored as LatestBefore, which is the left neighbour in weightForX and the start of
			// the drawn data line when no earlier point is in Data.
			md.GetLatestNumericValueForType ("Weight", Definition.StartDate, (dt, d) => {
				var xpos = xForDate(dt);
				LatestBefore = new Tuple<double, double> (xpos, d);
			});

			// Stored as EarliestAfter, which weightForX uses as the right neighbour once x is past
			// every point in Data.
			md.GetEarliestNumericValueForType ("Weight", Definition.EndDate, (dt, d) => {
				var xpos = xForDate(dt);
				EarliestAfter = new Tuple<double, double> (xpos, d);
			});

			// Each reading in the goal period widens the vertical range and is inserted in x
			// order.
			md.NumericDataForTracker("Weight", Definition.StartDate, Definition.EndDate, (dt, d) => {
				var xpos = xForDate(dt);
				Minimum = Math.Min(Minimum, d);
				Maximum = Math.Max(Maximum, d);
				Data.Add(new Tuple<double, double>(xpos, d));
			}
			);

			// Pads the range by a quarter of its span on each side. For example, readings spanning
			// 68 to 82 give a delta of 14, so the plot runs from 64.5 to 85.5.
			var delta = Maximum - Minimum;
			Minimum -= (delta / 4.0);
			Maximum += (delta / 4.0);
		}

		public double xForDate(DateTime d)
		{
			// StartDate maps to 0 and EndDate to 1, and dates outside the period fall outside that
			// range. For example, day 7 of a 28-day goal gives 0.25.
			var span = (double)(Definition.EndDate - Definition.StartDate).Ticks;
			return ((double)(d - Definition.StartDate).Ticks) / span;
		}

		public DateTime dateForX(double x)
		{
			// Inverse of xForDate; the tick count is truncated to a whole number.
			var span = (double)(Definition.EndDate - Definition.StartDate).Ticks;
			return Definition.StartDate.AddTicks ((long)(x * span));
		}

		public double yPos(Rect plot_area, double weight)
		{
			// Minimum lands on the bottom edge and Maximum on the top, because screen y grows
			// downward.
			return plot_area.Bottom - plot_area.Height * (weight - Minimum) / (Maximum - Minimum);
		}

		public double xPos(Rect plot_area, double x)
		{
			return plot_area.Left + plot_area.Width * x;
		}

		public double xForxPos(Rect plot_area, double xpos)
		{
			// Inverse of xPos; it turns a touch coordinate back into a period fraction.
			return (xpos - plot_area.Left) / plot_area.Width;
		}

		/// <summary>
		/// Interpolates linearly between the start and target weights over the period and
		/// extrapolates past either end. For example, with a start of 80 and a target of 70, the
		/// midpoint gives 75.
		/// </summary>
		public double targetForDate(DateTime x)
		{
			double dx = (x.Ticks - Definition.StartDate.Ticks);
			double days = (Definition.EndDate.Ticks - Definition.StartDate.Ticks);
			double delta = Definition.Definition.target_weight - Definition.Definition.start_weight;
			return Definition.Definition.start_weight + delta * dx / days;
		}

		/// <summary>
		/// The same straight line as targetForDate, taking a period fraction instead of a date.
		/// </summary>
		public double targetForX(double x)
		{
			double delta = Definition.Definition.target_weight - Definition.Definition.start_weight;
			return Definition.Definition.start_weight + delta * x;
		}

		/// <summary>
		/// Find an actual weight at the specified horizontal (x) position
		/// If project_forward is false, only return values within the bracketing
		/// </summary>
		/// <returns>The for x - could be NaN.</returns>
		public double weightForX(double x, bool project_forward)
		{
			// A negative index is treated as meaning no reading lies at or after x.
			int index = Data.FindFirstIndexGreaterOrEqual (x, false);
			// The found reading counts as an exact hit when it lies within 1e-6 of x.
			if (index >= 0 && Data [index].Item1 - x <= 1e-6)
				return Data[index].Item2;
			Tuple<double,double> after;
			Tuple<double,double> before;
			// Chooses the readings on either side of x, falling back to LatestBefore or
			// EarliestAfter at the ends of Data. Either neighbour may still be null.
			if (index >= 0) {
				after = Data[index];
				if (index > 0)
					before = Data[index - 1];
				else
					before = LatestBefore;
			}
			else {
				after = EarliestAfter;
				if (Data.Count > 0)
					before = Data[Data.Count - 1];
				else
					before = LatestBefore;
			}
			if (after != null) {
				if (before != null) {
					// Linear interpolation between the neighbours. For example, before (0.2, 80)
					// and after (0.4, 78) give 79 at x 0.3.
					return before.Item2 + (after.Item2 - before.Item2) * ((x - before.Item1) / (after.Item1 - before.Item1));
				}
				// With no earlier reading, the next reading's weight is held flat back to x.
				return after.Item2;
			}
			// Past the last reading, the result is NaN unless project_forward is set; in that case
			// the last weight is held.
			if (before != null) {
				if (!project_forward)
					return Double.NaN;
				return before.Item2;
			}
			return Double.NaN;
		}
	}

	public class WeightGoalGraph : NControlTouchView, IDataSubscriber, IParamSubscriber
	{
		WeightGoalGraphDefinition definition_;
		DateTime target_date_;
		/// <summary>
		/// Stays null until UpdateInner builds it and is cleared by DataUpdated. While it is null,
		/// Draw and touches do nothing.
		/// </summary>
		ProgressChunk data_;
		Updater updater_;

		Color AXIS_COLOR = Colors.A8_MIDGREY_N;
		Color LINE_COLOR = Colors.A8_BLUE_N;
		Color BLOB_COLOR = Colors.A8_BLUE_N;
		Color LABEL_COLOR = Colors.A8_DARKGREY_N;
		Color CURSOR_COLOR = NGraphics.Colors.Red;
		Color CAPTION_COLOR = Colors.A8_BLUE_N;
		Color CAPTION_TEXT_COLOR = NGraphics.Colors.White;

		double AXIS_WIDTH = 0.02;
		double LINE_WIDTH = 0.025;
		double TICK_WIDTH = 0.04;
		double CURSOR_WIDTH = 0.01;
		double AXIS_FONT = 0.15;
		double CAPTION_FONT = 0.2;
		double AXIS_TICK_LENGTH = 0.05;
		double BLOB_RADIUS = 0.05;
		double CAPTION_MARGIN = 0.05;
		double CAPTION_SPACING = 0.05;

		Font axis_font_;
		Font caption_font_;
		IPlatform graphics_;

		/// <summary>
		/// Horizontal view coordinate of the last touch. NaN hides the cursor and caption.
		/// </summary>
		double cursor_ = double.NaN;
		/// <summary>
		/// Only ever grows, so the caption box keeps a steady width as the cursor moves.
		/// </summary>
		double min_caption_width_;
		
		public WeightGoalGraph() : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			graphics_ = CommonApp.CurrentCommonApp.getGraphicsPlatform();
			updater_ = new Updater ("Weight Goal Progress", 20, UpdateInner);
			axis_font_ = new Font (graphics_.FontName, NCM (AXIS_FONT));
			caption_font_ = new Font (graphics_.FontName, NCM (CAPTION_FONT));
			MessageCenterUtils.DataUpdated (this);
			MessageCenterUtils.ParamsUpdated (this);
		}

		~WeightGoalGraph()
		{
		}
		
		public override void OnTouch (double point_x)
		{
			DoTouch (point_x);
		}
		
		public override void OnTouchEnd (double point_x)
		{
			DoTouch (point_x);
		}
		
		/// <summary>
		/// The cursor is cleared because its position belongs to the previous chart.
		/// </summary>
		public void SetGoal (WeightGoalGraphDefinition definition, DateTime target)
		{
			definition_ = definition;
			target_date_ = target;
			cursor_ = Double.NaN;
			updater_.Run (100);
		}
		
		/// <summary>
		/// The raw coordinate is stored even outside the plot; Draw decides whether to show it.
		/// </summary>
		private void DoTouch (double point_x)
		{
			if (data_ == null)
				return;
			cursor_ = point_x;
			Invalidate ();
		}
		
		public override void Draw (ICanvas canvas, Rect rect)
		{
			// Copies data_ to a local so the whole pass uses one chunk even if the field is
			// replaced.
			var d = data_;
			if (d == null)
				return;

			rect.Normalise();
			string start = Catalog.GetString ("Start", "axis label for first tick on progress plot");
			string weekn = Catalog.GetString ("Week {0}", "Pattern for progress graph x axis");

			double target_y = d.targetForDate (target_date_);
			// Weight at the target date, holding the last reading flat if no later reading exists;
			// it labels the left axis.
			double endpoint = d.weightForX (d.xForDate (target_date_), true);

			// Week 52 is measured as the widest week label, which sizes the bottom and right
			// margins.
			var vwtf = graphics_.MeasureText (string.Format (weekn, 52), axis_font_);
			var vwts = graphics_.MeasureText (start, axis_font_);
			var xtick = NCM (AXIS_TICK_LENGTH);
			var axisw = NCM (AXIS_WIDTH);
			var ticksw = NCM (TICK_WIDTH);
			var dataw = NCM (LINE_WIDTH);
			var blob = NCM (BLOB_RADIUS);

			var start_wt = MetaData.WEIGHT.ToHumanString(d.Definition.Definition.start_weight);
			var end_wt = MetaData.WEIGHT.ToHumanString(endpoint);
			var target_wt = MetaData.WEIGHT.ToHumanString(d.Definition.Definition.target_weight);

			var vwwts = graphics_.MeasureText (start_wt, axis_font_);
			var vwwte = graphics_.MeasureText (end_wt, axis_font_);
			var vwwtt = graphics_.MeasureText (target_wt, axis_font_);

			// hmarg reserves room for the tick labels below the plot, and vmarg for the widest
			// weight label on the left. wmarg leaves half a label width on the right so a label
			// centred on the right edge still fits.
			double hmarg = xtick + Math.Max (vwtf.Size.Height, vwts.Size.Height);
			double vmarg = xtick + Math.Max(Math.Max (vwwts.Width, vwwte.Width), vwwtt.Width);
			double wmarg = Math.Max (vwtf.Width, vwts.Width) / 2;

			var left = rect.X + vmarg;
			var top = rect.Y + axisw / 2;
			var width = rect.Width - vmarg - wmarg;
			var height = rect.Height - hmarg - axisw / 2;

			var bb = new Rect (left, top, width, height);
			// Use the bounding box to figure where the points should go
			var x_start = d.xPos (bb, d.xForDate (d.Definition.StartDate));
			var x_target = d.xPos (bb, d.xForDate (target_date_));
			var x_end = d.xPos (bb, d.xForDate (d.Definition.EndDate));

			var y_startingweight = d.yPos (bb, d.Definition.Definition.start_weight);
			var y_targetweight = d.yPos (bb, d.Definition.Definition.target_weight);
			var y_target = d.yPos (bb, target_y);

			// This is the box within which the axes appear, etc.
			canvas.DrawLine (bb.Left, bb.Bottom, bb.Right, bb.Bottom, AXIS_COLOR, axisw);
			canvas.DrawLine (bb.Left, bb.Top, bb.Left, bb.Bottom, AXIS_COLOR, axisw);
			canvas.DrawLine (bb.Right, bb.Top, bb.Right, bb.Bottom, AXIS_COLOR, axisw);
			canvas.DrawLine (bb.Left, bb.Top, bb.Right, bb.Top, AXIS_COLOR, axisw);

			// Magnitude ticks and labels

			canvas.DrawLine (bb.Left - xtick, y_startingweight, bb.Left, y_startingweight, AXIS_COLOR, ticksw);
			canvas.DrawLine (bb.Left - xtick, y_target, bb.Left, y_target, AXIS_COLOR, ticksw);
			canvas.DrawLine (bb.Left - xtick, y_targetweight, bb.Left, y_targetweight, AXIS_COLOR, ticksw);

			canvas.DrawText (start_wt, new Point (bb.Left - xtick - vwwts.Width, y_startingweight), axis_font_, LABEL_COLOR);
			canvas.DrawText (target_wt, new Point (bb.Left - xtick - vwwtt.Width, y_targetweight), axis_font_, LABEL_COLOR);

			// Fit the target weight tick and moving weight tick on the  axis. If there are enough vertical pixels, draw the latter.

			double hmin = 0.0;
			double hmax = 0.0;
			// Finds the free vertical band between the start-weight and target-weight labels,
			// whichever of the two sits lower on screen.
			if (y_targetweight > y_startingweight) {
				hmax = y_targetweight - vwwtt.Ascent;
				hmin = y_startingweight + vwwts.Descent;
			} else {
				hmax = y_startingweight - vwwts.Ascent;
				hmin = y_targetweight + vwwtt.Descent;
			}

			// The end-weight label is drawn only if it fits in that band, and it is clamped inside
			// the band so it never overlaps the other two labels.
			if (hmax - hmin >= vwwte.Size.Height) {
				var yoff = y_target;
				if (yoff + vwwte.Descent > hmax)
					yoff = hmax - vwwte.Descent;

				if (yoff - vwwte.Ascent < hmin)
					yoff = hmin + vwwte.Ascent;
				canvas.DrawText (end_wt, new Point (bb.Left - xtick - vwwte.Width, yoff), axis_font_, LABEL_COLOR);
			}

			// Horizontal ticks and labels


			double duration = (bb.Width * 1.0) / ((d.Definition.EndDate - d.Definition.StartDate).TotalDays) * 7;

			// With wmarg 50 and 70 pixels per week, step is ceil(100 / 70) = 2, giving the labels
			// Start, Week 2, Week 4 and so on.
			int step = (int) Math.Ceiling((2 * wmarg) / duration); // Minimum interval to fit labels

			for (int i = 0; ; i += step) {
				var hposn = bb.Left + i * duration;
				if (hposn > bb.Right)
					break;
				var label = i == 0 ? start : String.Format (weekn, i);
				var vwl = graphics_.MeasureText (label, axis_font_);
				canvas.DrawLine (hposn, bb.Bottom, hposn, bb.Bottom + xtick, AXIS_COLOR, ticksw);
				canvas.DrawText (label, new Point (hposn - vwl.Width/2, bb.Bottom + xtick + vwl.Ascent),
					axis_font_, LABEL_COLOR);
			}

			// Clipping just inside the frame stops the bands and data lines from painting over the
			// axes.
			canvas.Clip (bb.GetInflated (-axisw/2));

			// And the data
			// Start by drawing the safe weight range for the patient
			if (!Double.IsNaN (d.Height)) {
				// With Height 170, ht is 2.89, so a zone edge at BMI 25 is drawn at 72.25.
				double ht = d.Height * d.Height / 10000;
				foreach (var zone in MetaData.BMI.Zones) {
					double v1 = zone.Min * ht;
					double v2 = zone.Max * ht;
					var y1 = d.yPos (bb, v1);
					var y2 = d.yPos (bb, v2);
					var zoneb = new Rect (bb.Left, y1, bb.Width, y2 - y1);
					zoneb.Normalise ();
					if (zoneb.Intersect (bb))
						canvas.FillRectangle (zoneb, zone.Color);
				}
			}
			// The goal is drawn solid from the start to the target date, then dashed at the target
			// weight out to EndDate.
			var start_target = new Point (x_start, y_startingweight);
			var end_first = new Point (x_target, y_target);
			var end_second = new Point (x_end, y_targetweight);
			var pen = new Pen (NGraphics.Colors.Red, dataw);
			var dashed = new Pen (NGraphics.Colors.Red, dataw);
			dashed.DashPattern = new List<float> (new float[] {1, 2});
			canvas.DrawLine (start_target, end_first, pen);
			canvas.DrawLine (end_first, end_second, dashed);

			// Lines joining each measurement, with data point markers
			// Line from last measurement before start of goal line
			bool have_first = false;
			double first_x = 0.0;
			double first_y = 0.0;
			if (d.LatestBefore != null) {
				have_first = true;
				first_x = d.xPos (bb, d.LatestBefore.Item1);
				first_y = d.yPos (bb, d.LatestBefore.Item2);
			}

			bool have_last = false;
			double last_x = 0.0;
			double last_y = 0.0;

			foreach (var dpoint in d.Data) {
				double x = d.xPos (bb, dpoint.Item1);
				double y = d.yPos (bb, dpoint.Item2);
				if (have_first) {
					canvas.DrawLine (first_x, first_y, x, y, LINE_COLOR, dataw);
				}
				if (have_last) {
					canvas.FillEllipse (last_x - blob, last_y - blob, 2 * blob, 2 * blob, BLOB_COLOR);
				}
				last_x = x;
				last_y = y;
				have_last = true;
				first_x = x;
				first_y = y;
				have_first = true;
			}
			if (have_last) {
				canvas.FillEllipse (last_x - blob, last_y - blob, 2 * blob, 2 * blob, BLOB_COLOR);
			}

			// The cursor and caption appear only while the touch lies within the plot's width.
			if (Double.IsNaN(cursor_) || cursor_ < bb.Left || cursor_ > bb.Right)
				return;

			canvas.Clip (rect); // We want the drawing to go outside the data area.
			canvas.DrawLine (cursor_, bb.Bottom, cursor_, bb.Top, CURSOR_COLOR, NCM (CURSOR_WIDTH));
			// Fetch date, target weight at that date, weight at that date if available
			var dfrac = d.xForxPos (bb, cursor_);
			// Actual weight is not projected forward, so past the last reading the caption shows
			// "--".
			var dweight = d.weightForX (dfrac, false);
			var target = d.targetForX (dfrac);
			var dt = d.dateForX (dfrac);
			DateTime local_dt = dt.ToLocalTime ();
			var s1 = local_dt.ToString (Catalog.GetString ("D", "Date format for Progress chart caption")); // Eg MMMM d, yyyy
			var s2 = String.Format (Catalog.GetString ("Target Weight: {0}", "Progress chart caption"), MetaData.WEIGHT.ToHumanString(target));
			var s3 = String.Format (Catalog.GetString ("Actual Weight: {0}", "Progress chart caption"), Double.IsNaN (dweight) ? "--" : MetaData.WEIGHT.ToHumanString(dweight));
			var textInfo1 = graphics_.MeasureText (s1, caption_font_);
			var textInfo2 = graphics_.MeasureText (s2, caption_font_);
			var textInfo3 = graphics_.MeasureText (s3, caption_font_);
			var margin = NCM (CAPTION_MARGIN);
			var vspace = NCM (CAPTION_SPACING);

			var cw = Math.Max (Math.Max (textInfo1.Width, textInfo2.Width), textInfo3.Width) + 2 * margin;

			if (cw > min_caption_width_)
				min_caption_width_ = cw;
			cw = min_caption_width_;
			var ch = textInfo1.Size.Height + textInfo2.Size.Height + textInfo3.Size.Height + 2 * margin + 2 * vspace;

			double tx = cursor_;
			double ty = bb.Height / 2 - ch / 2;

			var ragc = MetaData.WEIGHT.ragColor (dweight, Colors.A8_BLUE_N, Double.NaN);

			// On the right half, the caption sits left of the cursor with right-aligned text.
			// Otherwise it sits to the right with left-aligned text. In both cases the box is
			// pushed back inside the plot.
			if (dfrac >= 0.5) {
				tx = cursor_ - cw;
				if (tx < bb.Left)
					tx = bb.Left;
				canvas.FillRectangle (tx, ty, cw, ch, CAPTION_COLOR);
				var tr = tx + cw - margin;
				var ytext = ty + margin + textInfo1.Ascent;
				canvas.DrawText (s1, new Point (tr - textInfo1.Width, ytext), caption_font_, CAPTION_TEXT_COLOR);
				ytext += textInfo1.Size.Height + vspace;
				canvas.DrawText (s2, new Point (tr - textInfo2.Width, ytext), caption_font_, CAPTION_TEXT_COLOR);
				ytext += textInfo2.Size.Height + vspace;
				canvas.DrawText (s3, new Point (tr - textInfo3.Width, ytext), caption_font_, ragc);
				ytext += textInfo3.Size.Height + vspace;
			}
			else {
				if (tx + cw > bb.Right)
					tx = bb.Right - cw;
				canvas.FillRectangle (tx, ty, cw, ch, CAPTION_COLOR);
				var tl = tx + margin;
				var ytext = ty + margin + textInfo1.Ascent;
				canvas.DrawText (s1, new Point (tl, ytext), caption_font_, CAPTION_TEXT_COLOR);
				ytext += textInfo1.Size.Height + vspace;
				canvas.DrawText (s2, new Point (tl, ytext), caption_font_, CAPTION_TEXT_COLOR);
				ytext += textInfo2.Size.Height + vspace;
				canvas.DrawText (s3, new Point (tl, ytext), caption_font_, ragc);
				ytext += textInfo3.Size.Height + vspace;
			}
		}
		
		/// <summary>
		/// The chunk is rebuilt only when the definition changes or data_ has been cleared. The
		/// returned action just invalidates the view, so Draw picks up the new chunk.
		/// </summary>
		Action UpdateInner()
		{
			if (definition_ == null) {
				data_ = null;
			} else if (data_ == null || !data_.Definition.IsSameAs (definition_)) {
				data_ = new ProgressChunk (definition_);
			}

			return () => {
				Invalidate ();
			};
		}

		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			return new SizeRequest(new Xamarin.Forms.Size(1000.0, XFullHeight()));
		}
		
		/// <summary>
		/// Clearing data_ forces a rebuild even when the definition is unchanged. The set and date
		/// arguments are ignored.
		/// </summary>
		public void DataUpdated (ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			data_ = null;
			updater_.Run (0);
		}
		
		/// <summary>
		/// Keeps data_, so a matching definition reuses the chunk and only a redraw follows.
		/// </summary>
		public void ParamsUpdated (ISet<string> names)
		{
			updater_.Run (0);
		}
	}

	/// <summary>
	/// Tab host whose child pages call back into GoalSetup, GoalDelete and MeasureDone to change
	/// the stored goal and switch tabs.
	/// </summary>
	public class WeightGoalPage: TabLayout
	{
		public Event CurrentEvent { get; private set; }
		public WeightGoalObject CurrentObject { get; private set; }

		public WeightGoalPage (DateTime? target_date = null)
		{
			var today = DateTime.Today;
			var md = CommonApp.CurrentCommonApp.getDataModel ();
			// Scan for the latest weight goal. If it is current, use that.
			var ji = md.GetLatestJsonItemForType("Weight-Goal", today.AddDays(1));
			if (ji != null) {
				CurrentEvent = md.GetEventByGuid (ji.Guid); 
				// The stored goal is used only if its event's period covers today.
				if (CurrentEvent != null && CurrentEvent.EndDate >= today && CurrentEvent.StartDate <= today) {
					try {
						// JSON that fails to parse leaves CurrentObject null, so the page opens on
						// Setup.
						CurrentObject = JsonConvert.DeserializeObject<WeightGoalObject>(ji.Value);
					}
					catch (Exception) {}
				}
			}

			// Otherwise leave this as null and the first tab will be setup

			var v = new List<TabLayout.TabDefinition> () {
				new TabLayout.TabDefinition () {
					Label = Catalog.GetString ("Setup"),
					Factory = () => new WeightGoalSetup (this)
				},
				new TabLayout.TabDefinition () {
					Label = Catalog.GetString ("Progress"),
					Factory = () => new WeightGoalProgress(this, target_date)
				},
				new TabLayout.TabDefinition () {
					Label = Catalog.GetString ("Charts"),
					Factory = () => new GraphPage(TrackerGroups.CreateTrackerListForActivity("composition"), "graph-composition", false, true)
				}
			};

			// Opens Progress (tab 1) when a current goal was loaded, otherwise Setup (tab 0).
			SetTabs (v, CurrentObject == null ? 0 : 1);
		}

		public void GoalSetup(DateTime start_date, DateTime end_date, WeightGoalObject new_goal)
		{
			var jsonobj = new Dictionary<string, Object> ();
			jsonobj.Add ("Weight-Goal", new_goal);
			// The goal is saved under a new Guid, passing the current event's Guid or null when
			// there is none. The returned event becomes CurrentEvent.
			CurrentEvent = CommonApp.CurrentCommonApp.getDataModel().SetData (SourceName.Application, Guid.NewGuid(), start_date, end_date, CurrentEvent == null ? null : CurrentEvent.Guid, jsonobj,
				true);
			CurrentObject = new_goal;
			JumpToPage (1);
		}

		public void GoalDelete()
		{
			// Without a current event there is nothing to delete, but the page still returns to
			// Setup.
			if (CurrentEvent != null) {
				CommonApp.CurrentCommonApp.getDataModel ().DeleteEvent (CurrentEvent.Guid);
				CurrentEvent = null;
				CurrentObject = null;
			}
			JumpToPage (0);
		}

		/// <summary>
		/// The arguments are ignored; it always returns to the Setup tab.
		/// </summary>
		public void MeasureDone(IList<string> trackers, string source)
		{
			JumpToPage (0);
		}
		public Action HelpAction {
			get {
				return () => {
					CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage(
						"help/#/asthma/composition_drilldown",
						Catalog.GetString(String.Format("{0} Help", Title))), Direction.RightToLeft);
				};
				}
		}
	}
}
