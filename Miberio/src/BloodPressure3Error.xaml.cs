/*
 * Xamarin.Forms stack layout whose content comes from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class BloodPressure3Error : StackLayout
    {

        public BloodPressure3Error()
        {
			// Set before InitializeComponent so XAML resource lookups find theme entries.
			Resources = Theme.GetResourceDictionary();
			InitializeComponent();
        }

    }

}
