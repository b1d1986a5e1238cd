/*
 * Builds a StackLayout view from its XAML, styled with the shared theme.
 */
using Vernacular.Xaml;
using Xamarin.Forms;

namespace Miberio{
    public partial class BloodPressure3ErrorTiming:StackLayout{
        
        public BloodPressure3ErrorTiming(){
            // Set before InitializeComponent so the XAML's resource references can resolve.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

        }
    }
}
