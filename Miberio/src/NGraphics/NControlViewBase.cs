/*
 * Base layout for custom-drawn views: it stores the platform and its per-centimetre scales for
 * Xamarin.Forms units and NGraphics units, converts lengths between the two, and raises
 * OnInvalidate on demand and on every layout pass; subclasses paint by overriding Draw.
 */
namespace NGraphics
{
    using System;
    using Xamarin.Forms;

    public class NControlViewBase : Layout<View>
    {
        public event EventHandler OnInvalidate;
        public IPlatform Graphics { get; private set; }
        /// <summary>
        /// Xamarin.Forms units in one centimetre, fixed at construction from the platform's DPI;
        /// ncm below is the NGraphics counterpart.
        /// </summary>
        public double xcm { get; private set; }
        public double ncm { get; private set; }

        public NControlViewBase(IPlatform graphics)
        {
            this.Graphics = graphics;

            BackgroundColor = Xamarin.Forms.Color.Transparent;

            // Both scales are read from the platform's DPI values here, so a null graphics
            // argument fails at this point.
            xcm = graphics.cmToX(1.0);
            ncm = graphics.cmToN(1.0);
        }

        public static readonly BindableProperty AccessibilityLabelProperty =
            BindableProperty.Create("AccessibilityLabel", typeof(string), typeof(NControlViewBase), string.Empty);

        public string AccessibilityLabel
        {
            get { return (string)GetValue (AccessibilityLabelProperty); }
            set { SetValue (AccessibilityLabelProperty, value); }
        }

        public double NCM(double cm)
        {
            return ncm * cm;
        }
        public double XCM(double cm)
        {
            return xcm * cm;
        }
        /// <summary>
        /// Scales an NGraphics length by xcm/ncm, which cancels the centimetres; with xcm 64 and
        /// ncm 128, N2X(100) gives 50, and X2N(50) returns 100.
        /// </summary>
        public double N2X(double n)
        {
            return xcm * n / ncm;
        }
        public double X2N(double x)
        {
            return ncm * x / xcm;
        }

        public virtual void Invalidate()
        {
            if (OnInvalidate != null) {
                OnInvalidate (this, EventArgs.Empty);
            }
        }

        public virtual void Draw(ICanvas canvas, Rect rect)
        {
        }

        /// <summary>
        /// Children get no placement here; every layout pass, including size changes, just raises
        /// OnInvalidate.
        /// </summary>
        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            Invalidate ();
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }

        public double XFullHeight()
        {
            return Graphics.XFullHeight();
        }
        public double XHalfHeight()
        {
            return Graphics.XHalfHeight();
        }
    }
}
