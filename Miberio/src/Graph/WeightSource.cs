/*
 * A weight tracker source whose zones and colors follow BMI when a height has been recorded, and
 * the weight tracker's own zones and colors otherwise. The BMI zones are converted to weight
 * bounds once, in the constructor.
 */
using System;
using NGraphics;
using System.Collections.Generic;
using SelviTro;

namespace Miberio.Graph
{
	public class WeightSource : TrackerSource
	{
		double height_;
		List<MetaDataZone> zones_;

		public WeightSource (
			Factory factory,double avg, double bs, double v
		)
		: 
			base(factory, MetaData.WEIGHT, avg, bs, v)
		{
			height_ = DataModel.GetLatestNumericValueForType("Height",Double.NaN, -1, null);
			if (!Double.IsNaN(height_)) {
				zones_ = new List<MetaDataZone>();
				foreach (var z in MetaData.BMI.Zones)
				{
					zones_.Add
						(
							new MetaDataZone
							{
								Min = weightForBMI(z.Min),
								Max = weightForBMI(z.Max),
								Color = z.Color
							}
						);
				}
			}
		}



		override protected bool IsChangeSignificant(ISet<String> change)
		{
			// A new Height reading counts as a relevant change, in addition to the base keys.
			if (change.Contains("Height"))
				return true;
			return base.IsChangeSignificant(change);
		}


		double bmiForWeight(double weight)
		{
			// With a height of 180, a weight of 81 maps to a BMI of 25, and weightForBMI maps it
			// back.
			return weight*10000/(height_ * height_);
		}

		double weightForBMI(double bmi)
		{
			return bmi * (height_ * height_) / 10000.0;
		}

		public override void visitZones(Action<double, double, Color> receiver)
		{
			if (zones_!=null)
			{
				foreach (var z in zones_)
				{
					receiver.Invoke(z.Min, z.Max, z.Color);
				}
			}
			else
			{
				base.visitZones(receiver);
			}
		}

		public override Color colorForY (double y, Color def)
		{
			if(Double.IsNaN(height_))
				return base.colorForY(y, def);
			var bmi = bmiForWeight (y);
			// Colors are judged on the BMI scale, with no target.
			return MetaData.BMI.ragColor(bmi, def, Double.NaN);
		}
	}
}
