/*
 * Defines the app's colour themes as static ThemeDefinition instances, plus the one drawing
 * routine they all plug in for dashboard widget backgrounds. Each theme maps named UI slots (page,
 * dashboard, menus, toolbars, tabs, buttons, date picker, page header) to colour constants from
 * Miberio.Colors, and names two cog image assets. Every theme here sets DrawWidgetBackground to
 * DrawShadowRectangle. That method does not read the theme object it was assigned to: it asks
 * Miberio.Theme.GetTheme() for colours at draw time, so what it paints follows that call's result.
 * Slots a theme leaves unset keep ThemeDefinition's own values.
 */
using NGraphics;
using Xamarin.Forms;
using Miberio;
using Colors = Miberio.Colors;
namespace Asthma
{
    /// <summary>
    /// A static container with no instances; the theme fields are built by static field
    /// initialisers before the class is first used.
    /// </summary>
    public static class AsthmaColors
    {
        /// <summary>
        /// Paints a widget background in three layers and returns the area left for the widget's
        /// content. platform converts centimetres to drawing units, ctx is the canvas drawn on, and
        /// rect is the widget's full bounds. Callers should draw content inside the returned rect
        /// so the 1-unit outline band around it stays visible.
        /// </summary>
        public static NGraphics.Rect DrawShadowRectangle(NGraphics.IPlatform platform, NGraphics.ICanvas ctx, NGraphics.Rect rect)
        {
            // Colours are read from whatever Miberio.Theme.GetTheme() returns when drawing
            // happens, not from a particular ThemeDefinition. Since all themes share this one
            // method, this lookup is how each draw picks up its theme's colours.
            var backgroundColor = Miberio.Theme.GetTheme().DashboardBGColor;
            // 0.1 cm converted to canvas units. Despite the name, it is passed as the corner
            // rounding of both rounded rectangles below, so the outline and the inner fill curve
            // alike.
            var shadowOffset = platform.cmToN(0.1);

            // The first layer is a square-cornered fill in the dashboard background colour. It
            // makes the corners outside the rounded shapes match the dashboard rather than keep
            // whatever was already on the canvas.
            ctx.FillRectangle(rect, backgroundColor.ToNGraphics());

            // The second layer is the full rect as a rounded shape in the outline colour. Only its
            // outer 1-unit edge survives the next fill.
            ctx.FillRoundedRectangle(rect, shadowOffset, Miberio.Theme.GetTheme().DashboardWidgetOutlineColor.ToNGraphics());

            // Shrinks the rect by 1 on every side: the origin moves right and down by 1, and 2
            // comes off the width and the height. For example, Rect(10, 20, 100, 50) becomes
            // Rect(11, 21, 98, 48), leaving one unit of outline on each edge.
            var adjustedRect=new NGraphics.Rect(rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2);
            // The third layer is the inner body in the widget background colour, with the same
            // rounding. None of the themes in this file assign DashboardWidgetBGColor, so the
            // colour comes from whatever the GetTheme() result holds for that slot.
            ctx.FillRoundedRectangle(adjustedRect, shadowOffset, Miberio.Theme.GetTheme().DashboardWidgetBGColor.ToNGraphics());
            // The inset rect is returned instead of the original, so the caller knows where
            // content may go without covering the outline.
            return adjustedRect;
        }




