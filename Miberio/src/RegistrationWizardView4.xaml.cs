/*
 * Activity wizard step, a slider for target minutes whose every change is written to the view
 * model's ActivitySlider. Binding a RegistrationViewModel calls ReDraw, which narrows the range to
 * 10 to 120 and moves the thumb to the model's ActivityTargetMinutes.
 */
using Miberio.Controls;
using Miberio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class RegistrationWizardView4 : ContentView, IWizardView
    {
        RegistrationView                _parent;
        RegistrationViewModel           _vm;

        public RegistrationWizardView4(RegistrationView parent)
        {
            InitializeComponent();
            _parent = parent;

            // Before binding, the range is 0 to 120 with the thumb at 60. The handler below
            // ignores these settings because _vm is null.
            _activityslider.Maximum = 120;
            _activityslider.Minimum = 0;
            _activityslider.Value = 60;
            _activityslider.ValueChanged += (sender, e) =>
            {
                if (_vm != null)
                {
                    _vm.ActivitySlider = _activityslider.Value;
                }
            };
        }

        public string Title
        {
            get
            {
                return "Your Activity";
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _vm = this.BindingContext as RegistrationViewModel;

            ReDraw();
        }

        public void ReDraw()
        {
            if (_vm != null)
            {
                _activityslider.Maximum = 120;
                _activityslider.Minimum = 10;
                // This raises ValueChanged, so ActivityTargetMinutes is also copied into
                // ActivitySlider. Xamarin.Forms clamps an out-of-range value to the nearer bound,
                // so 5 minutes shows as 10.
                _activityslider.Value = (double)_vm.ActivityTargetMinutes;
            }
        }

        public string HelpKey
        {
            get
            {
                return "register_activity";
            }
        }
    }
}
