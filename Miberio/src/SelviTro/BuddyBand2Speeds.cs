/*
 * Sorts a period's summed step samples from the given sources into seven pace bands, using the
 * speed that each sample's step count implies, and counts the active minutes among them.
 * Initialise only adds to the fields and never resets them, so a second call adds to the first
 * call's totals.
 */
using System;

namespace SelviTro
{
    /// <summary>
    /// The day's steps of the given sources split by walking pace (as one-minute samples), and the
    /// active minutes, for the band's summary.
    /// </summary>
    public class BuddyBand2Speeds
    {
        public int steps_2mph { get; set; }
        public int steps_25mph { get; set; }
        public int steps_3mph { get; set; }
        public int steps_4mph { get; set; }
        public int steps_45mph { get; set; }
        public int steps_5mph { get; set; }
        public int steps_6mph { get; set; }
        public int activity_minutes { get; set; }

        public void Initialise(DataModelBase model, BuddyBand2Vitals vitals, DateTime from, DateTime to, string[] sources)
        {
            model.SmartSummedNumericEventsForTracker(TrackerName.STEPS, from, to, double.NaN, sources, (p) =>
            {
                // The cast truncates the summed value toward zero before the pace is worked out.
                int steps = (int)p.value;
                double mph = vitals.MphForSteps(steps);
                // The bands are open at the top: exactly 6 mph lands in steps_5mph, and 2.5 mph or
                // less, zero included, lands in steps_2mph. For example, a stride of 75 cm and 120
                // steps give 120*75/100*60/1609 ≈ 3.36 mph, which goes to steps_3mph.
                if (mph > 6)
                    steps_6mph += steps;
                else if (mph > 5)
                    steps_5mph += steps;
                else if (mph > 4.5)
                    steps_45mph += steps;
                else if (mph > 4)
                    steps_4mph += steps;
                else if (mph > 3)
                    steps_3mph += steps;
                else if (mph > 2.5)
                    steps_25mph += steps;
                else
                    steps_2mph += steps;
                // ActivityForSteps returns 60 or 0 seconds, so a sample adds one minute when it
                // has more than 30 steps and none otherwise.
                activity_minutes += (int)(vitals.ActivityForSteps(steps) / 60);
            });
        }
    }
}
