using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlFilePath("Devices/Glucose/GlucosePairingCarousel.xaml")]
    public partial class GlucosePairingCarousel : ScrollView
    {
        public GlucosePairingCarousel()
        {
            // Builds the five pairing steps declared in the XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
