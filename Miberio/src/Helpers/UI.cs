/*
 * Holds app-wide colours, font sizes and control sizes as static members. Every size is written
 * for a 48-unit grid and passed through Scale, which converts it to the grid Init picks from
 * DisplayWidth. Fonts and button sizes are fields set by Init, so they keep their values until
 * Init runs again. FromString turns a hex string, or the name of one of the colour fields here,
 * into a Color.
 */
using System;
using System.Reflection;
using Xamarin.Forms;

namespace Miberio.Helpers
{
    /// <summary>
    /// Colours, fonts and sizes of the MVVM screens. Sizes are given for a 48-unit grid and scaled
    /// to the grid of the display: the platform sets DisplayWidth/DisplayHeight, then calls Init.
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// The reference grid for every size passed to Scale; Scale divides by it.
        /// </summary>
        const int BaseGridSize = 48;

        public static double DisplayWidth;
        public static double DisplayHeight;
        /// <summary>
        /// Scale and GridSize read this directly, but fonts and button sizes only follow it after
        /// Init runs.
        /// </summary>
        public static int gridSize = BaseGridSize;

        public static int GridSize
        {
            get { return gridSize; }
        }

        public static readonly int CharLimit_GroupNameInList = 30;
        public static readonly int CharLimit_GroupDescriptionInList = 60;

        public static readonly Color ColorWhite = Color.White;
        public static readonly Color ColorLightGrey = Color.FromHex("#EEEEEE");
        public static readonly Color ColorMidGrey = Color.FromHex("#9E9E9E");
        public static readonly Color ColorDarkGrey = Color.FromHex("#4A4A4A");
        public static readonly Color ColorVeryDarkGrey = Color.FromHex("#222222");
        public static readonly Color ColorBlue = Color.FromHex("#1E88E5");
        public static readonly Color ColorPink = Color.FromHex("#E91E63");
        public static readonly Color ColorPrimaryPink = Color.FromHex("#E91E63");
        public static readonly Color ColorPrimaryOrange = Color.FromHex("#FF9800");
        public static readonly Color ColorPrimaryGreen = Color.FromHex("#4CAF50");
        public static readonly Color ColorGBPink = Color.FromHex("#E91E63");
        public static readonly Color ColorGBOrange = Color.FromHex("#FF9800");
        public static readonly Color ColorGBGreen = Color.FromHex("#4CAF50");
        public static readonly Color ColorSCRed = Color.FromHex("#F44336");
        public static readonly Color ColorSCDarkRed = Color.FromHex("#B71C1C");
        public static readonly Color ColorSCDarkOrange = Color.FromHex("#E65100");
        public static readonly Color ColorSCLightOrange = Color.FromHex("#FFB74D");
        public static readonly Color ColorSCMidGreen = Color.FromHex("#43A047");
        public static readonly Color ColorSCDarkGreen = Color.FromHex("#1B5E20");
        public static readonly Color ColorSCLightGreen = Color.FromHex("#AED581");
        public static readonly Color ColorSCSkyBlue = Color.FromHex("#4FC3F7");
        public static readonly Color ColorSCDarkBlue = Color.FromHex("#0D47A1");
        public static readonly Color ColorSCLightBlue = Color.FromHex("#90CAF9");
        public static readonly Color ColorSCYellow = Color.FromHex("#FFEB3B");
        public static readonly Color ColorSCGold = Color.FromHex("#FFC107");
        public static readonly Color ColorSCTerracotta = Color.FromHex("#E2725B");
        public static readonly Color ColorSCBrown = Color.FromHex("#795548");
        public static readonly Color ColorSCDarkTeal = Color.FromHex("#00695C");
        public static readonly Color ColorSCLightTeal = Color.FromHex("#80CBC4");
        public static readonly Color ColorSCDarkPurple = Color.FromHex("#4A148C");
        public static readonly Color ColorSCLightPurple = Color.FromHex("#CE93D8");
        public static readonly Color ColorSCDarkPink = Color.FromHex("#AD1457");
        public static readonly Color ColorSCLightPink = Color.FromHex("#F8BBD0");
        // Blood pressure zones, from low through optimal to severe hypertension.
        public static readonly Color ColorBPLow = ColorSCSkyBlue;
        /// <summary>
        /// These reuse the values of the colours they name, so FromString("BPOptimal") returns the
        /// same colour as FromString("SCDarkGreen").
        /// </summary>
        public static readonly Color ColorBPOptimal = ColorSCDarkGreen;
        public static readonly Color ColorBPNormal = ColorSCMidGreen;
        public static readonly Color ColorBPHighNormal = ColorSCYellow;
        public static readonly Color ColorBPMild = ColorSCLightOrange;
        public static readonly Color ColorBPModerate = ColorSCDarkOrange;
        public static readonly Color ColorBPSevere = ColorSCRed;

