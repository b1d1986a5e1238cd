/*
 * Gives a Xamarin.Forms label its look from a named preset. Assigning a preset name to Style
 * stores it in a bindable property, and the change notification reaches OnPropertyChanged.
 * OnPropertyChanged then calls SetStyle with the stored name. SetStyle writes the font and text
 * colour from the UI helper for that preset, and for some presets also the background, alignment,
 * layout options, line breaking or height. The only state involved is the label's own properties,
 * so the last preset applied, plus any properties earlier presets left behind, decide how the
 * label looks.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Miberio.Helpers;

namespace Miberio.Controls
{
    /// <summary>
    /// Label whose font, colour and layout come from a named preset, chosen by assigning a preset
    /// name to Style.
    /// </summary>
    public class Activ8Label : Label
    {
        /// <summary>
        /// Setting this value raises a property change named "Style", which OnPropertyChanged turns
        /// into a call to SetStyle.
        /// </summary>
        public static readonly BindableProperty StyleProperty =
            BindableProperty.Create<Activ8Label, string>(p => p.Style, null);

        static Dictionary<string, int> aka;
        /// <summary>
        /// The constructor applies no preset. Until Style is assigned, the label keeps the normal
        /// Label defaults for font, colour and layout.
        /// </summary>
        public Activ8Label()
            : base()
        {


        }

        /// <summary>
        /// Preset name such as "BigPinkNumber". It is applied at the moment it changes, so a Font
        /// or TextColor set after Style wins, and one set before it is overwritten.
        /// </summary>
        public string Style
        {
            // The getter reads the bindable property, so it returns whatever a binding or XAML
            // attribute last stored. That is null until a name has been set, because null is the
            // registered default.
            get
            {
                // The cast is safe because StyleProperty is created with type string, so only
                // strings or null can be stored in it.
                return (string)GetValue(StyleProperty);
            }
            set
            {
                // SetValue raises a property change only when the new value differs from the
                // stored one. Assigning the same preset name a second time therefore does not
                // apply it again, even if Font or TextColor was changed by hand in between.
                SetValue(StyleProperty, value);
            }
        }
        /// <summary>
        /// Only the properties named in each case are written. Nothing is reset first, so switching
        /// from "Register" to "ControlLabel" keeps the dark grey background, the centred alignment
        /// and the 48-unit height. An unknown or null name falls through to default and leaves the
        /// label as it was.
        /// </summary>
        private void SetStyle(string style)
        {
            switch (style)
            {
                // Case labels are matched exactly, including case. Any new preset name used in a
                // page needs its own case here, or it silently has no effect.
                case "BigPinkNumber":
                    // Each case lists its own properties in full and shares no code with the
                    // others. Many presets end up identical, for example "ControlLabel",
                    // "MessageText" and "DevicePreviousData" all give FontMicroPlain in dark grey.
                    // Changing one of these cases changes only labels that use that exact name.
                    this.Font = UI.FontExtraLargeBold;
                    this.TextColor = UI.ColorPink;
                    break;
                case "RegistrationTargetLabel":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorDarkGrey;

                    break;
                case "ControlLabel":
                    this.Font = UI.FontMicroPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;

                case "GroupsButton":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorMidGrey;
                    break;
                case "EntryLabel":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "RewardsData":
                    this.Font = UI.FontLargeBold;
                    this.TextColor = UI.ColorPink;
                    break;
                case "GroupData":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorPink;
                    break;
                case "SettingsText":
                    this.Font = UI.FontSmallPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                // "TermsCheckbox" is one of seven presets that set BackgroundColor, along with
                // "DatePickerHeader", "Register", "Next", "Previous", "Login" and "ReAuth". A
                // label switched from one of these to a preset without a background keeps the old
                // background colour.
                case "TermsCheckbox":
                    this.Font = UI.FontSmallPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    this.BackgroundColor = UI.ColorLightGrey;
                    break;
                case "ReadTerms":
                    this.Font = UI.FontSmallPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "MenuUsername":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorWhite;
                    break;
                case "MenuItem":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorWhite;
                    // "MenuItem" is the only preset that sets LineBreakMode. Word wrapping stays
                    // on if the label later switches to another preset.
                    this.LineBreakMode = LineBreakMode.WordWrap;
                    break;
                case "MenuItemHelp":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "PostMessageAction":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "PageTitle":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "AddFoodButtonLabel":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorDarkGrey;
                    // "AddFoodButtonLabel" and "Login" are the only presets that set
                    // HorizontalOptions, to CenterAndExpand and FillAndExpand. "Login" is also the
                    // only one that sets VerticalOptions. These layout values stay in place after
                    // a later change of preset.
                    this.HorizontalOptions = LayoutOptions.CenterAndExpand;
                    break;
                case "MessageInfo":
                    this.Font = UI.FontMicroPlain;
                    this.TextColor = UI.ColorBlue;
                    break;
                case "DeviceDataSummary":
                    this.Font = UI.FontSmallBold;
                    this.TextColor = UI.ColorBlue;
                    break;
                case "MessageText":
                    this.Font = UI.FontMicroPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "DeviceBindText":
                    this.Font = UI.FontSmallPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "DevicePreviousData":
                    this.Font = UI.FontMicroPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "DeviceResultHeader":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "DeviceResultUnit":
                    this.Font = UI.FontLargePlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "DevicePageBigNumber":
                    this.Font = UI.FontExtraExtraLargeBold;
                    this.TextColor = UI.ColorBlue;
                    break;
                case "DevicePageMediumNumber":
                    this.Font = UI.FontLargeBold;
                    this.TextColor = UI.ColorBlue;
                    break;
                case "HeaderButton":
                    this.Font = UI.FontSmallPlain;
                    this.TextColor = UI.ColorPink;
                    break;
                case "HightlightedInfo":
                    this.Font = UI.FontMicroBold;
                    this.TextColor = UI.ColorPink;
                    break;
                case "DatePickerHeader":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorWhite;
                    // The white text on a dark grey background gives "DatePickerHeader" the same
                    // inverted look as the button presets. It sets no alignment or height, though,
                    // so its size comes from its text and its container.
                    this.BackgroundColor = UI.ColorDarkGrey;
                    break;
                case "TrackerCategoryHeader":
                    this.Font = UI.FontSmallBold;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "UploadDeviceHeader":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "TrackerEntryLabel":
                    this.Font = UI.FontMicroBold;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "TrackerEntryUnitLabel":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "GroupDetailAbout":
                    this.Font = UI.FontMicroBold;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "GroupDetailAccessLevel":
                    this.Font = UI.FontMicroBold;
                    this.TextColor = UI.ColorBlue;
                    break;
                case "HealthDataButtonOn":
                    // "HealthDataButtonOn" and "HealthDataButtonOff" use the same font and differ
                    // only in text colour, white or light grey. Switching between them changes
                    // only the text colour and leaves the layout as it is.
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorWhite;
                    break;
                case "HealthDataButtonOff":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorLightGrey;
                    break;
                case "VersionNumberText":
                    this.Font = UI.FontUltraMicroPlain;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "AlarmDayDisabledText":
                    this.Font = UI.FontUltraMicroPlain;
                    this.TextColor = UI.ColorMidGrey;
                    break;
                case "ButtonText":
                    this.Font = UI.FontSmallBold;
                    this.TextColor = UI.ColorWhite;
                    break;
                case "GoodSleepText":
                    // The three sleep presets share FontMediumPlain and differ only in their
                    // UI.ColorSC colour: green for good, dark orange for disturbed and dark red
                    // for awake. Anything picking between them only has to choose the name.
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorSCMidGreen;
                    break;
                case "DisturbedSleepText":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorSCDarkOrange;
                    break;
                case "AwakeSleepText":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorSCDarkRed;
                    break;
                  // The "Buddy2" presets only set font and text colour. Labels that use them take
                  // their background and sizing from the layout they are placed in.
                  case "Buddy2SettingsHeader":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorDarkGrey;
                    break;
                case "Buddy2SettingsHeaderWhite":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorWhite;
                    break;
                case "Buddy2SettingsSleepDate":
                    this.Font = UI.FontLargeBold;
                    this.TextColor = UI.ColorLightGrey;
                    break;
                case "Buddy2SettingsNotConnected":
                    this.Font = UI.FontSmallPlain;
                    this.TextColor = UI.ColorWhite;
                    break;
                case "Buddy2SettingsWebsite":
                    this.Font = UI.FontSmallPlain;
                    this.TextColor = UI.ColorBlue;
                    break;
                case "Buddy2SleepHeader":
                    this.Font = UI.FontLargePlain;
                    this.TextColor = UI.ColorMidGrey;
                    break;
                case "Buddy2SleepSmallNumber":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorBlue;
                    break;
                case "Buddy2FirmwareInfo":
                    this.Font = UI.FontMediumPlain;
                    this.TextColor = UI.ColorPink;
                    break;
                case "Buddy2UpdatePrompt":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorPink;
                    break;
                case "Buddy2LastRecorded":
                    this.Font = UI.FontSmallPlain;
                    this.TextColor = UI.ColorBlue;
                    break;
                case "AdventuresMapTeamName":
                    this.Font = UI.FontSmallPlain;
                    this.TextColor = UI.ColorBlue;
                    break;
                case "Register":
                    // "Register" sets every property that the other button presets rely on. This
                    // is why switching from it to a font-and-colour preset keeps its bar shape,
                    // background and centred text.
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorLightGrey;
                    this.BackgroundColor = UI.ColorDarkGrey;
                    // XAlign and YAlign both set to Center centre the text inside the fixed-height
                    // bar.
                    this.XAlign = TextAlignment.Center;
                    this.YAlign = TextAlignment.Center;
                    // The height goes through UI.Scale, so the button bars "Register", "Next" and
                    // "Previous" share one scaled height of 48.
                    this.HeightRequest = UI.Scale(48);
                    break;
                // "Next" uses the same centred, scaled 48-unit bar as "Register", but with a blue
                // background, white text and the smaller bold font.
                case "Next":
                    this.BackgroundColor = UI.ColorBlue;
                    this.TextColor = UI.ColorWhite;
                    this.Font = UI.FontSmallBold;
                    this.XAlign = TextAlignment.Center;
                    this.YAlign = TextAlignment.Center;
                    this.HeightRequest = UI.Scale(48);
                    break;
                case "Previous":
                    // "Previous" copies the dark grey background and light grey text of "Register"
                    // but uses FontSmallBold. Placed side by side, it pairs with "Next" at the
                    // same height and font size.
                    this.BackgroundColor = UI.ColorDarkGrey;
                    this.TextColor = UI.ColorLightGrey;
                    this.Font = UI.FontSmallBold;
                    this.XAlign = TextAlignment.Center;
                    this.YAlign = TextAlignment.Center;
                    this.HeightRequest = UI.Scale(48);
                    break;
                case "Login":
                    this.BackgroundColor = UI.ColorBlue;
                    this.TextColor = UI.ColorWhite;
                    this.Font = UI.FontMediumBold;
                    this.VerticalOptions = LayoutOptions.CenterAndExpand;
                    this.HorizontalOptions = LayoutOptions.FillAndExpand;
                    this.XAlign = TextAlignment.Center;
                    this.YAlign = TextAlignment.Center;
                    // "Login" takes its height from UI.HeightButtons, not from a scaled 48 like
                    // the other button presets, and it also fills and expands horizontally.
                    this.HeightRequest = UI.HeightButtons;
                    break;
                // "ReAuth" matches the colours, font and centring of "Register" but sets no
                // HeightRequest. Its height is whatever the label already had: a value left by an
                // earlier preset, or otherwise the size its text needs.
                case "ReAuth":
                    this.Font = UI.FontMediumBold;
                    this.TextColor = UI.ColorLightGrey;
                    this.BackgroundColor = UI.ColorDarkGrey;
                    this.XAlign = TextAlignment.Center;
                    this.YAlign = TextAlignment.Center;
                    break;
                // Nothing is written here, so a name with no matching case keeps the label exactly
                // as the last preset and any direct property assignments left it.
                default:
                    break;
            }
        }
        /// <summary>
        /// The base call comes first so bindings and listeners see the change before the preset
        /// properties are written.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Matched by the literal name "Style". If the property is renamed, this string has to
            // change with it.
            if (propertyName.Equals("Style"))
            {
                // The name is read back through the Style getter instead of being passed in. By
                // the time this notification runs, the bindable property already holds the new
                // value, so SetStyle receives the name just assigned.
                SetStyle(Style);
            }
        }
    }
}
