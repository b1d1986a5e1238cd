/*
 * Label that raises OnClickEvent, with the label as sender, each time the tap recogniser added in
 * its constructor fires; OnClick is virtual and can be overridden.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8ClickableLabel : Label
    {
        public event System.EventHandler OnClickEvent;

        public Activ8ClickableLabel() : base() {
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
