using System;
using System.Text.RegularExpressions;

namespace Miberio.Helpers
{
    /// <summary>
    /// Checks of the user's details as typed, in the user's unit (Unit 0 metric, 1 imperial); the
    /// limits are those of RegistrationViewModel.
    /// </summary>
    public static class Validation
    {
        const int MinAge = 13;
        const float MaxHeightCm = 272;
        const float MaxWeightKg = 300;
        const float MaxStrideCm = 200;

        /// <summary>
        /// True for a birthday in the future or less than 13 years ago.
        /// </summary>
        public static bool InvalidAge(DateTime birthday)
        {
            return birthday.Date > DateTime.Today.AddYears(-MinAge);
        }

        public static bool InvalidHeight(float height, int unit)
        {
            var cm = unit == 1 ? height * 2.54f : height;
            return cm <= 0f || cm > MaxHeightCm;
        }

        public static bool InvalidWeight(float weight, int unit)
        {
            var kg = unit == 1 ? weight * 0.453592f : weight;
            return kg <= 0f || kg > MaxWeightKg;
        }

        public static bool InvalidStride(float stride, int unit)
        {
            var cm = unit == 1 ? stride * 2.54f : stride;
            return cm <= 0f || cm > MaxStrideCm;
        }

        public static bool InvalidFEVTarget(float fev1)
        {
            return fev1 <= 0.1f || fev1 > 8f;
        }

        public static bool InvalidPEFTarget(float pef)
        {
            return pef <= 100f || pef > 900f;
        }

        /// <summary>
        /// One @ with text before it, and a dot inside the text after it, with no spaces.
        /// </summary>
        public static bool IsEmail(string email)
        {
            return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
