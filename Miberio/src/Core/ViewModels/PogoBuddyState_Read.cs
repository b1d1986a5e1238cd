/*
 * Handles the decoded records sent by the device script: it stores each day's step figures as
 * health data, then builds the nine-byte setup buffer for the Setup state. Cells keyed 200 or
 * below are day slots, and key 255 carries control values, with 255 10 holding the pedometer's
 * current setup byte. When the pedometer's unit bit matches the user's preference the flow goes
 * straight to Setup, otherwise to Units.
 */
using System;
using System.Linq;
using Miberio.Interfaces;
using Miberio.Core;
using Xamarin.Forms;
using Miberio.Model.Entities;

namespace Miberio.Core.ViewModels
{
	public class PogoBuddyState_Read : PogoBuddyState
	{
		public PogoBuddyState_Read(PogoBuddyViewModel model)
			:base(model,"Read")
		{
			TopText = "Reading the Buddy Pedometer";
			BottomText = string.Empty;
			IsBusy = true;
			Image = "usb_bstep_01.jpg";
		}

		public override void StateStarted()
		{
			base.StateStarted();

		}



		public override void OnPogoDataReceived (byte[] data)
		{
			base.OnPogoDataReceived (data);

			var fella = data.decodePogoData();


			// step data
			foreach (var cell in fella.Keys.Where(keys => keys <= 200))
			{
				var values = fella[cell];

				var steps = Convert.ToDouble(values[1]);
				var calories = Convert.ToDouble(values[2]);
				var distance = Convert.ToDouble(values[3]);
				var duration = Convert.ToDouble(values[4]);
				var deltatime = Convert.ToDouble(values[13]); // deltat = 5 minute intervals from reading
				var steps2 = steps/100;
				var calories2 = calories/100;
				var distance2 = distance/100;
				var duration2 = duration/100;
				var deltatime2 = 300*deltatime;  // seconds offset

				var dt = DateTime.Now.AddSeconds(deltatime2);

				// Days with zero steps produce no records.
				if (steps2 > 0)
				{
					Model.HealthData.RecordNewData(BackendDataTypes.STEPS, PogoBuddyViewModel.BuddyDeviceType, PogoBuddyViewModel.BuddyDataPos_Steps, steps2, dt, "steps");
					Model.HealthData.RecordNewData(BackendDataTypes.STEPS, PogoBuddyViewModel.BuddyDeviceType, PogoBuddyViewModel.BuddyDataPos_Calories, calories2, dt, "kcal");
					Model.HealthData.RecordNewData(BackendDataTypes.STEPS, PogoBuddyViewModel.BuddyDeviceType, PogoBuddyViewModel.BuddyDataPos_Distance, distance2, dt, "m");
					Model.HealthData.RecordNewData(BackendDataTypes.STEPS, PogoBuddyViewModel.BuddyDeviceType, PogoBuddyViewModel.BuddyDataPos_Duration, duration2, dt, "s");
				}

				// Offset 0 is today's slot; its steps become LastSteps for the Done screen.
				if (deltatime2 == 0)
				{
					Model.LastSteps = steps2;
				}
				Logger.Log("{0} Steps={1} Kcal={2} Distance={3} Duration={4}", dt, steps2, calories2, distance2, duration2);
			}

			// Without the 255 10 value the handler stops here and the state stays Read.
			if (!fella.HasDataKey(255, 10))
			{
				return;
			}
			var settings = Model.Authentication.CurrentUserSettings;
			int setup = Convert.ToInt16(fella[255][10]);

			// Bit 0 of the setup byte is the pedometer's metric flag, the one bit Units changes.
			var ustate_metric = (setup&1) != 0;
			var user_metric = settings.ismetric;

			var now = DateTime.Now;
			int hr = now.Hour;
			int mi = now.Minute;

			int step_target = (int)settings.step_target;
			int weight = (int)settings.weight;
			int stride = (int)settings.stride;

			// Values are split into decimal digits, so 123456 keeps only 23456.
			int st1 = (step_target/10000)%10;
			int st2 = (step_target/1000)%10;
			int st3 = (step_target/100)%10;
			int st4 = (step_target/10)%10;
			int st5 = (step_target/1)%10;

			int wt1 = (weight/100)%10;
			int wt2 = (weight/10)%10;
			int wt3 = (weight/1)%10;

			int sl1 = (stride/100)%10;
			int sl2 = (stride/10)%10;
			int sl3 = (stride/1)%10;

			int td1 = (mi/10)%10;
			int td2 = (mi/1)%10;
			int tt1 = (hr/10)%10;
			int tt2 = (hr/1)%10;


			// Two digits go into each byte, with byte 0 keeping the setup byte, e.g. stride 75
			// gives sl1=0, sl2=7, sl3=5, so buf[1] is 0x75.
			byte[] buf = new byte[9];
			buf[0] = (byte)(setup);
			buf[1] = (byte)((sl2<<4 | sl3<<0) );
			buf[2] = (byte)((wt3<<4 | sl1<<0) );
			buf[3] = (byte)((wt1<<4 | wt2<<0) );
			buf[4] = (byte)((st4<<4 | st5<<0) );
			buf[5] = (byte)((st2<<4 | st3<<0) );
			buf[6] = (byte)((td2<<4 | st1<<0) );
			buf[7] = (byte)((tt2<<4 | td1<<0) );
			buf[8] = (byte)((0<<4 | tt1<<0));
			Logger.Log("Original Setup Value {0:x}",setup);
			Model.State_Setup.setup_buffer = buf;

			if (ustate_metric == user_metric)
			{
				State = Model.State_Setup;
			}
			else
			{
				State = Model.State_Units;
			}
		}
	}
}
