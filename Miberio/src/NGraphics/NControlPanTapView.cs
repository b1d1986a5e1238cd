namespace NGraphics
{
    public class NControlPanTapView : NControlViewBase
    {   
        public NControlPanTapView(IPlatform graphics)
            : base(graphics)
        {
        }

        /// <summary>
        /// A tap reports only its horizontal coordinate.
        /// </summary>
        public virtual void OnTap(double point_x) 
        {
        }
        /// <summary>
        /// The platform reports both coordinates; a pan-tap view uses the horizontal one.
        /// </summary>
        public virtual void OnTap(double point_x, double point_y)
        {
            OnTap(point_x);
        }
        /// <summary>
        /// Overrides supply the starting pan position; the default is 0.
        /// </summary>
        public virtual double OnPanBegin(int direction) { return 0.0;}
        public virtual void OnPanContinue(double position, int direction) {}
        public virtual void OnPanEnd(double position, int direction) {}
    }
}
