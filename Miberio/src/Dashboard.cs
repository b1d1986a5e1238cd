/*
 * Lays out child views as tiles in a fixed number of equal-width columns and lets the user reorder
 * them by long-press dragging. Each child carries a DashLayoutInfo in a bindable property holding
 * its column span, measured height and computed bounds. DoLayout packs children in list order,
 * putting each tile at the top of the tallest column it covers. A drag runs through
 * OnLongPressStart, which swaps a placeholder box into the dragged child's slot, then
 * OnLongPressMove, which re-runs layout to choose the placeholder's slot, then OnLongPressEnd,
 * which moves the real child there. hole_info_ carries the drag state between these calls, and
 * moving_child_ marks removals that are only reorders.
 */
namespace Miberio
{
	using System;
	using Xamarin.Forms;
	using System.Linq;
	using NGraphics;
	using Color = Xamarin.Forms.Color;
	using Point = Xamarin.Forms.Point;
	using Size = Xamarin.Forms.Size;

	public static class DashboardExtensions
	{
		/// <summary>
		/// Returns the largest value in the range from start, clipped to the array end. The result
		/// starts from 0, so an all-negative range, or a start past the end, gives 0.
		/// </summary>
		public static double Max(this double[] array, int start, int length)
		{
			if (start >= array.Length)
				return 0;
			if (start + length >= array.Length)
				length = array.Length - start;
			double max = 0;
			for (; length > 0; length--)
			{
				max = Math.Max(max, array[start]);
				start++;
			}
			return max;
		}

		/// <summary>
		/// Adds value to each element of the range, clipped to the array end as in Max; a start
		/// past the end changes nothing.
		/// </summary>
		public static void Add(this double[] array, int start, int length, double value)
		{
			if (start >= array.Length)
				return;
			if (start + length >= array.Length)
				length = array.Length - start;
			for (; length > 0; length--)
			{
				array [start] += value;
				start++;
			}
		}

		/// <summary>
		/// Overwrites the clipped range with value; DoLayout uses it to raise the covered columns
		/// to a tile's bottom edge.
		/// </summary>
		public static void Set(this double[] array, int start, int length, double value)
		{
			if (start >= array.Length)
				return;
			if (start + length >= array.Length)
				length = array.Length - start;
			for (; length > 0; length--)
			{
				array [start] = value;
				start++;
			}
		}
	}

	public class DashboardContainer : Layout<View>
	{
		/// <summary>
		/// Per-child layout record: Span in columns, Height from measurement, and Bounds filled by
		/// DoLayout relative to the container.
		/// </summary>
		class DashLayoutInfo
		{
			public int Span;
			public double Height;
			public Rectangle Bounds;
		}

		/// <summary>
		/// One drag's state: Child and ChildInfo are the placeholder, OldChild and OldChildInfo the
		/// dragged view, Position the finger, and Index the Children position chosen for the
		/// placeholder, or -1 while none is found.
		/// </summary>
		class DragInfo
		{
			public Point Position;
			public Size Offset;
			public View Child;
			public DashLayoutInfo ChildInfo;
			public int Index;
			public View OldChild;
			public DashLayoutInfo OldChildInfo;
		}

		/// <summary>
		/// Property under which each child's DashLayoutInfo is stored; it is created per container
		/// instance.
		/// </summary>
		BindableProperty layout_prop_;
		int columns_ = 4;
		Thickness margin_;
		Color widget_background_;
		Color drag_background_;
		/// <summary>
		/// Non-null only from a long-press start until its end.
		/// </summary>
		DragInfo hole_info_ = null;
		/// <summary>
		/// Set around Children removals that are reorders, so OnChildRemoved does not call
		/// CloseDown.
		/// </summary>
		bool moving_child_ = false;
		public bool DragEnabled;
		
		public event EventHandler OnChangeEvent;

