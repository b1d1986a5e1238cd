/*
 * Two canvas views plot a SpiroResult's waveform. SpiroVTCurve draws column 2 against time, and
 * SpiroRVCurve draws r against column 2 with an optional overlay of the result's detector list.
 * Setting Result or a colour property, or a measure pass, invalidates the view, and Draw repaints
 * from scratch: background, axes, a grid scaled to rounded-up data maxima, then the curve as one
 * path drawn last. While walking the samples, each view adds a vertical marker at the bev sample
 * and at each recorded cough or stop time.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using NGraphics;
using Color = Xamarin.Forms.Color;
using Point = NGraphics.Point;
using Rect = NGraphics.Rect;
using Path = NGraphics.Path;

namespace Miberio {

  class SpiroVTCurve : NControlViewBase {

    /// <summary>
    /// Pixel layout: margin_ and axis_thickness_ offset the plot, and min_draw_ is the smallest
    /// plot extent worth drawing.
    /// </summary>
    int margin_ = 0;
    int axis_thickness_ = 3;
    int line_thickness_ = 3;
    int min_draw_ = 10;
    private Color bg_color_ = Xamarin.Forms.Color.Black, axis_color_ = Xamarin.Forms.Color.Red, curve_color_=Xamarin.Forms.Color.Yellow,
                filtcurve_color_=Xamarin.Forms.Color.White, bev_color_ = Xamarin.Forms.Color.White,
                cough_color_ = Xamarin.Forms.Color.Orange, stop_color_ = Xamarin.Forms.Color.Red,
                plateau_color_ = Xamarin.Forms.Color.White;
    private SpiroResult result_;

    public Xamarin.Forms.Color BgColor { get => bg_color_; set { bg_color_ = value; Invalidate(); }}
    public Xamarin.Forms.Color AxisColor { get => axis_color_; set { axis_color_= value; Invalidate(); }}
    public Xamarin.Forms.Color CurveColor { get => curve_color_; set { curve_color_= value; Invalidate(); }}
    public Xamarin.Forms.Color CoughColor { get => cough_color_; set { cough_color_= value; Invalidate(); }}
    public Xamarin.Forms.Color BevColor { get => bev_color_; set { bev_color_= value; Invalidate(); }}
    public Xamarin.Forms.Color PlateauColor { get => plateau_color_; set { plateau_color_= value; Invalidate(); }}
    public Xamarin.Forms.Color StopColor { get => stop_color_; set { stop_color_ = value; Invalidate(); }}

    /// <summary>
    /// Stores the reference and requests a redraw.
    /// </summary>
    public SpiroResult Result { get => result_; set { result_=value; Invalidate(); }}

    public SpiroVTCurve() : base(CommonApp.CurrentCommonApp.getGraphicsPlatform()) {
      result_ = null;
    }

    /// <summary>
    /// A measure pass also forces a redraw.
    /// </summary>
    protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint) {
      Invalidate();
      return base.OnMeasure(widthConstraint, heightConstraint);
    }

    public override void Draw(ICanvas canvas, Rect rect) {

      canvas.FillRectangle(rect, bg_color_.ToNGraphics());

      if (result_ == null || result_.wave == null) {
        return;
      }

      List<double[]> wavef = result_.wave;
      double w = rect.Width, h = rect.Height;
      // With the defaults this is 0 + 3 + 10 = 13 pixels. A smaller rect, or fewer than two
      // samples, draws only the background.
      int minimum_viable_dements = margin_ + axis_thickness_ + min_draw_;
      int n = wavef.Count;

      if (w < minimum_viable_dements || h < minimum_viable_dements || n < 2) {
        // nothing to draw.
        return;
      }
      
      // we want to scale the non-pixel things to fit our drawing area

      double width = w - margin_  - margin_ - axis_thickness_;
      // The plot extent excludes both margins and one axis thickness. For example, w 300 gives
      // width 297, and x for time t is 3 + (t/M)*297.
      double height = h - margin_ - margin_ - axis_thickness_;


      // draw axes.
      canvas.DrawLine(new Point(margin_, 0), new Point(margin_, h), axis_color_.ToNGraphics(), axis_thickness_);
      canvas.DrawLine(new Point(0, h-margin_), new Point(w, h-margin_), axis_color_.ToNGraphics(), axis_thickness_);
      // M is the last sample's time, so the time axis relies on rows being in time order.
      double M = wavef[n-1][0];
      double Vmax = -1.0E10;
      for (int i = 0; i < n; i++) {
        double v = wavef[i][2];
        if (v > Vmax) {
          Vmax = v;
        }
      }


      // Rounding up gives whole-unit scales: a 5.3 s maneuver gives M 6, so t 1.5 lands a quarter
      // of the way across. Grid lines fall at each whole unit from 0 to M-1, so none is drawn at
      // the right edge.
      Vmax = Math.Ceiling(Vmax);
      M = Math.Ceiling(M); 
      for (int i = 0; i < M; i++) {
        double x = margin_ + axis_thickness_ + (i/M)*width;
        canvas.DrawLine(new Point(x, 0), new Point(x, h), axis_color_.ToNGraphics());
      }

      for (int i = 0; i < Vmax; i++) {
        double y = margin_ + height - (i/Vmax)*height;
        canvas.DrawLine(new Point(0, y), new Point(w, y), axis_color_.ToNGraphics());
      }

      // The plateau line uses the stored time directly. The bev line below is placed at the first
      // sample whose column-2 value reaches bev.
      if (!Double.IsNaN(result_.plateau)) {
        double xt = margin_ + axis_thickness_ + (result_.plateau/M)*width;
        canvas.DrawLine(new Point(xt, 0), new Point(xt, h), plateau_color_.ToNGraphics());
      }

      var curve_line = new Path(new Pen(curve_color_.ToNGraphics(), line_thickness_));

      // bev_drawn limits the bev line to one. last_time starts at -1 so an event time of 0 still
      // matches the first sample.
      bool bev_drawn = false;
      double last_time = -1;
      for (int i = 0; i < n; i++) {
        double t = wavef[i][0], r=wavef[i][1], v=wavef[i][2];
        double x = margin_ + axis_thickness_ + (t/M)*width, y = margin_ + height - (v/Vmax)*height;

        if (i == 0) {
          curve_line.MoveTo(x, y);
        }
        else {
          curve_line.LineTo(x, y);
        }

        // are we at the bev location.  we want to draw a line at that location.
        if (!Double.IsNaN(Result.bev)) {
          double bev = Result.bev;
          if (!bev_drawn && v >= bev) {
            canvas.DrawLine(new Point(x, 0), new Point(x, h), bev_color_.ToNGraphics(), 1);
            bev_drawn = true;
          }
        }

        // are we within a cough interval?
        if (!Double.IsNaN(Result.cough_1s_time)) {
          // Each event marker is drawn once, at the event's own time, on the first sample with
          // last_time < event <= t. With samples at 0.9 and 1.0 s, a 0.95 s cough is drawn at its
          // own x during the 1.0 s sample.
          double cough_time = Result.cough_1s_time;
          if (cough_time > last_time && cough_time <= t) {
            double xp = margin_ + axis_thickness_ + (cough_time/M)*width;
            canvas.DrawLine(new Point(xp, 0), new Point(xp, h), cough_color_.ToNGraphics(), 4);
          }
        }

        // cough later 
        if (!Double.IsNaN(Result.cough_late_time)) {
          double cough_time = Result.cough_late_time;
          if (cough_time > last_time && cough_time <= t) {
            double xp = margin_ + axis_thickness_ + (cough_time/M)*width;
            canvas.DrawLine(new Point(xp, 0), new Point(xp, h), cough_color_.ToNGraphics(), 4);
          }
        }

        // stoppage 1 second.
        if (!Double.IsNaN(Result.stop_1s_time)) {
          double stop_time = Result.stop_1s_time;
          if (stop_time > last_time && stop_time <= t) {
            double xp = margin_ + axis_thickness_ + (stop_time/M)*width;
            canvas.DrawLine(new Point(xp, 0), new Point(xp, h), stop_color_.ToNGraphics(), 4);
          }
        }

        // stoppage later 
        if (!Double.IsNaN(Result.stop_late_time)) {
          double stop_time = Result.stop_late_time;
          if (stop_time > last_time && stop_time <= t) {
            double xp = margin_ + axis_thickness_ + (stop_time/M)*width;
            canvas.DrawLine(new Point(xp, 0), new Point(xp, h), stop_color_.ToNGraphics(), 4);
          }
        }
        last_time = t;
      }
      // The curve path is drawn after the markers, so it sits on top of them.
      curve_line.Draw(canvas);

    }
  }


  /// <summary>
  /// Same layout and marker rules as SpiroVTCurve, except that x is column 2 scaled by the last
  /// sample's column-2 value and y is r. The detector list is overlaid on its own vertical scale.
  /// </summary>
  class SpiroRVCurve : NControlViewBase {

    int margin_ = 0;
    int axis_thickness_ = 3;
    int line_thickness_ = 3;
    int min_draw_ = 10;
    private Color bg_color_ = Xamarin.Forms.Color.Black, axis_color_ = Xamarin.Forms.Color.Red, rcurve_color_=Xamarin.Forms.Color.Green,
                filtcurve_color_=Xamarin.Forms.Color.White, bev_color_ = Xamarin.Forms.Color.White,
                cough_color_ = Xamarin.Forms.Color.Orange, stop_color_ = Xamarin.Forms.Color.Red;
    private SpiroResult result_;

    public Xamarin.Forms.Color BgColor { get => bg_color_; set { bg_color_ = value; Invalidate(); }}
    public Xamarin.Forms.Color AxisColor { get => axis_color_; set { axis_color_= value; Invalidate(); }}
    public Xamarin.Forms.Color CurveColor { get => rcurve_color_; set { rcurve_color_= value; Invalidate(); }}
    public Xamarin.Forms.Color CoughColor { get => cough_color_; set { cough_color_= value; Invalidate(); }}
    public Xamarin.Forms.Color BevColor { get => bev_color_; set { bev_color_= value; Invalidate(); }}
    public Xamarin.Forms.Color StopColor { get => stop_color_; set { stop_color_ = value; Invalidate(); }}

    public SpiroResult Result { get => result_; set { result_=value; Invalidate(); }}

    public SpiroRVCurve() : base(CommonApp.CurrentCommonApp.getGraphicsPlatform()) {
      result_ = null;
    }

    protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint) {
      Invalidate();
      return base.OnMeasure(widthConstraint, heightConstraint);
    }

    public override void Draw(ICanvas canvas, Rect rect) {

      canvas.FillRectangle(rect, bg_color_.ToNGraphics());

      if (result_ == null || result_.wave == null) {
        return;
      }

      List<double[]> wavef = result_.wave;
      // When filt is null no overlay is drawn. Otherwise it is indexed by sample, so it needs at
      // least n entries, and NaN entries are skipped.
      List<double> filt = result_.detector;

      double w = rect.Width, h = rect.Height;
      int minimum_viable_dements = margin_ + axis_thickness_ + min_draw_;
      int n = wavef.Count;

      if (w < minimum_viable_dements || h < minimum_viable_dements || n < 2) {
        // nothing to draw.
        return;
      }
      
      // we want to scale the non-pixel things to fit our drawing area

      double width = w - margin_  - margin_ - axis_thickness_;
      double height = h - margin_ - margin_ - axis_thickness_;


      // draw axes.
      canvas.DrawLine(new Point(margin_, 0), new Point(margin_, h), axis_color_.ToNGraphics(), axis_thickness_);
      canvas.DrawLine(new Point(0, h-margin_), new Point(w, h-margin_), axis_color_.ToNGraphics(), axis_thickness_);
      double M = wavef[n-1][2];
      double Rmax = -1.0E10;
      // The start values lie far outside any data, so the first real value replaces them.
      double Filtmax=-1.0E10, Filtmin = 1.0E10;
      for (int i = 0; i < n; i++) {
        double r = wavef[i][1];
        if (r > Rmax) {
          Rmax = r;
        }
        if (filt != null) {
          double f = filt[i];
          if (!double.IsNaN(f)) {
            if (f > Filtmax) {
              Filtmax = f;
            }
            if (f < Filtmin) {
              Filtmin = f;
            }
          }
        }
      }

      // grid.
      M = Math.Ceiling(M);
      Rmax = Math.Ceiling(Rmax);
      // When detector_same_axes is false, the overlay range comes from its own data. Values
      // between -2.3 and 4.2 give Filtmin -3 and Filtmax 5, with a line at each integer from -3 to
      // 4 and a thicker one at 0.
      if (result_.detector_same_axes) {
        Filtmax = Rmax; Filtmin = 0;
      } else {
        Filtmax = Math.Ceiling(Filtmax); Filtmin = Math.Ceiling(Filtmin) - 1;
      }
      for (int i = 0; i < M; i++) {
        double x = margin_ + axis_thickness_ + (i/M)*width;
        canvas.DrawLine(new Point(x, 0), new Point(x, h), axis_color_.ToNGraphics());
      }


      // Flow grid lines come every 60 units of r: an Rmax of 420 gives lines at 0, 60 … 360.
      for (int i = 0; i < Rmax; i+=60) {
        double y = margin_ + height - (i/Rmax)*height;
        canvas.DrawLine(new Point(0, y), new Point(w, y), axis_color_.ToNGraphics());
      }

      for (int i = (int)Filtmin; i < Filtmax; i++) {
        double y = margin_ + height - ((i-Filtmin)/(Filtmax-Filtmin))*height;
        canvas.DrawLine(new Point(0, y), new Point(w, y), filtcurve_color_.ToNGraphics(), (i == 0 ? 3 : 1));
      }

      var curve_line = new Path(new Pen(rcurve_color_.ToNGraphics(), line_thickness_));

      bool bev_drawn = false;
      double last_time = -1;
      for (int i = 0; i < n; i++) {
        double t = wavef[i][0], r=wavef[i][1], v=wavef[i][2];
        // Here x follows column 2, so M is the last sample's column-2 value rounded up. y follows
        // r against the rounded-up peak.
        double x = margin_ + axis_thickness_ + (v/M)*width, y = margin_ + height - (r/Rmax)*height;

        if (i == 0) {
          curve_line.MoveTo(x, y);
        }
        else {
          curve_line.LineTo(x, y);
        }
        if (filt != null) {
          double j = filt[i];
          if (!Double.IsNaN(j)) {
            double yj = margin_ + height - ((j-Filtmin)/(Filtmax-Filtmin))*height;

            // Each overlay value becomes a short vertical tick at the sample's x.
            // line_thickness_/2 is integer division, so with 3 the tick spans yj-1 to yj+1.
            canvas.DrawLine(new Point(x, yj-line_thickness_/2), new Point(x, yj+line_thickness_/2), filtcurve_color_.ToNGraphics(), line_thickness_);
          }
        }
        // are we at the bev location.  we want to draw a line at that location.
        if (!Double.IsNaN(Result.bev)) {
          double bev = Result.bev;
          if (!bev_drawn && v >= bev) {
            canvas.DrawLine(new Point(x, 0), new Point(x, h), bev_color_.ToNGraphics(), 1);
            bev_drawn = true;
          }
        }

        // cough later 
        if (!Double.IsNaN(Result.cough_late_time)) {
          double cough_time = Result.cough_late_time;
          if (cough_time > last_time && cough_time <= t) {
            // Unlike in SpiroVTCurve, markers here sit at the x of the sample where the event time
            // is first reached, not at a position of their own, because the axis is column 2
            // rather than time.
            double xp = margin_ + axis_thickness_ + (v/M)*width;
            canvas.DrawLine(new Point(xp, 0), new Point(xp, h), cough_color_.ToNGraphics(), 4);
          }
        }
        // cough 1 second.
        if (!Double.IsNaN(Result.cough_1s_time)) {
          double cough_time = Result.cough_1s_time;
          if (cough_time > last_time && cough_time <= t) {
            double xp = margin_ + axis_thickness_ + (v/M)*width;
            canvas.DrawLine(new Point(xp, 0), new Point(xp, h), cough_color_.ToNGraphics(), 4);
          }
        }

        // stoppage later 
        if (!Double.IsNaN(Result.stop_late_time)) {
          double stop_time = Result.stop_late_time;
          if (stop_time > last_time && stop_time <= t) {
            double xp = margin_ + axis_thickness_ + (v/M)*width;
            canvas.DrawLine(new Point(xp, 0), new Point(xp, h), stop_color_.ToNGraphics(), 4);
          }
        }
        // stoppage 1 second.
        if (!Double.IsNaN(Result.stop_1s_time)) {
          double stop_time = Result.stop_1s_time;
          if (stop_time > last_time && stop_time <= t) {
            double xp = margin_ + axis_thickness_ + (v/M)*width;
            canvas.DrawLine(new Point(xp, 0), new Point(xp, h), stop_color_.ToNGraphics(), 4);
          }
        }
        last_time = t;
      }
      curve_line.Draw(canvas);

    }
  }
}
