/*
 * View model for the registration screen, built on the shared user-details base. It turns the
 * inherited weight, BMI, step and minute values into coloured formatted text and icon names for
 * data binding. OnPropertyChanged fans each base change out to the display properties that depend
 * on it. The Invalid* properties bound height, weight, stride and lung targets after converting
 * units. CanComplete checks the account fields and writes ValidationErrors. RegisterAsync sets
 * IsBusy, sends the details to the authentication service, and its continuation clears IsBusy and
 * records a failure message.
 */
using System;
using System.Threading.Tasks;
using Miberio.Core;
using Xamarin.Forms;

using Miberio.Core.Interfaces;
using Miberio.Interfaces;
using Miberio.Helpers;

using System.Diagnostics;
using Xamarin;

namespace Miberio
{
	public class RegistrationViewModel : UserDetailsViewModelBase
	{
		/// <summary>
		/// BMI band colours, used symmetrically by GetColor: the outer bands are red, the bands
		/// next to healthy are orange, and the healthy band is green.
		/// </summary>
		static Color color_very_low_high = UI.ColorSCRed;
        static Color color_low_high = UI.ColorSCDarkOrange;
        static Color color_good = UI.ColorSCMidGreen;

        /// <summary>
        /// Step thresholds for the activity colour and feet icon: 10000 or more is green, 7000–9999
        /// is amber and anything lower is red.
        /// </summary>
        static int steps_good   = 10000;
        static int steps_medium = 7000;
        static int minutes_good   = 60;
        static int minutes_medium = 42;

        /// <summary>
        /// BMI band edges. Each band excludes its lower edge and includes its upper edge, so a BMI
        /// of 25 is still "m" and 25.1 becomes "l".
        /// </summary>
        static float bmi_vlow = 12;
        static float bmi_low =  19;
        static float bmi_good = 25;
        static float bmi_high = 30;

        static Color color_activity_good   = UI.ColorSCMidGreen;
        static Color color_activity_medium = UI.ColorSCDarkOrange;
        static Color color_activity_bad    = UI.ColorSCRed;

        /// <summary>
        /// Makes CalculateDefaultFevAndPev run its calculation once per instance; later calls leave
        /// both targets unchanged.
        /// </summary>
        bool _defaultPefFevCalculated = false;

        /// <summary>
        /// Also sets the initial ActivityTargetMinutes and marks where the top minutes icon starts.
        /// </summary>
        const int StrideDefault = 60;
        /// <summary>
        /// Upper limits used by the Invalid* checks, applied after converting inches to cm and
        /// pounds to kg.
        /// </summary>
        const int MAX_RECORDED_HEIGHT = 272;
		const int MAX_RECORDED_WEIGHT = 300;
		const int MAX_REASONABLE_STRIDE_LENGTH = 200;
		const float MAX_REASONABLE_FEV = 8f;
		const float MIN_REASONABLE_FEV = 0.1f;
		const float MIN_REASONABLE_PEF = 100f;
		const float MAX_REASONABLE_PEF = 900f;

		/// <summary>
		/// CalculateDefaultWeightTarget runs after the base constructor, so the target starts equal
		/// to whatever Weight the base holds.
		/// </summary>
		public RegistrationViewModel (Miberio.Interfaces.IAuthenticationService authenticationService, Miberio.Core.Interfaces.INavigator navigator) 
            : base(authenticationService, navigator)
        {
            HelpKey = "register_registration";
            StrideLength = 60;
            Birthday = DateTime.Now.AddYears(-16);
            CalculateDefaultWeightTarget();
            ActivityTargetMinutes = StrideDefault;
        }

        #region Participant's targets & rewards

