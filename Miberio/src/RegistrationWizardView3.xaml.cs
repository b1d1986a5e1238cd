/*
 * BMI wizard step built around a slider whose value is copied into the view model's BMISlider on
 * every change. When a RegistrationViewModel is bound, and on each ReDraw, the slider range is
 * recentred on the model's Weight, from half to one and a half times it, and the thumb is set to
 * the weight. Changes made before any model is bound are not forwarded, because _vm is still null.
 */
using Miberio.Controls;
using Miberio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class RegistrationWizardView3 : ContentView, IWizardView
    {
        RegistrationView                _parent;
        RegistrationViewModel           _vm;

        public RegistrationWizardView3(RegistrationView parent)
        {
            InitializeComponent();
            _parent = parent;

            // The 0 to 200 range stays in place until a view model with a positive Weight is
            // bound.
            _bmislider.Maximum = 200;
            _bmislider.Minimum = 0;
            _bmislider.ValueChanged += (sender, e) =>
            {
                if (_vm != null)
                {
                    _vm.BMISlider = _bmislider.Value;
                }
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _vm = this.BindingContext as RegistrationViewModel;

            RecalibrateSlider();
        }

        public string Title
        {
            get
            {
                return "Your BMI";
            }
        }

        public void ReDraw()
        {
            RecalibrateSlider();
        }

        public string HelpKey
        {
            get
            {
                return "register_bmi";
            }
        }

        /// <summary>
        /// A Weight of zero or less leaves the slider unchanged. Example: with a previous range of
        /// 100 to 300 and a new Weight of 80, 120 &gt; 100, so Maximum drops to 120 first and
        /// Minimum then to 40. With a new Weight of 40, 60 &lt; 100, so Minimum goes to 20 before
        /// Maximum goes to 60.
        /// </summary>
        private void RecalibrateSlider()
        {
            if (_vm != null && _vm.Weight > 0)
            {
                // The bounds are set in an order that keeps Maximum above Minimum at every step,
                // whether the weight went up or down.
                if (_vm.Weight * 1.5 > _bmislider.Minimum)
                {
                    _bmislider.Maximum = _vm.Weight * 1.5;
                    _bmislider.Minimum = _vm.Weight * 0.5;
                }
                else
                {
                    _bmislider.Minimum = _vm.Weight * 0.5;
                    _bmislider.Maximum = _vm.Weight * 1.5;
                }
                // Setting Value raises ValueChanged, which writes the weight into _vm.BMISlider
                // because _vm is already assigned.
                _bmislider.Value = ((float)_vm.Weight);
            }
        }
    }
}
