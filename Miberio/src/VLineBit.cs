/*
 * A vertical line piece whose horizontal edges come from its center line and its thickness. Its
 * top and bottom ends are stored directly, so setting Top or Bottom changes its length.
 */
using NGraphics;

namespace Miberio
{
	public class VLineBit : IBit
	{
		/// <summary>
		/// Half the stroke thickness; Left and Right are the center line minus or plus this value.
		/// </summary>
		protected double _w;
		protected double _x;
		protected double _top;
		protected double _bottom;

		public Color Color { get; set; }

		public VLineBit(double w)
		{
			Color = Colors.A8_BLUE_N;
			_w = w / 2;
		}

		public void Draw(ICanvas ctx)
		{
			ctx.DrawLine(_x, _top, _x, _bottom, Color, _w*2);
		}

		public double Left
		{
			get { return _x-_w;  }
			// With a width of 6 (_w=3), setting Left=10 puts the center at 13 and Right at 16.
			set { _x = value+_w;  }
		}

		public double Right
		{
			get { return _x+_w; }
			set { _x = value - _w;  }
		}

		public double Top
		{
			get { return _top; }
			set { _top = value; }
		}

		public double Bottom
		{
			get { return _bottom; }
			set { _bottom = value; }
		}

		public double CenterX
		{
			get { return _x; }
			set { _x = value; }
		}
		public double CenterY
		{
			get { return (_top+_bottom)/2; }
			// Moves the line and keeps its length, the same way HLineBit.CenterX does.
			set { double d = _bottom - _top; _top = value - d / 2; _bottom = value + d / 2; }
		}
	}
}
