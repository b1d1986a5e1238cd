/*
 * Legend entry holding a title with its colour in both NGraphics and Xamarin.Forms forms.
 */
using NGraphics;
using Xamarin.Forms;
using Colors = NGraphics.Colors;
using XFColor = Xamarin.Forms.Color;
using XFColors = Xamarin.Forms.Color;

namespace Miberio
{
    public class MetaDataLegend
    {
        public string Title;
        public NGraphics.Color Color;
        public XFColors ColorX;
    }
}
