/*
 * Draws the custom entry on Android with one rounded, stroked GradientDrawable as the native
 * background, filled with the element's background colour, and then sets the element's own
 * background to transparent. Later BorderColor and BackgroundColor changes update that same
 * drawable. The ignoreElementChange flag links the change handler to RemoveElementBGSafely, so the
 * transparent assignment does not repaint the fill.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using Miberio;
using Miberio.Droid;

[assembly: ExportRenderer(typeof(Activ8Entry), typeof(Activ8EntryRenderer))]

namespace Miberio.Droid
{
    /// <summary>
    /// Styles an entry like the date picker renderer, using a rounded, bordered drawable with the
    /// element background cleared, and hint text in the theme's hint colour.
    /// </summary>
    public class Activ8EntryRenderer : EntryRenderer
    {
        /// <summary>
        /// True between assigning Transparent and receiving its notification; while it is set, a
        /// BackgroundColor change is skipped and the flag is reset.
        /// </summary>
        bool ignoreElementChange = false;
        GradientDrawable gd = new GradientDrawable();

        public Activ8EntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            if (e == null) return;
            base.OnElementChanged(e);

            if (Control != null && e.NewElement != null) {
                var entry = e.NewElement as Activ8Entry;
                Control.SetHintTextColor(Theme.GetTheme().HintTextColor.ToAndroid());
                gd.SetCornerRadius(Sizes.inputCornerRadius);
                // The fill is read before RemoveElementBGSafely runs; in the other order, the
                // drawable would be filled transparent.
                gd.SetColor(Element.BackgroundColor.ToAndroid());
                gd.SetStroke(Sizes.inputBorderThickness, entry.BorderColor.ToAndroid());
                Control.Background = gd;
                RemoveElementBGSafely();
            }
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e == null) return;
            if (Control != null)
            {
                var element = sender as Activ8Entry;
                if (e.PropertyName == "BorderColor")
                {
                    // Only the stroke changes here; the fill set earlier is kept.
                    gd.SetStroke(Sizes.inputBorderThickness, element.BorderColor.ToAndroid());
                    Control.Background = gd;
                }

                if (e.PropertyName == "BackgroundColor")
                {
                    if (!ignoreElementChange)
                    {
                        // Example: setting Red fills the drawable Red, then the element is set
                        // Transparent, and that second notification only resets the flag, so the
                        // fill stays Red.
                        gd.SetColor(element.BackgroundColor.ToAndroid());
                        gd.SetStroke(Sizes.inputBorderThickness, element.BorderColor.ToAndroid());
                        Control.Background = gd;
                        RemoveElementBGSafely();
                    }
                    else
                    {
                        ignoreElementChange = false;
                    }
                }
            }
        }

        /// <summary>
        /// The next BackgroundColor change notification is the one this assignment raises, and it
        /// is ignored once.
        /// </summary>
        private void RemoveElementBGSafely()
        {
            ignoreElementChange = true;
            Element.BackgroundColor = Xamarin.Forms.Color.Transparent;
        }
    }
}
