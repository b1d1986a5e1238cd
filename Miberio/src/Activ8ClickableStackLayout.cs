/*
 * Stack layout that raises OnClickEvent with itself as sender whenever the tap recogniser it adds
 * in its constructor reports a tap.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8ClickableStackLayout : StackLayout
    {
        public event System.EventHandler OnClickEvent;

        public Activ8ClickableStackLayout() : base() {
            var recogniser = new TapGestureRecognizer();

            recogniser.Tapped += OnClick;

            GestureRecognizers.Add(recogniser);
        }

        /// <summary>
        /// With no subscribers attached the tap is dropped silently.
        /// </summary>
        public virtual void OnClick(object o, System.EventArgs e) {
            if (OnClickEvent != null) {
                OnClickEvent(this, e);
            }
        }
    }
}
