/*
 * Hosts a Bluetooth spirometer measurement, driving a BluetoothPeakFlow2 state machine that
 * receives this view at construction. When Done runs, the state machine is shut down and a
 * completion callback receives the peak-flow and exhalation-volume tracker names plus a source
 * identifier. Removing the view also shuts the state machine down. Callers can supply completion
 * and change-device callbacks, or rely on defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Vernacular;
using SQLite;
using Xamarin.Forms;

namespace Miberio
{
    public class BluetoothPeakFlow2View : StateMachineView
    {
        private BluetoothPeakFlow2 state_machine_;

        /// <summary>
        /// Invoked only from Done, with the tracker list first and the source identifier second.
        /// </summary>
        private Action<IList<string>, string> done_action_;
        private Action change_device_;

        public BluetoothPeakFlow2View(Action<IList<string>, string> done_action, Action change_device) : base()
        {
            Padding = 0;

            state_machine_ = new BluetoothPeakFlow2(this);
            done_action_ = done_action;

            DefaultTitle = Catalog.GetString("Spirometer @Home");
            change_device_ = change_device;
        }

        /// <summary>
        /// Without supplied callbacks, completion returns to the dashboard and a device change
        /// pushes a PeakFlow2Reset page from the top.
        /// </summary>
        public BluetoothPeakFlow2View() : base()
        {
            Padding = 0;

            state_machine_ = new BluetoothPeakFlow2(this);

            DefaultTitle = Catalog.GetString("Spirometer @Home");
            done_action_ = DefaultMeasureComplete;
            change_device_ = DefaultEditAction;
        }

        private void DefaultMeasureComplete(IList<string> trackers, string source)
        {
            CommonApp.CurrentCommonApp.TopLevel("dashboard");
        }

        private void DefaultEditAction()
        {
            CommonApp.CurrentCommonApp.PushDirect(new PeakFlow2Reset(), Direction.TopToBottom);
        }

        public Action EditAction { get { return change_device_; } }

        public override void Done()
        {
            // Shutdown runs before the completion callback, so the state machine is stopped before
            // the next page is shown.
            state_machine_.Shutdown();

            // Done -> next page
            done_action_(new List<string> { "Peak-Flow", "Forced-Exhalation-Volume" }, "spirometer/contec-sp80b");
        }

        protected override void OnRemoved()
        {
            base.OnRemoved();
            state_machine_.Shutdown();
        }

        ~BluetoothPeakFlow2View()
        {
        }

        public Action HelpAction
        {
            get
            {
                // Title is read each time the returned lambda runs, and the help title is
                // formatted before being passed to Catalog.GetString.
                return () => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/active_device_spirometer", Catalog.GetString(string.Format("{0} Help", Title))), Direction.RightToLeft);
            }
        }

    }
}
