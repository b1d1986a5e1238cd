using System;

namespace Miberio
{
	/// <summary>
	/// Spirometry summary: the latest lung-function readings (PEF, FEV1, FVC...) on or before
	/// the chosen day, laid out as the composition summary.
	/// </summary>
	public class SpirometrySummary : CompositionSummary
	{
		public SpirometrySummary (DateTime? target_date = null) : base (target_date, "lungfunc")
		{
		}
	}
}
