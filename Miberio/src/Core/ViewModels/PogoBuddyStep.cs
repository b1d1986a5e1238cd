/*
 * Defines the steps of a wizard that reads activity data from a Buddy Step through a Pogo adapter
 * and writes settings back to it. Each state sets its prompt text, image, buttons and busy flag in
 * its constructor. It reacts to device events by assigning State to another state instance kept on
 * the shared view model. The normal path runs Plug Pogo, Downloading, Wait, Read, an optional
 * Units choice, Setup and Done. PlugDevice is reached after a download or a disconnect, and Error
 * leads back to Plug Pogo. Read fills Setup's setup_buffer before switching, and Setup sends that
 * buffer as soon as it starts.
 */
using System;
using System.Net.Http;
using System.ServiceModel.Syndication;
using System.Linq;
using System.Net.Http.Headers;
using Miberio.Backend.Stub;
using Newtonsoft.Json;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
    public class PogoBuddyStepState_PlugPogo : PogoBuddyStepState
    {
        public PogoBuddyStepState_PlugPogo(PogoBuddyStepViewModel model) : base(model, "Plug Pogo")
        {
            TopText = "Plug in the POGO";
            BottomText = "Plug the POGO into your headset port, and click the POGO's on button";
            Image = "usb_bstep2_02.jpg";
        }

        /// <summary>
        /// Advances straight to downloading once the Pogo reports it is ready.
        /// </summary>
        public override void OnPogoReady()
        {
            State = Model.State_Downloading;
        }
    }

    public class PogoBuddyStepState_Downloading : PogoBuddyStepState
    {
        public PogoBuddyStepState_Downloading(PogoBuddyStepViewModel model) : base(model, "Downloading")
        {
            TopText = "Setting up the Pogo";
            BottomText = string.Empty;
            Image = "usb_bstep2_02.jpg";
            IsBusy = true;
        }

        /// <summary>
        /// A device-ready event during download sends an empty run command to the Pogo and moves on
        /// to waiting for a reply.
        /// </summary>
        public override void OnDeviceReady()
        {
            Model.Pogo.run(new byte[] { }, 0);
            State = Model.State_Wait;
        }
        /// <summary>
        /// A completed download asks the user to plug in the Buddy Step before going further.
        /// </summary>
        public override void OnDownloadComplete()
        {
            State = Model.State_PlugDevice;
        }
    }

    public class PogoBuddyStepState_PlugDevice : PogoBuddyStepState
    {
        public PogoBuddyStepState_PlugDevice(PogoBuddyStepViewModel model) : base(model, "Plug Device")
        {
            TopText = "Plug the Buddy Step into the POGO";
            BottomText = "Plug in the Buddy Step";
            Image = "usb_bstep2_03.jpg";
        }

        /// <summary>
        /// Same move as in Downloading: an empty run command, then Wait.
        /// </summary>
        public override void OnDeviceReady()
        {
            Model.Pogo.run(new byte[] { }, 0);
            State = Model.State_Wait;
        }
    }


    public class PogoBuddyStepState_Wait : PogoBuddyStepState
    {
        public PogoBuddyStepState_Wait(PogoBuddyStepViewModel model) : base(model, "Wait")
        {
            TopText = "Waiting for the Buddy Step to respond";
            BottomText = string.Empty;
            IsBusy = true;
            Image = "usb_bstep2_01.jpg";
        }

        /// <summary>
        /// Arms a timer with a value of 10 on entry. When it fires, OnTimer only changes the
        /// prompt, so the state stays Wait until the device answers or is unplugged.
        /// </summary>
        public override void StateStarted()
        {
            base.StateStarted();
            StartTimer(10);
        }

        public override void OnTimer()
        {
            TopText = "Buddy Step not responding";
            BottomText = "Please unplug your Buddy Step from the Pogo";
        }

        public override void OnDeviceReady()
        {
            Model.Pogo.run(new byte[] { }, 0);
            State = Model.State_Read;
        }

        /// <summary>
        /// Unplugging runs the shared disconnect handling and sends the user back to the
        /// plug-device prompt.
        /// </summary>
        public override void OnPogoUSBDisconnected()
        {
            DefaultUSBDisconnected();
            State = Model.State_PlugDevice;
        }

        /// <summary>
        /// A reply carrying the 255/2 entry moves on to Read, as does OnDeviceReady after another
        /// empty run command.
        /// </summary>
        public override void OnPogoDataReceived(byte[] data)
        {
            base.OnPogoDataReceived(data);
            var decodedResults = data.decodePogoData();

            if (decodedResults.HasDataKey(255, 2))
            {
                State = Model.State_Read;
            }
        }
    }


    public class PogoBuddyStepState_Read : PogoBuddyStepState
    {
        public PogoBuddyStepState_Read(PogoBuddyStepViewModel model) : base(model, "Read")
        {
            TopText = "Reading the Buddy Step";
            BottomText = string.Empty;
            IsBusy = true;
            Image = "usb_bstep2_01.jpg";
        }

        public override void StateStarted()
        {
            base.StateStarted();
        }

        /// <summary>
        /// Decodes one reply; entries keyed 200 or less are handled as activity records, and key
        /// 255 carries the settings used for write-back.
        /// </summary>
        public override void OnPogoDataReceived(byte[] data)
        {
            base.OnPogoDataReceived(data);
            var decodedResults = data.decodePogoData();

            foreach (var key in decodedResults.Keys)
            {
                if (key <= 200)
                {
                    var record = decodedResults[key];

                    // Fields 1 to 4 hold steps, calories, distance and duration, each scaled by
                    // 100, so a raw step field of 523400 becomes 5234 steps; field 13 sets the
                    // time offset.
                    double steps = Convert.ToDouble(record[1]);
                    double cals = Convert.ToDouble(record[2]);
                    double dist = Convert.ToDouble(record[3]);
                    double dur = Convert.ToDouble(record[4]);
                    double secondsAgo = Convert.ToDouble(record[13]);

                    double stepK = steps / 100.0;  //They divide by 100 for some reason
                    double calK = cals / 100.0;
                    double distK = dist / 100.0;
                    double durK = dur / 100.0;

                    // The offset is 300 seconds per unit of field 13, so a value of 2 shifts the
                    // record time by 600 seconds from now, and a value of 0 keeps it at the
                    // current time.
                    double secondsToSubtract = 300.0 * secondsAgo;

                    DateTime recTime = DateTime.Now.AddSeconds(secondsToSubtract);


                    // Records with no steps are skipped entirely. Calories, distance and duration
                    // are stored only alongside a non-zero step count, with all four under the
                    // same time and step data type.
                    if (stepK > 0)
                    {
                        Model.HealthData.RecordNewData(BackendDataTypes.STEPS, PogoBuddyStepViewModel.BuddyDeviceType, PogoBuddyStepViewModel.BuddyDataPos_Steps, stepK, recTime, backend_name: "steps");
                        Model.HealthData.RecordNewData(BackendDataTypes.STEPS, PogoBuddyStepViewModel.BuddyDeviceType, PogoBuddyStepViewModel.BuddyDataPos_Calories, calK, recTime, backend_name: "kcal");
                        Model.HealthData.RecordNewData(BackendDataTypes.STEPS, PogoBuddyStepViewModel.BuddyDeviceType, PogoBuddyStepViewModel.BuddyDataPos_Distance, distK, recTime, backend_name: "m");
                        Model.HealthData.RecordNewData(BackendDataTypes.STEPS, PogoBuddyStepViewModel.BuddyDeviceType, PogoBuddyStepViewModel.BuddyDataPos_Duration, durK, recTime, backend_name: "s");
                    }

                    // Only a record with a zero offset sets LastSteps, which Setup later passes to
                    // the results screen; if several have zero offset, the last one wins.
                    if (secondsToSubtract == 0)
                    {
                        Model.LastSteps = stepK;
                    }

                    Logger.Log("{0} Steps={1} Kcal={2} Distance={3} Duration={4}", recTime, stepK, calK, distK, durK);
                }
            }

            // Without the 255/10 settings entry no write-back is prepared, and the state stays
            // Read for the next reply.
            if (!decodedResults.HasDataKey(255, 10))
            {
                return;
            }

            var settings = Model.Authentication.CurrentUserSettings;
            int unitsSetup = Convert.ToInt16(decodedResults[255][10]);
            // Bit 0 of the device setup byte is compared with the user's metric preference to
            // decide whether to offer the Units step.
            bool deviceUnits = (unitsSetup & 0x01) == 0x00 ? false : true;
            bool userUnits = settings.ismetric;

            var now = DateTime.Now;

            int hour = now.Hour;
            int minute = now.Minute;
            int step_target = (int)settings.step_target;
            int weight = (int)settings.weight;
            int stride = (int)settings.stride;

            // Each setting is split into decimal digits, and higher digits are dropped by the
            // modulo, so a step target of 123456 keeps 2, 3, 4, 5 and 6.
            var thousands_step_target = step_target / 10000 % 10;
            var hundreds_step_target = step_target / 1000 % 10;
            var tens_step_target = step_target / 100 % 10;
            var units_step_target = step_target / 10 % 10;
            var tenths_step_target = step_target % 10;

            var hundreds_weight = weight / 100 % 10;
            var tens_weight = weight / 10 % 10;
            var units_weight = weight % 10;

            var hundreds_stride = stride / 100 % 10;
            var tens_stride = stride / 10 % 10;
            var units_stride = stride % 10;

            var tens_min = minute / 10 % 10;
            var units_min = minute % 10;

            var tens_hour = hour / 10 % 10;
            var units_hour = hour % 10;

            // Digits are packed two per byte, high nibble then low nibble. For stride 70, weight
            // 75 and step target 10000 at 14:35, the bytes after the setup byte are 0x70, 0x50,
            // 0x07, 0x00, 0x00, 0x51, 0x43 and 0x01.
            var writeback = new byte[9];

            // Byte 0 starts as the device's own setup value; Units may rewrite its bit 0 before
            // Setup sends the buffer.
            writeback[0] = (byte)(unitsSetup);

            writeback[1] = (byte)(tens_stride << 4 | units_stride << 0);
            writeback[2] = (byte)(units_weight << 4 | hundreds_stride << 0);
            writeback[3] = (byte)(hundreds_weight << 4 | tens_weight << 0);

            writeback[4] = (byte)(units_step_target << 4 | tenths_step_target << 0);
            writeback[5] = (byte)(hundreds_step_target << 4 | tens_step_target << 0);

            writeback[6] = (byte)(units_min << 4 | thousands_step_target << 0);
            writeback[7] = (byte)(units_hour << 4 | tens_min << 0);
            writeback[8] = (byte)(0x00 << 4 | tens_hour << 0);

            Logger.Log("Original Setup Value {0:x}", unitsSetup);
            // Stored before the state change because Setup sends this buffer as soon as it starts.
            Model.State_Setup.setup_buffer = writeback;

            if (deviceUnits == userUnits)
            {
                State = Model.State_Setup;
            }
            else
            {
                State = Model.State_Units;
            }
        }
    }

    public class PogoBuddyStepState_Units : PogoBuddyStepState
    {
        public PogoBuddyStepState_Units(PogoBuddyStepViewModel model) : base(model, "Units")
        {
            TopText = "Changing Units";
            BottomText = "The units in your Buddy Step are different from your preferences";
            Button1Label = "Change Units";
            Button1Style = "Back";
            Button2Label = "Leave Units";
            Button2Style = "Next";
            Image = "usb_bstep2_01.jpg";

        }

        /// <summary>
        /// Clears bit 0 and sets it again only for a metric user, leaving the other bits as read;
        /// for 0x05 and a non-metric user this gives 0x04. Both buttons then proceed to Setup.
        /// </summary>
        public override void OnButton1()
        {
            byte current = (byte)(Model.State_Setup.setup_buffer[0] & 0xfe);
            if (Model.Authentication.CurrentUserSettings.ismetric)
            {
                current |= 0x01;
            }
            Model.State_Setup.setup_buffer[0] = current;

            State = Model.State_Setup;
        }

        public override void OnButton2()
        {
            State = Model.State_Setup;
        }

    }

    public class PogoBuddyStepState_Setup : PogoBuddyStepState
    {
        /// <summary>
        /// Filled by Read, and possibly edited by Units, before this state starts; StateStarted
        /// sends it as it stands, so it must be assigned by then.
        /// </summary>
        public byte[] setup_buffer;
        public PogoBuddyStepState_Setup(PogoBuddyStepViewModel model) : base(model, "Setup")
        {
            TopText = "Setting up the Buddy Step";
            BottomText = string.Empty;
            IsBusy = true;
            Image = "usb_bstep2_01.jpg";
        }

        public override void StateStarted()
        {
            base.StateStarted();
            Logger.Log("New Setup Value {0:x}", setup_buffer[0]);
            Model.Pogo.runEvent("setupinfo", setup_buffer, 101);
        }

        public override void OnPogoDataReceived(byte[] data)
        {
            base.OnPogoDataReceived(data);
            var decodedResults = data.decodePogoData();
            // The 255/20 entry ends the setup and hands LastSteps to the results screen as its
            // single value.
            if (decodedResults.HasDataKey(255, 20))
            {
                Model.State_Done.Setup(new string[] { "" }, new object[] { Model.LastSteps }, new string[] { string.Empty }, new int[] { 0 }, new string[] { "Steps" }, new string[] { "steps_icon" }, false, 
                    Model.Authentication.CurrentUserSettings.height_units, Model.Authentication.CurrentUserSettings.weight_units);
                State = Model.State_Done;
            }
        }
    }

    /// <summary>
    /// Derives from DeviceState rather than PogoBuddyStepState, so it reaches the Pogo view model
    /// by casting RawModel.
    /// </summary>
    public class PogoBuddyStepState_Error : DeviceState
    {
        public PogoBuddyStepState_Error(PogoBuddyStepViewModel model) : base(model, "Error")
        {
            TopText = "There was an error";
            BottomText = "Something went wrong.  Press next to try again";
            Button1Label = "Next";
            Button1Style = "Next";
            Image = "usb_bstep2_01.jpg";
        }

        public override void OnButton1()
        {
            State = (RawModel as PogoBuddyStepViewModel).State_PlugPogo;
        }
    }

    /// <summary>
    /// Shows the values handed over by Setup through its Setup call and adds no behaviour of its
    /// own.
    /// </summary>
    public class PogoBuddyStepState_Done : ResultsState
    {
        public PogoBuddyStepState_Done(PogoBuddyStepViewModel model) : base(model, "Done")
        {

        }

        public override void StateStarted()
        {
            base.StateStarted();
        }
    }
}
