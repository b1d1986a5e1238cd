/*
 * Error screen for the band connection flow. It fills in the failure message and the two button
 * labels and styles, and either button sends the view model back to its not-connected state.
 */
using Xamarin.Forms;

namespace Miberio.Core.ViewModels
{
    public class BuddyBand2UIState_Error : BuddyBand2UIState_Base
    {
        public BuddyBand2UIState_Error(BuddyBand2UIViewModel model) : base(model, "Error")
        {
            this.TopText = "Can't connect to the BuddyBand2.";
            this.BottomText = "Please make sure the batteries are charged and the BuddyBand2 isn't being used by any other device.";
            this.Button1Label = "Try Again";
            this.Button1Style = "Next";
            this.Button2Label = "Try Another Band";
            this.Button2Style = "Back";
        }


        /// <summary>
        /// Both buttons lead to the same state; only their labels and styles differ.
        /// </summary>
        public override void OnButton1()
        {
            this.State = Model.State_NotConnected;
        }
        public override void OnButton2()
        {
            this.State = Model.State_NotConnected;
        }

    }
}
