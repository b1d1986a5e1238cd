/*
 * Hosts the thermometer state machine as a view, passing itself as the machine's delegate; on
 * completion it shuts the machine down and hands its caller the stored field names and data key.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using SelviTro;

namespace Miberio
{
	public class DiscoveredThermometer {
		public string Identifier { get; set; }
		public int Rssi { get; set; }
		public Guid Guid { get; set; }
	}

	public class BluetoothThermometerView : StateMachineView  {
		BluetoothThermometer state_machine_;
		Action<IList<string>, string> done_action_;

		public BluetoothThermometerView (Action<IList<string>, string> done_action) {
			this.state_machine_ = new BluetoothThermometer (this);
			this.done_action_ = done_action;
			DefaultTitle = Vernacular.Catalog.GetString ("Thermometer");
		}

		public override void Done ()
		{
			this.state_machine_.Shutdown ();
			this.done_action_ (new List<string>{"Temperature", "Room Temperature"}, "thermometer");
		}

		/// <summary>
		/// The machine is also shut down when the view is removed before finishing.
		/// </summary>
		protected override void OnRemoved ()
		{
			base.OnRemoved ();
			this.state_machine_.Shutdown ();
		}
	}
}
