/*
 * Account-details wizard step. It sets an email keyboard on both email entries and copies the
 * first name into the nickname entry while it is typed. Title, HelpKey and an empty ReDraw serve
 * the IWizardView host.
 */
using Miberio.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class RegistrationWizardView6 : ContentView, IWizardView
    {
        RegistrationView        _parent;
        Activ8Entry             _email;
        Activ8Entry             _confirmEmail;
        Activ8Entry             _firstNameEntry;

        public RegistrationWizardView6(RegistrationView parent)
        {
            InitializeComponent();

            _email = (Activ8Entry)Content.FindByName("EmailEntry");
            _email.Keyboard = Keyboard.Email;

            _confirmEmail = (Activ8Entry)Content.FindByName("ConfirmEmailEntry");
            _confirmEmail.Keyboard = Keyboard.Email;

            _firstNameEntry = (Activ8Entry)Content.FindByName("FirstNameEntry");

            // Each change overwrites the nickname with the whole first name. A nickname typed
            // earlier is replaced as soon as the first name is edited again.
            _firstNameEntry.TextChanged += (sender, e) =>
            {
                Activ8Entry nn = (Activ8Entry)Content.FindByName("NicknameEntry");

                nn.Text = _firstNameEntry.Text;
            };

            _parent = parent;
        }

        public string Title
        {
            get
            {
                return "Registration";
            }
        }

        public void ReDraw()
        {
        }

        public string HelpKey
        {
            get
            {
                return "register_registration2";
            }
        }
    }
}
