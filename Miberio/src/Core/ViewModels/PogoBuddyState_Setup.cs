/*
 * Sends the setup buffer built by Read, and possibly changed by Units, to the device script, then
 * waits for the script's final message before filling and showing the Done screen with LastSteps
 * and the user's units.
 */
using Miberio.Core;
using Xamarin.Forms;
using Miberio.Interfaces;
using System.Linq.Expressions;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Bson;

namespace Miberio.Core.ViewModels
{
	public class PogoBuddyState_Setup : PogoBuddyState
	{
		public byte[] setup_buffer;

		public PogoBuddyState_Setup(PogoBuddyViewModel model)
			: base(model, "Setup")
		{
			TopText = "Setting up the Buddy Pedometer";
			BottomText = string.Empty;
			IsBusy = true;
			Image = "usb_bstep_01.jpg";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			Logger.Log("New Setup Value {0:x}",(int)setup_buffer[0]);
			// "setupinfo" matches the :setupinfo: handler in the script's /setup/ state, and 101
			// matches the scratch position that state reads with "101 get-scratch".
			Model.Pogo.runEvent("setupinfo", setup_buffer,101);
		}

		public override void OnPogoDataReceived(byte[] data)
		{
			base.OnPogoDataReceived(data);
			var fella = data.decodePogoData();
			// 255 20 is the message the script's /finish/ state sends.
			if (fella.HasDataKey(255, 20))
			{
				var done = Model.State_Done;
				done.Setup(new[]{string.Empty}, new object[]{Model.LastSteps}, new[]{string.Empty}, new int[]{0}, new[]{"Steps"}, new []{"steps_icon"}, false, Model.Authentication.CurrentUserSettings.height_units, Model.Authentication.CurrentUserSettings.weight_units);
				State = done;
			}



		}
	}
}
