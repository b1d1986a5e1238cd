/*
 * Scroll view whose content is defined in its paired XAML markup.
 */
using Xamarin.Forms;

namespace Miberio
{
    public partial class GlucoseMeasurementCarousel : ScrollView
    {
        public GlucoseMeasurementCarousel()
        {
            // Builds the XAML-declared children; without this the view stays empty.
            InitializeComponent();
        }
    }
}
