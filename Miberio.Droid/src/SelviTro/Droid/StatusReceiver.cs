/*
 * Broadcast receiver that BluetoothManager registers for adapter state changes; it reads the
 * previous and new state extras, defaulting to -1 when missing, casts both to State and passes
 * them to BluetoothStatus.
 */
using Android.Bluetooth;
using Android.Content;

namespace SelviTro.Droid
{
    public class StatusReceiver : BroadcastReceiver
    {
        BluetoothManager base_ = null;
        public StatusReceiver(BluetoothManager b)
        {
            base_ = b;
        }
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == BluetoothAdapter.ActionStateChanged)
            {
                var old_state = (State)intent.GetIntExtra(BluetoothAdapter.ExtraPreviousState, -1);
                var new_state = (State)intent.GetIntExtra(BluetoothAdapter.ExtraState, -1);

                base_.BluetoothStatus(old_state, new_state);
            }
        }
    }
}
