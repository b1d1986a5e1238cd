/*
 * Defines the IBit contract for drawable pieces, which is a Draw call plus edge and center
 * coordinates that can be read or assigned, and a base implementation backed by one rectangle.
 * Assigning an edge moves only that edge and resizes the rectangle. Assigning a center moves the
 * rectangle and keeps its size.
 */
using NGraphics;

namespace Miberio
{
	public interface IBit
	{
		void Draw(ICanvas ctx);
		double Left {get; set;}
		double Right {get; set;}
		double Top {get; set;}
		double Bottom {get; set;}
		double CenterX {get; set;}
		double CenterY {get; set;}
	}

	public class FlexibleRectBit : IBit
	{
		/// <summary>
		/// Holds both origin and size; every edge and center accessor reads or writes through it.
		/// </summary>
		protected Rect _position;

		public FlexibleRectBit() 
		{
			_position = new Rect(0, 0, 0, 0);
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
			// Keeps the right edge fixed while the left edge moves: with X=10 and Width=20 (Right
			// 30), setting Left=15 gives X=15 and Width=15.
			set { double r = Right; _position.X = value; Right = r;  }
		}
		public double Right
		{
			get { return _position.Right; }
			// Changes only the width, so the left edge stays put.
			set {  _position.Width = value-_position.X; }
		}
		public double Top
		{
			get { return _position.Top; }
			// Captures Bottom before moving Y so the bottom edge stays fixed, the same way Left
			// does.
			set { double r = Bottom;_position.Y = value; Bottom = r; }
		}
		public double Bottom
		{
			get { return _position.Bottom; }
			set { _position.Height = value - _position.Top; }
		}
		public double CenterX
		{
			get { return _position.X+_position.Width/2; }
			set { _position.X = value - _position.Width/2; }
		}
		public double CenterY
		{
			get { return _position.Y+_position.Height/2; }
			set { _position.Y = value - _position.Height/2; }
		}

	}
}
