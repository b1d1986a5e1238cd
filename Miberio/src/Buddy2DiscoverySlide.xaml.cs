/*
 * Code-behind that only loads its XAML-defined layout.
 */
using Miberio.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
	public partial class Buddy2DiscoverySlide : StackLayout
	{
		public Buddy2DiscoverySlide()
		{
			InitializeComponent();
		}
	}
}
