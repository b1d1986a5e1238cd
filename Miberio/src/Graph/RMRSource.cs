/*
 * Estimates a resting rate from weight and fat percentage, read in that order from the Weight and
 * Fat series.
 */
using System;
using NGraphics;
using System.Collections.Generic;
using SelviTro;

namespace Miberio.Graph
{
	public class RMRSource : DerivedSource
	{
		static List<String> sources = new List<string>{
			"Weight",
			"Fat"
		};
		public RMRSource (
			Factory factory,double avg, double bs, double v
		)
		:
			base(factory, MetaData.RMR, avg, bs, v, sources)
		{
		}

		override protected double CalculateValue(DateTime date, double []values)
		{

//           RMR = 370 + (21.6 * fat-free matter (kg)
			double fat = values[1]/100;
			double weight = values [0];
			// A weight of 80 and fat of 25 give 60 non-fat, so the result is 370 + 1296 = 1666.
			double non_fat_weight = weight-weight*fat;

			return 370 + 21.6 * non_fat_weight;
		}
	}
}
