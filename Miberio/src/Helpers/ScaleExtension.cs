/*
 * XAML markup extensions that pass their Base value through UI.Scale. ContentProperty lets the
 * value be written as the extension's single argument, and IntScaleExtension casts the result to
 * int for integer properties.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio.Helpers
{
    [ContentProperty("Base")]
    public class ScaleExtension : IMarkupExtension
    {
        public int Base { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return UI.Scale(Base);
        }
    }

    [ContentProperty("Base")]
    public class IntScaleExtension : IMarkupExtension
    {
        public int Base { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return (int)UI.Scale(Base);
        }
    }
}
