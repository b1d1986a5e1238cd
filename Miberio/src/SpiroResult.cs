/*
 * Holds one spirometry maneuver's reported figures and, once its waveform is assigned, derives
 * quality markers from it. Setting wave runs Analyse, which replays every sample through a fresh
 * CoughStopDetector via the closure from MakeProcessor, locates the plateau and peak, and
 * back-extrapolates from the peak to compute bev. The acceptability checks then combine bev_ok
 * with cough and stop times split at the one-second mark. Each derived time, bev and plateau stays
 * NaN when not found, and the *_detected properties just test for NaN.
 */
using System;
using System.Collections.Generic;

namespace Miberio {

using ListArr=List<double[]>;

public class SpiroResult {

  public enum ReferenceStandard { ERS = 1, KNUDSON = 2, USA = 3 }

  public bool bev_ok { get; private set; }
  public int mtype; // maneuver type
  public bool has_plateau {
    get {
      return !double.IsNaN(plateau);
    }
  }
  public DateTime ts;
  public bool male;
  public int age;
  public int height;
  public ReferenceStandard std;
  public bool drug;
  public double fvc;
  public double fev1;
  public double fev1_fvc;
  public double pef;
  public double fef25;
  public double fef50;
  public double fef75;
  public double fef2575;
  public int peft;
  public int evo;

  ListArr wave_;

  public bool cough_detected_1s { get => !double.IsNaN(cough_1s_time); }
  public bool stop_detected_1s { get => !double.IsNaN(stop_1s_time); }
  public bool cough_detected_late { get => !double.IsNaN(cough_late_time); }
  public bool stop_detected_late { get => !double.IsNaN(stop_late_time); }

  public double cough_1s_time { get; private set; } = double.NaN;
  public double stop_1s_time { get; private set; } = double.NaN;
  public double stop_late_time { get; private set; } = double.NaN;
  public double cough_late_time { get; private set; } = double.NaN;
  public double bev { get; private set; } = double.NaN;
  public double plateau { get; private set; } = double.NaN;
  public List<double> detector { get; private set; }
  public readonly bool detector_same_axes = false;

  /// <summary>
  /// FEV1 needs a waveform, an acceptable bev and no cough or stop before 1 s; later events do not
  /// count here.
  /// </summary>
  public bool IsUsableForFEV1() {
    return ((wave_ != null) && bev_ok && !stop_detected_1s && !cough_detected_1s);
  }
  public bool IsAcceptableForFEV1() {
    return IsUsableForFEV1();
  }
  public bool IsUsableForFVC() {
    return ((wave_ != null) && bev_ok && !stop_detected_1s);
  }
  /// <summary>
  /// With best_fvc given, an FVC within 0.15 of it still passes: best 3.20 and fvc 3.10 differ by
  /// 0.10 and pass, while 3.00 fails.
  /// </summary>
  public bool IsAcceptableForFVC(double best_fvc=double.NaN) {
    // may relax more if fvc not as large as best.
    if (IsUsableForFVC() && !stop_detected_late) {
      if (double.IsNaN(best_fvc))
        return true;
      if (fvc >= best_fvc)
        return true;
      if ((best_fvc - fvc) <= 0.15)
        return true;
    }
    return false;
  }
  public bool SavedAcceptabilityForFVC { get; set; }

  public string ToString() {
    return string.Format("mtype={0}, ts={1}, male={2}, age={3}, height={4}, std={5}, drug={6}, fvc={7}, fev1={8}, fev1_fvc={9}, pef={10}, fef25={11}, fef50={12}, fef75={13}, fef2575={14}, peft={15}, evo={16} plateau={17} bev={18}", 
            mtype, ts, male, age, height, std, drug, fvc, fev1, fev1_fvc, pef, fef25, fef50, fef75, fef2575, peft, evo, plateau, bev);
  }

   /// <summary>
   /// Assigning wave reruns Analyse, which reads fvc for the bev threshold, so fvc should be set
   /// first. Rows are read as [0]=time, [1]=r, [2]=v.
   /// </summary>
   public List<double[]> wave {
    get => wave_;
    set {
       wave_ = value;
       Analyse();
    }
  }

