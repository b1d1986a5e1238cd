/*
 * Fills a right-pointing triangle, w/2 wide and high, whose vertical edge sits at Left and whose
 * tip is at CenterX; Draw rebuilds its points on each call.
 */
using NGraphics;

namespace Miberio
{
    public class TriangleBit : IBit
    {
        protected double _w;
        protected double _x;
        protected double _top;
        protected double _bottom;

        public Point[] _points;

        public Color Color { get; set; }

        public TriangleBit(double w)
        {
            // Half the width; e.g. w = 20 puts Left at _x - 10 and makes the triangle 10 by 10.
            _w = w / 2;
            _points = new Point[4];
        }

        public void Draw (ICanvas ctx)
        {
            _points[0] = new Point(Left, Top);
            _points[1] = new Point(Left, Top + _w);
            _points[2] = new Point(Left + _w, Top + _w / 2.0);
			// Repeating the first point yields one MoveTo, three LineTo and a ClosePath.
			_points[3] = _points[0];

			PathOp[] ops = new PathOp[_points.Length + 1];
			ops[0] = new MoveTo(_points[0]);
			for ( int i = 1; i < _points.Length; i++ )
			{
				ops[i] = new LineTo(_points[i]);
			}
			ops[_points.Length] = new ClosePath();

			ctx.FillPath(ops, Color);
        }

        public double Left { get { return _x - _w; } set { _x = value + _w; } }
        public double Right { get { return _x + _w; } set { _x = value - _w; } }
        public double Top { get { return _top; } set { _top = value; } }
        public double Bottom { get { return _bottom; } set { _bottom = value; } }

        public double CenterX { get { return _x; } set { _x = value; } }
        /// <summary>
        /// Setting CenterY keeps the height: top 0, bottom 10, value 20 gives top 15, bottom 25.
        /// </summary>
        public double CenterY { get { return (_top + _bottom) / 2.0; } set { double qh = _bottom - _top; _top = value - qh / 2; _bottom = value + qh / 2;  } }
    }
}
