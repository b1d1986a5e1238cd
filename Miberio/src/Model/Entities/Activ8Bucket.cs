using System;
using System.Collections.Generic;
using System.Linq;


namespace Miberio.Model.Entities
{
    /// <summary>
    /// This object represents a lowest common denominator of interval where you want to know the record for each interval
    /// </summary>
    public class Activ8Bucket
    {
        public Activ8Bucket()
        {
        }

        /// <summary>
        /// Gets the plot value for the bucket given 
        /// </summary>
        /// <returns>The plot value.</returns>
        /// <param name="round">If set to <c>true</c> round.</param>
        public float GetPlotValue(bool round)
        {
            // With no records and no interpolation, the bucket plots 0.
            float plotvalue = 0f;

            if (Interpolate)
            {
                if (Records.Count > 0)
                {
                    plotvalue = InterpolateResult();
                }
                else
                {
                    // With no records, the plot value is the midpoint of the lead-in and lead-out
                    // values; both records must be set, or this throws.
                    plotvalue = LerpBetween(LeadInRecord.Value, LeadOutRecord.Value, 0.5);
                }
            }
            else
            {
                if (Records.Count > 0)
                {
                    // Without interpolation this is a plain mean of the records in the bucket.
                    plotvalue = (float)Records.Average(p => p.Value);
                }
            }

            // Math.Round uses banker's rounding, so 2.5 gives 2.
            return round ? (float)Math.Round(plotvalue) : plotvalue;
        }

        /// <summary>
        /// Lasts the record in bucket.
        /// </summary>
        /// <returns>The record in bucket.</returns>
        public CategoricalData LastRecordInBucket()
        {
            CategoricalData record = null;

            if (Records.Count > 0)
            {
                record = Records.Last();
            }

            return record;
        }

        /// <summary>
        /// Reset the bucket's internal state so that it doesnt trick the views into thinking its not got any data to display
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Gets or sets the list of records.
        /// </summary>
        /// <value>The records.</value>
        public List<CategoricalData> Records { get; set; }

        /// <summary>
        /// Gets or sets the lead in record.
        /// </summary>
        /// <value>The lead in record.</value>
        public CategoricalData LeadInRecord { get; set; }

        /// <summary>
        /// Gets or sets the lead out record.
        /// </summary>
        /// <value>The lead out record.</value>
        public CategoricalData LeadOutRecord { get; set; }

        /// <summary>
        /// Gets or sets the start date, date points at bucket inclusive.
        /// </summary>
        /// <value>The start date.</value>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date, date points at bucket exclusive.
        /// </summary>
        /// <value>The end date.</value>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Miberio.Model.Entities.Activ8Bucket"/> interpolate.
        /// </summary>
        /// <value><c>true</c> if interpolate; otherwise, <c>false</c>.</value>
        public bool Interpolate { get; set; }

        /// <summary>
        /// Averages one value per day from StartDate through the records. Each gap of n days adds n
        /// linear steps from the previous value, starting at that value. A record on the same day
        /// as the previous point adds its own value. Records must be in ascending date order: a
        /// negative gap adds nothing. LeadInRecord must be set.
        /// </summary>
        float InterpolateResult()
        {
            float result = 0f;
            int cnt = 0;
            double sum = 0;
            int idx = 0;

            double val1;
            double val2;
            double currentVal = LeadInRecord.Value;

            DateTime currentDate = this.StartDate;

            while (idx < Records.Count) //we should have at least 1 record here always
            {
                CategoricalData cat = Records[idx];
                // TimeSpan.Days truncates, so gaps shorter than a day count as 0 days.
                int daysDiff = (cat.Date - currentDate).Days;
                double val3 = cat.Value;

                // Worked example: a lead-in of 10, then a record of 20 two days after StartDate,
                // adds 10 and 15. The last record's own value only counts when it falls on the
                // same day.
                for (int i = 0; i < daysDiff; i++)
                {
                    val1 = (double)i / daysDiff;
                    val2 = LerpBetween(currentVal, val3, val1);
                    sum += val2;
                    cnt++;
                }
                if (daysDiff == 0)
                {
                    sum += val3;
                    cnt++;
                }
                currentVal = cat.Value;
                currentDate = cat.Date;
                idx++;
            }

            // A sum of 0 or less returns 0, so a negative average is never returned.
            if (cnt > 0 && sum > 0.0)
            {
                var avg = (float)sum / cnt;
                result = avg;
            }

            return result;
        }

        /// <summary>
        /// A linear blend: f = 0 gives p1, f = 1 gives p2, and 0.5 gives the midpoint.
        /// </summary>
        float LerpBetween(double p1, double p2, double f)
        {
            var r = ((p1 * (1 - f)) + (p2 * f));
            return (float)r;
        }
    }
}
