using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// The grid of GenericResultsSlide's third section, two rows of three cells; GenericResultsSlide finds its parts by name.
	/// </summary>
	public partial class GenericResultsSlideGrid : StackLayout
	{
		public GenericResultsSlideGrid()
		{
			InitializeComponent();
		}
	}
}
