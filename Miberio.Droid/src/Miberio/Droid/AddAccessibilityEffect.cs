/*
 * Copies two attached accessibility properties onto the native Android view. The label becomes
 * ContentDescription, and the in-tree flag becomes Focusable. Both are set when the effect
 * attaches, and each is reset alone when its own property changes. Exceptions are written to the
 * console instead of propagating.
 */
using System;
using System.ComponentModel;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Miberio.Droid
{
    public class AddAccessibilityEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            try {
                var control = ControlOrContainer();
                if (control != null) {
                    control.ContentDescription = AccessibilityEffect.GetAccessibilityLabel(Element);
                    control.Focusable = AccessibilityEffect.GetInAccessibleTree(Element);
                }
            }
            catch(Exception ex) {
                System.Console.WriteLine("Cannot set property on attached control. Error: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Falls back to the container when the effect is attached to an element with no native
        /// control.
        /// </summary>
        private Android.Views.View ControlOrContainer()
        {
            if (Control != null)
                return Control;

            return Container;
        }

        /// <summary>
        /// Detaching leaves ContentDescription and Focusable as they were last set.
        /// </summary>
        protected override void OnDetached()
        {
        }

        protected override void OnElementPropertyChanged(PropertyChangedEventArgs args)
        {
            try
            {
                var control = ControlOrContainer();
                // The else-if works because one change event carries one property name, so at most
                // one view property is updated per event.
                if (control != null && args.PropertyName == AccessibilityEffect.AccessibilityLabelProperty.PropertyName)
                    control.ContentDescription = AccessibilityEffect.GetAccessibilityLabel(Element);
                else if (control != null && args.PropertyName == AccessibilityEffect.InAccessibleTreeProperty.PropertyName)
                    control.Focusable = AccessibilityEffect.GetInAccessibleTree(Element);

            }
            catch(Exception ex) 
            {
                System.Console.WriteLine("Cannot set property on attached control. Error: {0}", ex.Message);
            }
        }
    }
}
