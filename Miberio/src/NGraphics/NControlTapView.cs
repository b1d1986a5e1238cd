/*
 * Base view for tap-driven controls, exposing an overridable tap hook that receives both
 * coordinates.
 */
namespace NGraphics
{
    public class NControlTapView : NControlViewBase
    {   
        public NControlTapView(IPlatform graphics)
            : base(graphics)
        {
        }

        public virtual void OnTap(double point_x, double point_y) 
        {
        }
    }
}
