/*
 * Four graph views that differ only in which NControl base supplies input. Each builds a
 * GraphMaker with itself as host, paints the base view and then hands the canvas to Maker.Draw,
 * and forwards its own gestures to the maker. NoInteractionGraphView forwards nothing,
 * FullInteractionGraphView forwards taps and the three pan stages, TouchPanGraphView forwards
 * touch and touch end, and TapOnlyGraphView forwards taps with both coordinates.
 */
using SelviTro;
using NGraphics;

using Xamarin.Forms;

using Color = NGraphics.Color;
using Rect = NGraphics.Rect;

namespace Miberio.Graph
{
	public class NoInteractionGraphView : NControlViewBase, IGraphHost
	{
		public GraphMaker Maker { get; private set; }


		public NoInteractionGraphView() : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			Maker = new GraphMaker(this);
		}


		/// <summary>
		/// Invalidating here requests a redraw as soon as the view gains a parent.
		/// </summary>
		override protected void OnParentSet()
		{
			base.OnParentSet();
			Invalidate();
		}

		public override void Draw(ICanvas canvas, Rect rect)
		{
			base.Draw(canvas, rect);
			// Maker draws after the base, so the graph lies on top of whatever the base view
			// paints.
			Maker.Draw(canvas, rect);
		}
	}


	public class FullInteractionGraphView : NControlPanTapView, IGraphHost
	{
		public GraphMaker Maker { get; private set; }

		public FullInteractionGraphView() : base (CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			Maker = new GraphMaker(this);
		}


		override protected void OnParentSet()
		{
			base.OnParentSet();
			Invalidate();
		}

		public override void OnTap(double position)
		{
			Maker.viewTapped(position);
		}

		public override void OnPanContinue(double position, int direction)
		{
			Maker.viewPanContinue(position, direction);
		}

		/// <summary>
		/// The maker's return value is passed back to the pan base unchanged.
		/// </summary>
		public override double OnPanBegin(int direction)
		{
			return Maker.viewPanBegin(direction);
		}

		public override void OnPanEnd(double position, int direction)
		{
			Maker.viewPanEnd(position, direction);
		}

		public override void Draw(ICanvas canvas, Rect rect)
		{
			base.Draw(canvas, rect);
			Maker.Draw(canvas, rect);
		}
	}

	public class TouchPanGraphView : NControlTouchView, IGraphHost
	{
		public GraphMaker Maker { get; private set; }

		public TouchPanGraphView() : base (CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			Maker = new GraphMaker(this);
		}


		override protected void OnParentSet()
		{
			base.OnParentSet();
			Invalidate();
		}

		public override void OnTouch(double position)
		{
			Maker.viewTouched(position);
		}

		/// <summary>
		/// Lifting the finger counts as a tap at its last position, while moves before that go to
		/// viewTouched.
		/// </summary>
		public override void OnTouchEnd(double position)
		{
			Maker.viewTapped(position);
		}

		public override void Draw(ICanvas canvas, Rect rect)
		{
			base.Draw(canvas, rect);
			Maker.Draw(canvas, rect);
		}
	}

	public class TapOnlyGraphView : NControlTapView, IGraphHost
	{
		public GraphMaker Maker { get; private set; }

		public TapOnlyGraphView() : base (CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			Maker = new GraphMaker(this);
		}


		override protected void OnParentSet()
		{
			base.OnParentSet();
			Invalidate();
		}

		public override void OnTap(double position_x,double position_y)
		{
			// The y coordinate is kept for draw delegates that pick a block within a bar.
			Maker.viewTapped(position_x, position_y);
		}

		public override void Draw(ICanvas canvas, Rect rect)
		{
			base.Draw(canvas, rect);
			Maker.Draw(canvas, rect);
		}
	}
}
