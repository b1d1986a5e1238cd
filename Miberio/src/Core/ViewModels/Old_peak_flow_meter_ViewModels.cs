/*
 * Defines the screens of a step-by-step wizard that reads a peak flow meter through a POGO
 * adapter, each class being one state of PogoOldPeakFlowViewModel. Each state sets its prompt
 * text, image and buttons in its constructor, and moves on by assigning one of the model's State_
 * members to State, either from a button press or from data the POGO sends. The path runs from
 * taking readings, through plugging in the POGO and cradle, to reading, setup and clearing, then
 * to a results screen or a no-readings screen. Reading and clearing share LastPef and LastFev on
 * the model, with -1 meaning nothing was read.
 */
namespace Miberio.Core.ViewModels
{
    using Miberio.Interfaces;
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;

    /// <summary>
    /// First screen of the wizard; its only way forward is the Next button, which leads to the
    /// screen that asks the user to save the reading.
    /// </summary>
    public class OldPeakFlowState_Init : OldPeakFlowState
    {
        public OldPeakFlowState_Init(PogoOldPeakFlowViewModel model)
            : base(model, "Take Readings")
        {
            this.TopText = "Take your readings";
            this.BottomText = "Turn on the meter, and wait for it to beep.  Sit down, and blow as hard and fast as you can.  You can blow as many times as you like, just wait for the meter to beep each time before blowing.";
            this.Image = "usb_wpf_01.jpg";

            this.Button1Label = "Next";
            this.Button1Style = "Next";
        }

        public override void OnButton1()
        {
            this.State = Model.State_TakeReadings2;
        }
    }

    public class OldPeakFlowState_TakeReadings2 : OldPeakFlowState
    {
        public OldPeakFlowState_TakeReadings2(PogoOldPeakFlowViewModel model)
            : base(model, "Take Readings")
        {
            this.TopText = "Save your reading.";
            this.BottomText = "Turn off the meter by long-pressing the button.  This saves your best reading.  Then press next";
            this.Image = "usb_wpf_01.jpg";

            this.Button1Label = "Next";
            this.Button1Style = "Next";
        }

        public override void OnButton1()
        {
            // Skips the POGO prompt when IsPogoReady already reports the adapter as ready;
            // otherwise the wizard waits on the PlugPogo screen until OnPogoReady is raised.
            if (IsPogoReady())
            {
                this.State = Model.State_PlugDevice;
            }
            else
            {
                this.State = Model.State_PlugPogo;
            }
        }
    }

    public class OldPeakFlowState_PlugPogo : OldPeakFlowState
    {
        public OldPeakFlowState_PlugPogo(PogoOldPeakFlowViewModel model)
            : base(model, "Plug Pogo")
        {
            this.TopText = "Plug in the POGO";
            this.BottomText = "Plug the POGO into your headset port, and click the on button";
            this.Image = "usb_wpf_02.jpg";
        }

        /// <summary>
        /// Raised when the POGO becomes ready; this screen sets no button label, so it advances on
        /// this event rather than on a button press.
        /// </summary>
        public override void OnPogoReady()
        {
            this.State = Model.State_PlugDevice;
        }
    }

    public class OldPeakFlowState_PlugDevice : OldPeakFlowState
    {
        public OldPeakFlowState_PlugDevice(PogoOldPeakFlowViewModel model)
            : base(model, "Plug Device")
        {
        }

        public override void StateStarted()
        {
            base.StateStarted();

            // The cradle may already be attached when this screen starts, so the prompt and the
            // run call are issued here as well as in OnDeviceReady; otherwise the screen waits for
            // that event.
            if (IsDeviceReady())
            {
                this.BottomText = "Place the Peak flow meter into the cradle.";
                this.Model.Pogo.run(new byte[] { });
            }
            else
            {
                this.BottomText = "Plug the cradle into the POGO.";
            }
            this.Image = "usb_wpf_02.jpg";
        }

