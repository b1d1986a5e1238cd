/*
 * Turns raw Android touches on an NControlPanTapView into either a tap or a horizontal pan. A down
 * event records the start point and resets the state machine. A move waits until horizontal travel
 * passes a threshold, then starts a pan, unless the motion is mostly vertical, in which case it
 * gives up. Up, cancel and outside end the gesture as a tap if no pan began, or as a pan end
 * otherwise. Positions reported during a pan are the start value returned by OnPanBegin plus the
 * horizontal travel since the down point.
 */
using System;
using System.Runtime;

using Android.Content;
using Android.Views;

using NGraphics;

[assembly: Xamarin.Forms.ExportRenderer(typeof(NGraphics.NControlPanTapView), typeof(NControl.Droid.NControlPanTapViewRenderer))]
namespace NControl.Droid
{
	[Android.Runtime.PreserveAttribute (AllMembers = true)]
	public class NControlPanTapViewRenderer : NControlViewBaseRenderer<NControlPanTapView> 
	{
		private const long TAP_THRESHOLD_MS = 150;	// milliseconds
		private const double TAP_THRESHOLD_CM = 0.5;	// centimeters

		private double down_position_x;
		private double down_position_y;
		private double pan_position;

		private enum EventState 
		{
			EVENT_STATE_IDLE,
			EVENT_STATE_PANNING,
			EVENT_STATE_DONE
		};

		EventState event_state;

		public NControlPanTapViewRenderer (Context context) : base (context)
		{
		}

		double x_thresh;

		public override bool OnTouchEvent (MotionEvent e)
		{

			if (Element == null)
				return false;

			switch (e.Action) {

			case MotionEventActions.Down:
				down_position_x = e.GetX ();
				down_position_y = e.GetY ();
				event_state = EventState.EVENT_STATE_IDLE;
				// Scales the half-centimetre constant by Element.ncm, so with ncm 160 the pan
				// starts after more than 80 pixels of horizontal travel.
				x_thresh = TAP_THRESHOLD_CM * Element.ncm;

				return true;

			case MotionEventActions.Move:

				switch (event_state) {
				case EventState.EVENT_STATE_IDLE:
					var dx = Math.Abs (e.GetX () - down_position_x);
					if (dx > x_thresh) {
						var dy = Math.Abs (e.GetY () - down_position_y);
						// Once vertical travel is larger, the event is reported unhandled, and
						// DONE stops later moves from starting a pan.
						if (dx < dy) {
							event_state = EventState.EVENT_STATE_DONE;
							return false;
						}
						// The direction flag is 1 when the finger is right of the down point and 0
						// otherwise, and the returned value is the base that later offsets are
						// added to.
						pan_position = Element.OnPanBegin ( e.GetX () > down_position_x ? 1 : 0);
						event_state = EventState.EVENT_STATE_PANNING;
						return true;
					} else {
						return true;
					}
				case EventState.EVENT_STATE_PANNING:
					Element.OnPanContinue (pan_position + e.GetX() - down_position_x, e.GetX () > down_position_x ? 1 : 0);
					return true;
				case EventState.EVENT_STATE_DONE:
				default:
					return false;
				}

			case MotionEventActions.Outside:
			case MotionEventActions.Cancel:
			case MotionEventActions.Up:

				switch (event_state) {
				case EventState.EVENT_STATE_IDLE:
					// No pan began, so the tap is reported at the down position rather than the
					// lift position.
					Element.OnTap (down_position_x, down_position_y);
					event_state = EventState.EVENT_STATE_DONE;
					return true;

				case EventState.EVENT_STATE_PANNING:
					Element.OnPanEnd (pan_position + e.GetX() - down_position_x, e.GetX () > down_position_x ? 1 : 0);
					event_state = EventState.EVENT_STATE_DONE;
					return true;

				case EventState.EVENT_STATE_DONE:
					return false;
				default:
					return true;
				}

			default:
				return false;
			}			
		}
	}
}
