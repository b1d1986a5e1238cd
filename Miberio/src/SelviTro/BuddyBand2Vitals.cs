using System;

namespace SelviTro
{
    /// <summary>
    /// The wearer's body figures the band is set up with, read from the data model: weight (kg),
    /// height and stride (cm), age, step target, gender and units. The per-minute figures use the
    /// stride: a minute is active when it has more than ACTIVE_STEPS_PER_MINUTE steps.
    /// </summary>
    public class BuddyBand2Vitals
    {
        public const int ACTIVE_STEPS_PER_MINUTE = 30;

        public double Weight { get; private set; }
        public double Height { get; private set; }
        public double Stride { get; private set; }
        public int Age { get; private set; }
        public int StepTarget { get; private set; }
        public bool Male { get; private set; }
        public bool Metric { get; private set; }

        public BuddyBand2Vitals(DataModelBase model)
        {
            // With no one logged in there is no wearer: the figures stay zero.
            if (!model.IsLoggedIn())
                return;
            Weight = model.GetLatestNumericValueForType(TrackerName.WEIGHT);
            Height = model.GetLatestNumericValueForType(TrackerName.HEIGHT);
            Stride = model.GetLatestNumericValueForType(TrackerName.STRIDE_LENGTH);
            StepTarget = (int)model.GetLatestNumericValueForType(TrackerName.STEP_TARGET);
            Age = model.GetDateParameter(ParameterName.DATEOFBIRTH, DateTime.Now).AsAge();
            Male = model.GetParameter(ParameterName.GENDER, "M") == "M";
            Metric = model.IsMetricBase();
        }

        public double MetersForSteps(int steps)
        {
            return steps * Stride / 100.0;
        }

        /// <summary>
        /// Seconds of activity in a one-minute sample: the whole minute, or none.
        /// </summary>
        public double ActivityForSteps(int steps)
        {
            return steps > ACTIVE_STEPS_PER_MINUTE ? 60.0 : 0.0;
        }

        /// <summary>
        /// kcal for a one-minute sample: stride times weight per step, weighted by the pace of the
        /// minute, as BuddyBand2DayRecord.GetEnergy works out a day.
        /// </summary>
        public double CaloriesForSteps(int steps)
        {
            return steps * Stride * Weight * 10 * PaceFactor(MphForSteps(steps)) / 100 / 1609000;
        }

        public double MphForSteps(double steps)
        {
            return steps * Stride / 100.0 * 60 / 1609;
        }

        private static int PaceFactor(double mph)
        {
            if (mph > 6) return 160;
            if (mph > 5) return 140;
            if (mph > 4.5) return 125;
            if (mph > 4) return 116;
            if (mph > 3) return 120;
            if (mph > 2.5) return 125;
            return 100;
        }
    }
}
