using NGraphics;

namespace Miberio
{
	/// <summary>
	/// Draws a set of placed bits onto one canvas, in the order given.
	/// </summary>
	public static class Bits
	{
		public static void DrawBits (ICanvas ctx, params IBit[] bits)
		{
			foreach (IBit b in bits)
				b.Draw (ctx);
		}
	}
}
