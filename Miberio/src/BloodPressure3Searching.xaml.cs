using Vernacular;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class BloodPressure3Searching : StackLayout
    {
        /// <summary>
        /// Only the two caption lists are set here, because the status and found texts come from
        /// the XAML. Both captions go through Catalog.GetString so they are translated, and each
        /// list holds one entry.
        /// </summary>
        public BloodPressure3Searching() // Constructor
        {
            // Applies the app theme resources
            Resources = Theme.GetResourceDictionary();
            // Loads all the display items in the UI
            InitializeComponent();
			// Sets the text for the monitor image
			_instruction_container.LabelList = new string[] { Catalog.GetString("Press and hold the Start/Stop button.") };
            _turn_off_container.LabelList = new string[] { Catalog.GetString("Now turn your monitor off.") };
        }
        public void FoundMonitor() // Displays monitor has been found and attempting connection
        {
            // Only the spinner text changes. The spinner keeps running and the pairing animation
            // stays shown until Initialised is called.
            _searching_container.SpinnerText = Catalog.GetString("Found your monitor, attempting to connect...");
        }
        public void Initialising() // Displays monitor has connected and is initialising
        {
            _searching_container.SpinnerText = Catalog.GetString("Connected to your monitor, initialising...");
        }
        public void Initialised() // Displays monitor has initialised and is ready to go
        {
            // These four toggles swap the spinner for the found message and the pairing animation
            // for the turn-off animation, so only one status and one instruction are ever visible.
            _searching_container.IsVisible = false;
            _found.IsVisible = true;
            _instruction_container.IsVisible = false;
            _turn_off_container.IsVisible = true;
        }
    }
}