        /// <summary>
        /// Assigned only by Init. A later Init replaces them, but a view that already read a font
        /// keeps the older size.
        /// </summary>
        public static Font FontUltraMicroPlain, FontMicroPlain, FontMicroBold, FontSmallPlain, FontSmallBold,
            FontMediumPlain, FontMediumBold, FontLargePlain, FontLargeBold, FontExtraLargePlain, FontExtraLargeBold,
            FontExtraExtraLargeBold;

        public static double HeightButtons;
        public static double ThicknessButtonBorder;

        /// <summary>
        /// Runs before the first access to any member, including the first write to DisplayWidth.
        /// DisplayWidth is therefore still 0 here and the grid comes out as 48, which is why the
        /// platform has to call Init again after setting the display size.
        /// </summary>
        static UI()
        {
            Init();
        }

        /// <summary>
        /// Picks the grid from the display width (72 on wide displays, 32 on narrow ones, else 48) and
        /// sizes fonts and buttons from it.
        /// </summary>
        public static void Init()
        {
            // A width of 1080 gives 72 (sizes times 1.5), 400 gives 32, and 480, 800 or an unset 0
            // give 48.
            if (DisplayWidth >= 1080)
                gridSize = 72;
            else if (DisplayWidth > 0 && DisplayWidth < 480)
                gridSize = 32;
            else
                gridSize = BaseGridSize;

            // With grid 72, Scale(9) is 13.5; with grid 32, Scale(16) is about 10.67.
            FontUltraMicroPlain = Font.SystemFontOfSize(Scale(9));
            FontMicroPlain = Font.SystemFontOfSize(Scale(11));
            FontMicroBold = Font.SystemFontOfSize(Scale(11), FontAttributes.Bold);
            FontSmallPlain = Font.SystemFontOfSize(Scale(13));
            FontSmallBold = Font.SystemFontOfSize(Scale(13), FontAttributes.Bold);
            FontMediumPlain = Font.SystemFontOfSize(Scale(16));
            FontMediumBold = Font.SystemFontOfSize(Scale(16), FontAttributes.Bold);
            FontLargePlain = Font.SystemFontOfSize(Scale(20));
            FontLargeBold = Font.SystemFontOfSize(Scale(20), FontAttributes.Bold);
            FontExtraLargePlain = Font.SystemFontOfSize(Scale(28));
            FontExtraLargeBold = Font.SystemFontOfSize(Scale(28), FontAttributes.Bold);
            FontExtraExtraLargeBold = Font.SystemFontOfSize(Scale(40), FontAttributes.Bold);
            HeightButtons = Scale(48);
            ThicknessButtonBorder = Scale(1);
        }

        /// <summary>
        /// A size given for the 48-unit grid, in the grid of this display.
        /// </summary>
        public static double Scale(double size)
        {
            // size is a double, so the product and quotient are computed in floating point without
            // integer truncation; Scale(40) on grid 32 gives about 26.67.
            return size * gridSize / BaseGridSize;
        }

        public static double EntryHeight()
        {
            return Scale(40);
        }

        /// <summary>
        /// Image files come in one size; the platform picks the density.
        /// </summary>
        public static string ScaledImageSource(string file)
        {
            return file;
        }

        /// <summary>
        /// Cuts text longer than limit to limit characters, the last three being "...".
        /// </summary>
        public static string TruncateString(string text, int limit)
        {
            // Null comes back as null, and text of exactly limit characters is returned unchanged.
            if (text == null || text.Length <= limit)
                return text;
            // "abcdefgh" with limit 5 gives "ab...". Math.Max keeps Substring's length from going
            // negative when limit is below 3; limit 2 gives "...", which is longer than the limit.
            return text.Substring(0, Math.Max(0, limit - 3)) + "...";
        }

        /// <summary>
        /// A colour given as "#RRGGBB" or as the name of one of the colours here ("Pink" for ColorPink).
        /// </summary>
        public static Color FromString(string value)
        {
            // value must not be null, because StartsWith is called on it.
            if (value.StartsWith("#"))
                return Color.FromHex(value);
            // The lookup is by exact, case-sensitive field name, so "Pink" finds ColorPink and
            // "BPSevere" finds ColorBPSevere.
            var field = typeof(UI).GetField("Color" + value, BindingFlags.Public | BindingFlags.Static);
            // Names with no matching field fall back to ColorDarkGrey instead of throwing.
            return field != null ? (Color)field.GetValue(null) : ColorDarkGrey;
        }
    }
}