		public DashboardContainer()
		{
			layout_prop_ = BindableProperty.Create("DashLayout", typeof(DashLayoutInfo), typeof(DashboardContainer), null);
			margin_ = new Thickness(2.5, 0, 2.5, 5);
			widget_background_ = Theme.GetTheme().DashboardWidgetColor;
			drag_background_ = Theme.GetTheme().DashboardDragColor;
			DragEnabled = true;

			// margin_ is applied by OnChildAdded to every added view; its bottom spacing comes
			// from the platform's vertical separation.
			margin_	= new Thickness (2.5, 0, 2.5, CommonApp.CurrentCommonApp.getGraphicsPlatform().XVSeparation());
			this.Margin = new Thickness(2.5, 5, 2.5, 5);
			this.Opacity = 1.00;
		}

		void CenterRect(Rectangle r, Point p)
		{
			r.Location = p;
		}

		public void OnLongPressStart(Point p)
		{
			if (!DragEnabled)
				return;
			// Only the first child whose bounds contain the press point is dragged.
			foreach (var c in Children)
			{
				if (c.Bounds.Contains(p))
				{
					// The placeholder copies the pressed child's size, span and current height, so
					// OnChildAdded finds info on it and does not re-measure it.
					BoxView bv = new BoxView() { WidthRequest = c.Bounds.Width, HeightRequest = c.Bounds.Height, Color = drag_background_ };
					DashLayoutInfo ci = c.GetValue(layout_prop_) as DashLayoutInfo;
					DashLayoutInfo dli = new DashLayoutInfo () {Span = ci.Span, Height = c.Bounds.Height};
					bv.SetValue(layout_prop_, dli);
					// Store away the old child info
					DragInfo di = new DragInfo() 
					{ 
						ChildInfo = dli, 
						Child = bv, 
						Index = -1, 
						Position = p, 
						Offset = new Size (c.Bounds.Size.Width / 2, c.Bounds.Size.Height / 2), 
						OldChild = c, 
						OldChildInfo = ci
					};
					// Offset is half the child's size, so Position minus Offset is the top-left
					// that keeps the finger at the tile's centre.
					hole_info_ = di;

					// Move the child to the back
					int index = Children.IndexOf(c);

					// The dragged child goes to the end of Children, drawn after the others, and
					// the placeholder takes its old index.
					moving_child_ = true;
					Children.Remove(c);
					Children.Add(c);
					moving_child_ = false;
					Children.Insert(index, bv);
					InvalidateLayout();
					break;
				}
			}
		}

		public void OnLongPressMove(Point p)
		{
			// If dragging is turned off mid-drag, the drag is finished at the current point.
			if (!DragEnabled)
			{
				OnLongPressEnd(p);
				return;
			}
			if (hole_info_ != null)
			{
				hole_info_.Position = p;
				InvalidateLayout();
			}
		}

