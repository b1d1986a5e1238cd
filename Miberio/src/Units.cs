using System;

namespace Miberio
{
    public static class Units
    {
        //Convert from whatever the metric was to Imperial where stone and lbs
        //are the only options for weight.
        public static void ConvertToImperial(ref double value, ref string units, 
                                             ref double value2, ref string units2, bool useimperial,
                                             string heightunit, string weightunit)
        {
            // Matching is case-insensitive, but the unit written back is always lower-case or a
            // symbol.
            var aVeryShortType = units.ToLower();

            if (aVeryShortType.Equals("c"))
            {
                // Shorten temp c to ℃
                units = "℃";
                aVeryShortType = "℃";
            }

            // Kilograms are converted even when useimperial is false; a weightunit other than "lb"
            // or "stone" leaves the value in kg.
            if (aVeryShortType.Equals("kg"))
            {
                //!! EXTERNAL FORMAT IS SENDER-KG 

                if (weightunit.Equals("lb"))
                {
                    units = "lb";
                    value *= 2.2046;
                }

                if (weightunit.Equals("stone"))
                {
                    units = "st";
                    units2 = "lb";
                    // Takes the kg and converts to lb + st. This needs to return 2 values as st can
                    // contain lbs too.
                    var aWeightInStInt = Math.Truncate(value * 0.157473);
                    var aWeightInLBs = value * 2.2046;
                    var aWeightInLB = aWeightInLBs - (aWeightInStInt * 14);
                    value = aWeightInStInt;
                    value2 = aWeightInLB;
                }
                return;
            }

            // Weight units are converted whatever useimperial says, because they return before the
            // check below.
            if (aVeryShortType.Equals("lb")) 
            {
                units = "lb";
                value= value*2.2046;
                return;
            }

            if (aVeryShortType.Equals("stone")) 
            {
                units = "st";
                value=value*0.157473;
                return;
            }

            // The remaining units (length and temperature) are converted only when imperial
            // display is on.
            if (!useimperial){
                return; 
            }

            if (aVeryShortType.Equals("cm")) 
            {
                units = "in";
                value/=2.54;
                return;
            }
            if (aVeryShortType.Equals("km"))
            {
                units = "miles";
                value/=1.609;
                return;
            }
            if (aVeryShortType.Equals("m"))
            {
                // Metres are shown in inches, not feet: 1.8 m gives 70.9 in.
                units = "in";
                value*=39.37;
                return;
            }      
            if (aVeryShortType.Equals("℃"))
            {
                units = "℉";
                // Example: 37 ℃ gives 32 + 333 / 5 = 98.6 ℉.
                value = 32 + ((9.0 * value) / 5.0);
                return;
            }          
        }

        /// <summary>
        /// Single-value form: stone never fills the pound part, and kilograms stay in kg because no
        /// weight unit is passed.
        /// </summary>
        public static double ConvertToImperial(double value, string units)
        {
            var value2 = 0d;
            var units2 = string.Empty;

            var imperialValues = value;

            if(!string.IsNullOrEmpty(units)){
                ConvertToImperial(ref imperialValues, ref units, ref value2, ref units2, true, string.Empty, string.Empty);
            }

            return imperialValues;
        }


        // convert from whatever the unit is to metric.
        // This is supposed to be called with possibly metric units, so you have to decide on the hint
        // Currently the secondary value is used only for weight.
        public static void ConvertToMetric(ref double value, 
                                           ref string units, 
                                           string hint_units = null, 
                                           double value2 = 0d)
        {
            var aVeryShortType = units.ToLower();
            // A null hint counts as empty, so inches then fall back to centimetres.
            var aHintShortUnits = (hint_units ?? string.Empty).ToLower();

            if(hint_units == null)
                hint_units = string.Empty;

            hint_units = hint_units.ToLower();

            // "f" is relabelled first so that the ℉ branch below converts it too.
            if (aVeryShortType.Equals("f"))
            {
                // Shorten Temperature type f to temp
                units = "℉";
                aVeryShortType = "℉";
            }

            if (aVeryShortType.Equals("℉"))
            {
                // Convert to metric.
                //!! EXTERNAL FORMAT IS SENDER-F THEN!
                //!! convert to sender_c since that is what we need
                units = "℃";
                // Example: 98.6 ℉ gives (66.6) * 5 / 9 = 37 ℃.
                value = (value - 32) * 5 / 9;
                return;
            }

            if (aVeryShortType.Equals("st"))
            {
                units = "kg";
                var aStoneMinLbs = value * 14;
                // value2 holds the extra pounds; none when a caller leaves it out.
                aStoneMinLbs += value2;
                value = (aStoneMinLbs / 2.2046);
                return;
            }
            if (aVeryShortType.Equals("lb"))
            {
                units = "kg";
                value = (value / 2.2046);
                return;
            }
            if (aVeryShortType.Equals("miles"))
            {
                units = "km";
                value *= 1.609;
                return;
            }
            if (aVeryShortType.Equals("in"))
            {
                //!! if the hint type is no matched to inches, then we go to hint_units
                //!! here cast hintunits to the units that matched hint.
                if (aHintShortUnits.Equals("m"))
                {
                    units = hint_units;
                    value /= 39.37;
                    return;
                }

                units = "cm";
                value = value * 2.54;
                return;
            }
        }

        /// <summary>
        /// In imperial mode pounds and inches are shown as whole numbers; other units keep the
        /// tracker's decimal places.
        /// </summary>
        public static int GetDecimalPlaces(Miberio.Model.Entities.CustomTracker tracker, bool ismetric)
        {
            if (ismetric)
            {
                return tracker.DecimalPlaces;
            }

            if (tracker.Units.Equals("lb"))
                return 0;

            if (tracker.Units.Equals("in"))
                return 0;

            return tracker.DecimalPlaces;
        }

    }
}
