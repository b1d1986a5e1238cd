/*
 * Estimates basal metabolic rate from weight and height, from age at each sample's date, and from
 * gender, with date of birth and gender read from the data model. If those are unset, gender
 * defaults to "M" and date of birth to thirty years before construction.
 */
using System;
using System.Collections.Generic;
using NGraphics;
using Vernacular;
using SelviTro;

namespace Miberio.Graph
{
	public class BMRSource : DerivedSource
	{
		static List<string> sources = new List<string>{ "Weight", "Height" };

		public BMRSource (Factory factory, double avg, double bs, double v)
			: base (factory, MetaData.BMR, avg, bs, v, sources)
		{
			this.male_ = factory.DataModel.GetParameter ("user-gender", "M") == "M";
			this.dob_ = factory.DataModel.GetDateParameter ("user-dateofbirth", DateTime.Now.AddYears (-30));
		}

		bool male_;
		DateTime dob_;

		protected override double CalculateValue (DateTime date, double[] values)
		{
			// Age is in years, found by dividing elapsed days by 365. Example for a male: weight
			// 70, height 175 and age 30 give 700 + 1093.75 − 150 + 5 = 1648.75.
			double age = (date.ToLocalTime () - dob_.ToLocalTime ()).TotalDays / 365.0;
			double weight = values [0];
			double height = values [1];
			return 10.0 * weight + 6.25 * height - 5 * age + (male_ ? 5 : -161);
		}
	}
}
