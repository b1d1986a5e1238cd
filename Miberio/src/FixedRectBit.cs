/*
 * Keeps a bit's placement in one Rect. Edge and centre setters move only X or Y, offset by the
 * width or height, so the size never changes; Position replaces the whole rectangle and SetSize
 * changes the size only. Draw does nothing unless a subclass overrides it.
 */
using NGraphics;

namespace Miberio
{
	/// <summary>
	/// A bit of fixed size: setting an edge or the centre moves it, keeping its width and height.
	/// </summary>
	public class FixedRectBit : IBit
	{
		protected Rect _position;

		public FixedRectBit(double width, double height)
		{
			_position = new Rect(0, 0, width, height);
		}

		protected void SetSize(double width, double height)
		{
			_position.Width = width;
			_position.Height = height;
		}

		public Rect Position
		{
			get { return _position; }
			set { _position = value; }
		}

		public virtual void Draw(ICanvas ctx)
		{

		}

		public double Left
		{
			get { return _position.X; }
			set { _position.X = value; }
		}
		public double Right
		{
			get { return _position.Right; }
			// With width 20, setting Right to 100 puts X at 80.
			set { _position.X = value - _position.Width; }
		}
		public double Top
		{
			get { return _position.Top; }
			set { _position.Y = value; }
		}
		public double Bottom
		{
			get { return _position.Bottom; }
			set { _position.Y = value - _position.Height; }
		}
		public double CenterX
		{
			get { return _position.X+_position.Width/2; }
			// With width 20, setting CenterX to 50 puts X at 40.
			set { _position.X = value - _position.Width/2; }
		}
		public double CenterY
		{
			get { return _position.Y+_position.Height/2; }
			set { _position.Y = value - _position.Height/2; }
		}
	}
}
