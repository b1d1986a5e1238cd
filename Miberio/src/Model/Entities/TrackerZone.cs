using System;
using System.Text;
using System.Collections.Generic;
using Miberio.Helpers;
using Xamarin.Forms;

namespace Miberio.Model.Entities
{/// <summary>
    /// This class wraps the information required to apply colour coding to the graph representations of
    /// tracker values. A tracker zone is defined by a range of tracker values that correspond to a single
    /// colour.
    /// 
    /// TrackerZones maybe specified across two categories, those provided for male subjects and those provided
    /// for female subjects. For certain trackers (for example Step tracking) then both sets of zones will be identical
    /// and span all measurable levels of the tracker. For others, particularly medical perfomance indicators, there may
    /// be differers levels coresponding to the medical needs of the two genders.
    /// </summary>
    public class TrackerZone 
    {
        /// <summary>
        /// Default constructor: creates a common tracker zone with unset bounds.
        /// </summary>
        public TrackerZone()
        {
            // NaN marks a bound as unset, so code that compares against it has to test for NaN
            // rather than rely on ordinary comparisons.
            ZoneSex = ZoneSexType.Common;
            UpperBound = double.NaN;
            LowerBound = double.NaN;
        }

        /// <summary>
        /// Common tracker zone constructor - where the boundaries are specified and not dependent on user characteristics.
        /// </summary>
        /// <param name="lowerBound">Lower bound.</param>
        /// <param name="upperBound">Upper bound.</param>
        /// <param name="c">C.</param>
        /// <param name="sexType">Sex type.</param>
        public TrackerZone(double? lowerBound, double? upperBound, Color c, ZoneSexType sexType = ZoneSexType.Common)
        {
            ZoneSex = sexType;
            // A null bound becomes NaN, the same unset marker the default constructor uses.
            UpperBound = upperBound.HasValue ? upperBound.Value : double.NaN;
            LowerBound = lowerBound.HasValue ? lowerBound.Value : double.NaN;

            // The colour is kept as separate channel values, and GetUIColour puts them back
            // together.
            R = c.R;
            G = c.G;
            B = c.B;
            A = c.A;
        }

        /// <summary>
        /// This constructor reforms a serlaised TrackerZone.
        /// </summary>
        /// <param name="zoneString">Zone string.</param>
        public TrackerZone(string zoneString, ZoneSexType sexType = ZoneSexType.Common)
        {
            ZoneSex = sexType;

            bool parse = false;

            var zs = zoneString.Split('|');
            float y = 0;
            float x = 0;
            
            // Item #1 the string should be length 2 or 3 with the zone boundaries optionally present.

            string color = "<Empty>";
            if (zs.Length == 2)
            {
                var colours = zs[1].Split('#');
                parse = float.TryParse(zs[0], out x);
                // The upper bound is the text before '#' in the second part, e.g. "10|20#FFA3FF6A"
                // gives 10 and 20.
                parse &= float.TryParse(colours[0], out y);
                color = "#" + colours[1];
                // zone colour is specified by a lookup table name = #<HEXCOLOUR>
                Color clr = ChooseOverrideColour(color);
                R = clr.R;
                G = clr.G;
                B = clr.B;
                A = clr.A;

            }
            else if (zs.Length == 3)
            {
                // zone colour is specified by a lookup table name = #<HEXCOLOUR>
                parse = float.TryParse(zs[0], out x);
                parse &= float.TryParse(zs[1], out y);
                color = zs[2];
                Color clr = ChooseOverrideColour(color);
                R = clr.R;
                G = clr.G;
                B = clr.B;
                A = clr.A;
            }

            // If either number fails to parse, both bounds are left unset instead of being half
            // filled.
            if (parse)
            {
                LowerBound = x;
                UpperBound = y;
            }
        }

        /// <summary>
        /// Copy constructor of a TrackerZone.
        /// </summary>
        /// <param name="tz">Tz.</param>
        public TrackerZone(TrackerZone tz)
        {
            // Takes a field-by-field copy, so changing the copy does not change the source zone.
            UpperBound = tz.UpperBound;
            LowerBound = tz.LowerBound;
            ZoneSex = tz.ZoneSex;
            R = tz.R;
            G = tz.G;
            B = tz.B;
            A = tz.A;

        }

        public double LowerBound { get; set; }
        public double UpperBound { get; set; }
        public ZoneSexType ZoneSex { get; set; }

        public double R { get; set; }
        public double G { get; set; }
        public double B { get; set; }
        public double A { get; set; }

        public Color GetUIColour()
        {
            // R, G, B and A are used on the same scale that Color exposes them on.
            return Color.FromRgba(R, G, B, A);
        }

        public string ToString()
        {
            var sb = new StringBuilder();

            sb.Append("[TrackerZone: Lower = ");
            sb.Append(LowerBound.ToString());
            sb.Append(", Upper = ");
            sb.Append(UpperBound.ToString());
            sb.Append(", Col = ");
            sb.Append(GetUIColour().ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Maps a hex colour name to the colour shown on the graph.
        /// </summary>
        /// <returns>The colour.</returns>
        private Color ChooseOverrideColour(string hexColor)
        {
            Color c = Color.Black;
            if (_lookupTable.ContainsKey(hexColor))
            {
                c = _lookupTable[hexColor];
            }
            return c;
        }

        /// <summary>
        /// Keys are matched exactly, with the case and the alpha prefix included, so "#ffff6a6a"
        /// would not match.
        /// </summary>
        static Dictionary<string, Color> _lookupTable = new Dictionary<string, Color>() {
			{"#FFFF6A6A", UI.ColorGBPink},
			{"#FFA3FF6A", UI.ColorGBGreen},
			{"#FFFFE96A", UI.ColorGBOrange},
		};

		public enum ZoneSexType {
            Common,
            Male,
            Female
        };
    }


}