        /// <summary>
        /// The setter rounds by WeightUnit: 0 keeps one decimal, 1 keeps whole numbers, and any
        /// other value splits the result into stones and pounds. The getter returns only the
        /// whole-stone part.
        /// </summary>
        public double BMISlider {
            get { return WeightTarget; }
            set { 
                if (WeightUnit == 0)
                    WeightTarget = (float)Math.Round(value, 1); 
                else if (WeightUnit == 1)
                    WeightTarget = (float)Math.Round(value, 0); 
                else
                {
                    // For example, 10.5 becomes 147 lb, so WeightTarget2 = 147 % 14 = 7 and
                    // WeightTarget = floor(147 / 14) = 10.
                    float total_lbs = (float)value * 14;
                    WeightTarget2 = (float)Math.Round((total_lbs % 14), 1);
                    WeightTarget = (float)Math.Floor(total_lbs / 14);
                } 
           }
        }
        /// <summary>
        /// The int cast truncates, so a slider value of 42.9 stores 42 minutes.
        /// </summary>
        public double ActivitySlider { 
            get { return ActivityTargetMinutes; }
            set { ActivityTargetMinutes = (int)value; }
        }

        #endregion

        #region Slider Weight (BMI) Images

        /// <summary>
        /// Returns the weight icon for a BMI band. The final return is reached only when every
        /// comparison is false, for example with NaN.
        /// </summary>
        string GetWeightImage(float bmi)
        {
            string image = "bmi_icon_s_";

            if (bmi <= bmi_vlow)
                return image + "xs";

            if (bmi > bmi_vlow && bmi <= bmi_low) 
                return image + "s";
            
            if ((bmi > bmi_low) && (bmi <= bmi_good)) 
                return image + "m";
            
            if ((bmi > bmi_good) && (bmi <= bmi_high)) 
                return image + "l";
            
            if (bmi > bmi_high)
                return image + "xl";
            
            return image + "m";
        }

        /// <summary>
        /// Uses the same bands as GetWeightImage but picks a gendered prefix: the Male value
        /// selects "m" and any other Gender value selects "f".
        /// </summary>
        string GetBMIImage(float bmi)
        {
            string image = "bmi_icon_f_";
            if (Gender == (int)Participant.SEX.Male)
                image = "bmi_icon_m_";

            if (bmi <= bmi_vlow)
                return image + "xs";

            if (bmi > bmi_vlow && bmi <= bmi_low)
                return image + "s";

            if ((bmi > bmi_low) && (bmi <= bmi_good))
                return image + "m";

            if ((bmi > bmi_good) && (bmi <= 30d))
                return image + "l";

            if (bmi > bmi_high)
                return image + "xl";

            return image + "m";
        }

        /// <summary>
        /// A NaN BMI fails every comparison and falls through to red.
        /// </summary>
        Color GetColor(float bmi)
        {
            if (bmi <= bmi_vlow)         return color_very_low_high;
            if (bmi > bmi_vlow && bmi <= bmi_low) return color_low_high;
            if ((bmi > bmi_low) && (bmi <= bmi_good)) return color_good;
            if ((bmi > bmi_good) && (bmi <= bmi_high)) return color_low_high;
            if (bmi > bmi_high) return color_very_low_high;
            return color_very_low_high;
        }

		/// <summary>
		/// Calls the base first, then raises change notifications for the derived display
		/// properties. Those derived names match no branch, so the recursive calls stop after one
		/// level.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged (propertyName);
			if (propertyName.Equals ("WeightTarget")) {
				OnPropertyChanged ("PrettyWeightTarget");
				OnPropertyChanged ("TargetWeightImage");
			} else if (propertyName.Equals ("BMITarget")) {
				OnPropertyChanged ("PrettyBMITarget");
				OnPropertyChanged ("TargetBMIImage");
			} else if (propertyName.Equals ("Weight")) {
				OnPropertyChanged ("PrettyWeight");
				OnPropertyChanged ("CurrentWeightImage");
			} else if (propertyName.Equals ("BMI")) {
				OnPropertyChanged ("PrettyBMI");
				OnPropertyChanged ("CurrentBMIImage");
			} else if (propertyName.Equals ("StepTarget")) {
				OnPropertyChanged ("PrettyTargetSteps");
              	OnPropertyChanged("ActivityStepsImage");
			} else if (propertyName.Equals ("ActivityTargetMinutes")) {
				OnPropertyChanged ("PrettyTargetMinutes");
				OnPropertyChanged ("ActivityMinutesImage");
			} else if (propertyName.Equals ("Gender")) {
				OnPropertyChanged ("TargetBMIImage");
				OnPropertyChanged ("TargetWeightImage");
				OnPropertyChanged ("CurrentBMIImage");
				OnPropertyChanged ("CurrentWeightImage");

				OnPropertyChanged ("SliderLowBMIImage");
				OnPropertyChanged ("SliderHighBMIImage");
			}
		}

