/*
 * Checks user details against fixed limits. Each Invalid method returns true when its value is out
 * of range, so true means an error. Heights and strides are converted to centimetres, and weights
 * to kilograms, before they are compared, so one set of limits serves both unit systems. The
 * GetMax methods give those limits back in the caller's unit, rounded to one decimal place, for
 * display.
 */
using System;
using System.Text.RegularExpressions;

namespace Miberio.Helpers
{
    /// <summary>
    /// Limits of the user's details, as RegistrationViewModel checks them. A unit of 1 means
    /// inches (and pounds for weight); any other unit means centimetres (and kilograms).
    /// </summary>
    public static class Validation
    {
        const int MaxNicknameLength = 20;
        const int MinAge = 13;
        const float MaxHeightCm = 272f;
        const float MaxWeightKg = 300f;
        const float MaxStrideCm = 200f;
        const float MinFev = 0.1f;
        const float MaxFev = 8f;
        const float MinPef = 100f;
        const float MaxPef = 900f;
        const float CmPerInch = 2.54f;
        const float KgPerPound = 0.453592f;

        public static bool InvalidNickname(string nickname)
        {
            return string.IsNullOrEmpty(nickname) || nickname.Length > MaxNicknameLength;
        }

        public static bool InvalidAge(DateTime birthday)
        {
            // The birthday must be at least 13 years before today. A user born exactly 13 years
            // ago today passes, and one born a day later fails.
            return birthday.Date > DateTime.Today.AddYears(-MinAge);
        }

        public static bool InvalidHeight(float height, int unit)
        {
            // 72 inches becomes 182.88 cm and passes. Zero or negative heights always fail.
            var cm = unit == 1 ? height * CmPerInch : height;
            return cm <= 0f || cm > MaxHeightCm;
        }

        public static bool InvalidWeight(float weight, int unit)
        {
            var kg = unit == 1 ? weight * KgPerPound : weight;
            return kg <= 0f || kg > MaxWeightKg;
        }

        public static bool InvalidStride(float stride, int unit)
        {
            var cm = unit == 1 ? stride * CmPerInch : stride;
            return cm <= 0f || cm > MaxStrideCm;
        }

        public static bool InvalidFEVTarget(float target)
        {
            // The lower bound is exclusive, so a target of exactly 0.1 fails and 8 passes; the
            // same holds for PEF at 100 and 900.
            return target <= MinFev || target > MaxFev;
        }

        public static bool InvalidPEFTarget(float target)
        {
            return target <= MinPef || target > MaxPef;
        }

        public static float GetMaxHeight(int unit)
        {
            // In inches this is 272 / 2.54 = 107.09, shown as 107.1. Weight gives 661.4 lb and
            // stride gives 78.7 in.
            return unit == 1 ? (float)Math.Round(MaxHeightCm / CmPerInch, 1) : MaxHeightCm;
        }

        public static float GetMaxWeight(int unit)
        {
            return unit == 1 ? (float)Math.Round(MaxWeightKg / KgPerPound, 1) : MaxWeightKg;
        }

        public static float GetMaxStride(int unit)
        {
            return unit == 1 ? (float)Math.Round(MaxStrideCm / CmPerInch, 1) : MaxStrideCm;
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
