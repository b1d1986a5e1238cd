/*
 * Holds a metric flag and, for weight, height, glucose and hbac1, both a units value and its raw
 * string form.
 */
namespace Miberio
{
	public class UnitsCache
	{
		public bool metric;
		public SelviTro.ExtendedUnits weight_units;
		public SelviTro.ExtendedUnits height_units;
		public SelviTro.ExtendedUnits glucose_units;
		public SelviTro.ExtendedUnits hbac1_units;
		public string weight_units_raw;
		public string height_units_raw;
		public string glucose_units_raw;
		public string hbac1_units_raw;
	}
}
