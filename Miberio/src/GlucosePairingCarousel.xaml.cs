/*
 * A ScrollView whose child views come from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class GlucosePairingCarousel : ScrollView
    {
        public GlucosePairingCarousel()
        {
            // Loads the XAML-declared content; without it the scroll view stays empty.
            InitializeComponent();
        }
    }
}
