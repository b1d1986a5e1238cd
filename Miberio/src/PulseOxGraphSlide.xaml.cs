using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// The pulse oximeter's live graph under a device screen's step; the graph reads the step it is
	/// bound to (a PulseOxGraphViewSource).
	/// </summary>
	public partial class PulseOxGraphSlide : StackLayout
	{
		public PulseOxGraphSlide()
		{
			InitializeComponent();
		}
	}
}
