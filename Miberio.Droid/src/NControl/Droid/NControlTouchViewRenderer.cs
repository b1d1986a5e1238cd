/*
 * Forwards touches to the element: a Down arms the touch, each Move while armed reports the x
 * position through OnTouch, and the first Up, Cancel or Outside reports the final x through
 * OnTouchEnd and disarms it.
 */
using System;
using System.Runtime;

using Android.Content;
using Android.Views;

using NGraphics;

[assembly: Xamarin.Forms.ExportRenderer(typeof(NGraphics.NControlTouchView), typeof(NControl.Droid.NControlTouchViewRenderer))]
namespace NControl.Droid
{
	[Android.Runtime.PreserveAttribute (AllMembers = true)]
	public class NControlTouchViewRenderer : NControlViewBaseRenderer<NControlTouchView>
	{
		/// <summary>
		/// Set only by Down and cleared when the touch ends, so Moves arriving after that return
		/// false.
		/// </summary>
		private bool touch_valid_ = false;

		public NControlTouchViewRenderer (Context context) : base (context) {
		}

		public override bool OnTouchEvent (MotionEvent e)
		{
			// Without an element, no event is consumed.
			if (Element == null)
				return false;

			// Only the horizontal position is ever reported.
			var x = e.GetX ();

			switch (e.Action) 
			{
				case MotionEventActions.Down:
					// No position is reported on Down; the first report comes from a Move or the
					// end.
					touch_valid_ = true;
					return true;

				// Cancel and Outside end the touch like Up, and OnTouchEnd fires at most once per
				// Down.
				case MotionEventActions.Outside:
				case MotionEventActions.Cancel:
				case MotionEventActions.Up:
					if (touch_valid_) 
					{
						Element.OnTouchEnd (x);
						touch_valid_ = false;
						return true;
					}
					return false;

				case MotionEventActions.Move:
					if (touch_valid_) 
					{
						Element.OnTouch (x);
						return true;
					}
					return false;

				default:
					return false;
			}			
		}
	}
}
