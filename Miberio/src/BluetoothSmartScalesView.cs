/*
 * Wraps the scales state machine in a view. When the flow ends, it shuts the machine down and
 * reports the six stored value keys and their source to the caller. Removing the view also shuts
 * the machine down.
 */
using System;
using System.Collections.Generic;

using SelviTro;

namespace Miberio
{
	public class BluetoothSmartScalesView : StateMachineView
	{
		private BluetoothSmartScales state_machine_;
		private Action<IList<String>, String> done_action_;

		public BluetoothSmartScalesView(Action<IList<String>, String> done_action)
		{
			state_machine_ = new BluetoothSmartScales(this);
			done_action_ = done_action;
			DefaultTitle = Vernacular.Catalog.GetString ("Body Analyser");
		}

		public override void Done()
		{
			state_machine_.Shutdown ();
			// The key list matches the names written by the Wait state and the NoAnalysis state
			// under the same source.
			done_action_ (new List<string> { "Weight", "Water", "Muscle", "Visc", "Fat", "Bone" }, "scales/body-analyser");
		}

		protected override void OnRemoved ()
		{
			base.OnRemoved ();
			// Shutting down here releases the Bluetooth session even when the view is closed
			// before the flow reaches Done.
			state_machine_.Shutdown ();
		}
	}

}
