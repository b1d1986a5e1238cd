/*
 * One-unit-high rule spanning its row, five units of space above and below.
 */
using Xamarin.Forms;

namespace Miberio
{
	public class Activ8DividingBar : BoxView
	{
		public Activ8DividingBar ()
		{
			HeightRequest = 1;
			HorizontalOptions = LayoutOptions.FillAndExpand;
			Margin = new Thickness (0,5);
			Color = Theme.GetTheme ().DividingBarColor;
		}
	}


}
