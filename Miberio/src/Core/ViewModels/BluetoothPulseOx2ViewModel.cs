/*
 * Builds the pulse oximeter screen flow on top of the Bluetooth foreground view model. The
 * constructor creates one state object per screen, each holding a reference back to this model,
 * and starts at the setup state. States move between each other by assigning these public fields,
 * for example collecting moves to State_Failed or State_Done. Static settings fix the run length
 * and the pleth ring buffer size, and svc1 names the service and characteristic to read.
 */
using System;
using System.Timers;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
    public class BluetoothPulseOx2ViewModel : BluetoothForegroundViewModel
	{
		#region Sub Screens

		public BluetoothPulseOx2State State_Setup;
		public BluetoothPulseOx2State State_Waiting;
		public BluetoothPulseOx2State State_Connecting;
		public BluetoothPulseOx2State State_WaitForPulse;
		public PulseOx2State_Collecting State_Collecting;
		public BluetoothPulseOx2State State_Paused;
		public BluetoothPulseOx2State State_Failed;
		public ResultsState State_Done;
		
		/// <summary>
		/// Run length in seconds; SecondsToGo counts down from this value.
		/// </summary>
		public static int TotalCollectionTime = 15;
		
		/// <summary>
		/// Capacity of the pleth ring buffer; the collecting state sizes its array with this and
		/// wraps indices modulo it.
		/// </summary>
		public static UInt32 PlethBufferSize = 1024;
		#endregion

        #region Construction

		public BluetoothPulseOx2ViewModel(IBluetoothManager bt,
										  INavigator nav,
										  IAuthenticationService auth,
										  IHealthDataService upload) : 
			base(bt, nav, auth, upload, "Pulse Ox")
		{
			State_Done = new PulseOx2State_Done(this);
			State_Setup = new PulseOx2State_Setup(this);
			State_Waiting = new PulseOx2State_Waiting(this);
			State_Connecting = new PulseOx2State_Connecting(this);
			State_Collecting = new PulseOx2State_Collecting(this);
			State_Failed = new PulseOx2State_Failed(this);
			this.CurrentState = State_Setup;
			HelpKey = "help_pox2";
		}

		#endregion

		#region Constants

		/// <summary>
		/// Pairs the pulse oximeter service with its single read characteristic.
		/// </summary>
		public static ServiceDescriptor svc1 = new ServiceDescriptor()
		{
			Service = PulseOx2Constants.svc,
			Characteristics = new Guid[] {PulseOx2Constants.read_char }
		};

		#endregion
    }
}