        public override void OnDeviceReady()
        {
            this.BottomText = "Place the Peak flow meter into the cradle.";
            this.Model.Pogo.run(new byte[] { });
            this.Image = "usb_wpf_01.jpg";

        }

        public override void OnPogoDataReceived(byte[] data)
        {
            base.OnPogoDataReceived(data);

            var decodedData = data.decodePogoData();

            // Moves on only when HasDataKey(255, 1) holds for the decoded message; any other
            // message leaves this screen as it is.
            if (decodedData.HasDataKey(255, 1))
            {
                this.State = Model.State_Read;
            }
        }
    }

    public class OldPeakFlowState_Read : OldPeakFlowState
    {
        public OldPeakFlowState_Read(PogoOldPeakFlowViewModel model)
            : base(model, "Reading")
        {
            this.TopText = "Reading the Peak flow meter";
            this.BottomText = String.Empty;
            this.IsBusy = true;
            this.Image = "usb_wpf_01.jpg";
        }

        public override void StateStarted()
        {
            base.StateStarted();

            // -1 marks that no reading has arrived yet, and the Clear state tests LastFev against
            // 0 to choose between the results and the no-readings screen, so this reset has to
            // happen on every entry.
            this.Model.LastFev = -1;
            this.Model.LastPef = -1;
        }

        public override void OnPogoDataReceived(byte[] data)
        {
            base.OnPogoDataReceived(data);

            var decodedData = data.decodePogoData();

            // Keys up to 200 are treated as readings and each one is recorded. A message can carry
            // several, and LastPef and LastFev keep the last one processed. Larger keys, such as
            // 255, are left to the check after the loop.
            foreach (int cmd_num in decodedData.Keys)
            {
                if (cmd_num <= 200)
                {
                    var cmd_data = decodedData[cmd_num];

                    // Fields 1 and 2 hold PEF and FEV in hundredths, so after the division below a
                    // raw 45000 becomes 450.0 and a raw 325 becomes 3.25. Field 13 feeds the
                    // timestamp.
                    double pef_cl = Convert.ToDouble(cmd_data[1]);
                    double fev_cl = Convert.ToDouble(cmd_data[2]);
                    double secsSinceReading = Convert.ToDouble(cmd_data[13]);

                    double fev = fev_cl / 100.0;
                    double pef = pef_cl / 100.0;

                    double delaySeconds = 300.0 * secsSinceReading;
                    var dt = DateTime.Now.AddSeconds(delaySeconds);

                    // record
                    this.Model.HealthData.RecordNewData(
                        BackendDataTypes.PEAKFLOW,                // dataType,
                        PogoOldPeakFlowViewModel.PogoOldPeakflowDeviceType, // deviceId,
                        PogoOldPeakFlowViewModel.PogoOldPeakflowDataPos_FEV,
                        fev,     // L
                        dt,
                        "L");     // L
                    // Both entries share the timestamp dt, so the FEV and PEF values from one
                    // reading line up in the health data.
                    this.Model.HealthData.RecordNewData(
                        BackendDataTypes.PEAKFLOW,                // dataType,
                        PogoOldPeakFlowViewModel.PogoOldPeakflowDeviceType, // deviceId,
                        PogoOldPeakFlowViewModel.PogoOldPeakflowDataPos_PEF,
                        pef,  // L/min
                        dt,
                        "L/min");  // L/min

                    // hold on to this
                    this.Model.LastFev = fev;
                    this.Model.LastPef = pef;

                    Logger.Log("{0} Pef={1} Fev={2}", dt, pef, fev);
                }
            }

            // This check comes after the loop, so any readings in the same message are recorded
            // before the switch to Setup.
            if (decodedData.HasDataKey(255, 2))
            {
                this.State = Model.State_Setup;
                return;
            }
        }
    }

    public class OldPeakFlowState_Setup : OldPeakFlowState
    {
        public OldPeakFlowState_Setup(PogoOldPeakFlowViewModel model)
            : base(model, "Setup")
        {
            this.TopText = "Setting up the Peak flow meter";
            this.BottomText = String.Empty;
            this.IsBusy = true;
            this.Image = "usb_wpf_01.jpg";
        }

