/*
 * Hosts a BloodPressure2Animation built from the given source inside the layout's _container, and
 * lets callers redraw it or set the _state_text label.
 */
using Xamarin.Forms;

using SelviTro;

namespace Miberio
{
    public partial class BloodPressure2AnimationContainer : StackLayout
    {
        public BloodPressure2AnimationContainer (IBloodPressure2AnimationSource source)
        {
            // Must run first so _container and _state_text exist.
            InitializeComponent();

            _container.Content = new BloodPressure2Animation(source);

        }

        /// <summary>
        /// Relies on _container.Content still holding the animation set in the constructor.
        /// </summary>
        public void Invalidate()
        {
            (_container.Content as BloodPressure2Animation).Invalidate();
        }

        public void SetText(string _txt)
        {
            _state_text.Text = _txt;
        }
    }
}
