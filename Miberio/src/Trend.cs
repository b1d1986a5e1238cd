/*
 * Holds the three asset name strings for up, down and unchanged trends.
 */
namespace Miberio
{
	public static class Trend
	{
		public static readonly string UP = "arrow_up";
		public static readonly string DOWN = "arrow_down";
		public static readonly string SAME = "arrow_side";
	}
}
