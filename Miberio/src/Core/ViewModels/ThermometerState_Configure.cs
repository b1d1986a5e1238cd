/*
 * Sends the thermometer setup through the model's Ping on entry and shows busy until a write
 * completes. Any data-sent callback, whatever its characteristic, moves the flow to the wait
 * state.
 */
using System;
using Miberio.Core.Interfaces;

namespace Miberio.Core.ViewModels
{
	public class ThermometerState_Configure : BluetoothThermometerState
	{
		public ThermometerState_Configure(BluetoothThermometerViewModel model) : base(model, "Configure")
		{
			TopText = "Setting up";
			BottomText = "Setting up your thermometer for body temperature";
			Image = "thermometer_02.jpg";
		}

		public override void StateStarted()
		{
			base.StateStarted();

			this.Model.Ping ();
			this.Model.IsBusy = true;
		}

		public override void StateEnded()
		{
			base.StateEnded();
			this.Model.IsBusy = false;
		}

		public override void OnBluetoothDataSent(Guid uuid)
		{
			this.State = this.Model.State_Wait;
		}
    }
}
