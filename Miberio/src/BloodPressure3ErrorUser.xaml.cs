/*
 * Builds a StackLayout view from its XAML with the shared theme, then fills an instruction
 * container with four localized steps for setting the monitor's user to 1.
 */
using Vernacular;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Miberio{
    public partial class BloodPressure3ErrorUser:StackLayout{

        public BloodPressure3ErrorUser(){
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            // Assigned after InitializeComponent, which creates the named _instruction_container;
            // the array keeps the steps in the order they are performed.
            _instruction_container.LabelList = new string[]{
                Catalog.GetString("Make sure the monitor is off."),
                Catalog.GetString("Press and hold MEM until the user number flashes."),
                Catalog.GetString("Press MEM to change the user to 1."),
                Catalog.GetString("Press the SET button."),
            };
        }
    }
}
