using System;
using Miberio.Core.Interfaces;
using Miberio.Core.ViewModels;
using Miberio.Interfaces;
using Miberio.Model.Entities;

namespace Miberio
{
	/// <summary>
	/// Base of the view models that edit the user's details (registration, about me). The details
	/// live in UserSettings, which keeps kilograms and centimetres; the properties here show them in
	/// the user's units: Unit 0 is centimetres and 1 inches, WeightUnit 0 is kg, 1 lb and 2 stone
	/// (Weight in whole stone plus Weight2 in pounds).
	/// </summary>
	public abstract class UserDetailsViewModelBase : ViewModelBase
	{
		protected const float in2cm = 2.54f;
		const float kg2lb = 2.2046f;

		BasicSettings _userSettings;
		DateTime _birthday;
		string _firstName;
		string _surname;
		string _confirmEmail;
		string _confirmPassword;

		protected UserDetailsViewModelBase (IAuthenticationService authenticationService, INavigator navigator)
		{
			AuthenticationService = authenticationService;
			Navigator = navigator;
			UserSettings = new BasicSettings { ismetric = true, weight_units = "kg" };
		}

		public IAuthenticationService AuthenticationService { get; private set; }

		protected INavigator Navigator { get; private set; }

		public BasicSettings UserSettings {
			get { return _userSettings; }
			set {
				_userSettings = value ?? new BasicSettings ();
				_birthday = DateTime.Today.AddYears (-_userSettings.age);
				OnPropertyChanged ("UserSettings");
			}
		}

		void Changed (params string[] names)
		{
			foreach (var name in names)
				OnPropertyChanged (name);
		}

		#region Names and account

		public string FirstName {
			get { return _firstName; }
			set { SetProperty (ref _firstName, value); }
		}

		public string Surname {
			get { return _surname; }
			set { SetProperty (ref _surname, value); }
		}

		public string Nickname {
			get { return UserSettings.nickname; }
			set { UserSettings.nickname = value; Changed ("Nickname"); }
		}

		public string Email {
			get { return UserSettings.email; }
			set { UserSettings.email = value; Changed ("Email"); }
		}

		public string ConfirmEmail {
			get { return _confirmEmail; }
			set { SetProperty (ref _confirmEmail, value); }
		}

		public string Password {
			get { return UserSettings.password; }
			set { UserSettings.password = value; Changed ("Password"); }
		}

		public string ConfirmPassword {
			get { return _confirmPassword; }
			set { SetProperty (ref _confirmPassword, value); }
		}

		#endregion

		#region Body

		/// <summary>
		/// Setting the birthday sets Age to the whole years since then.
		/// </summary>
		public DateTime Birthday {
			get { return _birthday; }
			set {
				_birthday = value;
				var age = DateTime.Today.Year - value.Year;
				if (value.Date > DateTime.Today.AddYears (-age))
					age--;
				UserSettings.age = age;
				Changed ("Birthday", "Age");
			}
		}

		public int Age {
			get { return UserSettings.age; }
		}

		public int Gender {
			get { return (int)(UserSettings.ismale ? Participant.SEX.Male : Participant.SEX.Female); }
			set { UserSettings.ismale = value == (int)Participant.SEX.Male; Changed ("Gender"); }
		}

		public int Unit {
			get { return UserSettings.ismetric ? 0 : 1; }
			set { UserSettings.ismetric = value == 0; Changed ("Unit", "Height", "StrideLength"); }
		}

		public int WeightUnit {
			get { return UserSettings.weight_units == "lb" ? 1 : UserSettings.weight_units == "stone" ? 2 : 0; }
			set {
				UserSettings.weight_units = value == 1 ? "lb" : value == 2 ? "stone" : "kg";
				Changed ("WeightUnit", "Weight", "Weight2", "WeightTarget", "WeightTarget2");
			}
		}

		float ToLength (double cm)
		{
			return (float)Math.Round (Unit == 0 ? cm : cm / in2cm, 1);
		}

		double FromLength (float value)
		{
			return Unit == 0 ? value : value * in2cm;
		}

