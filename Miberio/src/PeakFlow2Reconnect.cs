/*
 * Shows a single status message for one step of reconnecting to a spirometer, picked once in the
 * constructor from a fixed set of steps. Only the searching step shows the image and names the
 * device.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class PeakFlow2Reconnect : StackLayout
    {
        /// <summary>
        /// Steps of the reconnect sequence; each one maps to exactly one message in the
        /// constructor.
        /// </summary>
        public enum ReconnectStates
        {
            SEARCHING,
            CONNECT,
            SETUP,
            CLOCK,
            USER
        }
        /// <summary>
        /// The state is fixed at construction; the device value appears only in the searching
        /// message.
        /// </summary>
        public PeakFlow2Reconnect (ReconnectStates state, string device="")
        {
            // Set before InitializeComponent so the markup's resource references can resolve when
            // it loads.
            Resources = Theme.GetResourceDictionary ();
            InitializeComponent ();
            // No default case, so a value outside the enum leaves the label and image as the
            // markup sets them.
            switch (state) {
                case ReconnectStates.SEARCHING:
                    // For example, device "A1" gives a second line reading "(#A1)".
                    _state_lbl.Text = $"Searching for your Spirometer @Home\n(#{device})";
                    _state_img.IsVisible = true;
                    break;
                case ReconnectStates.CONNECT:
                    _state_lbl.Text = "Connecting to your Spirometer";
                    _state_img.IsVisible = false;
                    break;
                case ReconnectStates.SETUP:
                    _state_lbl.Text = "Setting up your Spirometer";
                    _state_img.IsVisible = false;
                    break;
                case ReconnectStates.CLOCK:
                    _state_lbl.Text = "Setting the clock";
                    _state_img.IsVisible = false;
                    break;
                case ReconnectStates.USER:
                    _state_lbl.Text = "Setting user information";
                    _state_img.IsVisible = false;
                    break;
            }
        }
    }
}
