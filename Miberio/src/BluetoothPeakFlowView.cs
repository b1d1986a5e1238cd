/*
 * Hosts the peak flow state machine as a view. When it is done, the view shuts the machine down
 * and reports the saved field names and record type to the caller.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using ZXing.Net.Mobile.Forms;

namespace Miberio
{
	public class BluetoothPeakFlowView : StateMachineView
	{
		BluetoothPeakFlow state_machine_;
		System.Action<IList<string>,string> done_action_;

		public BluetoothPeakFlowView (System.Action<IList<string>,string> done_action)
		{
			state_machine_ = new BluetoothPeakFlow (this);
			done_action_ = done_action;
			DefaultTitle = Vernacular.Catalog.GetString ("Peak Flow", null);
		}

		public override void Done ()
		{
			state_machine_.Shutdown ();

			// The names and type match the keys and device type that Testing's Finish writes.
			done_action_ (new List<string >(){ "Peak-Flow", "Forced-Exhalation-Volume" }, "peakflow/smartone");
		}

		protected override void OnRemoved ()
		{
			base.OnRemoved ();
			state_machine_.Shutdown ();
		}

		~BluetoothPeakFlowView ()
		{
		}
	}
}
