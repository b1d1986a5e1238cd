/*
 * Keeps one shared zoom position over a fixed ladder of seven bucket specifications, from 1-day
 * buckets at index 0 to 1-year buckets at index 6. Next zooms out and Previous zooms in, each
 * moving one step and stopping at the ends, and both return the spec at the new position.
 * SetZoomFrom jumps to a position for a health time period, and CurrentZoomDays converts the
 * current spec to an approximate day count. Instance builds the object lazily under a lock.
 */
using System;
using System.Collections.Generic;
using Miberio.Model.Enums;

namespace Miberio.Model.Entities
{
    public class ChartZoomLookupTable
    {
        private static volatile ChartZoomLookupTable _instance;
        private static object syncRoot = new Object();

        //  This look-up table associates a set of available bucket configurations for the chart
        //  to the relative zoom-level.
        private static List<BucketSpecification> _lookupTable;
        private int _currZoomLevel;
        private const int MaxBuckets = 16;

        /// <summary>
        /// Each call rebuilds the static table shared by every instance, and resets only this
        /// instance's zoom index to 0, the finest buckets.
        /// </summary>
        public ChartZoomLookupTable()
        {
            _lookupTable = new List<BucketSpecification>();
            var bucketSpec1 = new BucketSpecification { BucketType = BucketType.DayBucket, BucketSize = 1 };
            var bucketSpec2 = new BucketSpecification { BucketType = BucketType.DayBucket, BucketSize = 2 };
            var bucketSpec3 = new BucketSpecification { BucketType = BucketType.DayBucket, BucketSize = 7 };
            var bucketSpec4 = new BucketSpecification { BucketType = BucketType.DayBucket, BucketSize = 14 };
            var bucketSpec5 = new BucketSpecification { BucketType = BucketType.MonthBucket, BucketSize = 1 };
            var bucketSpec6 = new BucketSpecification { BucketType = BucketType.MonthBucket, BucketSize = 3 };
            var bucketSpec7 = new BucketSpecification { BucketType = BucketType.YearBucket, BucketSize = 1 };
            _lookupTable.Add(bucketSpec1);
            _lookupTable.Add(bucketSpec2);
            _lookupTable.Add(bucketSpec3);
            _lookupTable.Add(bucketSpec4);
            _lookupTable.Add(bucketSpec5);
            _lookupTable.Add(bucketSpec6);
            _lookupTable.Add(bucketSpec7);
            _currZoomLevel = 0;
        }

        public static ChartZoomLookupTable Instance
        {

            get
            {
                // Double-checked locking: the volatile field lets the unlocked check see a
                // finished instance, and the second check keeps two threads that both saw null
                // from creating two instances.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new ChartZoomLookupTable();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns the spec at the current index; it is null only for a negative index, which the
        /// constructor, Next, Previous and SetZoomFrom never set.
        /// </summary>
        public BucketSpecification Current() {

            BucketSpecification found = null;

            if (_currZoomLevel >= 0)
            {
                found = _lookupTable[_currZoomLevel];
            }
            return found; 
        }

        /// <summary>
        /// Minimum zoom is the coarsest spec, the 1-year buckets at the last index.
        /// </summary>
        public bool IsAtMinZoom()
        {
            bool atMinZoom = (_currZoomLevel == (_lookupTable.Count - 1));
            return atMinZoom;
        }

        public bool IsAtMaxZoom()
        {
            bool atMaxZoom = (_currZoomLevel == 0);
            return atMaxZoom;
        }

        public BucketSpecification Next()
        {
            // zoom out
            _currZoomLevel = (_currZoomLevel < (_lookupTable.Count - 1)) ? _currZoomLevel + 1 : _currZoomLevel;

            return _lookupTable[_currZoomLevel];
        }

        public BucketSpecification Previous() 
        {
            _currZoomLevel = (_currZoomLevel > 0) ? _currZoomLevel - 1 : _currZoomLevel;

            // zoom in
            return _lookupTable[_currZoomLevel];
        }

        /// <summary>
        /// Months count as 30 days and years as 365, so 3-month buckets give 90 and 14-day buckets
        /// give 14; any other type uses a modifier of 1.
        /// </summary>
        public int CurrentZoomDays()
        {
            BucketSpecification bspec = Current();

            int modifier = 1;  // days
            switch (bspec.BucketType)
            {
                case BucketType.DayBucket:
                    modifier = 1;
                    break;
                case BucketType.MonthBucket:
                    modifier = 30;  // days
                    break;
                case BucketType.YearBucket:
                    modifier = 365; // days
                    break;
                default:
                    break;
            }
            return (bspec.BucketSize * modifier);
        }

        /// <summary>
        /// Week maps to 1-day buckets, Month to 2-day, Qtr to 7-day and Year to 1-month;
        /// NotSelected and unlisted values keep the current index.
        /// </summary>
        public void SetZoomFrom(HealthTimePeriod p) 
        {
            switch (p)
            {
                case HealthTimePeriod.NotSelected:
                    break;
                case HealthTimePeriod.Week:
                    _currZoomLevel = 0;
                    break;
                case HealthTimePeriod.Month:
                    _currZoomLevel = 1;
                    break;
                case HealthTimePeriod.Qtr:
                    _currZoomLevel = 2;
                    break;
                case HealthTimePeriod.Year:
                    _currZoomLevel = 4;
                    break;
                default:
                    break;
            }
        }
    }
}
