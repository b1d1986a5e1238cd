/*
 * Small right-aligned question-mark image whose tap recognizer forwards to OnClick, which raises
 * OnClickEvent with the layout as sender.
 */
using System;
using Xamarin.Forms;

namespace Miberio
{
	public class Activ8ClickableHelpButton : StackLayout
	{
		
		public event EventHandler OnClickEvent;

		public Activ8ClickableHelpButton ()
		{
			var tapgrec = new TapGestureRecognizer ();
			tapgrec.Tapped += OnClick;
			GestureRecognizers.Add (tapgrec);

			HorizontalOptions = LayoutOptions.EndAndExpand;
			VerticalOptions = LayoutOptions.Center;
			Padding = new Thickness (5,0,5,0);
			var img = new Image { Source = "qmark" };
			img.HeightRequest = 25;
			Children.Add (img);
		}

		public virtual void OnClick (object o, EventArgs e) 
		{
			// Nothing happens on a tap until a handler is attached.
			if (OnClickEvent != null) {
				OnClickEvent (this, e);
			}
		}

	
	}
}
