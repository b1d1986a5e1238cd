/*
 * Builds a compiled-XAML scroll view styled by a shared theme resource dictionary.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Miberio;



namespace Asthma
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StyleCheck : ScrollView
    {
        
        public StyleCheck()
        {


            // Set before InitializeComponent so the XAML's static resource lookups can resolve
            // theme entries.
            Resources = Theme.GetResourceDictionary();


            InitializeComponent();



        }

       
    }
}