        /// <summary>
        /// Uses the A8_ palette, while every other theme here draws from a single
        /// ASTHMA_&lt;name&gt;_ family. Pink and blue trade roles: each button's pressed colour is
        /// the other button's normal colour. Pink fills the toolbar, dividing bar and inactive
        /// tabs, while blue marks the active tab and the date picker frame. No Menu* or
        /// CarerToolbar* slots are set, so those keep ThemeDefinition's values.
        /// </summary>
        public static ThemeDefinition A8Theme = new ThemeDefinition {

            DrawWidgetBackground = AsthmaColors.DrawShadowRectangle,
            CogAsset =  "cog",
            CogMissingInfoAsset =  "cog_missing_info",



            PageBGColor =  Colors.A8_VERYLIGHTGREY_X,
            DividingBarColor =  Colors.A8_PINK_X,
            DashboardBGColor =  Colors.A8_LIGHTGREY_X,
            DashboardWidgetOutlineColor =  Colors.A8_MIDGREY_X,


            TopMenuBGColor =  Colors.A8_LIGHTGREY_X,
            TopMenuTextColor =  Colors.ASTHMA_BLACK_X,

            ToolbarBGColor =  Colors.A8_PINK_X,
            ToolbarTextColor =  Colors.A8_DARKGREY_X,


            TabActiveBGColor =  Colors.A8_BLUE_X,
            TabActiveTextColor =  Colors.ASTHMA_WHITE_X,

            TabInactiveBGColor =  Colors.A8_PINK_X,
            TabInactiveTextColor =  Colors.ASTHMA_WHITE_X,


            DatePickerFrameColor =  Colors.A8_BLUE_X,

            BlueButtonBGColor =   Colors.A8_BLUE_X,
            BlueButtonTextColor =   Colors.ASTHMA_WHITE_X,
            BlueButtonPressedBGColor =   Colors.A8_PINK_X,

            PinkButtonBGColor =   Colors.A8_PINK_X,
            PinkButtonTextColor =   Colors.ASTHMA_WHITE_X,
            PinkButtonPressedBGColor =   Colors.A8_BLUE_X,

            PageHeaderTextColor=Xamarin.Forms.Color.Black
        };

        /// <summary>
        /// Sets the slot mapping the later family themes repeat. PAGEBG fills the page and
        /// dashboard. INACTIVE serves the dividing bar, widget outline, pink button and inactive
        /// tab. TOOLBARBG covers the top menu and menu, and CONTRAST the toolbar, selected menu
        /// item and active tab. ACTION covers the highlighted menu item, date picker frame and blue
        /// button, and ACTION_TAPPED both buttons' pressed state. So "Blue" and "Pink" name button
        /// roles, not hues. Among the family themes, only this one sets no CarerToolbar* slots.
        /// </summary>
        public static ThemeDefinition Cucumber = new ThemeDefinition
        {
            DrawWidgetBackground = AsthmaColors.DrawShadowRectangle,
            CogAsset =  "cog_green",
            CogMissingInfoAsset =  "cog_missing_info_cucumber_cool",



            PageBGColor =  Colors.ASTHMA_CUCUMBER_PAGEBG_X,
            DividingBarColor =  Colors.ASTHMA_CUCUMBER_INACTIVE_X,
            DashboardBGColor =  Colors.ASTHMA_CUCUMBER_PAGEBG_X,
            DashboardWidgetOutlineColor =  Colors.ASTHMA_CUCUMBER_INACTIVE_X,


            TopMenuBGColor =  Colors.ASTHMA_CUCUMBER_TOOLBARBG_X,
            TopMenuTextColor =  Colors.ASTHMA_BLACK_X,

            ToolbarBGColor =   Colors.ASTHMA_CUCUMBER_CONTRAST_X,
            ToolbarTextColor =   Colors.ASTHMA_WHITE_X,

            MenuBGColor =  Colors.ASTHMA_CUCUMBER_TOOLBARBG_X,
            MenuTextColor =  Colors.ASTHMA_BLACK_X,

            MenuSelectedBGColor =   Colors.ASTHMA_CUCUMBER_CONTRAST_X,
            MenuSelectedTextColor =  Colors.ASTHMA_WHITE_X,

            MenuHighlightedBGColor =  Colors.ASTHMA_CUCUMBER_ACTION_X,
            MenuHighlightedTextColor =  Colors.ASTHMA_WHITE_X,



            DatePickerFrameColor =  Colors.ASTHMA_CUCUMBER_ACTION_X,

            BlueButtonBGColor =   Colors.ASTHMA_CUCUMBER_ACTION_X,
            BlueButtonTextColor =   Colors.ASTHMA_WHITE_X,
            BlueButtonPressedBGColor =   Colors.ASTHMA_CUCUMBER_ACTION_TAPPED_X,

            PinkButtonBGColor =   Colors.ASTHMA_CUCUMBER_INACTIVE_X,
            PinkButtonTextColor =   Colors.ASTHMA_BLACK_X,
            PinkButtonPressedBGColor =   Colors.ASTHMA_CUCUMBER_ACTION_TAPPED_X,


            TabActiveBGColor =  Colors.ASTHMA_CUCUMBER_CONTRAST_X,
            TabActiveTextColor =  Colors.ASTHMA_WHITE_X,

            TabInactiveBGColor =  Colors.ASTHMA_CUCUMBER_INACTIVE_X,
            TabInactiveTextColor =  Colors.ASTHMA_BLACK_X,
            PageHeaderTextColor=Xamarin.Forms.Color.Black

        };


