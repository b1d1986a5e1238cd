/*
 * XAML markup extension that looks up Text in the Miberio.Resx.AppResources resources, using the
 * culture returned by the ILocalize dependency service. When no entry exists, the key itself is
 * shown. Convert lets code run the same lookup.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    /// <summary>
    /// Lets the key be written as element content as well as through a Text attribute.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo ci;
        const string ResourceId = "Miberio.Resx.AppResources";

        public TranslateExtension()
        {
            // The culture is fetched once per instance, at construction.
            ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }

        public string Text { get; set; }

        public string Convert(string text)
        {
            // Convert overwrites Text, so an instance used from code keeps the last key it was
            // given.
            Text = text;
            return (string)ProvideValue(null);
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return "";

            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            var translation = resmgr.GetString(Text, ci);

            // A missing entry falls back to the key, so "Welcome" with no resource displays as
            // "Welcome".
            if (translation == null)
            {
                translation = Text;
            }
            return translation;
        }
    }
}
