/*
 * Image that turns a tap, caught by the tap recogniser added in its constructor, into an
 * OnClickEvent raised with the image itself as sender.
 */
using Xamarin.Forms;

namespace Miberio
{
	public class Activ8ClickableImage : Image
	{
		public event System.EventHandler OnClickEvent;

		public Activ8ClickableImage() : base() {
			var recogniser = new TapGestureRecognizer();

			recogniser.Tapped += OnClick;

			GestureRecognizers.Add(recogniser);
		}

		public virtual void OnClick(object o, System.EventArgs e) {
			if (OnClickEvent != null) {
				OnClickEvent(this, e);
			}
		}
	}
}
