using System;
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;
using System.Collections.Generic;

namespace Miberio
{
	/// <summary>
	/// Reads the scales' result packet. A packet that is too short or has the wrong header byte
	/// shuts down the scales and shows the error state. A packet with all body-composition bytes at
	/// zero hands its weight to the NoAnalysis state. Otherwise the weight, plus the analysis
	/// values if the age check allows them, is stored and the flow ends.
	/// </summary>
	public class ScalesState_Wait : GenericBluetoothState<BluetoothSmartScales>
	{
		BluetoothSmartScales model_;
		public ScalesState_Wait (BluetoothSmartScales model) : base(model, "Wait")
		{
			model_ = model;
			TopText = Vernacular.Catalog.GetString (
				"Analysing...");
			BottomText = "";
			Image = "scales_analysing.png";
		}

		public override void OnBluetoothDataReceived (Guid characteristic, byte[] data)
		{
			Log ("Received {0} bytes data, first byte {1}", data.Length, data.Length > 0 ? data [0] : 0);
			if (data.Length < 16 || data [0] != 0xCF) {
				StateMachine.ScalesShutdown ();
				State = StateMachine.State_Error;
				return;
			}
			// Multi-byte values are big-endian in tenths. For example, bytes 4 and 5 of 02,D0 give
			// 720 / 10 = 72.0.
			Double inc_weight = (data [4] * 256 + data [5]) / 10.0;
            // Zero bytes from 6 to 10 (fat, bone and muscle) mean only a weight was measured.
            if (data [6] == 0 && data [7] == 0 && data [8] == 0 && data [9] == 0 && data [10] == 0)
            {
                StateMachine.ScalesShutdown();

                model_.TempWeight = inc_weight;
                State = StateMachine.State_NoAnalysis;
                return;
            }
            
            Double inc_fat = (data [6] * 256 + data [7]) / 10.0;
			Double inc_bone = data [8] / 10.0;
			Double inc_muscle = (data [9] * 256 + data [10]) / 10.0;
			// The visceral value is a whole number with no scaling, while bone is a single byte in
			// tenths.
			Double inc_visceral = data [11] / 1.0;
			Double inc_water = (data [12] * 256 + data [13]) / 10.0;
			DateTime now = DateTime.Now;
			String source = "scales/body-analyser";

            var values = new Dictionary<String, Object>();
            values.Add("Weight", inc_weight);
            // Weight is always stored. The five analysis keys are added only when the age rule in
            // ShouldUploadAnalysis allows them.
            if (StateMachine.ShouldUploadAnalysis())
            {
                values.Add("Water", inc_water);
                values.Add("Muscle", inc_muscle);
                values.Add("Visc", inc_visceral);
                values.Add("Fat", inc_fat);
                values.Add("Bone", inc_bone);
            }

            StateMachine.DataModel.SetData(source, Guid.NewGuid(), now, now, null, values);
		
			Done();
		}

		public override void OnBluetoothDeviceDisconnected ()
		{
			// A disconnect before a valid packet arrives leads to the error state.
			State = StateMachine.State_Error;
		}
	}
}
