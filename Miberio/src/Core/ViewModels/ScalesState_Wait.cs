using System;
using Miberio.Interfaces;

namespace Miberio.Core.ViewModels
{
    // Trimetric scales don't communicate until they are ready (users don't remove their feet after f.e. 10s), so there is no real way to auto-progress
    // and users waste too much time.
    // There is no Analysing message shown or received from the device, so this seems acceptable. A busy indicator timer doens't make sense because
    // we have no idea how long we'll need to wait.

    public class ScalesState_Wait : BluetoothSmartScalesState
	{
        public ScalesState_Wait(BluetoothSmartScalesViewModel model) : base(model, "Wait")
		{
            TopText = "Analysing...";
            BottomText = string.Empty;
            Image = "scales_analysing.jpg";
		}

		/// <summary>
		/// Parses one result packet, saves it and shows the results in the user's weight units.
		/// </summary>
		public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
		{
            // The first byte is only logged when the packet is not empty.
            Logger.Log("Received {0} bytes data, first byte {1}", data.Length, data.Length > 0 ? data[0] : "none");

			// Packets shorter than 16 bytes or not starting with 207 are treated as a bad reading.
			if (data.Length < 16 || data[0] != 207)
			{
				this.Model.Shutdown();
				this.State = this.Model.State_Error;
				return;
			}

			// Data packet must contain valid data, otherwise the scales will eventually timeout
			if (data[6] == 0 && data[7] == 0 && data[8] == 0 && data[9] == 0 && data[10] == 0)
			{
				this.Model.Shutdown ();
				this.State = this.Model.State_Error;
				return;
			}

			// Weight
			double weight_kg = (data[4] * 256 + data[5]) / 10.0;

			// Height
			double height_metres = (data[3] * 1.0) / 100;

			// Fat percentage
			double fat_percentage = (data[6] * 256 + data[7]) / 10.0;

			// Bone mass
			double bone_percentage = data[8] / 10.0;

			// Muscle percentage
			double muscle_percentage = ((data[9] * 256 + data[10]) / 10.0);

			// Visceral fat
			double visceral_fat_percentage = data[11] / 1.0;

			// Water percentage
			double water_percentage = (data[12] * 256 + data[13]) / 10.0;

			// BMR
			double bmr_kcal = (data[14] * 256 + data[15]) * 1.0;

			// Calcualte the BMI for this weight
			double bmi = 100 * weight_kg / (height_metres * height_metres) / 100;

			// Record results with data types etc, eventually return them to the view
			DateTime today = DateTime.Today;
			this.Model.HealthData.RecordNewData(BackendDataTypes.WEIGHT, ScalesConstants.ScalesDeviceType, ScalesConstants.ScalesDataPos_Weight, weight_kg, today, "kg");
			this.Model.HealthData.RecordNewData(BackendDataTypes.WEIGHT, ScalesConstants.ScalesDeviceType, ScalesConstants.ScalesDataPos_Bone, bone_percentage, today, "%");
			this.Model.HealthData.RecordNewData(BackendDataTypes.WEIGHT, ScalesConstants.ScalesDeviceType, ScalesConstants.ScalesDataPos_Muscle, muscle_percentage, today, "%");
			this.Model.HealthData.RecordNewData(BackendDataTypes.WEIGHT, ScalesConstants.ScalesDeviceType, ScalesConstants.ScalesDataPos_Fat, fat_percentage, today, "%");
			this.Model.HealthData.RecordNewData(BackendDataTypes.WEIGHT, ScalesConstants.ScalesDeviceType, ScalesConstants.ScalesDataPos_VisceralFat, visceral_fat_percentage, today, "%");
            
			// The unit string picks how weight is shown; the saved values above are always in kg.
			ScalesState_Done next = this.Model.State_Done;
			if (Model.Authentication.CurrentUserSettings.weight_units.Equals("stone"))
			{
				// Whole stones from kg times 0.157473. Example: 70 kg gives 11 stone, 154.3 lb
				// less 154 leaves 0.3 lb, shown as "11:0.3".
				double stones = Math.Truncate (weight_kg * 0.157473);
				double pounds = weight_kg * 2.2046;
				double weight_remainder = pounds - (stones * 14);
				string stone_str = string.Format("{0:F0}:{1:F1}", stones, weight_remainder);

				next.Setup (
					new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty },
					new object[] { stone_str, bmi, bmr_kcal, fat_percentage, muscle_percentage, bone_percentage, visceral_fat_percentage, water_percentage },
					new string[] { "st:lb", string.Empty, string.Empty, "%", "%", "%", "%", "%" },
					new int[] { 1, 1, 1, 1, 1, 1, 1, 1 },
					new string[] { "Weight", "BMI", "BMR", "Body fat", "Muscle", "Bone mass", "Visceral fat", "Water" },
					new string[] { "scales_bigscales_icon", "scales_bigbmi_icon", "scales_smallbmr_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon" }, 
					!this.Model.Authentication.CurrentUserSettings.ismetric,// Do weird translation from imperial/metric to stones/kg/lbs
					this.Model.Authentication.CurrentUserSettings.height_units,
					this.Model.Authentication.CurrentUserSettings.weight_units);
			}
			else if (Model.Authentication.CurrentUserSettings.weight_units.Equals("kg"))
			{
				next.Setup(
					new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty },
					new object[] { weight_kg, bmi, bmr_kcal, fat_percentage, muscle_percentage, bone_percentage, visceral_fat_percentage, water_percentage },
					new string[] { "kg", string.Empty, string.Empty, "%", "%", "%", "%", "%" },
					new int[] { 1, 1, 1, 1, 1, 1, 1, 1 },
					new string[] { "Weight", "BMI", "BMR", "Body fat", "Muscle", "Bone mass", "Visceral fat", "Water" },
					new string[] { "scales_bigscales_icon", "scales_bigbmi_icon", "scales_smallbmr_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon" }, 
					false,// We are recording internally in metric, and just displaying as kg, so no need to convert
					this.Model.Authentication.CurrentUserSettings.height_units,
					this.Model.Authentication.CurrentUserSettings.weight_units);
			}
			else if (Model.Authentication.CurrentUserSettings.weight_units.Equals("lb"))
			{
				// Passes kg with the conversion flag set, leaving the pound conversion to the
				// results state.
				next.Setup(
					new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty },
					new object[] { weight_kg, bmi, bmr_kcal, fat_percentage, muscle_percentage, bone_percentage, visceral_fat_percentage, water_percentage },
					new string[] { "kg", string.Empty, string.Empty, "%", "%", "%", "%", "%" },
					new int[] { 1, 1, 1, 1, 1, 1, 1, 1 },
					new string[] { "Weight", "BMI", "BMR", "Body fat", "Muscle", "Bone mass", "Visceral fat", "Water" },
					new string[] { "scales_bigscales_icon", "scales_bigbmi_icon", "scales_smallbmr_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon" }, 
					true,// Do YFC conversion of kg => lbs
					this.Model.Authentication.CurrentUserSettings.height_units,
					this.Model.Authentication.CurrentUserSettings.weight_units);
			}
			else
			{
				next.Setup(
					new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty },
					new object[] { weight_kg, bmi, bmr_kcal, fat_percentage, muscle_percentage, bone_percentage, visceral_fat_percentage, water_percentage },
					new string[] { "kg", string.Empty, string.Empty, "%", "%", "%", "%", "%" },
					new int[] { 1, 1, 1, 1, 1, 1, 1, 1 },
					new string[] { "Weight", "BMI", "BMR", "Body fat", "Muscle", "Bone mass", "Visceral fat", "Water" },
					new string[] { "scales_bigscales_icon", "scales_bigbmi_icon", "scales_smallbmr_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon", "scales_smallscales_icon" }, 
					!this.Model.Authentication.CurrentUserSettings.ismetric,// If not untis are selected, assume metric/imperial
					this.Model.Authentication.CurrentUserSettings.height_units,
					this.Model.Authentication.CurrentUserSettings.weight_units);
			}

			this.State = next;
		}

		public override void StateStarted()
		{
			base.StateStarted();

			this.Model.IsBusy = true;
		}

		public override void StateEnded()
		{
			base.StateEnded();
			this.Model.IsBusy = false;
		}
		
    }
}