		/// <summary>
		/// The first part of a weight in the user's unit: kg, lb, or whole stone.
		/// </summary>
		float ToWeight (double kg)
		{
			if (WeightUnit == 0)
				return (float)Math.Round (kg, 1);
			if (WeightUnit == 1)
				return (float)Math.Round (kg * kg2lb, 0);
			return (float)Math.Floor (kg * kg2lb / 14);
		}

		/// <summary>
		/// The pounds over the whole stone; zero unless WeightUnit is stone.
		/// </summary>
		float ToWeight2 (double kg)
		{
			if (WeightUnit != 2)
				return 0;
			return (float)Math.Round (kg * kg2lb - Math.Floor (kg * kg2lb / 14) * 14, 1);
		}

		double FromWeight (float value, float value2)
		{
			if (WeightUnit == 0)
				return value;
			if (WeightUnit == 1)
				return value / kg2lb;
			return (value * 14 + value2) / kg2lb;
		}

		/// <summary>
		/// Kilograms over metres squared, to one decimal place; NaN or infinity while the height is
		/// zero.
		/// </summary>
		float GetBMI (double kg)
		{
			return (float)Math.Round (kg * 10000 / (UserSettings.height * UserSettings.height), 1);
		}

		public float Height {
			get { return ToLength (UserSettings.height); }
			set { UserSettings.height = FromLength (value); Changed ("Height", "BMI", "BMITarget"); }
		}

		/// <summary>
		/// The second part of a two-part height; a height is kept in one unit (cm or inches), so zero.
		/// </summary>
		public float Height2 {
			get { return 0; }
		}

		public float StrideLength {
			get { return ToLength (UserSettings.stride); }
			set { UserSettings.stride = FromLength (value); Changed ("StrideLength"); }
		}

		public float Weight {
			get { return ToWeight (UserSettings.weight); }
			set { UserSettings.weight = FromWeight (value, Weight2); Changed ("Weight", "Weight2", "BMI"); }
		}

		public float Weight2 {
			get { return ToWeight2 (UserSettings.weight); }
			set { UserSettings.weight = FromWeight (Weight, value); Changed ("Weight", "Weight2", "BMI"); }
		}

		public float WeightTarget {
			get { return ToWeight (UserSettings.weight_target); }
			set { UserSettings.weight_target = FromWeight (value, WeightTarget2); Changed ("WeightTarget", "WeightTarget2", "BMITarget"); }
		}

		public float WeightTarget2 {
			get { return ToWeight2 (UserSettings.weight_target); }
			set { UserSettings.weight_target = FromWeight (WeightTarget, value); Changed ("WeightTarget", "WeightTarget2", "BMITarget"); }
		}

		public float BMI {
			get { return GetBMI (UserSettings.weight); }
		}

		public float BMITarget {
			get { return GetBMI (UserSettings.weight_target); }
		}

		#endregion

		#region Targets

		public int StepTarget {
			get { return (int)UserSettings.step_target; }
			set { UserSettings.step_target = value; Changed ("StepTarget", "ActivityTargetMinutes"); }
		}

		/// <summary>
		/// The step target as minutes of activity, at 10000 steps an hour (7000 steps is 42 minutes).
		/// </summary>
		public int ActivityTargetMinutes {
			get { return CalculateActivityInMinutesFromSteps (StepTarget); }
			set { StepTarget = (int)Math.Round (value * 10000 / 60.0); }
		}

		public int CalculateActivityInMinutesFromSteps (int steps)
		{
			return (int)Math.Round (steps * 60 / 10000.0);
		}

		public float PeakFlowTarget {
			get { return (float)UserSettings.pef_target; }
			set { UserSettings.pef_target = value; Changed ("PeakFlowTarget"); }
		}

		public float Fev1Target {
			get { return (float)UserSettings.fev1_target; }
			set { UserSettings.fev1_target = value; Changed ("Fev1Target"); }
		}

		/// <summary>
		/// Starts the weight target at the current weight.
		/// </summary>
		public virtual void CalculateDefaultWeightTarget ()
		{
			UserSettings.weight_target = UserSettings.weight;
			Changed ("WeightTarget", "WeightTarget2", "BMITarget");
		}

		#endregion
	}
}
