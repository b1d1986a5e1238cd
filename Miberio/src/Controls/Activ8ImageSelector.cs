/*
 * Builds a horizontally centred blue grid with two auto-width columns that hold a gallery toggle
 * button and a photo toggle button side by side. Each button is given an off image, an on image
 * and a label.
 */
using Xamarin.Forms;
using Miberio.Helpers;

namespace Miberio.Controls
{
	public class Activ8ImageSelector: Grid
	{

		private Activ8ToggleButton button_gallery;
		private Activ8ToggleButton button_photo;

		public Activ8ImageSelector()
		{
			
			HorizontalOptions = LayoutOptions.CenterAndExpand;

			BackgroundColor = UI.ColorBlue;

			ColumnDefinition coldef1 = new ColumnDefinition();
			coldef1.Width = GridLength.Auto;

			ColumnDefinition coldef2 = new ColumnDefinition();
			coldef2.Width = GridLength.Auto;

			ColumnDefinitions.Add(coldef1);
			ColumnDefinitions.Add(coldef2);

			button_gallery = new Activ8ToggleButton(
				"addfood_gallery_off.png",
				"addfood_gallery_on.png",
				"Gallery");

			button_photo = new Activ8ToggleButton(
				"addfood_photo_off.png",
				"addfood_photo_on.png",
				"Photo");
		
			// Gallery goes in column 0 and photo in column 1, both in row 0, and each auto-width
			// column sizes to its button.
			Children.Add(button_gallery, 0, 0);
			Children.Add(button_photo, 1, 0);
		}
	}
}
