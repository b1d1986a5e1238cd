/*
 * A XAML-compiled StackLayout whose constructor sets its resource dictionary and then builds its
 * markup-defined content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeakFlow2Search : StackLayout
    {
        public PeakFlow2Search()
        {
            // Assigned before InitializeComponent so resource references in the XAML can resolve
            // against it.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();
        }
    }
}
