using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// One cell of GenericResultsSlideGrid: icon, header, value and unit; GenericResultsSlide finds its parts by name.
	/// </summary>
	public partial class GenericResultsSlideGridEntry : StackLayout
	{
		public GenericResultsSlideGridEntry()
		{
			InitializeComponent();
		}
	}
}
