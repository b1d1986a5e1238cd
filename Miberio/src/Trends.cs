using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// The trend arrow shown beside a latest value, from the reading before it.
	/// </summary>
	public static class Trends
	{
		public static ImageSource GetTrendArrow (double current, double previous)
		{
			if (current > previous)
				return ImageSource.FromFile (Trend.UP);
			if (current < previous)
				return ImageSource.FromFile (Trend.DOWN);
			return ImageSource.FromFile (Trend.SAME);
		}
	}
}
