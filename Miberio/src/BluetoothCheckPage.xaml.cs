/*
 * Shows one line of text read from a shared state object, and refreshes it only when the owner
 * calls Update.
 */
using Vernacular.Xaml;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class BluetoothCheckPage : StackLayout
    {
        private IBluetoothCheckState state_;

        public BluetoothCheckPage(IBluetoothCheckState state)
        {
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            state_ = state;
            // Runs after state_ is assigned, because Update reads state_.Text.
            Update();
        }

        // Update the displayed text
        public void Update()
        {
            _label.Text = state_.Text;
        }

    }
}
