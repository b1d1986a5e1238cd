/*
 * Defines the set of colors, asset names and a background-drawing hook that make up a visual
 * theme, each with a default value. Properties typed as Xamarin.Forms Color take the _X entries
 * from Colors, while those typed as NGraphics.Color take NGraphics values or _N entries, so each
 * value matches the graphics library that uses it. Every member is publicly settable, so a theme
 * can override single entries and keep the rest of the defaults.
 */
using System;
using NGraphics;
using Color = Xamarin.Forms.Color;

namespace Miberio
{
	public class ThemeDefinition
	{
		/// <summary>
		/// Color here is the Xamarin.Forms type through the alias above; the property initializers
		/// run for every new instance, so unset entries keep these defaults.
		/// </summary>
		public Color ToolbarBGColor { get; set; } = Colors.A8_BLUE_X;
		public Color ToolbarTextColor { get; set; } = Colors.A8_DARKGREY_X;

		public Color MenuBGColor { get; set; } = Colors.A8_DARKGREY_X;
		public Color MenuTextColor { get; set; } = Colors.A8_LIGHTGREY_X;
		public Color MenuSelectedBGColor { get; set; } = Colors.A8_LIGHTGREY_X;
		public Color MenuSelectedTextColor { get; set; } = Colors.A8_DARKGREY_X;

		public Color MenuBGSelectedHighlighted { get; set; } = Colors.A8_DARKGREY_X;
		public Color MenuHighlightedBGColor { get; set; } = Colors.A8_MIDGREY_X;
		public Color MenuHighlightedTextColor { get; set; } = Color.White;

		public Color TopMenuBGColor { get; set; } = Colors.A8_LIGHTGREY_X;
		public Color TopMenuTextColor { get; set; } = Color.Black;

		public Color CarerToolbarBGColor { get; set; } = Colors.A8_BLUE_X;
		public Color CarerToolbarTextColor { get; set; } = Colors.A8_DARKGREY_X;

		public Color DashboardWidgetColor { get; set; } = Color.White;
		public Color DashboardDragColor { get; set; } = Color.Gray;
		public Color DashboardBGColor { get; set; } = Colors.A8_LIGHTGREY_X;

		public Color PageBGColor { get; set; } = Colors.A8_VERYLIGHTGREY_X;
		public Color PageLabelBGColor { get; set; } = Color.White;
		public Color PageTextColor { get; set; } = Color.Black;
		public Color HintTextColor { get; set; } = Colors.A8_MIDGREY_X;

		public Color DashboardWidgetBGColor { get; set; } = Color.White;
		public Color DashboardWidgetOutlineColor { get; set; } = Colors.A8_MIDGREY_X;
		/// <summary>
		/// This and the other NGraphics.Color members are a different type from the Xamarin.Forms
		/// colors and cannot be assigned from them directly.
		/// </summary>
		public NGraphics.Color DashboardWidgetValueColor { get; set; } = NGraphics.Colors.Black;
        /// <summary>
        /// Two properties hold the same grey for the two color types: the _N value for NGraphics
        /// drawing and the _X value for Xamarin.Forms views.
        /// </summary>
        public NGraphics.Color NoValueTextColor { get; set; } = Colors.A8_MIDGREY_N;
        public Color NoValueTextColor_X { get; set; } = Colors.A8_MIDGREY_X;
		public NGraphics.Color DashboardWidgetTrackerNameColor { get; set; } = NGraphics.Colors.Black;

		public NGraphics.Color DashboardAlertWidgetTextColor { get; set; } = NGraphics.Colors.Black;
		public NGraphics.Color DashboardAlertWidgetBGColor { get; set; } = NGraphics.Colors.White;

		public NGraphics.Color DashboardMedalsValueColor { get; set; } = NGraphics.Colors.Black;
		public NGraphics.Color DashboardMedalsHeaderColor { get; set; } = NGraphics.Colors.Black;

		public Color DatePickerFrameColor { get; set; } = Colors.A8_BLUE_X;
		public Color DatePickerBGColor { get; set; } = Color.White;
		public Color DatePickerTextColor { get; set; } = Color.Black;
		public Color DatePickerButtonsColor { get; set; } = Color.White;

		public Color PageHeaderTextColor { get; set; } = Colors.A8_BLUE_X;
		public Color ButtonBGColor { get; set; } = Colors.A8_BLUE_X;
        public Color InputBoxBGColor { get; set; } = Color.White;
        public Color InputBoxTextColor { get; set; } = Color.Black;

		public Color DividingBarColor { get; set; } = Colors.A8_PINK_X;

		public Color BlueButtonBGColor { get; set; } = Colors.A8_BLUE_X;
		public Color BlueButtonTextColor { get; set; } = Color.White;
		/// <summary>
		/// Blue and pink buttons swap colors when pressed: each pressed background is the other
		/// button's normal background.
		/// </summary>
		public Color BlueButtonPressedBGColor { get; set; } = Colors.A8_PINK_X;

		public Color PinkButtonBGColor { get; set; } = Colors.A8_PINK_X;
		public Color PinkButtonTextColor { get; set; } = Color.White;
		public Color PinkButtonPressedBGColor { get; set; } = Colors.A8_BLUE_X;

		public Color NeutralButtonBGColor { get; set; } = Colors.A8_BLUE_X;
		public Color NeutralButtonTextColor { get; set; } = Color.White;
		public Color NeutralButtonPressedBGColor { get; set; } = Colors.A8_PINK_X;

		/// <summary>
		/// The toggle button changes both background and text when pressed, from light grey with
		/// black text to blue with white text.
		/// </summary>
		public Color NeutralToggleButtonBGColor { get; set; } = Colors.A8_LIGHTGREY_X;
		public Color NeutralToggleButtonTextColor { get; set; } = Color.Black;
		public Color NeutralToggleButtonPressedBGColor { get; set; } = Colors.A8_BLUE_X;
		public Color NeutralToggleButtonPressedTextColor { get; set; } = Color.White;

		public Color PositiveHighlight { get; set; } = Colors.A8_PASTELGREEN_X;
		public Color NegativeHighlight { get; set; } = Colors.A8_PASTELRED_X;
		public Color NeutralHighlight { get; set; } = Colors.A8_PASTELBLUE_X;

		public Color ButtonInactiveBGColor { get; set; } = Colors.A8_MIDGREY_X;
		public Color ButtonInactiveTextColor { get; set; } = Color.Black;

		public Color TabActiveBGColor { get; set; } = Colors.A8_BLUE_X;
		public Color TabActiveTextColor { get; set; } = Color.White;
		public Color TabInactiveBGColor { get; set; } = Colors.A8_PINK_X;
		public Color TabInactiveTextColor { get; set; } = Color.White;

        /// <summary>
        /// These are asset name strings, not colors; a theme can point them at different images.
        /// </summary>
        public string CogAsset { get; set; } = "cog";
        public string CogMissingInfoAsset { get; set; } = "cog_missing_info";

        public NGraphics.Color DashboardMedalsBGColor { get; set; } = NGraphics.Colors.White;


		/// <summary>
		/// A public field holding a delegate rather than a property; the default draws nothing and
		/// returns the rectangle it receives unchanged, and a theme can assign its own function
		/// that draws on the canvas and returns a rectangle.
		/// </summary>
		public Func<IPlatform, ICanvas, Rect, Rect> DrawWidgetBackground = (plt, canvas, rc) =>
			{
				return rc;
			};
    }
}
