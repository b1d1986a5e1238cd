/*
 * Builds a strap layout that applies the theme resources, loads its XAML, and shows one localized
 * instruction for fitting the cuff.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class BloodPressure3Strap : StackLayout
	{
		public BloodPressure3Strap ()
		{
            // Set before InitializeComponent so the theme resources are in place when the XAML
            // loads.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent ();
            // This field comes from the XAML, so it must be set after InitializeComponent.
            _instruction_container.LabelList = new string[]
            {
                Vernacular.Catalog.GetString("Fit cuff around upper-arm."),
            };

        }
    }
}
