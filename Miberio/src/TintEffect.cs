/*
 * Attached TintColor property that makes sure a view carries the TintImage routing effect whenever
 * the colour changes. The routing effect resolves to the platform effect registered as
 * Miberio.AddTintEffect. GetTintColor reads the colour back from the view.
 */
using System.Linq;
using Xamarin.Forms;

namespace Miberio
{
    public static class TintEffect
    {
        /// <summary>
        /// The change callback runs only when the value differs from the old one, so setting
        /// CornflowerBlue on a view that never had a tint leaves it without the effect.
        /// </summary>
        public static readonly BindableProperty TintColorProperty = BindableProperty.CreateAttached("TintColor",
            typeof(Color), typeof(TintEffect), Color.CornflowerBlue, propertyChanged: OnTintColorChanged);

        public static void SetTintColor(BindableObject view, Color color)
        {
            view.SetValue(TintColorProperty, color);
        }

        static void OnTintColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AddRemoveEffect(bindable, (Color) newValue);
        }

        ///<summary>
        /// http://developer.xamarin.com/guides/xamarin-forms/application-fundamentals/effects/
        /// </summary>
        /// <returns>The tint color.</returns>
        /// <param name="view">View.</param>
        public static Color GetTintColor(BindableObject view)
        {
            return (Color) view.GetValue(TintColorProperty);
        }

        /// <summary>
        /// Non-View bindables are skipped. An existing TintImage is removed and a new one added, so
        /// its platform side is attached afresh after a colour change.
        /// </summary>
        static void AddRemoveEffect(BindableObject bindable, Color color)
        {
            var view = bindable as View;
            if (view == null)
            {
                return;
            }

            Effect effectToRemove = view.Effects.FirstOrDefault(e => e is TintImage);
            if (effectToRemove != null)
            {
                view.Effects.Remove(effectToRemove);
            }

            // Either branch leaves a TintImage attached; a new one is added only if none remains
            // after the removal.
            if (view.Effects.Count == 0)
            {
                view.Effects.Add(new TintImage());
            }
            else
            {
                Effect tintEffect = view.Effects.FirstOrDefault(e => e is TintImage);
                if (tintEffect == null)
                    view.Effects.Add(new TintImage());
            }
        }

        public class TintImage : RoutingEffect
        {
            public TintImage() : base("Miberio.AddTintEffect")
            {
            }
        }
    }
}
