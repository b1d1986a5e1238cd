using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	/// <summary>
	/// Page telling the user that the phone cannot track activity with its accelerometer
	/// </summary>
	public partial class PhoneStepCounterUnsupported : StackLayout
    {
        /// <summary>
        /// default constructor
        /// </summary>
        public PhoneStepCounterUnsupported()
		{
            // Resources must be set before InitializeComponent so the XAML's resource lookups find
            // the theme entries when the child views are built.
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            // _back exists only after InitializeComponent.
            _back.Clicked += _back_Clicked;
        }

        void _back_Clicked(object sender, System.EventArgs e)
        {
            CommonApp.CurrentCommonApp.PopDirect();
        }
    }
}
