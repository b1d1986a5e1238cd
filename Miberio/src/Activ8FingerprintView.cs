/*
 * Part of an AbsoluteLayout subclass that holds an overlay stack, a label and a button, each
 * starting as null, and exposes two events.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Assembly = System.Reflection.Assembly;
using Stream = System.IO.Stream;

namespace Miberio
{
    public partial class Activ8FingerprintView : AbsoluteLayout
    {
        StackLayout overlay_ = null;
        Label label_ = null;

        BlueButton button_ = null;

        public event DisplayScannerDelegate OnDisplayScanner;

        public event CancelActionDelegate OnCancel;
    }
}