		#region BMI & Weight Images

        /// <summary>
        /// Chosen from BMI rather than Weight. It is refreshed when Weight or Gender changes.
        /// </summary>
        public string CurrentWeightImage {
            get { return GetWeightImage(BMI); }
        }

        public string CurrentBMIImage {
            get { return GetBMIImage(BMI); }
        }

		public string TargetWeightImage {
			get { return GetWeightImage (BMITarget); }
		}

        public string TargetBMIImage {
            get { return GetBMIImage(BMITarget); }
        }

        /// <summary>
        /// The slider end icons depend only on Gender, so they are refreshed only from the Gender
        /// branch.
        /// </summary>
        public string SliderLowBMIImage {
            get {
                string image = "_f_";
                if (Gender == (int)Participant.SEX.Male)
                    image = "_m_";
                return "bmi_icon_slider" + image + "xs";
            }
        }

        public string SliderHighBMIImage {
            get {
                string image = "_f_";
                if (Gender == (int)Participant.SEX.Male)
                    image = "_m_";
                return "bmi_icon_slider" + image + "xl";
            }
        }

        #endregion

        #region BMI & Weight Text

        /// <summary>
        /// WeightUnit 2 shows stones and pounds as four spans; other units show a number plus "kg"
        /// for 0 or "lb" otherwise. The numbers take their colour from the current BMI band.
        /// </summary>
        public FormattedString PrettyWeight {
            get
            {
                var ret = new FormattedString();
                if (WeightUnit == 2)
                {
                    ret.Spans.Add(new Span {
                        ForegroundColor = GetColor(BMI),
                        Font            = UI.FontExtraLargeBold,
                        Text            = string.Format("{0}", Weight) });
                    ret.Spans.Add(new Span {
                        ForegroundColor = UI.ColorDarkGrey,
                        Font            = UI.FontMediumPlain,
                        Text            = "st" });
                    ret.Spans.Add(new Span {
                        ForegroundColor = GetColor(BMI),
                        Font = UI.FontExtraLargeBold,
                        Text            = string.Format("{0}", Weight2) });
                    ret.Spans.Add(new Span {
                        ForegroundColor = UI.ColorDarkGrey,
                        Font            = UI.FontMediumPlain,
                        Text            = "lb" });
                }
                else
                {
                    ret.Spans.Add(new Span
                    {
                        ForegroundColor = GetColor(BMI),
                        Font = UI.FontExtraLargeBold,
                        Text = string.Format("{0}", Weight)
                    });
                    ret.Spans.Add(new Span
                    {
                        ForegroundColor = UI.ColorDarkGrey,
                        Font = UI.FontMediumPlain,
                        Text = WeightUnit == 0 ? "kg" : WeightUnit == 1 ? "lb" : "lb"
                    });
                }
                return ret;
            }
        }

        /// <summary>
        /// A single span holding the raw BMI, coloured by its band.
        /// </summary>
        public FormattedString PrettyBMI {
            get
            {
                return new FormattedString { Spans = { 
                        new Span { 
                            ForegroundColor = GetColor(BMI),
                            Font            = UI.FontExtraLargeBold,
                            Text            = string.Format("{0}", BMI) }}};
            }
        }

