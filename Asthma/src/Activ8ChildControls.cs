/*
 * Gives the child-facing button, clickable label and entry one shared Sniglet font by choosing a
 * platform-specific FontFamily string in each constructor, after the base constructor has run.
 */
using Miberio;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Asthma
{
    public class Activ8ChildButton : Button
    {
        public Activ8ChildButton() : base()
        {
            // Android names the font by asset file plus family after '#', iOS by family name
            // alone; any other platform gets null, which leaves the control's default font.
            FontFamily = Device.RuntimePlatform == Device.Android ? "Sniglet-Regular.ttf#Sniglet-Regular" :
                               Device.RuntimePlatform == Device.iOS ? "Sniglet-Regular" :
                               null;
        }
    }

    public class Activ8ChildClickableLabel : Activ8ClickableLabel
    {
        public Activ8ChildClickableLabel() : base()
        {
            FontFamily = Device.RuntimePlatform == Device.Android ? "Sniglet-Regular.ttf#Sniglet-Regular" :
                              Device.RuntimePlatform == Device.iOS ? "Sniglet-Regular" :
                              null;
        }
    }

    public class Activ8ChildEntry : Activ8Entry
    {
        public Activ8ChildEntry() : base()
        {
            FontFamily = Device.RuntimePlatform == Device.Android ? "Sniglet-Regular.ttf#Sniglet-Regular" :
                           Device.RuntimePlatform == Device.iOS ? "Sniglet-Regular" :
                           null;
        }
    }
}
