using System;

namespace Miberio {
/// <summary>
/// Flags coughs and stops from a stream of flow and volume samples, using a 3N-sample sliding
/// window.
/// </summary>
public class CoughStopDetector {

  public enum State { IDLE, STOP, COUGH } ;
  public enum Output { NONE, STOP, COUGH } ;
  int size_;
  int nsamples_;
  double[] rbuffer_;
  double[] vbuffer_;
  State state_;

  readonly int N = 10;
  readonly double DIP = 0.5;
  readonly double STOP_SLOPE = -6.0;
  readonly double STOP_THRESHOLD = 1.0;

  public CoughStopDetector() {
    size_ = N*3;
    state_ = State.IDLE;
    rbuffer_ = new double[size_];
    vbuffer_ = new double[size_];
    nsamples_ = 0;
  }

  /// <summary>
  /// Least-squares slope of flow against volume over the newest N samples; NaN or infinite if
  /// volume does not change across them.
  /// </summary>
  private double slope() {
    // the last N samples sit at the end of the buffers

    double vsum = 0, rsum = 0, num = 0, denom = 0;

    for (int ci = size_ - N; ci < size_; ci++) {
      rsum += rbuffer_[ci];
      vsum += vbuffer_[ci];
    }
    rsum /= N;
    vsum /= N;

    for (int ci = size_ - N; ci < size_; ci++) {
      num += (rbuffer_[ci] - rsum) * (vbuffer_[ci]-vsum);
      denom += (vbuffer_[ci]-vsum)*(vbuffer_[ci]-vsum);
    }

    // r with respect to v.
    return num/denom;
  }
  public Output inject(double r, double v, bool last, out double f) {
    Output output = Output.NONE;
    f = 0;
    // shift the buffers
    Array.Copy(vbuffer_, 1, vbuffer_, 0, size_-1);
    Array.Copy(rbuffer_, 1, rbuffer_, 0, size_-1);
    vbuffer_[size_-1] = v;
    rbuffer_[size_-1] = r;
    nsamples_ += 1;
    if (nsamples_ > size_)
      nsamples_ = size_;

    // A stop is armed when flow is under 1 and dropping steeply against volume; it is reported
    // later, once the window averages confirm it.
    if (nsamples_ >= N) {
      // we are at the end of a window.
      // have we stopped? the last samples are < 1 and slope is very negative.
      double rv_slope = slope();
      if (r < STOP_THRESHOLD && rv_slope < STOP_SLOPE && state_ == State.IDLE) {
        state_ = State.STOP;
      }
    }

    // Once the window is full it is split into three N-sample averages, from oldest to newest.
    if (nsamples_ >= size_) {
      double max_current = 0, max_left = 0, max_right = 0;

      for (int i = 0; i < N; i++) {
        max_current += rbuffer_[i+0*N];
        max_left += rbuffer_[i+1*N];
        max_right += rbuffer_[i+2*N];
      }
      max_current /= N;
      max_left /= N;
      max_right /= N;


      // we have a full window so we can typecheck
      // we use cough with smallest dip across invertal.
      if (Math.Max(0, Math.Min(max_right - max_left, max_current - max_left)) >= DIP) {
        if (state_ == State.IDLE || state_ == State.STOP) {
          // make sure that we didn't go from idle to stop then cough
          state_ = State.COUGH;
          output = Output.COUGH;
        }
      }

      // if max_right is nearest then a stop is possible.
      if (max_right > max_left && max_left > max_current && state_ == State.STOP) {
        output = Output.STOP;
        state_ = State.IDLE;
      }

      // if max_left is nearest then a stop is possible.
      if (max_right < max_left && max_left < max_current && state_ == State.COUGH) {
        state_ = State.IDLE;
      }
    }

    // A stop still pending at the final sample is reported so that it is not lost.
    if (last && state_ == State.STOP) {
        output = Output.STOP;
    }
    return output;
  }
}
}
