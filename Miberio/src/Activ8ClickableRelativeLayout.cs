/*
 * Relative layout that turns taps on its whole area into OnClickEvent, sent with the layout as
 * sender, through a tap recogniser registered in the constructor.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8ClickableRelativeLayout : RelativeLayout
    {
        public event System.EventHandler OnClickEvent;

        public Activ8ClickableRelativeLayout() : base() {
            var recogniser = new TapGestureRecognizer();

            recogniser.Tapped += OnClick;

            GestureRecognizers.Add(recogniser);
        }

        /// <summary>
        /// With no subscribers the tap is ignored; overriding this replaces the event raise.
        /// </summary>
        public virtual void OnClick(object o, System.EventArgs e) {
            if (OnClickEvent != null) {
                OnClickEvent(this, e);
            }
        }
    }
}
