/*
 * Renders the custom date picker on Android with a rounded, bordered GradientDrawable as its
 * background. The fill takes the element's background colour and the stroke takes its border
 * colour. Once the colour is copied, the element's own background is set to transparent so that
 * only the drawable shows. Setting it to transparent raises a BackgroundColor change of its own.
 * The ignoreBGChange flag lets the property handler skip that one event rather than repaint the
 * fill transparent.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Xamarin.Forms.Platform.Android;
using System.ComponentModel;
using AlertDialog = Android.App.AlertDialog;


using Miberio;
using Miberio.Droid;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Activ8DatePicker), typeof(Activ8DatePickerRenderer))]

namespace Miberio.Droid
{
    public class Activ8DatePickerRenderer : DatePickerRenderer
    {
        /// <summary>
        /// Set just before the element's background is made transparent, and cleared by the
        /// BackgroundColor event that this causes, so only that one event is skipped.
        /// </summary>
        bool ignoreBGChange = false;
        /// <summary>
        /// One drawable per renderer, reused for every colour change. Its corner radius is set once
        /// in the constructor.
        /// </summary>
        GradientDrawable gd = new GradientDrawable();

        public Activ8DatePickerRenderer(Android.Content.Context context) : base(context)
        {
            gd.SetCornerRadius(Sizes.inputCornerRadius);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            if (e == null) return;
            base.OnElementChanged(e);

            if (Control != null && e.NewElement != null) {
                var entry = e.NewElement as Activ8DatePicker;
                if (entry.HorizontalAlignment == Xamarin.Forms.TextAlignment.Center) {
                    Control.Gravity = GravityFlags.Center;
                }
                // The hint is drawn in the same colour as the text.
                Control.SetHintTextColor((entry).TextColor.ToAndroid());
                gd.SetColor(Element.BackgroundColor.ToAndroid());
                gd.SetStroke(Sizes.inputBorderThickness, entry.BorderColor.ToAndroid());
                Control.Background = gd;
                Control.SetCursorVisible(false);

                // This must come after gd.SetColor, because it overwrites the element colour that
                // the fill was just copied from.
                RemoveElementBGSafely();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e == null) return;
            if (Control != null)
            {
                var element = sender as Activ8DatePicker;
                if (e.PropertyName == "BorderColor")
                {
                    gd.SetStroke(Sizes.inputBorderThickness, element.BorderColor.ToAndroid());
                    Control.Background = gd;
                }

                if (e.PropertyName == "BackgroundColor")
                {
                    // Trace: the app sets the colour to red while the flag is false. The fill
                    // becomes red, and RemoveElementBGSafely sets the flag and assigns
                    // Transparent. That raises this event again, which finds the flag true and
                    // only clears it.
                    if (!ignoreBGChange)
                    {
                        gd.SetColor(element.BackgroundColor.ToAndroid());
                        // The stroke is reapplied along with the fill, so the border keeps its
                        // current colour.
                        gd.SetStroke(Sizes.inputBorderThickness, element.BorderColor.ToAndroid());
                        Control.Background = gd;
                        RemoveElementBGSafely();
                    }
                    else
                    {
                        ignoreBGChange = false;
                    }
                }
            }
        }

        private void RemoveElementBGSafely()
        {
            ignoreBGChange = true;
            Element.BackgroundColor = Xamarin.Forms.Color.Transparent;
        }
    }
}