        /// <summary>
        /// Coloured by BMITarget. Outside the stone layout, the unit label comes from Unit: 0 gives
        /// "kg" and anything else gives "lb".
        /// </summary>
        public FormattedString PrettyWeightTarget {
            get
            {
                var ret = new FormattedString();
                if (WeightUnit == 2)
                {
                    ret.Spans.Add(new Span {
                        ForegroundColor = GetColor(BMITarget),
                        Font = UI.FontExtraLargeBold,
                        Text = string.Format("{0}", WeightTarget) });
                    ret.Spans.Add(new Span {
                        ForegroundColor = UI.ColorDarkGrey,
                        Font = UI.FontMediumPlain,
                        Text = "st" });
                    ret.Spans.Add(new Span {
                        ForegroundColor = GetColor(BMITarget),
                        Font = UI.FontExtraLargeBold,
                        Text = string.Format("{0}", WeightTarget2) });
                    ret.Spans.Add(new Span {
                        ForegroundColor = UI.ColorDarkGrey,
                        Font = UI.FontMediumPlain,
                        Text = "lb"});
                }
                else
                {
                    ret.Spans.Add(new Span {
                        ForegroundColor = GetColor(BMITarget),
                        Font = UI.FontExtraLargeBold,
                        Text = string.Format("{0}", WeightTarget) });
                    ret.Spans.Add(new Span {
                        ForegroundColor = UI.ColorDarkGrey,
                        Font = UI.FontMediumPlain,
                        Text = Unit == 0 ? "kg" : Unit == 1 ? "lb" : "lb"});
                }
                return ret;
            }
        }

        public FormattedString PrettyBMITarget {
            get
            {
                return new FormattedString { Spans = { 
                        new Span { 
                            ForegroundColor = GetColor(BMITarget),
                            Font            = UI.FontExtraLargeBold,
                            Text            = string.Format("{0}", BMITarget) }}};
            }
        }

        /// <summary>
        /// Fixed guidance text; its 19–25 range matches bmi_low and bmi_good.
        /// </summary>
        public FormattedString IntroText { 
            get { 
                return new FormattedString { 
					Spans = { 
						new Span () { ForegroundColor = UI.ColorDarkGrey, Font = UI.FontMediumPlain, Text = 
							"Set target weight for a healthy BMI\n"},
						new Span () { ForegroundColor = UI.ColorDarkGrey, Font = UI.FontSmallPlain, Text = "(19-25 is a healthy BMI)"}
					}};}
        }

        #endregion

        #region Activity Images & Text

        /// <summary>
        /// For example, 8500 steps is below 10000 but at least 7000, so it returns the medium
        /// colour.
        /// </summary>
        public Color GetActivityColor(int steps)
        {
            if (steps >= steps_good)                     return color_activity_good;
            if (steps >= steps_medium)                   return color_activity_medium;
            return color_activity_bad;
        }

        public string GetActivityStepsImage(int steps)
        {
            if (steps >= steps_good)
                return "activity_icon_feet_green";

            if (steps >= steps_medium)
                return "activity_icon_feet_amber";
            
            return "activity_icon_feet_red";
        }

        /// <summary>
        /// Maps the value to an icon in five-unit steps by rounding down, with exceptions: 40–41
        /// gives 40, 42–49 gives 45, and StrideDefault (60) or more gives 60. So 47 gives wf_45,
        /// and negative values give wf_00.
        /// </summary>
        public string GetActivityMinutesImage(int steps)
        {
            if (steps < 5)                     return "activity_icon_wf_00";
			if (steps >= 5  && steps < 10) return "activity_icon_wf_05";
			if (steps >= 10 && steps < 15) return "activity_icon_wf_10";
			if (steps >= 15 && steps < 20) return "activity_icon_wf_15";
			if (steps >= 20 && steps < 25) return "activity_icon_wf_20";
            if (steps >= 25 && steps < 30) return "activity_icon_wf_25";
            if (steps >= 30 && steps < 35) return "activity_icon_wf_30";
            if (steps >= 35 && steps < 40) return "activity_icon_wf_35";
            if (steps >= 40 && steps < 42) return "activity_icon_wf_40";
            if (steps >= 42 && steps < 50) return "activity_icon_wf_45";
            if (steps >= 50 && steps < 55) return "activity_icon_wf_50";
			if (steps >= 55 && steps < StrideDefault) return "activity_icon_wf_55";
			return "activity_icon_wf_60";
        }

        public string ActivityStepsImage {
            get { return GetActivityStepsImage(StepTarget); }
        }

