/*
 * A themed layout built from XAML that displays an error message callers set through SetErrorText.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio {
	public partial class BloodPressure2Error : StackLayout	{
		public BloodPressure2Error ()	{
            // Set before InitializeComponent so the XAML's resource lookups can find the theme
            // entries.
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();
		}

		public void SetErrorText(string _txt)	{
			_error.Text = _txt;
		}
	}
}
