/*
 * Reports a tap to an NControlTapView when a touch lifts within the system touch slop of where it
 * went down. A down event arms the gesture. Moves stay claimed only while they remain inside the
 * slop. Cancel or outside disarms it.
 */
using System;
using System.Runtime;

using Android.Content;
using Android.Views;

using NGraphics;

[assembly: Xamarin.Forms.ExportRenderer(typeof(NGraphics.NControlTapView), typeof(NControl.Droid.NControlTapViewRenderer))]
namespace NControl.Droid
{
	[Android.Runtime.PreserveAttribute (AllMembers = true)]
	public class NControlTapViewRenderer : NControlViewBaseRenderer<NControlTapView>
	{
		private double touch_down_x_;
		private double touch_down_y_;
		private bool touch_valid_ = false;
		private int TAP_SLOP;
		private int TAP_SLOP_SQ;

		public NControlTapViewRenderer (Context context) : base (context) {
			TAP_SLOP = ViewConfiguration.Get (context).ScaledTouchSlop;
			// Squared so the checks below can compare dx*dx+dy*dy without a square root; with a
			// slop of 8 the limit is 64.
			TAP_SLOP_SQ = TAP_SLOP * TAP_SLOP;
		}

		public override bool OnTouchEvent (MotionEvent e)
		{
			if (Element == null)
				return false;

			var x = e.GetX ();
			var y = e.GetY ();

			switch (e.Action) {

			case MotionEventActions.Down:
				touch_down_x_ = x;
				touch_down_y_ = y;
				touch_valid_ = true;
				return true;
			case MotionEventActions.Up:
				if (touch_valid_) {
					// Offsets are cut to whole pixels before squaring, so a drift of 8.9 pixels
					// counts as 8.
					var dx = (int)(x - touch_down_x_);
					var dy = (int)(y - touch_down_y_);
					var d = dx*dx+dy*dy;
					if (d <= TAP_SLOP_SQ) {
						Element.OnTap (x, y);
						// Disarmed so that another up event without a new down cannot report a
						// second tap.
						touch_valid_ = false;
						return true;
					}
				}
				return false;
			case MotionEventActions.Move:
				if (touch_valid_) {
					var dx = (int)(x - touch_down_x_);
					var dy = (int)(y - touch_down_y_);
					var d = dx*dx+dy*dy;
					if (d <= TAP_SLOP_SQ) {
						return true;
					}
				}
				return false;
			case MotionEventActions.Outside:
			case MotionEventActions.Cancel:
				touch_valid_ = false;
				return false;
			default:
				return false;
			}			
		}
	}
}
