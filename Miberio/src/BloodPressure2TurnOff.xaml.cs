/*
 * StackLayout view whose content is defined in its XAML markup.
 */
using Xamarin.Forms;

namespace Miberio
{
    public partial class BloodPressure2TurnOff : StackLayout
    {
        public BloodPressure2TurnOff()
        {
            // Builds the XAML-declared children; named elements are null before this.
            InitializeComponent();


        }


    }
}