		public void OnLongPressEnd(Point p)
		{
			if (hole_info_ != null)
			{
				// Clear our marker
				if (hole_info_.Index >= 0)
				{
					// Become real
					int index = hole_info_.Index;
					// Index counts the placeholder still in Children; if the placeholder sits
					// before it, removing it shifts the target down by one.
					if (Children.IndexOf(hole_info_.Child) < index)
						index--;

					Children.Remove(hole_info_.Child);
					moving_child_ = true;
					Children.Remove(hole_info_.OldChild);
					moving_child_ = false;
					// Restore the child to another location
					if (index >= Children.Count)
						Children.Add(hole_info_.OldChild);
					else
						Children.Insert(index, hole_info_.OldChild);
				}
				hole_info_ = null;
				InvalidateLayout();
				// Fires after every started drag, whether or not the order changed.
				if (OnChangeEvent != null)
					OnChangeEvent (this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// IWidget tiles report their own span, capped at the column count; other views span one
		/// column.
		/// </summary>
		int GetSpan(View v)
		{
			// One of the types we support?
			if (v is IWidget)
				return Math.Min (columns_, (v as IWidget).GetSpan ());
			return 1;	// Default
		}

		double DoLayout(double width, double height)
		{
			// From here width is one column's width; an infinite width stays infinite.
			if (!Double.IsPositiveInfinity (width))
				width /= columns_;

			// Set up our column heights array
			double[] column_heights = new double[columns_];
			for (int ii = 0; ii < columns_; ii++)
				column_heights [ii] = 0;
			int x_pos = 0;
			int child_count = 0;
			bool holed = hole_info_ != null;
			int max_x = 0;
			int ins_point_x = 0;
			double drag_y = 0;
			// If there is a hole them make space by only allowing a smaller width for the whole cell
			if (holed)
			{
				// max_x is the rightmost column where the hole's span still fits, and ins_point_x
				// the column under the dragged tile's left edge, clamped to 0..max_x. For columns
				// 100 wide, a span-2 hole with its left edge at X 250 gives max_x 2 and
				// ins_point_x 2.
				max_x = columns_ - hole_info_.ChildInfo.Span;
				Point p = hole_info_.Position - hole_info_.Offset;
				ins_point_x = Math.Max(0, Math.Min((int)Math.Floor(p.X / width), max_x));
				drag_y = Math.Max(0, hole_info_.Position.Y);
				// Index is recomputed on every pass, and the dragged child's bounds follow the
				// finger rather than the grid.
				hole_info_.Index = -1;
				hole_info_.OldChildInfo.Bounds = new Rectangle (p.X, p.Y, width * hole_info_.OldChildInfo.Span, hole_info_.OldChildInfo.Height); 
			}
			while (child_count < Children.Count)
			{
				var c = Children [child_count];

				var item_layout_info = c.GetValue(layout_prop_) as DashLayoutInfo;
				// Ignore some cases
				if (item_layout_info == null)
				{
					child_count++;
					continue;
				}
				if (hole_info_ != null)
				{
					// The placeholder and dragged child are skipped; the placeholder is placed
					// through hole_info_.ChildInfo once its slot is found.
					if (hole_info_.OldChild == c || hole_info_.Child == c)
					{
						child_count++;
						continue;
					}
				}
				// Do we need to break a line first?
				bool line_break = item_layout_info.Span + x_pos > columns_;
				// Left the point the drag point is above, we can use it to estimate
				// where the hold should be inserted
				if (holed && hole_info_.Index < 0 && x_pos <= max_x)
				{
					// Do we need to move to a new line, always if this is not the first tile
					if (x_pos > 0 && drag_y < DashboardExtensions.Max(column_heights, 0, x_pos) && (line_break || x_pos >= ins_point_x))
					{
						// Mid-row: the finger is above the tallest column so far and the current
						// tile either wraps or sits at or past the insertion column.
						hole_info_.Index = child_count;
					}
					else if (x_pos > 0 && line_break && drag_y < DashboardExtensions.Max(column_heights, 0, x_pos) + item_layout_info.Height)
					{
						// Mid-row with a wrapping tile: the finger is less than that tile's height
						// below the tallest column so far.
						hole_info_.Index = child_count;
					}
					else if  (x_pos == 0 && drag_y < DashboardExtensions.Max(column_heights, 0, item_layout_info.Span) + item_layout_info.Height && x_pos >= ins_point_x)
					{
						// At a row start this can only trigger when ins_point_x is 0, with the
						// finger above where the tile would end.
						hole_info_.Index = child_count;
					}
				}
				DashLayoutInfo li = item_layout_info;
				// Either we've just found the space for the hold or we're doing normal layout
				if (holed && hole_info_.Index >= 0)
				{
					// This pass places the hole instead of the current child; child_count is not
					// advanced, so that child is placed next.
					li = hole_info_.ChildInfo;
					holed = false;
				}
				else 
				{
					if (line_break)
					{
						// A tile that does not fit the remaining columns restarts at column 0 and
						// is retried without advancing child_count.
						x_pos = 0;
						continue;
					}
					child_count++;
				}
				// With columns 100 wide, a span-2 tile of height 50 at column 0 gets (0,0,200,50)
				// and heights [50,50,0,0]; a following span-3 tile wraps and starts at Y 50.
				li.Bounds = new Rectangle (x_pos * width, DashboardExtensions.Max (column_heights, x_pos, li.Span), li.Span * width, li.Height);
				DashboardExtensions.Set (column_heights, x_pos, li.Span, li.Bounds.Y + li.Bounds.Height);
				x_pos += li.Span;
				if (x_pos >= columns_)
					x_pos = 0;
			}
			if (holed)
			{
				// Need to find the bottom of the hole and use that to complete
				// file the widget
				hole_info_.Index = Children.Count - 1;
				if (x_pos + hole_info_.ChildInfo.Span > columns_)
					x_pos = 0;
				hole_info_.ChildInfo.Bounds = new Rectangle (x_pos * width, DashboardExtensions.Max (column_heights, x_pos, hole_info_.ChildInfo.Span),
					hole_info_.ChildInfo.Span * width, hole_info_.ChildInfo.Height);
				DashboardExtensions.Set (column_heights, x_pos, hole_info_.ChildInfo.Span, hole_info_.ChildInfo.Bounds.Y + hole_info_.ChildInfo.Bounds.Height);
			}
			// The tallest column bottom is the content height.
			return DashboardExtensions.Max (column_heights, 0, columns_);
		}

		protected override void OnChildAdded(Element child)
		{
			base.OnChildAdded(child);

			View the_child = child as View;

			if (the_child != null)
			{
				// Get layout info cached on the child
				DashLayoutInfo li = the_child.GetValue(layout_prop_) as DashLayoutInfo;
				the_child.Margin = margin_;
				// New views are measured once at width 400 with unbounded height, margins
				// included; views that already carry info, like the placeholder or the re-added
				// dragged child, keep it.
				if (li == null)
				{
					// If it doesn't have one there it is a new item
					// and we set the defaults
					var request =
						the_child.Measure(400, Double.PositiveInfinity,
							MeasureFlags.IncludeMargins);
					int widget_span = GetSpan(the_child);
					li = new DashLayoutInfo() { Span = widget_span, Height = request.Request.Height };
					the_child.SetValue(layout_prop_, li);
				}
				the_child.BackgroundColor = widget_background_;
			}
		}

		protected override void OnChildMeasureInvalidated()
		{
			base.OnChildMeasureInvalidated();
			// Children may have changed size
			foreach (var c in Children)
			{
				// Every child, the placeholder included, gets a new record from fresh measurement,
				// with empty Bounds until the next DoLayout.
				var request = c.Measure(400, Double.PositiveInfinity,
					MeasureFlags.IncludeMargins);
				int widget_span = GetSpan (c);
				c.SetValue(layout_prop_, new DashLayoutInfo() { Span = widget_span, Height = request.Request.Height });
			}
			InvalidateLayout();
		}

		protected override void OnChildRemoved(Element child)
		{
			base.OnChildRemoved(child);
			IWidget iw = child as IWidget;
			// Removals flagged as reorders leave the widget running.
			if (iw != null && !moving_child_)
				iw.CloseDown ();
		}

		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			double height = DoLayout(widthConstraint, heightConstraint);

			// The width request is fixed at 100; only the height comes from the layout.
			return new SizeRequest(new Size(100, height));
		}

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			// Lays out with the real width and unbounded height, then places each child at its
			// bounds shifted by the container's origin.
			DoLayout(width, Double.PositiveInfinity);
			foreach (var c in Children)
			{
				DashLayoutInfo li = c.GetValue(layout_prop_) as DashLayoutInfo;
				Xamarin.Forms.Layout.LayoutChildIntoBoundingRegion(c, li.Bounds.Offset(x, y));
			}
		}
	}
}