        /// <summary>
        /// Uses the same mapping as Cucumber over the ICE_BLUE family. It adds a carer toolbar on
        /// TOOLBARBG with black text, matching the top menu.
        /// </summary>
        public static ThemeDefinition IceBlue = new ThemeDefinition
        {

            DrawWidgetBackground = AsthmaColors.DrawShadowRectangle,
            CogAsset =  "cog_ice_blue",
            CogMissingInfoAsset =  "cog_missing_info_ice_blue",



            PageBGColor =  Colors.ASTHMA_ICE_BLUE_PAGEBG_X,
            DividingBarColor =  Colors.ASTHMA_ICE_BLUE_INACTIVE_X,
            DashboardBGColor =  Colors.ASTHMA_ICE_BLUE_PAGEBG_X,
            DashboardWidgetOutlineColor =  Colors.ASTHMA_ICE_BLUE_INACTIVE_X,


            TopMenuBGColor =  Colors.ASTHMA_ICE_BLUE_TOOLBARBG_X,
            TopMenuTextColor =  Colors.ASTHMA_BLACK_X,

            ToolbarBGColor =   Colors.ASTHMA_ICE_BLUE_CONTRAST_X,
            ToolbarTextColor =   Colors.ASTHMA_WHITE_X,

            MenuBGColor =  Colors.ASTHMA_ICE_BLUE_TOOLBARBG_X,
            MenuTextColor =  Colors.ASTHMA_BLACK_X,

            MenuSelectedBGColor =   Colors.ASTHMA_ICE_BLUE_CONTRAST_X,
            MenuSelectedTextColor =  Colors.ASTHMA_WHITE_X,

            MenuHighlightedBGColor =  Colors.ASTHMA_ICE_BLUE_ACTION_X,
            MenuHighlightedTextColor =  Colors.ASTHMA_WHITE_X,



            DatePickerFrameColor =  Colors.ASTHMA_ICE_BLUE_ACTION_X,

            BlueButtonBGColor =   Colors.ASTHMA_ICE_BLUE_ACTION_X,
            BlueButtonTextColor =   Colors.ASTHMA_WHITE_X,
            BlueButtonPressedBGColor =   Colors.ASTHMA_ICE_BLUE_ACTION_TAPPED_X,

            PinkButtonBGColor =   Colors.ASTHMA_ICE_BLUE_INACTIVE_X,
            PinkButtonTextColor =   Colors.ASTHMA_BLACK_X,
            PinkButtonPressedBGColor =   Colors.ASTHMA_ICE_BLUE_ACTION_TAPPED_X,


            TabActiveBGColor =  Colors.ASTHMA_ICE_BLUE_CONTRAST_X,
            TabActiveTextColor =  Colors.ASTHMA_WHITE_X,

            TabInactiveBGColor =  Colors.ASTHMA_ICE_BLUE_INACTIVE_X,
            TabInactiveTextColor =  Colors.ASTHMA_BLACK_X,


            CarerToolbarBGColor =   Colors.ASTHMA_ICE_BLUE_TOOLBARBG_X,
            CarerToolbarTextColor =   Colors.ASTHMA_BLACK_X,
            PageHeaderTextColor=Xamarin.Forms.Color.Black


        };


