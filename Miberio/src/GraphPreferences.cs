/*
 * Settings bag for a graph's size, colors, units, averaging and bucketing, read field by field by
 * StaticGraphChunk.
 */
namespace Miberio {
    public class GraphPreferences {
        public bool isBig = false; 
        public double largeHeight; 
        public double smallHeight;
        public bool isColored = false;
        public bool isMetric = false;
        public double avgSize = 0.0;
        public double bucketSize = 0.0;
        public double bucketVisibility = 0.0;
        
        bool isStandard;
        /// <summary>
        /// Each setter forces the other flag to the opposite value, so after any set exactly one is
        /// true. Before either is set, both start false.
        /// </summary>
        public bool IsStandard
        {
            get
            {
                return isStandard;
            }
            set
            {
                isStandard = value;
                isFitted = !value;
            }
        }

         bool isFitted;
        public bool IsFitted {
            get
            {
                return isFitted;
            }
            set
            {
                isFitted = value;
                isStandard = !value;
            }
        }
    }

}
