/*
 * A horizontal line piece whose vertical edges come from its center line and its thickness. Its
 * horizontal ends are stored directly, so setting Left or Right changes its length.
 */
using NGraphics;

namespace Miberio
{
	public class HLineBit : IBit
	{
		/// <summary>
		/// Half the stroke thickness, so Top and Bottom are the center line minus or plus this
		/// value.
		/// </summary>
		protected double _w;
		protected double _y;
		protected double _left;
		protected double _right;

		public Color Color { get; set; }

		public HLineBit(double w)
		{
			Color = Colors.A8_BLUE_N;
			_w = w / 2;
		}

		public void Draw(ICanvas ctx)
		{
			ctx.DrawLine(_left, _y, _right, _y, Color, _w*2);
		}

		public double Left
		{
			get { return _left;  }
			set { _left = value; }
		}

		public double Right
		{
			get { return _right; }
			set { _right = value;  }
		}

		public double Top
		{
			get { return _y - _w; }
			// With a constructor width of 4 (_w=2), setting Top=10 puts the line center at 12 and
			// Bottom at 14.
			set { _y = value + _w;  }
		}

		public double Bottom
		{
			get { return _y + _w; }
			set { _y = value - _w;  }
		}

		public double CenterY
		{
			get { return _y; }
			set { _y = value; }
		}
		public double CenterX
		{
			get { return (_left+_right)/2; }

			// Moves the line and keeps its length: ends 0..20 recentred at 50 become 40..60.
			set { double d = _right - _left; _left = value - d / 2; _right = value + d / 2; }
		}
	}
}