        /// <summary>
        /// Uses the same mapping over AUTUMN_GOLD. Only the order of the initialisers differs,
        /// which has no effect because each slot is assigned once.
        /// </summary>
        public static ThemeDefinition AutumnGold = new ThemeDefinition
        {

            DrawWidgetBackground = AsthmaColors.DrawShadowRectangle,
            CogAsset =  "cog_autumn_harvest",
            CogMissingInfoAsset =  "cog_missing_info_autumn",



            PageBGColor =  Colors.ASTHMA_AUTUMN_GOLD_PAGEBG_X,
            DividingBarColor =  Colors.ASTHMA_AUTUMN_GOLD_INACTIVE_X,
            DashboardBGColor =  Colors.ASTHMA_AUTUMN_GOLD_PAGEBG_X,
            DashboardWidgetOutlineColor =  Colors.ASTHMA_AUTUMN_GOLD_INACTIVE_X,





            MenuBGColor =  Colors.ASTHMA_AUTUMN_GOLD_TOOLBARBG_X,
            MenuTextColor =  Colors.ASTHMA_BLACK_X,

            MenuSelectedBGColor =   Colors.ASTHMA_AUTUMN_GOLD_CONTRAST_X,
            MenuSelectedTextColor =  Colors.ASTHMA_WHITE_X,

            MenuHighlightedBGColor =  Colors.ASTHMA_AUTUMN_GOLD_ACTION_X,
            MenuHighlightedTextColor =  Colors.ASTHMA_WHITE_X,


            TopMenuBGColor =  Colors.ASTHMA_AUTUMN_GOLD_TOOLBARBG_X,
            TopMenuTextColor =  Colors.ASTHMA_BLACK_X,

            ToolbarBGColor =   Colors.ASTHMA_AUTUMN_GOLD_CONTRAST_X,
            ToolbarTextColor =   Colors.ASTHMA_WHITE_X,



            DatePickerFrameColor =  Colors.ASTHMA_AUTUMN_GOLD_ACTION_X,

            BlueButtonBGColor =   Colors.ASTHMA_AUTUMN_GOLD_ACTION_X,
            BlueButtonTextColor =   Colors.ASTHMA_WHITE_X,
            BlueButtonPressedBGColor =   Colors.ASTHMA_AUTUMN_GOLD_ACTION_TAPPED_X,

            PinkButtonBGColor =   Colors.ASTHMA_AUTUMN_GOLD_INACTIVE_X,
            PinkButtonTextColor =   Colors.ASTHMA_BLACK_X,
            PinkButtonPressedBGColor =   Colors.ASTHMA_AUTUMN_GOLD_ACTION_TAPPED_X,


            TabActiveBGColor =  Colors.ASTHMA_AUTUMN_GOLD_CONTRAST_X,
            TabActiveTextColor =  Colors.ASTHMA_WHITE_X,

            TabInactiveBGColor =  Colors.ASTHMA_AUTUMN_GOLD_INACTIVE_X,
            TabInactiveTextColor =  Colors.ASTHMA_BLACK_X,


            CarerToolbarBGColor =   Colors.ASTHMA_AUTUMN_GOLD_TOOLBARBG_X,
            CarerToolbarTextColor =   Colors.ASTHMA_BLACK_X,
            PageHeaderTextColor=Xamarin.Forms.Color.Black


        };


