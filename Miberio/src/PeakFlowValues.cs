/*
 * Looks up target PEF and FEV₁ values for a person from four fixed tables, one for each measure
 * and sex. Each table holds 13 height rows of 16 age columns. interpolate maps an age and a height
 * to their buckets and returns the matching cell. GetPefTarget scales that cell by 60 and rounds
 * it, while GetFev1Target returns the cell as stored.
 */
namespace Miberio
{
    using System;

    public static class PeakFlowValues
    {
        /// <summary>
        /// AGES and HEIGHTS must equal the lengths of age_buckets and height_buckets, and every
        /// table must hold AGES * HEIGHTS = 208 values, or the index computed in interpolate goes
        /// out of step.
        /// </summary>
        private const int AGES = 16;
        private const int HEIGHTS = 13;

        /// <summary>
        /// The tables are stored row by row by height: the value for height bucket h and age bucket
        /// a sits at h * 16 + a, so each run of 16 values is one height row, starting with the
        /// youngest age.
        /// </summary>
        private static double[] fev_m = new double[] { 1.31, 1.39, 1.74, 2.32, 2.22, 2.1, 1.98, 1.85, 1.71, 1.57, 1.41, 1.25, 1.08, 0.89, 0.7, 0.51, 1.31, 1.39, 1.74, 2.32, 2.22, 2.1, 1.98, 1.85, 1.71, 1.57, 1.41, 1.25, 1.08, 0.89, 0.7, 0.51, 1.58, 1.66, 2.01, 2.59, 2.49, 2.37, 2.25, 2.12, 1.98, 1.84, 1.68, 1.52, 1.35, 1.16, 0.97, 0.78, 1.86, 1.94, 2.3, 2.88, 2.77, 2.66, 2.54, 2.41, 2.27, 2.12, 1.97, 1.8, 1.63, 1.45, 1.26, 1.06, 2.17, 2.25, 2.6, 3.18, 3.08, 2.96, 2.84, 2.71, 2.57, 2.43, 2.27, 2.11, 1.94, 1.75, 1.56, 1.37, 2.49, 2.57, 2.92, 3.5, 3.39, 3.28, 3.16, 3.03, 2.89, 2.75, 2.59, 2.43, 2.25, 2.07, 1.88, 1.68, 2.82, 2.9, 3.26, 3.83, 3.73, 3.62, 3.5, 3.37, 3.23, 3.08, 2.93, 2.76, 2.59, 2.41, 2.22, 2.02, 3.17, 3.25, 3.61, 4.19, 4.08, 3.97, 3.85, 3.72, 3.58, 3.43, 3.28, 3.11, 2.94, 2.76, 2.57, 2.37, 3.54, 3.62, 3.98, 4.55, 4.45, 4.34, 4.22, 4.09, 3.95, 3.8, 3.65, 3.48, 3.31, 3.13, 2.94, 2.74, 3.93, 4.01, 4.36, 4.94, 4.84, 4.72, 4.6, 4.47, 4.33, 4.19, 4.03, 3.87, 3.7, 3.51, 3.32, 3.13, 4.33, 4.41, 4.76, 5.34, 5.24, 5.12, 5.0, 4.87, 4.74, 4.59, 4.43, 4.27, 4.1, 3.91, 3.73, 3.53, 4.75, 4.83, 5.18, 5.76, 5.65, 5.54, 5.42, 5.29, 5.15, 5.01, 4.85, 4.69, 4.51, 4.33, 4.14, 3.94, 5.18, 5.26, 5.61, 6.19, 6.09, 5.98, 5.85, 5.72, 5.59, 5.44, 5.28, 5.12, 4.95, 4.77, 4.58, 4.38 };
        private static double[] pef_m = new double[] { 2.97, 3.19, 4.22, 5.9, 6.02, 6.07, 6.06, 5.99, 5.85, 5.65, 5.38, 5.04, 4.64, 4.18, 3.65, 3.05, 2.97, 3.19, 4.22, 5.9, 6.02, 6.07, 6.06, 5.99, 5.85, 5.65, 5.38, 5.04, 4.64, 4.18, 3.65, 3.05, 3.44, 3.67, 4.69, 6.38, 6.5, 6.55, 6.54, 6.47, 6.33, 6.12, 5.86, 5.52, 5.12, 4.66, 4.13, 3.53, 3.95, 4.18, 5.2, 6.88, 7.0, 7.06, 7.05, 6.98, 6.84, 6.63, 6.36, 6.03, 5.63, 5.16, 4.63, 4.04, 4.49, 4.71, 5.74, 7.42, 7.54, 7.6, 7.59, 7.51, 7.37, 7.17, 6.9, 6.56, 6.16, 5.7, 5.17, 4.58, 5.05, 5.28, 6.3, 7.98, 8.1, 8.16, 8.15, 8.08, 7.94, 7.73, 7.46, 7.13, 6.73, 6.27, 5.74, 5.14, 5.65, 5.87, 6.9, 8.58, 8.7, 8.75, 8.75, 8.67, 8.53, 8.33, 8.06, 7.72, 7.32, 6.86, 6.33, 5.74, 6.27, 6.5, 7.52, 9.2, 9.32, 9.38, 9.37, 9.29, 9.16, 8.95, 8.68, 8.35, 7.95, 7.48, 6.95, 6.36, 6.92, 7.15, 8.17, 9.85, 9.97, 10.03, 10.02, 9.95, 9.81, 9.6, 9.33, 9.0, 8.6, 8.14, 7.61, 7.01, 7.6, 7.83, 8.85, 10.53, 10.66, 10.71, 10.7, 10.63, 10.49, 10.28, 10.01, 9.68, 9.28, 8.82, 8.29, 7.69, 8.31, 8.54, 9.56, 11.25, 11.37, 11.42, 11.41, 11.34, 11.2, 10.99, 10.73, 10.39, 9.99, 9.53, 9.0, 8.4, 9.05, 9.28, 10.3, 11.98, 12.11, 12.16, 12.15, 12.08, 11.94, 11.73, 11.46, 11.13, 10.73, 10.27, 9.74, 9.14, 9.82, 10.05, 11.07, 12.75, 12.87, 12.93, 12.92, 12.85, 12.71, 12.5, 12.23, 11.9, 11.5, 11.03, 10.5, 9.91 };
        private static double[] fev_f = new double[] { 1.15, 1.28, 1.61, 1.79, 1.72, 1.65, 1.57, 1.48, 1.38, 1.27, 1.15, 1.02, 0.88, 0.73, 0.57, 0.4, 1.36, 1.49, 1.82, 1.99, 1.93, 1.86, 1.78, 1.69, 1.59, 1.48, 1.36, 1.23, 1.09, 0.94, 0.78, 0.61, 1.58, 1.71, 2.04, 2.21, 2.15, 2.08, 2.0, 1.91, 1.81, 1.7, 1.58, 1.45, 1.31, 1.16, 1.0, 0.83, 1.81, 1.95, 2.27, 2.45, 2.38, 2.31, 2.23, 2.14, 2.04, 1.93, 1.81, 1.68, 1.54, 1.39, 1.23, 1.07, 2.06, 2.19, 2.52, 2.69, 2.63, 2.56, 2.48, 2.39, 2.29, 2.18, 2.06, 1.93, 1.79, 1.64, 1.48, 1.31, 2.32, 2.45, 2.78, 2.95, 2.89, 2.82, 2.74, 2.65, 2.55, 2.44, 2.32, 2.19, 2.05, 1.9, 1.74, 1.57, 2.6, 2.73, 3.05, 3.23, 3.17, 3.09, 3.01, 2.92, 2.82, 2.71, 2.59, 2.46, 2.32, 2.17, 2.01, 1.85, 2.88, 3.01, 3.34, 3.51, 3.45, 3.38, 3.3, 3.21, 3.11, 3.0, 2.88, 2.75, 2.61, 2.46, 2.3, 2.13, 3.18, 3.31, 3.64, 3.81, 3.75, 3.68, 3.6, 3.51, 3.41, 3.3, 3.18, 3.05, 2.91, 2.76, 2.6, 2.43, 3.5, 3.63, 3.95, 4.13, 4.07, 3.99, 3.91, 3.82, 3.72, 3.61, 3.49, 3.36, 3.22, 3.07, 2.92, 2.75, 3.82, 3.95, 4.28, 4.46, 4.39, 4.32, 4.24, 4.15, 4.05, 3.94, 3.82, 3.69, 3.55, 3.4, 3.24, 3.07, 4.16, 4.3, 4.62, 4.8, 4.73, 4.66, 4.58, 4.49, 4.39, 4.28, 4.16, 4.03, 3.89, 3.74, 3.58, 3.41, 4.52, 4.65, 4.98, 5.15, 5.09, 5.02, 4.94, 4.84, 4.74, 4.63, 4.51, 4.38, 4.24, 4.1, 3.94, 3.77 };
        private static double[] pef_f = new double[] { 2.59, 3.19, 4.12, 4.33, 4.45, 4.51, 4.52, 4.48, 4.39, 4.25, 4.05, 3.81, 3.51, 3.16, 2.76, 2.3, 2.92, 3.53, 4.46, 4.67, 4.78, 4.85, 4.86, 4.82, 4.73, 4.58, 4.39, 4.14, 3.84, 3.49, 3.09, 2.64, 3.28, 3.89, 4.81, 5.03, 5.14, 5.2, 5.21, 5.17, 5.08, 4.94, 4.74, 4.5, 4.2, 3.85, 3.45, 3.0, 3.66, 4.27, 5.19, 5.4, 5.52, 5.58, 5.59, 5.55, 5.46, 5.32, 5.12, 4.88, 4.58, 4.23, 3.83, 3.38, 4.06, 4.67, 5.59, 5.8, 5.92, 5.98, 5.99, 5.95, 5.86, 5.72, 5.52, 5.28, 4.98, 4.63, 4.23, 3.78, 4.48, 5.09, 6.01, 6.23, 6.34, 6.4, 6.41, 6.37, 6.28, 6.14, 5.94, 5.7, 5.4, 5.05, 4.65, 4.2, 4.92, 5.53, 6.46, 6.67, 6.78, 6.85, 6.86, 6.82, 6.73, 6.58, 6.39, 6.14, 5.84, 5.49, 5.09, 4.64, 5.39, 6.0, 6.92, 7.13, 7.25, 7.31, 7.32, 7.28, 7.19, 7.05, 6.85, 6.61, 6.31, 5.96, 5.56, 5.11, 5.88, 6.48, 7.41, 7.62, 7.73, 7.8, 7.81, 7.77, 7.68, 7.53, 7.34, 7.09, 6.79, 6.45, 6.04, 5.59, 6.38, 6.99, 7.92, 8.13, 8.24, 8.31, 8.32, 8.28, 8.19, 8.04, 7.85, 7.6, 7.3, 6.95, 6.55, 6.1, 6.91, 7.52, 8.45, 8.66, 8.77, 8.84, 8.85, 8.81, 8.72, 8.57, 8.38, 8.13, 7.83, 7.48, 7.08, 6.63, 7.47, 8.07, 9.0, 9.21, 9.32, 9.39, 9.4, 9.36, 9.27, 9.12, 8.93, 8.68, 8.38, 8.03, 7.63, 7.18, 8.04, 8.64, 9.57, 9.78, 9.9, 9.96, 9.97, 9.93, 9.84, 9.7, 9.5, 9.26, 8.96, 8.61, 8.21, 7.75 };

