/*
 * Integer codes for backend data types and for value positions within a type. LatestEntry holds
 * one reading: its key, time, units, decimal value, device type, data type, position and raw text.
 */
using System;

namespace Miberio.Interfaces
{
    public static class BackendDataTypes
    {
        public static int STEPS = 1;
        public static int WEIGHT = 2;
        public static int PEAKFLOW = 3;
        public static int PULSEOX = 4;
        public static int WELLNESS = 5;
        public static int BLOODPRESSURE = 6;
        /// <summary>
        /// Uses the value 7, distinct from BLOODPRESSURE, so the two can be told apart by code.
        /// </summary>
        public static int BIOMARKER1 = 7;
        public static int BIOMARKER2 = 8;
        public static int TEMPERATURE = 9;

        /// <summary>
        /// Position codes restart at 1 for each data type, so DP_STEPS, DP_TEMP, DP_SPO2, DP_Weight
        /// and DP_PEF all equal 1. A position only has meaning together with its data type.
        /// </summary>
        public static int DP_STEPS = 1;
        public static int DP_TEMP = 1;

        public static int DP_ROOM = 2; // for the temp sensor.

        /// <summary>
        /// Blood pressure positions are 5 and 6, not 1 and 2.
        /// </summary>
        public static int DP_BPSYS = 5;
        public static int DP_BPDIA = 6;

        public static int DP_SPO2 = 1;
        public static int DP_Pulse = 2;
        public static int DP_SPO2_MIN = 3;
        public static int DP_SPO2_MAX = 4;
        public static int DP_Pulse_MIN = 5;
        public static int DP_Pulse_MAX = 6;

        public static int DP_Weight = 1;
        public static int DP_Fat = 2;
        public static int DP_Bone = 3;
        public static int DP_Muscle = 4;
        public static int DP_VisceralFat = 5;

        public static int DP_PEF = 1;
        public static int DP_FEV = 2;

    }

    public class LatestEntry
    {
        public string Key { get; set; }
        public DateTime timestamp { get; set; }
        public string units { get; set; }
        public decimal value { get; set; }


        public int deviceType { get; set; }
        /// <summary>
        /// Compare this with the BackendDataTypes codes, such as 9 for TEMPERATURE.
        /// </summary>
        public int dataType { get; set; } // specifies the type of the data being sent
        /// <summary>
        /// Read this together with dataType, because the DP_ codes repeat across types.
        /// </summary>
        public int dataPos { get; set; }


        public string rawvalue { get; set; }

        public LatestEntry()
        {
        }
    }

}