        /// <summary>
        /// Uses the same mapping over SPICY_HOT, with the carer toolbar on TOOLBARBG and black
        /// text.
        /// </summary>
        public static ThemeDefinition SpicyHot = new ThemeDefinition
        {

            DrawWidgetBackground = AsthmaColors.DrawShadowRectangle,
            CogAsset =  "cog_spicy",
            CogMissingInfoAsset =  "cog_missing_info_spicy",



            PageBGColor =  Colors.ASTHMA_SPICY_HOT_PAGEBG_X,
            DividingBarColor =  Colors.ASTHMA_SPICY_HOT_INACTIVE_X,
            DashboardBGColor =  Colors.ASTHMA_SPICY_HOT_PAGEBG_X,
            DashboardWidgetOutlineColor =  Colors.ASTHMA_SPICY_HOT_INACTIVE_X,


            TopMenuBGColor =  Colors.ASTHMA_SPICY_HOT_TOOLBARBG_X,
            TopMenuTextColor =  Colors.ASTHMA_BLACK_X,

            ToolbarBGColor =   Colors.ASTHMA_SPICY_HOT_CONTRAST_X,
            ToolbarTextColor =   Colors.ASTHMA_WHITE_X,

            MenuBGColor =  Colors.ASTHMA_SPICY_HOT_TOOLBARBG_X,
            MenuTextColor =  Colors.ASTHMA_BLACK_X,

            MenuSelectedBGColor =   Colors.ASTHMA_SPICY_HOT_CONTRAST_X,
            MenuSelectedTextColor =  Colors.ASTHMA_WHITE_X,

            MenuHighlightedBGColor =  Colors.ASTHMA_SPICY_HOT_ACTION_X,
            MenuHighlightedTextColor =  Colors.ASTHMA_WHITE_X,



            DatePickerFrameColor =  Colors.ASTHMA_SPICY_HOT_ACTION_X,

            BlueButtonBGColor =   Colors.ASTHMA_SPICY_HOT_ACTION_X,
            BlueButtonTextColor =   Colors.ASTHMA_WHITE_X,
            BlueButtonPressedBGColor =   Colors.ASTHMA_SPICY_HOT_ACTION_TAPPED_X,

            PinkButtonBGColor =   Colors.ASTHMA_SPICY_HOT_INACTIVE_X,
            PinkButtonTextColor =   Colors.ASTHMA_BLACK_X,
            PinkButtonPressedBGColor =   Colors.ASTHMA_SPICY_HOT_ACTION_TAPPED_X,


            TabActiveBGColor =  Colors.ASTHMA_SPICY_HOT_CONTRAST_X,
            TabActiveTextColor =  Colors.ASTHMA_WHITE_X,

            TabInactiveBGColor =  Colors.ASTHMA_SPICY_HOT_INACTIVE_X,
            TabInactiveTextColor =  Colors.ASTHMA_BLACK_X,


            CarerToolbarBGColor =   Colors.ASTHMA_SPICY_HOT_TOOLBARBG_X,
            CarerToolbarTextColor =   Colors.ASTHMA_BLACK_X,
            PageHeaderTextColor=Xamarin.Forms.Color.Black


        };


        /// <summary>
        /// Uses the same mapping over FESTIVE, except that the carer toolbar text is white. Its
        /// background is still TOOLBARBG, which the top menu pairs with black text.
        /// </summary>
        public static ThemeDefinition Festive = new ThemeDefinition
        {

            DrawWidgetBackground = AsthmaColors.DrawShadowRectangle,
            CogAsset =  "cog_festive",
            CogMissingInfoAsset =  "cog_missing_info_festive",



            PageBGColor =  Colors.ASTHMA_FESTIVE_PAGEBG_X,
            DividingBarColor =  Colors.ASTHMA_FESTIVE_INACTIVE_X,



            ToolbarBGColor =   Colors.ASTHMA_FESTIVE_CONTRAST_X,
            ToolbarTextColor =   Colors.ASTHMA_WHITE_X,

            TopMenuBGColor =  Colors.ASTHMA_FESTIVE_TOOLBARBG_X,
            TopMenuTextColor =  Colors.ASTHMA_BLACK_X,

            MenuBGColor =  Colors.ASTHMA_FESTIVE_TOOLBARBG_X,
            MenuTextColor =  Colors.ASTHMA_BLACK_X,

            MenuSelectedBGColor =   Colors.ASTHMA_FESTIVE_CONTRAST_X,
            MenuSelectedTextColor =  Colors.ASTHMA_WHITE_X,

            MenuHighlightedBGColor =  Colors.ASTHMA_FESTIVE_ACTION_X,
            MenuHighlightedTextColor =  Colors.ASTHMA_WHITE_X,



            DashboardBGColor =  Colors.ASTHMA_FESTIVE_PAGEBG_X,
            DashboardWidgetOutlineColor =  Colors.ASTHMA_FESTIVE_INACTIVE_X,


            DatePickerFrameColor =  Colors.ASTHMA_FESTIVE_ACTION_X,

            BlueButtonBGColor =   Colors.ASTHMA_FESTIVE_ACTION_X,
            BlueButtonTextColor =   Colors.ASTHMA_WHITE_X,
            BlueButtonPressedBGColor =   Colors.ASTHMA_FESTIVE_ACTION_TAPPED_X,

            PinkButtonBGColor =   Colors.ASTHMA_FESTIVE_INACTIVE_X,
            PinkButtonTextColor =   Colors.ASTHMA_BLACK_X,
            PinkButtonPressedBGColor =   Colors.ASTHMA_FESTIVE_ACTION_TAPPED_X,


            TabActiveBGColor =  Colors.ASTHMA_FESTIVE_CONTRAST_X,
            TabActiveTextColor =  Colors.ASTHMA_WHITE_X,

            TabInactiveBGColor =  Colors.ASTHMA_FESTIVE_INACTIVE_X,
            TabInactiveTextColor =  Colors.ASTHMA_BLACK_X,


            CarerToolbarBGColor =   Colors.ASTHMA_FESTIVE_TOOLBARBG_X,
            CarerToolbarTextColor =   Colors.ASTHMA_WHITE_X,
            PageHeaderTextColor=Xamarin.Forms.Color.Black


        };



