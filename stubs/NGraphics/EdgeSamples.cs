// Stand-in for NGraphics: EdgeSamples, written from the project's callers (IEdgeSampleable in Drawing.cs).
namespace NGraphics
{
	/// <summary>
	/// The points sampled around the edge of a shape's mass, in counter-clockwise order.
	/// </summary>
	public class EdgeSamples
	{
		public Point[] Points { get; set; }
	}
}
