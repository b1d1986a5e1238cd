/*
 * Validates each field of the bound user-details view model when its control loses focus. If a
 * value fails its Validation check, the field is reset to the last value that passed and an alert
 * is shown. If it passes, that value becomes the new last valid one. The last-valid snapshot is
 * taken from the view model each time the binding context changes. Until a context of the right
 * type is set, every handler returns without doing anything.
 */
using System;

using Xamarin.Forms;
using Miberio.Controls;
using Miberio.Helpers;

namespace Miberio
{
    public partial class AboutMeView : Activ8ContentPage
    {
        /// <summary>
        /// Set from BindingContext. It is null when the context is not a UserDetailsViewModelBase,
        /// and then every handler exits early.
        /// </summary>
        private UserDetailsViewModelBase _vm;

        /// <summary>
        /// Last accepted value for each field, which is written back when an edit is rejected.
        /// These stay zero until a view model is bound.
        /// </summary>
        float lastValidStrideLength;
        float lastValidHeight;
        float lastValidWeight;
        float lastValidWeightTarget;
        float lastValidPeakFlowTarget;
        float lastValidFEV1Target;

        /// <summary>
        /// Placeholder values used only before binding; OnBindingContextChanged replaces them.
        /// </summary>
        string lastValidNickname = string.Empty;
        DateTime lastValidDOB = DateTime.Now;

        public AboutMeView()
        {
            InitializeComponent();

            // Checks run on Unfocused, not on each keystroke, so the view model can hold an
            // invalid value while a control still has focus.
            _nickname.Unfocused += OnNicknameCompleted;
            _dob.Unfocused += OnDOBCompleted;
            _stride.Unfocused += OnStrideCompleted;
            _height.Unfocused += OnHeightCompleted;
            _weight.Unfocused += OnWeightCompleted;
            _weighttarget.Unfocused += OnWeightTargetCompleted;
            _peakflowtarget.Unfocused += OnPeakFlowCompleted;
            _fev1target.Unfocused += OnFEV1Completed;
        }

        protected async override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The "as" cast gives null for any other context type instead of throwing.
            _vm = BindingContext as UserDetailsViewModelBase;

            if (_vm == null)
                return;

            // Taking the snapshot here means a newly bound model starts from its own values.
            // Without it, a rejected edit would revert to the previous model's values or to zero.
            lastValidNickname = _vm.Nickname;
            lastValidDOB = _vm.Birthday;
            lastValidStrideLength = _vm.StrideLength;
            lastValidHeight = _vm.Height;
            lastValidWeight = _vm.Weight;
            lastValidWeightTarget = _vm.WeightTarget;
            lastValidPeakFlowTarget = _vm.PeakFlowTarget;
            lastValidFEV1Target = _vm.Fev1Target;
        }

        void OnNicknameCompleted(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            if (Validation.InvalidNickname(_vm.Nickname))
            {
                // The old value is restored before the alert is shown, so it is already back in
                // place while the alert is open.
                _vm.Nickname = lastValidNickname;
                // The 20 in the message is a literal formatted into the text; it is not read from
                // Validation.
                var maxNicknameLength = 20.ToString();

                DisplayAlert("Error:", "Your nickname must be at least 1 and no more than " + maxNicknameLength + " characters", "Ok");
            }
            else
            {
                lastValidNickname = _vm.Nickname;

            }
        }

        void OnDOBCompleted(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            if (Validation.InvalidAge(_vm.Birthday))
            {
                _vm.Birthday = lastValidDOB;
                var minAgeLength = 13.ToString();
                DisplayAlert("Error:", "Your age must be at least " + minAgeLength + " years old", "Ok");
            }
            else
            {
                lastValidDOB = _vm.Birthday;
            }
        }

        void OnStrideCompleted(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            // The valid stride range depends on _vm.Unit. The maximum in the alert is taken from
            // Validation for that same unit so the two agree.
            if (Validation.InvalidStride(_vm.StrideLength, _vm.Unit))
            {
                _vm.StrideLength = lastValidStrideLength;

                var maxStride = Validation.GetMaxStride(_vm.Unit);

                DisplayAlert("Error:", "The maximum valid stride length is " + maxStride, "Ok");
            }
            else
            {
                lastValidStrideLength = _vm.StrideLength;
            }
        }

        void OnHeightCompleted(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            if (Validation.InvalidHeight(_vm.Height, _vm.Unit))
            {
                _vm.Height = lastValidHeight;
                var maxHeight = Validation.GetMaxHeight(_vm.Unit);
                DisplayAlert("Error:", "The maximum valid height is " + maxHeight, "Ok");
            }
            else
            {
                lastValidHeight = _vm.Height;
            }
        }

        void OnWeightCompleted(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            if (Validation.InvalidWeight(_vm.Weight, _vm.Unit))
            {
                _vm.Weight = lastValidWeight;
                var maxWeight = Validation.GetMaxWeight(_vm.Unit);
                DisplayAlert("Error:", "The maximum valid weight is " + maxWeight, "Ok");
            }
            else
            {
                lastValidWeight = _vm.Weight;
            }
        }

        void OnWeightTargetCompleted(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            // The weight target uses the same check and maximum as Weight.
            if (Validation.InvalidWeight(_vm.WeightTarget, _vm.Unit))
            {
                _vm.WeightTarget = lastValidWeightTarget;
                var maxWeight = Validation.GetMaxWeight(_vm.Unit);
                DisplayAlert("Error:", "The maximum valid weight is " + maxWeight, "Ok");
            }
            else
            {
                lastValidWeightTarget = _vm.WeightTarget;
            }
        }

        void OnPeakFlowCompleted(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            if (Validation.InvalidPEFTarget(_vm.PeakFlowTarget))
            {
                _vm.PeakFlowTarget = lastValidPeakFlowTarget;
                // float.ToString uses the current culture, so in a comma-decimal culture a value
                // like 0.1f renders as "0,1".
                var maxPeakFlow = 900f.ToString();
                var minPeakFlow = 100f.ToString();
                DisplayAlert("Error:", "Peak Flow target value should be between " + minPeakFlow + " and " + maxPeakFlow, "Ok");
            }
            else
            {
                lastValidPeakFlowTarget = _vm.PeakFlowTarget;
            }
        }

        void OnFEV1Completed(object sender, EventArgs e)
        {
            if (_vm == null)
                return;

            if (Validation.InvalidFEVTarget(_vm.Fev1Target))
            {
                // Here the bounds are formatted before the revert, unlike the other handlers. Both
                // orders give the same result.
                var maxFev = 8f.ToString();
                var minFev = 0.1f.ToString();
                _vm.Fev1Target = lastValidFEV1Target;
                DisplayAlert("Error:", "FEV1 target value should be between " + minFev + " and " + maxFev, "Ok");
            }
            else
            {
                lastValidFEV1Target = _vm.Fev1Target;
            }
        }


    }
}
