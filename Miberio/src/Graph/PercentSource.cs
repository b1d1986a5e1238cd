/*
 * Derives a percentage from two series read in order: the primary tracker's value and its target
 * value. Readings of 30 and 120, for example, give 25, and the target line sits at 100.
 */
using System;
using NGraphics;
using System.Collections.Generic;
using SelviTro;

namespace Miberio.Graph
{
	public class PercentSource : DerivedSource
	{
		private MetaData primary_;

		private static List<String> GetSources(MetaData primary)
		{
			return new List<string>
			{
				primary.Tracker,
				primary.TargetKey
			};
		}

		public PercentSource
		(
			MetaData derived,
			MetaData primary,
			Factory factory, double avg, double bs, double v
		)
		:
			base(factory,derived,  avg, bs, v, GetSources(primary))
		{
			primary_ = primary; 
		}

		override protected double CalculateValue(DateTime date, double []values)
		{
			// A zero, negative or NaN denominator gives 0 instead of a division.
			if (!(values [1] > 0))
				return 0;
			double ret;
			ret = 100 * values [0] / values [1];
			return ret;
		}

		public override void visitTarget (Action<double, Color> receiver)
		{
			receiver.Invoke(100, targetColor);
		}

		public override string captionForYWithMeta (DateTime d, Datum y, DerivedMeta s, bool force_metric)
		{
			var dv = CalculateValue(d, s.values );
			string denom_s, num_s;
			if (force_metric)
			{
				denom_s = tracker_.ToMetricString (dv);
				num_s = primary_.ToMetricString(s.values[0]);
			}
			else
			{
				denom_s = tracker_.ToHumanString(dv);
				num_s = primary_.ToHumanString(s.values[0]);
			}
			// The caption shows the primary reading in its own units, then the computed percentage
			// in brackets.
			return String.Format
			(
				"{0} ({1})",
				num_s,
				denom_s
			);				
		}
	}
}