  /// <summary>
  /// Linearly interpolates column 2 at time t: from zero up to the first sample, then between
  /// neighbouring samples. t &lt;= 0 gives 0, and t past wave_[Count-2][0] gives NaN.
  /// </summary>
  private double interpolate_volume(double t) {
    if (t <= 0)
      return 0;
    if (t <= wave_[0][0]) {
      return (wave_[0][2])*t / wave_[0][0];
    }
    for (int i = 0; (i < wave_.Count - 2); i++)
      if (t <= wave_[i+1][0]) {
        return (wave_[i][2]) + 
                 (t - wave_[i][0])*(wave_[i+1][2] - wave_[i][2]) / (wave_[i+1][0] - wave_[i][0]);
      }
    return Double.NaN;
  }

  /// <summary>
  /// Each call builds its own detector, so no detector state carries across analyses. The closure
  /// keeps only the first cough and first stop before 1 s and the first of each at or after 1 s.
  /// </summary>
  private  Action<double,double,double,bool> MakeProcessor() { 
    var detector = new CoughStopDetector();
    return (double _t0, double _r0, double _v0, bool _last) => {
      CoughStopDetector.Output event_;
      double flow;
      event_ = detector.inject(_r0, _v0, _last, out flow);
      if (event_ == CoughStopDetector.Output.COUGH) {
        if (double.IsNaN(cough_1s_time) && _t0 < 1.0) {
          cough_1s_time = _t0;
        } else if (double.IsNaN(cough_late_time) && _t0 >= 1.0) {
          cough_late_time = _t0;
        }
      } 
      if (event_ == CoughStopDetector.Output.STOP) {
        if (double.IsNaN(stop_1s_time) && _t0 < 1.0) {
          stop_1s_time = _t0;
        } else if (double.IsNaN(stop_late_time) && _t0 >= 1.0) {
          stop_late_time = _t0;
        }
      } 
    };
  }

  private void Analyse() {
    bev = Double.NaN;
    plateau = Double.NaN;
    bev_ok = false;
    cough_1s_time = Double.NaN;
    cough_late_time = Double.NaN;
    stop_1s_time = Double.NaN;
    stop_late_time = Double.NaN;
    int n = wave_.Count;
    if (n < 2) {
      return; // no bev
    }

    double vmax = -1E10;
    int max_position = -1;
    int snap_position = -1;

    var obj = MakeProcessor();

    for (int i = 0; i < n; i++) {
      double t = wave[i][2], r = wave[i][1], time = wave[i][0];
      if (max_position < 0 || r > vmax) {
        max_position = i;
        vmax = r;
      }
      // Plateau search: the first sample i whose column-2 value rises at most 0.025 by the first
      // later sample at least 1 s ahead. When no sample lies 1 s ahead, i is skipped.
      if (snap_position < 0) {
        // have we just traveled <= 25mls a z/20 caps?
        for (int j = i; j < n; j++) {
          if (wave[j][0] >= wave[i][0]+1.0) {
            // it looks like the test is >= 1s long
            if (wave[j][2] - t <= 0.025) {
              snap_position = i;
            }
            break;
          }
        }
      }
      obj(time, r, t, i == n - 1);
    }

    if (max_position >= 0) {
      // The peak r is divided by 60 before it serves as the slope of the back-extrapolation line.
      vmax /= 60;
    }

    if (snap_position >= 0) {
      plateau = wave_[snap_position][0];
    }

    if (max_position >= 0) {
      // bev0 = t0 - r0/vmax is where a line of slope vmax through (t0, r0) reaches zero. A peak r
      // of 360 gives vmax 6, and r0 0.9 at t0 0.2 then gives bev0 0.05. bev is column 2
      // interpolated at that time, and a bev0 at or below zero gives 0.
      double r0 = wave_[max_position][2];
      double t0 = wave_[max_position][0];

      // bev is from x=V,y=0 => (0,y) => (V+x)*vmax=r0 => x = -(r0 - vmax*v0)/vmax
      double bev0 = -(r0 - vmax*t0)/vmax;
      bev = interpolate_volume(bev0);
      // The threshold is the larger of 0.1 and 5% of fvc: fvc 4.0 gives 0.2, fvc 1.5 gives 0.1. A
      // NaN bev fails the comparison and leaves bev_ok false.
      double bev_thres = Math.Max(100/1000.0, 0.05*fvc);
      if (this.bev <= bev_thres)
        this.bev_ok = true;

    }
  }
}

}
