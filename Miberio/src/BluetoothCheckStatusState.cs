using SelviTro;
using Vernacular;

using Xamarin.Forms;

namespace Miberio
{
    // Monitors Bluetooth and shows Permission issues to the user.
    //
    // Will call OnBluetoothRunning() when Bluetooth is good to go.
    //
    public abstract class BluetoothCheckStatusState<M> : BluetoothDeviceState<M>, IBluetoothCheckState, IUIState where M : BluetoothStateMachine
    {
        private BluetoothCheckPage slide_;                // The visible page (below)
        private string text_;                             // The text to display on the page
        private BluetoothState state_;                    // Current Bluetooth state (for transitioning messages)

        public BluetoothCheckStatusState(M state_machine, string name = null)
            : base(state_machine, name)
        {
        }

        public override void StateWillStart()
        {
            // This resets to UNKNOWN on every start, so a problem message is shown again even if
            // it matches the one from the last run.
            state_ = BluetoothState.UNKNOWN;
            Text = Catalog.GetString("Waiting for Bluetooth...");
            // The first check runs after one second. Each problem branch then schedules the next
            // check.
            StartTimer(1);
        }

        public override void OnTimer()
        {
            // Checks run in priority order, so only the first problem found is reported.
            if (!StateMachine.isBluetoothSupported)
            {
                // The state guard sets the message only once for each state, not on every tick.
                if (state_ != BluetoothState.UNSUPPORTED)
                {
                    state_ = BluetoothState.UNSUPPORTED;
                    // No timer is restarted here, so checking stops for good when the device is
                    // unsupported.
                    Text = Catalog.GetString("Bluetooth Low Energy is not supported on this device.  You will not be able to use any of our Bluetooth devices.");
                }
            }
            else if (StateMachine.Bluetooth.notAuthorized())
            {
                if (state_ != BluetoothState.NOTAUTHORIZED)
                {
                    state_ = BluetoothState.NOTAUTHORIZED;
                    Text = Catalog.GetString("You have not allowed this App to use bluetooth.  You will not be able to use any of our devices until you authorise the use of Bluetooth.");
                }
                // Check again later
                StartTimer(1);
            }
            else if (StateMachine.Bluetooth.notPowered())
            {
                if (state_ != BluetoothState.NOTPOWERED)
                {
                    state_ = BluetoothState.NOTPOWERED;
                    Text = Catalog.GetString("Bluetooth is turned off.  Please turn Bluetooth on in your device settings to proceed.");
                }
                // Check again later
                StartTimer(1);
            }
            else if (StateMachine.Bluetooth.locationRequiredAndNotEnabled())
            {
                if (state_ != BluetoothState.NOTLOCATION)
                {
                    state_ = BluetoothState.NOTLOCATION;
                    Text = Catalog.GetString("Location Services are turned off.  Please turn Location on in your device settings to proceed.");
                }
                // Check again later
                StartTimer(1);
            }
            else
            {
                // The timer is not restarted here. From this point the subclass decides what
                // happens next.
                OnBluetoothRunning();
            }
        }

        // Subclass must overrride to handle Bluetooth running.
        // It should start connecting etc.  It can call Text to display a message.
        // Stop when done.
        public abstract void OnBluetoothRunning();

        public View GetSlide()
        {
            // The page is created once, on first request, and reused after that. Its constructor
            // displays the current Text.
            if (slide_ == null)
                slide_ = new BluetoothCheckPage(this);
            return slide_;
        }

        // Display text on the page
        public string Text
        {
            get
            {
                return text_;
            }
            set
            {
                // The page is refreshed only when the text changes. Text set before the page
                // exists is kept and shown when the page is created.
                if (value != text_)
                {
                    text_ = value;
                    UpdateSlide();
                }
            }
        }

        // Update the page is displayed
        private void UpdateSlide()
        {
            if (slide_ != null)
                slide_.Update();
        }

        // Local Bookeeping
        private enum BluetoothState
        {
            UNSUPPORTED, // Bluetooth is not supported on this device
            UNKNOWN,     // We are not sure about the state (waiting for bluetooth initialization etc)
            NOTAUTHORIZED, // The App is not allowed to use Bluetooth (Bluetooth permissions)
            NOTPOWERED, // Bluetooth is turned off
            NOTLOCATION, // Location is off (only for devices that need BLE permission for BLE)
        }
    }
}
