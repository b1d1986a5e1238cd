using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// One value of a GenericResultsSlide section, with its label and unit (two for stones and pounds); GenericResultsSlide finds its parts by name.
	/// </summary>
	public partial class GenericResultsSlideValueEntry : StackLayout
	{
		public GenericResultsSlideValueEntry()
		{
			InitializeComponent();
		}
	}
}
