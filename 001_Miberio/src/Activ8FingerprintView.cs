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
        Label status_ = null;

        BlueButton button_ = null;
        /// <summary>
        /// Set by the cancel path so later steps can tell a user cancel apart from a finished scan;
        /// starts false.
        /// </summary>
        bool cancelled_ = false;

        public delegate void DisplayScannerDelegate();
        /// <summary>
        /// Raised when the scanner should be shown.
        /// </summary>
        public event DisplayScannerDelegate OnDisplayScanner;

        public delegate void CancelActionDelegate();
        public event CancelActionDelegate OnCancel;
    }
}