        /// <summary>
        /// Converts the 10000-step goal to minutes with the inherited
        /// CalculateActivityInMinutesFromSteps, then picks the matching icon.
        /// </summary>
        public string RecommendedMinutesImage {
			get { return GetActivityMinutesImage(CalculateActivityInMinutesFromSteps(steps_good)); }
        }

        public string RecommendedStepsImage {
            get { return GetActivityStepsImage(steps_good); }
        }

        /// <summary>
        /// Derived from StepTarget through the same step-to-minutes conversion.
        /// </summary>
        public string ActivityMinutesImage {
			get { return GetActivityMinutesImage(CalculateActivityInMinutesFromSteps(StepTarget)); }
        }

        public FormattedString PrettyRecommendedSteps {
            get
            { 
                return new FormattedString { Spans = { 
                        new Span { 
                            ForegroundColor = color_activity_good,
                            Font            = UI.FontExtraLargeBold,
                            Text            = string.Format("{0}", steps_good) }}};
            }
        }

        public FormattedString PrettyRecommendedMinutes {
            get
            {
                return new FormattedString { Spans = { 
                        new Span {
                            ForegroundColor = color_activity_good,
                            Font            = UI.FontExtraLargeBold,
                            Text            = string.Format("{0}", CalculateActivityInMinutesFromSteps(steps_good))},
                        new Span {
                            ForegroundColor = UI.ColorDarkGrey,
                            Font            = UI.FontMediumPlain,
                            Text            = " mins" }}};
            }
        }

        public FormattedString PrettyTargetSteps {
            get
            { 
                return new FormattedString { Spans = { 
                        new Span { 
                            ForegroundColor = GetActivityColor(StepTarget),
                            Font            = UI.FontExtraLargeBold,
                            Text            = string.Format("{0}", StepTarget) }}};
            }
        }

        /// <summary>
        /// The text shows ActivityTargetMinutes, but the colour comes from the StepTarget band.
        /// </summary>
        public FormattedString PrettyTargetMinutes {
            get
            {
                return new FormattedString { Spans = { 
                        new Span {
                            ForegroundColor = GetActivityColor(StepTarget),
                            Font            = UI.FontExtraLargeBold,
                            Text            = string.Format("{0}", ActivityTargetMinutes) },
                        new Span {
                            ForegroundColor = UI.ColorDarkGrey,
                            Font            = UI.FontMediumPlain,
                            Text            = " mins" }}};
            }
        }

		#endregion

		#endregion

		#region target calculation methods

		/// <summary>
		/// Copies both parts so a stone/pound split is kept.
		/// </summary>
		public override void CalculateDefaultWeightTarget ()
		{
			WeightTarget = Weight; //this needs to be called from somewhere so just set the target at the start
			WeightTarget2 = Weight2;
		}

		/// <summary>
		/// An auto-property, so assigning it raises no change notification; read it after
		/// CanComplete or after registration finishes.
		/// </summary>
		public string ValidationErrors {
			get;
			private set;

		}

		/// <summary>
		/// Converts height to cm with the inherited in2cm factor whenever Unit is non-zero,
		/// truncates it to int, and passes any non-zero Gender as true.
		/// </summary>
		public void CalculateDefaultFevAndPev()
		{
			if (!_defaultPefFevCalculated)
			{
				float heightInCm = Height;
				if (Unit != 0)
				{
					heightInCm = heightInCm * in2cm;
				}
				PeakFlowTarget = (float)PeakFlowValues.GetPefTarget (Age, (int)heightInCm, Gender == 0 ? false : true);
				Fev1Target = (float)PeakFlowValues.GetFev1Target (Age, (int)heightInCm, Gender == 0 ? false : true);
				_defaultPefFevCalculated = true;
			}
		}

		bool _invalidAge;
		/// <summary>
		/// Raises a notification only when the value actually changes.
		/// </summary>
		public bool InvalidAge {
			get {
				return _invalidAge;
			}
			set {
				if (_invalidAge != value)
				{
					_invalidAge = value;
					OnPropertyChanged (nameof(InvalidAge));
				}
			}
		}