        public override void OnPogoDataReceived(byte[] data)
        {
            base.OnPogoDataReceived(data);

            var decodedData = data.decodePogoData();

            // This screen only waits for HasDataKey(255, 3) and then hands over to Clear; other
            // messages go to the base handler and nothing else.
            if (decodedData.HasDataKey(255, 3))
            {
                this.State = Model.State_Clear;
                return;
            }
        }
    }

    public class OldPeakFlowState_Clear : OldPeakFlowState
    {
        public OldPeakFlowState_Clear(PogoOldPeakFlowViewModel model)
            : base(model, "Clear")
        {
            this.TopText = "Clearing the Peak flow meter";
            this.BottomText = String.Empty;
            this.IsBusy = true;
            this.Image = "usb_wpf_01.jpg";
        }

        public override void OnPogoDataReceived(byte[] data)
        {
            base.OnPogoDataReceived(data);

            var decodedData = data.decodePogoData();

            if (decodedData.HasDataKey(255, 4))
            {
                // Only FEV is tested because Read always sets both values together, so a LastFev
                // at or above 0 means at least one reading came in.
                if (this.Model.LastFev >= 0)
                {
                    // The arrays are parallel, with one entry per result: index 0 describes PEF in
                    // L/min and index 1 describes FEV₁ in L, and each is paired with 2. The user's
                    // settings supply the inverted ismetric flag and the height and weight units.
                    this.Model.State_Done.Setup(new string[] { String.Empty, String.Empty },
                        new object[] { this.Model.LastPef, this.Model.LastFev },
                        new string[] { "L/min", "L" },
                        new int[] { 2, 2 },
                        new string[] { "PEF", "FEV₁" },
                        new string[] { "peakflow_resulticon", "peakflow_resulticon" },
                        !this.Model.Authentication.CurrentUserSettings.ismetric, this.Model.Authentication.CurrentUserSettings.height_units, this.Model.Authentication.CurrentUserSettings.weight_units);
                    this.State = Model.State_Done;
                }
                else
                {
                    this.State = Model.State_NoReadings;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Derives from DeviceState and reaches the model through RawModel cast to
    /// PogoOldPeakFlowViewModel; Next restarts the wizard at Init.
    /// </summary>
    public class OldPeakFlowState_NoReadings : DeviceState
    {
        public OldPeakFlowState_NoReadings(PogoOldPeakFlowViewModel model)
            : base(model, "Error")
        {
            this.TopText = "There are no readings.";
            this.BottomText = "No readings were taken.  Did you switch off the meter to save the readings?\nPress next to try again.";
            this.Image = "usb_wpf_01.jpg";

            this.Button1Label = "Next";
        }

        public override void OnButton1()
        {
            this.State = (RawModel as PogoOldPeakFlowViewModel).State_Init;
        }
    }


    /// <summary>
    /// Has the same Next-to-Init behaviour as the no-readings screen, but shows general error text.
    /// </summary>
    public class OldPeakFlowState_Error : DeviceState
    {
        public OldPeakFlowState_Error(PogoOldPeakFlowViewModel model)
            : base(model, "Error")
        {
            this.TopText = "There was an error";
            this.BottomText = "Something went wrong.  Press next to try again";
            this.Image = "usb_wpf_01.jpg";

            this.Button1Label = "Next";
        }

        public override void OnButton1()
        {
            this.State = (RawModel as PogoOldPeakFlowViewModel).State_Init;
        }
    }

    /// <summary>
    /// Results screen; its values come from the Setup call that the Clear state makes before
    /// switching here.
    /// </summary>
    public class OldPeakFlowState_Done : ResultsState
    {
        public OldPeakFlowState_Done(PogoOldPeakFlowViewModel model)
            : base(model, "Done")
        { }
    }
}