        /// <summary>
        /// Lower bounds in ascending order; the scans in interpolate depend on this order to find
        /// the highest bound that does not exceed the input.
        /// </summary>
        private static int[] age_buckets = new int[] { 8, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60, 65, 70, 75, 80 };
        private static int[] height_buckets = new int[] { 114, 122, 130, 137, 145, 152, 160, 168, 175, 183, 191, 198, 206 };

        /// <summary>
        /// Returns a single table cell with no blending between neighbours. Each scan walks from
        /// the top bucket down and keeps the first bound the input reaches, so the result changes
        /// in steps at the bucket bounds.
        /// </summary>
        private static double interpolate(double[] table, int age, int height)
        {
            // Both indices start at 0, so an age under 8 or a height under 114 falls into the
            // first bucket instead of failing, and inputs above the last bound land in the last
            // bucket.
            int hi = 0;
            int ai = 0;

            for (int a = AGES - 1; a >= 0; a--)
            {
                if (age >= age_buckets[a])
                {
                    ai = a;
                    break;
                }
            }

            for (int a = HEIGHTS - 1; a >= 0; a--)
            {
                if (height >= height_buckets[a])
                {
                    hi = a;
                    break;
                }
            }

            // For example, age 42 and height 170 give age index 7 (bound 40) and height index 7
            // (bound 168), so the cell is 7 * 16 + 7 = 119, which holds 9.29 in pef_m and 3.72 in
            // fev_m.
            return table[(hi * AGES) + ai];
        }

        public static double GetPefTarget(int age_y, int height_cm, bool is_male)
        {
            if (is_male)
            {
                // Scales the cell by 60 and rounds it to a whole number, using Math.Round's
                // default of rounding midpoints to the even neighbour; for a 42-year-old male at
                // 170 cm, 60 * 9.29 = 557.4 gives 557.
                return Math.Round(60.0 * interpolate(pef_m, age_y, height_cm));
            }
            else
            {
                return Math.Round(60.0 * interpolate(pef_f, age_y, height_cm));
            }
        }

        /// <summary>
        /// Returns the cell unchanged, with no scaling or rounding, so a 42-year-old male at 170 cm
        /// gets 3.72.
        /// </summary>
        public static double GetFev1Target(int age_y, int height_cm, bool is_male)
        {
            if (is_male)
            {
                return interpolate(fev_m, age_y, height_cm);
            }
            else
            {
                return interpolate(fev_f, age_y, height_cm);
            }
        }
    }
}
