/*
 * One bar of a zone: position x, height value y and fill color c.
 */
using Newtonsoft.Json;
using Vernacular;

using SelviTro;


namespace Miberio
{
	public class SleepPoint
	{
		public double			x;
		public double			y;
		public NGraphics.Color 	c;
	}
}
