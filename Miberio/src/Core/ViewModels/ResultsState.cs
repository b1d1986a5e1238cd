using System;
using System.Globalization;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// The last step of a device screen: the readings. Setup takes
    /// parallel arrays, one entry per reading.
    /// </summary>
    public class ResultsState : DeviceState
    {
        public ResultsState(ForegroundDeviceViewModel model, string name) : base(model, name)
        {
            Slide = typeof(GenericResultsSlide);
            ResultLabels = ResultValues = ResultUnits = ResultHeaders = ResultIcons = new string[0];
        }

        public string[] ResultLabels { get; private set; }
        public string[] ResultValues { get; private set; }
        public string[] ResultUnits { get; private set; }
        public string[] ResultHeaders { get; private set; }
        public string[] ResultIcons { get; private set; }
        public string HeightUnits { get; private set; }
        public string WeightUnits { get; private set; }

        /// <summary>
        /// Each number is shown with the decimals of its entry in precisions. With convert set, kg
        /// readings are shown in lb and ℃ readings in ℉; text values such as "11:4" are shown as given.
        /// </summary>
        public void Setup(string[] labels, object[] values, string[] units, int[] precisions, string[] headers, string[] icons,
            bool convert, string height_units, string weight_units)
        {
            var shown = new string[values.Length];
            var shownUnits = (string[])units.Clone();
            for (int i = 0; i < values.Length; i++)
            {
                var value = values[i];
                if (value is string || value == null)
                {
                    shown[i] = (string)value ?? string.Empty;
                    continue;
                }
                double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (convert && units[i] == "kg")
                {
                    number = number * 2.20462;
                    shownUnits[i] = "lb";
                }
                else if (convert && units[i] == "℃")
                {
                    number = number * 9 / 5 + 32;
                    shownUnits[i] = "℉";
                }
                shown[i] = number.ToString("F" + precisions[i], CultureInfo.CurrentCulture);
            }
            ResultLabels = labels;
            ResultValues = shown;
            ResultUnits = shownUnits;
            ResultHeaders = headers;
            ResultIcons = icons;
            HeightUnits = height_units;
            WeightUnits = weight_units;
        }
    }
}
