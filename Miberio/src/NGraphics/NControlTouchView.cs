/*
 * Base view for touch controls, with overridable touch and touch-end hooks taking just the
 * horizontal coordinate.
 */
namespace NGraphics
{
    public class NControlTouchView : NControlViewBase
    {   
        public NControlTouchView(IPlatform graphics)
            : base(graphics)
        {
        }

        public virtual void OnTouch(double point_x) {}
        public virtual void OnTouchEnd(double point_x) {}
    }
}
