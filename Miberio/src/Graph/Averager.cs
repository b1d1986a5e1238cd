/*
 * Groups a stream of samples into integer buckets along an x axis and hands each finished bucket
 * to a caller-supplied emitter. Accumulator and DoubleAccumulator multiply the start coordinate
 * before flooring it and emit sums. Averager floors the raw start and emits the mean, while
 * NullAverager forwards every sample unchanged. A bucket is emitted only when the floored
 * coordinate changes or flush is called, so callers should feed samples grouped by bucket and must
 * call flush after the last one.
 */
using System;
using Vernacular;
using Xamarin.Forms;

namespace Miberio.Graph
{
	public class Accumulator
	{
		public Accumulator (double multiplier, Action<double, double, double> emitter)
		{
			emitter_ = emitter;
			multiplier_ = multiplier;
			current_total_ = 0;
			current_count_ = 0;
		}

		public void inject (double d_start, double d_end, double v)
		{
			// Example: with multiplier 4 and d_start 2.3 the bucket is floor(9.2) = 9, which flush
			// later reports as the range 2.25 to 3.25; d_end plays no part in bucketing.
			double current_b = Math.Floor (multiplier_ * d_start);
			if (current_b != current_bucket_) {
				flush ();
				current_bucket_ = current_b;
			}
			current_total_ += v;
			current_count_ += 1;
		}

		public void flush ()
		{
			if (current_count_ > 0) {
				// The emitted value is the running sum of the bucket, not a mean.
				emitter_ (current_bucket_ / multiplier_, 1 + current_bucket_ / multiplier_,
				         current_total_);
			}
			current_count_ = 0;
			current_total_ = 0;
		}

		Action<double, double, double> emitter_;
		/// <summary>
		/// NaN never compares equal, so the first inject always takes the flush branch, and that
		/// flush emits nothing because the count is still zero.
		/// </summary>
		double current_bucket_ = double.NaN;
		double current_total_;
		double current_count_;
		double multiplier_;
	}

	public class DoubleAccumulator
	{
		public DoubleAccumulator (double multiplier, Action<double, double, double, double> emitter)
		{
			emitter_ = emitter;
			multiplier_ = multiplier;
			current_total1_ = 0;
			current_total2_ = 0;
			current_count_ = 0;
		}

		public void inject (double d_start, double d_end, double v1, double v2)
		{
			double current_b = Math.Floor (multiplier_ * d_start);
			if (current_b != current_bucket_) {
				flush ();
				current_bucket_ = current_b;
			}
			current_total1_ += v1;
			current_total2_ += v2;
			current_count_ += 1;
		}

		public void flush ()
		{
			if (current_count_ > 0) {
				emitter_ (current_bucket_ / multiplier_, 1 + current_bucket_ / multiplier_,
				          current_total1_, current_total2_);
			}
			current_count_ = 0;
			current_total1_ = 0;
			current_total2_ = 0;
		}

		Action<double, double, double, double> emitter_;
		double current_bucket_ = double.NaN;
		double current_total1_;
		double current_total2_;
		double current_count_;
		double multiplier_;
	}

	public class NullAverager : IAverager
	{
		public NullAverager (Action<double, double, double, object> emitter)
		{
			emitter_ = emitter;
		}

		Action<double, double, double, object> emitter_;

		public void inject (double x_start, double x_end, double v, object o)
		{
			// No bucketing happens here: each sample is emitted at once, so flush has nothing to
			// do.
			emitter_ (x_start, x_end, v, o);
		}

		public void flush ()
		{
		}
	}

	public class Averager : IAverager
	{
		public Averager (Action<double, double, double, object> emitter)
		{
			emitter_ = emitter;
			current_total_ = 0;
			current_count_ = 0;
		}

		Action<double, double, double, object> emitter_;
		double current_bucket_ = double.NaN;
		double current_total_;
		double current_count_;

		public void inject (double x_start, double x_end, double v, object o)
		{
			// Example: x_start -3.4 floors to -4, so the sample joins bucket [-4, -3).
			double current_x = Math.Floor (x_start);
			if (current_x != current_bucket_) {
				flush ();
				current_bucket_ = current_x;
			}
			current_total_ += v;
			current_count_ += 1;
		}

		public void flush ()
		{
			if (current_count_ > 0) {
				// Example: readings of 120 and 130 in one bucket emit 125 over [bucket, bucket +
				// 1), with no per-sample object.
				emitter_ (current_bucket_, current_bucket_ + 1, 
				          current_total_ / current_count_, null);
			}
			current_count_ = 0;
			current_total_ = 0;
		}
	}
}
