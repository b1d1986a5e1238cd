/*
 * Runs the pulse oximeter measurement as a set of state objects, each built with this model so
 * that states switch to one another through its public fields. The flow starts in State_Setup. The
 * static timings, in seconds, steer the collecting and paused states. svc1 names the service and
 * read characteristic that every connect call passes for this device.
 */
using System;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using Miberio.Core.Interfaces;

namespace Miberio.Core.ViewModels
{
    public class BluetoothPulseOxViewModel : BluetoothForegroundViewModel
	{
		public BluetoothPulseOxState State_Setup;
		public BluetoothPulseOxState State_Waiting;
		public BluetoothPulseOxState State_Connecting;
		public BluetoothPulseOxState State_WaitForPulse;
		public PulseOxState_Collecting State_Collecting;
		public BluetoothPulseOxState State_Paused;
		public BluetoothPulseOxState State_Failed;
		public ResultsState State_Done;

		/// <summary>
		/// Seconds without a pulse that Paused tolerates before it falls back to waiting for a
		/// fresh start.
		/// </summary>
		public static int AllowedPauseTime = 10;
		public static int TotalCollectionTime = 50;
		/// <summary>
		/// Samples are kept only while collected time is between LivePeriodStart and LivePeriodEnd
		/// inclusive; with 10 and 40, readings from the first ten and the last ten of the 50
		/// seconds are dropped.
		/// </summary>
		public static int LivePeriodStart = 10;
		public static int LivePeriodEnd = 40;

		public BluetoothPulseOxViewModel(IBluetoothManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : base(bt, nav, auth, upload, "Pulse Ox")
		{
			this.State_Done = new PulseOxState_Done (this);

			this.State_Setup = new PulseOxState_Setup (this);
			this.State_Waiting = new PulseOxState_Waiting (this);
			this.State_Connecting = new PulseOxState_Connecting (this);
			this.State_WaitForPulse = new PulseOxState_WaitForPulse (this);
			this.State_Collecting = new PulseOxState_Collecting (this);
			this.State_Paused = new PulseOxState_Paused (this);
			this.State_Failed = new PulseOxState_Failed (this);

			this.CurrentState = this.State_Setup;

			this.HelpKey = "help_pox";
		}

		public static ServiceDescriptor svc1 = new ServiceDescriptor() { Service = PulseOxConstants.svc, Characteristics = new Guid[] { PulseOxConstants.read_char }};
	}
}
