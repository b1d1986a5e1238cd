/*
 * Derives body mass index from weight and height. The derived-source base walks its source
 * trackers in this list's order, which is what makes values[0] the weight and values[1] the
 * height.
 */
using System;
using System.Collections.Generic;
using NGraphics;
using Vernacular;

namespace Miberio.Graph
{
	public class BMISource : DerivedSource
	{
		static List<string> sources = new List<string>{ "Weight", "Height" };

		public BMISource (Factory factory, double avg, double bs, double v)
			: base (factory, MetaData.BMI, avg, bs, v, sources)
		{
		}

		public override string captionForYWithMeta (DateTime d, Datum y, DerivedMeta s, bool force_metric)
		{
			// The caption puts the input weight first and the computed index in parentheses, and
			// both follow force_metric.
			double v = CalculateValue (d, s.values);
			string bmi;
			string weight;
			if (force_metric) {
				bmi = tracker_.ToMetricString (v);
				weight = MetaData.WEIGHT.ToMetricString (s.values [0]);
			} else {
				bmi = tracker_.ToHumanString (v);
				weight = MetaData.WEIGHT.ToHumanString (s.values [0]);
			}
			return string.Format ("{0} ({1})", weight, bmi);
		}

		protected override double CalculateValue (DateTime date, double[] values)
		{
			double height = values [1];
			double weight = values [0];
			if (height <= 0)
				return 0;
			// Example: weight 70 and height 175 give 70 × 10000 / 30625 ≈ 22.86; a zero or
			// negative height returns 0 instead of dividing.
			return weight * 10000.0 / (height * height);
		}
	}
}