        /// <summary>
        /// Uses the same mapping over BULLDOG, except that pink buttons and inactive tabs carry
        /// white text on the INACTIVE colour instead of black. DrawShadowRectangle is named without
        /// the class prefix here, which resolves to the same method.
        /// </summary>
        public static ThemeDefinition Bulldog = new ThemeDefinition
        {

            DrawWidgetBackground = DrawShadowRectangle,
            CogAsset =  "cog_bulldog",
            CogMissingInfoAsset =  "cog_missing_info_bulldog",



            PageBGColor =  Colors.ASTHMA_BULLDOG_PAGEBG_X,
            DividingBarColor =  Colors.ASTHMA_BULLDOG_INACTIVE_X,
            DashboardBGColor =  Colors.ASTHMA_BULLDOG_PAGEBG_X,
            DashboardWidgetOutlineColor =  Colors.ASTHMA_BULLDOG_INACTIVE_X,




            ToolbarBGColor =   Colors.ASTHMA_BULLDOG_CONTRAST_X,
            ToolbarTextColor =   Colors.ASTHMA_WHITE_X,


            TopMenuBGColor =  Colors.ASTHMA_BULLDOG_TOOLBARBG_X,
            TopMenuTextColor =  Colors.ASTHMA_BLACK_X,

            MenuBGColor =  Colors.ASTHMA_BULLDOG_TOOLBARBG_X,
            MenuTextColor =  Colors.ASTHMA_BLACK_X,

            MenuSelectedBGColor =   Colors.ASTHMA_BULLDOG_CONTRAST_X,
            MenuSelectedTextColor =  Colors.ASTHMA_WHITE_X,

            MenuHighlightedBGColor =  Colors.ASTHMA_BULLDOG_ACTION_X,
            MenuHighlightedTextColor =  Colors.ASTHMA_WHITE_X,



            DatePickerFrameColor =  Colors.ASTHMA_BULLDOG_ACTION_X,

            BlueButtonBGColor =   Colors.ASTHMA_BULLDOG_ACTION_X,
            BlueButtonTextColor =   Colors.ASTHMA_WHITE_X,
            BlueButtonPressedBGColor =   Colors.ASTHMA_BULLDOG_ACTION_TAPPED_X,

            PinkButtonBGColor =   Colors.ASTHMA_BULLDOG_INACTIVE_X,
            PinkButtonTextColor =   Colors.ASTHMA_WHITE_X,
            PinkButtonPressedBGColor =   Colors.ASTHMA_BULLDOG_ACTION_TAPPED_X,


            TabActiveBGColor =  Colors.ASTHMA_BULLDOG_CONTRAST_X,
            TabActiveTextColor =  Colors.ASTHMA_WHITE_X,

            TabInactiveBGColor =  Colors.ASTHMA_BULLDOG_INACTIVE_X,
            TabInactiveTextColor =  Colors.ASTHMA_WHITE_X,


            CarerToolbarBGColor =   Colors.ASTHMA_BULLDOG_TOOLBARBG_X,
            CarerToolbarTextColor =   Colors.ASTHMA_BLACK_X,
            PageHeaderTextColor=Xamarin.Forms.Color.Black


        };



    }
}