        /// <summary>
        /// Unit 1 means inches and is scaled by 2.54; any other Unit is read as cm. The valid range
        /// is (0, 272], so 70 in (177.8 cm) passes.
        /// </summary>
        public bool InvalidHeight
		{
			get
			{
				bool value = false;
				var cmHeight = Unit == 1 ? Height * 2.54f : Height;
				if (cmHeight <= 0f || cmHeight > MAX_RECORDED_HEIGHT)
				{
					value = true;
				}
				return value;
			}
		}

		/// <summary>
		/// Unit 1 means pounds. For example, 200 lb is 90.7 kg and passes, while 700 lb is 317.5 kg
		/// and exceeds 300.
		/// </summary>
		public bool InvalidWeight
		{
			get
			{
				bool value = false;
				var kgWeight = Unit == 1 ? Weight * 0.453592f : Weight;
				if (kgWeight <= 0f || kgWeight > MAX_RECORDED_WEIGHT)
				{
					value = true;
				}
				return value;
			}
		}

		/// <summary>
		/// Valid from just above 0 up to 200 cm inclusive; 80 in (203.2 cm) fails.
		/// </summary>
		public bool InvalidStride
		{
			get
			{
				bool value = false;
				var cmStride = Unit == 1 ? StrideLength * 2.54f : StrideLength;
				if (cmStride <= 0f || cmStride > MAX_REASONABLE_STRIDE_LENGTH)
				{
					value = true;
				}
				return value;
			}
		}

		/// <summary>
		/// The lower bound is exclusive and the upper inclusive, so 0.1 fails and 8 passes.
		/// </summary>
		public bool InvalidFEVTarget
		{
			get
			{
				bool value = false;
				if (Fev1Target <= MIN_REASONABLE_FEV || Fev1Target > MAX_REASONABLE_FEV)
				{
					value = true;
				}
				return value;
			}
		}

		/// <summary>
		/// Same shape as the FEV check: 100 fails and 900 passes.
		/// </summary>
		public bool InvalidPEFTarget
		{
			get
			{
				bool value = false;
				if (PeakFlowTarget <= MIN_REASONABLE_PEF || PeakFlowTarget > MAX_REASONABLE_PEF)
				{
					value = true;
				}
				return value;
			}
		}

		/// <summary>
		/// Registers the user's details; false when the service refused them or failed.
		/// </summary>
		public Task<bool> RegisterAsync (System.Threading.CancellationToken cancellationToken)
		{
			// Busy is set before the call. The continuation reads t.Result only after !t.IsFaulted
			// holds, so a faulted call yields false instead of throwing.
			IsBusy = true;
			return AuthenticationService.RegisterUserAsync (FirstName, Surname, Email, Password, UserSettings)
				.ContinueWith (t => { OnRegisterCompleted (t); return !t.IsFaulted && t.Result; });
		}

		/// <summary>
		/// Clears the busy flag on every completion. IsFaulted is checked first so Result is not
		/// read on a faulted task, since reading it there throws.
		/// </summary>
		void OnRegisterCompleted(Task<bool> registerTask)
		{
			IsBusy = false;
			if (registerTask.IsFaulted || !registerTask.Result)
			{
				ValidationErrors = "Unable to register, please try again later.";
			}
		}

		/// <summary>
		/// Clears ValidationErrors and then checks in order, keeping only the first failure. A read
		/// therefore also wipes any registration error message. For example, an empty Nickname
		/// together with mismatched emails reports only the missing details.
		/// </summary>
		public bool CanComplete
		{
			get
			{
				ValidationErrors = string.Empty;

				if (string.IsNullOrEmpty (FirstName) || string.IsNullOrEmpty (Surname) || string.IsNullOrEmpty (Nickname) || string.IsNullOrEmpty (Email) || string.IsNullOrEmpty (Password))
                {
					ValidationErrors = "Please make sure you have entered all the required details.";
				} else if (Email != ConfirmEmail)
				{
					ValidationErrors = "Please make sure you correctly confirm your email.";
				} else if (Password != ConfirmPassword)
				{
					ValidationErrors = "Please make sure you correctly confirm your password.";
				}

				return string.IsNullOrEmpty (ValidationErrors);
			}
		}


		#endregion

   
    }
}
