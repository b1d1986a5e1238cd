/*
 * Defines the default constructor of the partial CarePlanAsthmaAttack layout, which loads its
 * compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio;
using Vernacular;

namespace Asthma
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class CarePlanAsthmaAttack : StackLayout
	{
		public CarePlanAsthmaAttack ()
		{
			InitializeComponent ();
		}
	}
}
