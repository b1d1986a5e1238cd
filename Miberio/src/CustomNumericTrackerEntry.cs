/*
 * A text entry that opens the numeric keyboard and carries a CustomTracker object in TrackerData.
 */
using Xamarin.Forms;
using Miberio.Model.Entities;

namespace Miberio
{
    public class CustomNumericTrackerEntry : Entry
    {
        public CustomNumericTrackerEntry()
        {

            this.Keyboard = Xamarin.Forms.Keyboard.Numeric;
        }

        public CustomTracker TrackerData { get; set; }


    }


}
