/*
 * Runs the first pulse-oximeter flow as a state machine and hosts it in a view. BluetoothPulseOx1
 * builds its states once in the constructor, handing each one the machine, and starts in the
 * Bluetooth-check state. States then move between one another by assigning State. The view creates
 * the machine with itself as delegate, so the machine's Change reaches the view through
 * GetDelegate. Each exit from the view (Change, Done, removal) shuts the machine down before
 * control goes back through the caller's actions.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Miberio;
using SelviTro;

using Xamarin.Forms;

namespace Miberio
{
    public class BluetoothPulseOx1 : BluetoothStateMachine
    {
        public Ox1State_BluetoothCheck State_BluetoothCheck;
        public BluetoothPulseOx1State State_Setup;
        public BluetoothPulseOx1State State_Waiting;
        public BluetoothPulseOx1State State_Connecting;
        public BluetoothPulseOx1State State_WaitForPulse;
        public PulseOxState_Collecting State_Collecting;
        public BluetoothPulseOx1State State_Paused;
        public BluetoothPulseOx1State State_Failed;

        // Number of minutes allowed to pause/resume.
        public static int AllowedPauseTime = 10;

        // Total length of reading
        public static int TotalCollectionTime = 50;

        public static int LivePeriodStart = 10;
        public static int LivePeriodEnd = 40;

        public DataModel DataModel { get; private set; }

        public BluetoothPulseOx1(IStateMachineDelegate d)
            : base (CommonApp.CurrentCommonApp.getThreadService(), CommonApp.CurrentCommonApp.getLogger(), 
                CommonApp.CurrentCommonApp.getBluetoothManager(), "Pulse Ox 1", d, true)
        {
            DataModel = CommonApp.CurrentCommonApp.getDataModel();
            State_Setup = new PulseOxState_Setup(this);
            State_Waiting = new PulseOxState_Waiting(this);
            State_Connecting = new PulseOxState_Connecting(this);
            State_WaitForPulse = new PulseOxState_WaitForPulse(this);
            State_Collecting = new PulseOxState_Collecting(this);
            State_Paused = new PulseOxState_Paused(this);
            State_Failed = new PulseOxState_Failed (this);
            State_BluetoothCheck = new Ox1State_BluetoothCheck(this);

            // Starting in the Bluetooth check means the flow begins only once that state moves on.
            // Every state object already exists at this point, so it can switch to any of them.
            State = State_BluetoothCheck;
        }

        /// <summary>
        /// Marshals the action onto the Xamarin.Forms UI thread; BeginInvokeOnMainThread queues it
        /// and returns without waiting for it to run.
        /// </summary>
        public override void RunInForeground(System.Action a) {
            Device.BeginInvokeOnMainThread(a);
        }

        public void Change ()
        {
            // The cast yields null when the delegate is not this view type, and the request is
            // then dropped.
            BluetoothPulseOx1View v = GetDelegate() as BluetoothPulseOx1View;
            if (v != null)
                v.Change ();
        }
    };

    public class BluetoothPulseOx1View : StateMachineView
    {
        BluetoothPulseOx1 state_machine_;

        System.Action<IList<string>, string> done_action_;
        System.Action choose_action_;

        public BluetoothPulseOx1View (System.Action<IList<string>, string> done_action, System.Action choose_again_action)
        {
            state_machine_ = new BluetoothPulseOx1(this);
            done_action_ = done_action;
            choose_action_ = choose_again_action;
            DefaultTitle = Vernacular.Catalog.GetString("Pulse Oximeter", null);
        }

        public void Change ()
        {
            state_machine_.Shutdown ();
            choose_action_ ();
        }

        public override void Done ()
        {
            state_machine_.Shutdown ();
            // Reports the two field names and the key "pulseox" to the caller only after the
            // machine has been shut down.
            done_action_(new List<string> { "Oxygen", "Pulse" }, "pulseox");
        }

        protected override void OnRemoved ()
        {
            base.OnRemoved ();
            state_machine_.Shutdown ();
        }
    }
}
