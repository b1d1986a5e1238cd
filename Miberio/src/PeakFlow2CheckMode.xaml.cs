/*
 * Builds a XAML-compiled StackLayout view styled by the shared theme resource dictionary.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeakFlow2CheckMode : StackLayout
    {
        public PeakFlow2CheckMode()
        {
            Resources = Theme.GetResourceDictionary(); // requires ".Resources =" to work
            // Runs after Resources is set so that the markup's resource lookups can resolve.
            InitializeComponent();
        }
    }
}
