/*
 * Lung function step of the registration wizard, with no logic beyond loading its XAML. It gives
 * the IWizardView host a fixed title and help key, and its ReDraw does nothing.
 */
using Miberio.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class RegistrationWizardView5 : ContentView, IWizardView
    {
        RegistrationView    _parent;

        public RegistrationWizardView5(RegistrationView parent)
        {
            InitializeComponent();
            _parent = parent;
        }

        public string Title
        {
            get
            {
                return "Lung Function";
            }
        }

        public void ReDraw()
        {
        }

        public string HelpKey
        {
            get
            {
                return "register_lungfunction";
            }
        }
    }
}
