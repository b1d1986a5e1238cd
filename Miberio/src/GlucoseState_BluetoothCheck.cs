/*
 * After Bluetooth is running, this state picks the glucose meter's first step. With no remembered
 * device, it goes to pairing. Otherwise it resets Bluetooth, connects to the device with the
 * meter's three services, and waits for readings.
 */
using System;
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class GlucoseState_BluetoothCheck : BluetoothCheckStatusState<BlutoothGlucose>
	{
		public GlucoseState_BluetoothCheck (BlutoothGlucose model) : base(model, null)
		{
		}
		
		public override void OnBluetoothRunning ()
		{
			if (StateMachine.CurrentDevice.Equals (Guid.Empty)) {
				State = StateMachine.State_PairPrep;
			} else {
				// The reset comes before connectDevice so that the connection starts from an idle
				// Bluetooth state.
				StateMachine.Bluetooth.resetToIdle ();
				StateMachine.Bluetooth.connectDevice (StateMachine.CurrentDevice,
					GlucoseConstants.svc1, GlucoseConstants.svc2, GlucoseConstants.svc3);
				State = StateMachine.State_WaitForMeasure;
			}
		}
	}
}
