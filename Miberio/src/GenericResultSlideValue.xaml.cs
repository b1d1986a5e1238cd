using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// A result section of GenericResultsSlide: its header, icon and entries; GenericResultsSlide finds its parts by name.
	/// </summary>
	public partial class GenericResultSlideValue : StackLayout
	{
		public GenericResultSlideValue()
		{
			InitializeComponent();
		}
	}
}
