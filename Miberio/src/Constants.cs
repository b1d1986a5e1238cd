/*
 * Holds app-wide fixed values in static classes that other code reads directly: contact strings
 * and counts, animation delays, translatable widget category names, layout sizes and paddings, and
 * colours. Static field initialisers run in the order written within each class, and several
 * fields are built from fields declared above them, so moving declarations around can change the
 * values. Each colour is defined first as an NGraphics value and, where the Xamarin.Forms type is
 * also needed, converted right after it. The using alias makes the bare name Color mean the
 * NGraphics type throughout the file, so Xamarin.Forms colours must be written with their full
 * name.
 */
using Xamarin.Forms;
using NGraphics;
using Color = NGraphics.Color;

namespace Miberio
{
	/// <summary>
	/// Contact values and counts; these fields are static but neither readonly nor const, so they
	/// are read at runtime and any assignment to one is seen by every later reader.
	/// </summary>
	public static class Constants
	{
		public static string BugReportAddress = "appsupport@company.example";
		public static string SupportAddress = "support@company.example";
        /// <summary>
        /// The telephone values keep the tel: scheme inside the string itself, so they are held in
        /// URI form rather than as bare digits.
        /// </summary>
        public static string SupportTel = "tel:+440000000000";
        public static string EmergencyTel = "tel:112";

        public static int PuffClickerInstances = 4;
        /// <summary>
        /// Expressed in minutes: 60 minutes times 24 hours times 3 days gives 4320; to change the
        /// warning period, change the last factor so the value stays in minutes.
        /// </summary>
        public static int PuffClickerStatusWarnMins = 60 * 24 * 3;   // 3 Days
	}

    /// <summary>
    /// Both values are uint, so arithmetic on them cannot go below zero: 400 minus 200 reaches 200,
    /// a second subtraction reaches 0, and a third wraps to a very large number instead of going
    /// negative.
    /// </summary>
    public static class AnimateDelays
    {
        public static readonly uint TOTALDELAY = 400U;
        public static readonly uint DELAYREDUCTION = 200U;
    }

	/// <summary>
	/// Each category name is computed once, when the class is first used, from what Vernacular's
	/// Catalog.MarkString returns for the English text; the same second argument on every entry
	/// tags them all as widget category names, so a new category should pass it too.
	/// </summary>
	public static class WidgetCategory
	{
		public static readonly string BODY_COMPOSITION  = Vernacular.Catalog.MarkString("Body Composition", "Widget Category Name");
		public static readonly string ACTIVITY          = Vernacular.Catalog.MarkString("Activity", "Widget Category Name");
		public static readonly string TEMPERATURE       = Vernacular.Catalog.MarkString("Temperature", "Widget Category Name");
		public static readonly string LUNGFUNC          = Vernacular.Catalog.MarkString("Lung Function", "Widget Category Name");
		public static readonly string CARDIO            = Vernacular.Catalog.MarkString("Cardiovascular", "Widget Category Name");
        public static readonly string SLEEP             = Vernacular.Catalog.MarkString("Sleep", "Widget Category Name");
        public static readonly string WELLBEING         = Vernacular.Catalog.MarkString("Wellbeing", "Widget Category Name");
        public static readonly string BIOMARKERS        = Vernacular.Catalog.MarkString("Biomarkers", "Widget Category Name");
        public static readonly string QUICK_MEASURE     = Vernacular.Catalog.MarkString("Quick Measure", "Widget Category Name");
        public static readonly string CUSTOM_TRACKERS   = Vernacular.Catalog.MarkString("Custom Trackers", "Widget Category Name");
        public static readonly string MEDICATION        = Vernacular.Catalog.MarkString("Medication", "Widget Category Name");
		public static readonly string ASTHMA        = Vernacular.Catalog.MarkString("Asthma", "Widget Category Name");
        public static readonly string RESPIRATORY       = Vernacular.Catalog.MarkString("Respiratory", "Widget Category Name");
        public static readonly string MANAGE            = Vernacular.Catalog.MarkString("Manage", "Widget Category Name");
	}
	
	/// <summary>
	/// Layout measurements in Xamarin.Forms units; the Thickness paddings are built from the scalar
	/// fields declared before them.
	/// </summary>
	public static class Sizes
	{
		public static readonly double NavbarHeight         = 60;
        /// <summary>
        /// Each OnPlatform call is given two alternatives and yields one of them for the running
        /// platform, so the navbar top padding ends up as either 20 or 0 and the menubar top
        /// padding as either 0 or 38.
        /// </summary>
        public static readonly double NavbarTopPadding     = Utility.Platform.OnPlatform<double>(20, 0);
        public static readonly double MenubarTopPadding    = Utility.Platform.OnPlatform<double>(0, 38);

        /// <summary>
        /// These must stay below NavbarTopPadding and MenubarTopPadding: static initialisers run
        /// top to bottom, and if these lines came first they would read those fields while still 0
        /// and silently lose the platform padding.
        /// </summary>
        public static readonly Thickness NavbarPadding   = new Thickness(0, NavbarTopPadding, 0, 0);
        public static readonly Thickness MenubarPadding  = new Thickness(0, MenubarTopPadding, 0, 0);

        /// <summary>
        /// Thickness with four arguments is left, top, right, bottom, so every page edge gets a
        /// margin of 10.
        /// </summary>
        public static readonly Thickness PagePadding       = new Thickness(10, 10, 10, 10);

        public static readonly double MENU_SPACING = 1;

        /// <summary>
        /// Corner radius and outline width of the input boxes (entries, date pickers), as the
        /// platform renderers draw them; the radius matches the frames' CornerRadius of 6.
        /// </summary>
        public static readonly float inputCornerRadius = 6f;
        public static readonly int inputBorderThickness = 2;

		/// <summary>
		/// The double height is not twice the single one: 2 × 0.86 is 1.72, so a double widget is
		/// 0.08 taller than two single widgets together.
		/// </summary>
		public static readonly double WidgetHeightSingle = 0.86;
		public static readonly double WidgetHeightDouble = 1.8;
	}

	/// <summary>
	/// Colours with the _N suffix are NGraphics values built with Color.FromBytes from red, green,
	/// blue and an optional fourth byte; most have an _X partner of the Xamarin.Forms type,
	/// declared after its source so the source is already set when the conversion runs.
	/// </summary>
	public static class Colors
	{
		public static readonly Color A8_PINK_N            = Color.FromBytes(229, 0, 126);
		public static readonly Color A8_BLUE_N            = Color.FromBytes(0, 158, 226);
		public static readonly Color A8_DARKBLUE_N        = Color.FromBytes(0, 47, 67);
		public static readonly Color A8_VERYLIGHTGREY_N   = Color.FromBytes(249, 249, 249);
		public static readonly Color A8_LIGHTGREY_N       = Color.FromBytes(237, 237, 237);
		public static readonly Color A8_MIDGREY_N         = Color.FromBytes(198, 198, 198);
		public static readonly Color A8_DARKGREY_N        = Color.FromBytes(87, 87, 87);
		public static readonly Color A8_VERYDARKGREY_N    = Color.FromBytes(56, 56, 56);

		/// <summary>
		/// Each ToForms conversion runs once, at class initialisation; editing the bytes of an _N
		/// field therefore updates its _X partner automatically, as long as the partner still
		/// derives from it rather than from its own bytes.
		/// </summary>
		public static readonly Xamarin.Forms.Color A8_PINK_X          = A8_PINK_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_BLUE_X          = A8_BLUE_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_DARKBLUE_X      = A8_DARKBLUE_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_VERYLIGHTGREY_X = A8_VERYLIGHTGREY_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_LIGHTGREY_X     = A8_LIGHTGREY_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_MIDGREY_X       = A8_MIDGREY_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_DARKGREY_X      = A8_DARKGREY_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_VERYDARKGREY_X  = A8_VERYDARKGREY_N.ToForms();

		// EXTRAS for CarePlan
		public static readonly Color A8_CAREPLANGREEN_N = Color.FromBytes(25, 140, 25);
		public static readonly Color A8_CAREPLANYELLOW_N = Color.FromBytes(237, 153, 50);
		public static readonly Color A8_CAREPLANRED_N = Color.FromBytes(204, 0, 0);

		public static readonly Xamarin.Forms.Color A8_CAREPLANGREEN_X = A8_CAREPLANGREEN_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_CAREPLANYELLOW_X = A8_CAREPLANYELLOW_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_CAREPLANRED_X = A8_CAREPLANRED_N.ToForms();

		// Failed and good results (e.g. spirometry blows) use the same red and green.
		public static readonly Color A8_NEGATIVEACTION_RED_N = A8_CAREPLANRED_N;
		/// <summary>
		/// Because these two are assigned from the CarePlan fields, editing A8_CAREPLANRED_N or
		/// A8_CAREPLANGREEN_N changes them as well; neither has a Xamarin.Forms partner here.
		/// </summary>
		public static readonly Color A8_POSITIVEACTION_GREEN_N = A8_CAREPLANGREEN_N;

		/// <summary>
		/// The fourth byte is alpha: 102 out of 255 is 0.4, so all four pastel colours are drawn at
		/// 40 percent opacity over whatever lies beneath; the pastel red uses the same red, green
		/// and blue bytes as the CarePlan red and differs only in alpha.
		/// </summary>
		public static readonly Color A8_PASTELGREEN_N = Color.FromBytes(106, 168, 79, 102);
		public static readonly Color A8_PASTELBLUE_N  = Color.FromBytes(61, 133, 198, 102);
		public static readonly Color A8_PASTELRED_N   = Color.FromBytes(204, 0, 0, 102);
		public static readonly Color A8_PASTELYELLOW_N = Color.FromBytes(229, 173, 33, 102);
		public static readonly Xamarin.Forms.Color A8_PASTELGREEN_X = A8_PASTELGREEN_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_PASTELBLUE_X  = A8_PASTELBLUE_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_PASTELRED_X   = A8_PASTELRED_N.ToForms();
		public static readonly Xamarin.Forms.Color A8_PASTELYELLOW_X   = A8_PASTELYELLOW_N.ToForms();


        /// <summary>
        /// The menu colours reuse the A8 greys and white instead of defining new bytes, so retuning
        /// one of those greys restyles the menu as well.
        /// </summary>
        public static readonly Xamarin.Forms.Color    MENU_BACKGROUND = A8_VERYDARKGREY_X;                          // Overall colour of the menu.


        public static readonly Xamarin.Forms.Color    MENU_BACKGROUND_NORMAL_UNSELECTED = A8_DARKGREY_X;            // Background of normal items.
        /// <summary>
        /// Both selected backgrounds equal MENU_BACKGROUND, so a selected item, normal or
        /// highlighted, shows the same shade as the menu behind it; only unselected items stand
        /// apart, dark grey when normal and mid grey when highlighted.
        /// </summary>
        public static readonly Xamarin.Forms.Color    MENU_BACKGROUND_NORMAL_SELECTED = A8_VERYDARKGREY_X;          // ditto when item is selected.

        public static readonly Xamarin.Forms.Color    MENU_BACKGROUND_HIGHLIGHTED_UNSELECTED = A8_MIDGREY_X;        // Background of highlighted items.
        public static readonly Xamarin.Forms.Color    MENU_BACKGROUND_HIGHLIGHTED_SELECTED = A8_VERYDARKGREY_X;     // ditto when item is selected.

        /// <summary>
        /// All four text colours are white, so text never changes colour with selection or
        /// highlighting; as separate fields, each state can still be changed on its own.
        /// </summary>
        public static readonly Xamarin.Forms.Color    MENU_TEXT_NORMAL_UNSELECTED = Xamarin.Forms.Color.White;     // Text of normal items.
        public static readonly Xamarin.Forms.Color    MENU_TEXT_HIGHLIGHTED_UNSELECTED = Xamarin.Forms.Color.White; // Text of highlighted items.

        public static readonly Xamarin.Forms.Color    MENU_TEXT_NORMAL_SELECTED = Xamarin.Forms.Color.White;        // ditto when item is selected.
        public static readonly Xamarin.Forms.Color    MENU_TEXT_HIGHLIGHTED_SELECTED = Xamarin.Forms.Color.White;   // ditto when item is selected.

		/// <summary>
		/// The sleep graph colours exist only as NGraphics values with no Xamarin.Forms partners,
		/// and the text colour below takes A8_BLUE_N rather than defining bytes of its own.
		/// </summary>
		public static readonly Color SLEEP_GRAPH_GOOD_N         = Color.FromBytes(169, 201, 54);
		public static readonly Color SLEEP_GRAPH_DISTURBED_N    = Color.FromBytes(255, 187, 0);
		public static readonly Color SLEEP_GRAPH_AWAKE_N        = Color.FromBytes(255, 51, 54);
		public static readonly Color SLEEP_GRAPH_TEXT_N         = A8_BLUE_N;

		// Asthma 
		public static readonly Color ASTHMA_LIGHT_RED_N = Color.FromBytes(0xff, 0x66, 0x66);
		public static readonly Xamarin.Forms.Color ASTHMA_LIGHT_RED_X = ASTHMA_LIGHT_RED_N.ToForms();

        // Cucumber Assis
		public static readonly Color ASTHMA_CUCUMBER_PAGEBG_N = Color.FromBytes(0xf2, 0xf9, 0xeb);
		/// <summary>
		/// Each of the seven asthma themes, this one and the six below, defines the same six roles
		/// in the same order: page background, toolbar background, inactive, contrast, action and
		/// action when tapped, each as an _N and _X pair, so a new theme or role needs a matching
		/// pair of fields.
		/// </summary>
		public static readonly Xamarin.Forms.Color ASTHMA_CUCUMBER_PAGEBG_X = ASTHMA_CUCUMBER_PAGEBG_N.ToForms();
		public static readonly Color ASTHMA_CUCUMBER_TOOLBARBG_N = Color.FromBytes(0xc5, 0xe0, 0xb4);
		public static readonly Xamarin.Forms.Color ASTHMA_CUCUMBER_TOOLBARBG_X = ASTHMA_CUCUMBER_TOOLBARBG_N.ToForms();
		public static readonly Color ASTHMA_CUCUMBER_INACTIVE_N = Color.FromBytes(0xa9, 0xd1, 0x8e);
		public static readonly Xamarin.Forms.Color ASTHMA_CUCUMBER_INACTIVE_X = ASTHMA_CUCUMBER_INACTIVE_N.ToForms();
		public static readonly Color ASTHMA_CUCUMBER_CONTRAST_N = Color.FromBytes(0x54, 0x82, 0x35);
		public static readonly Xamarin.Forms.Color ASTHMA_CUCUMBER_CONTRAST_X = ASTHMA_CUCUMBER_CONTRAST_N.ToForms();
		public static readonly Color ASTHMA_CUCUMBER_ACTION_N = Color.FromBytes(0x38, 0x57, 0x23);
		public static readonly Xamarin.Forms.Color ASTHMA_CUCUMBER_ACTION_X = ASTHMA_CUCUMBER_ACTION_N.ToForms();
		public static readonly Color ASTHMA_CUCUMBER_ACTION_TAPPED_N = Color.FromBytes(0x8f, 0xaa, 0xdc);
		public static readonly Xamarin.Forms.Color ASTHMA_CUCUMBER_ACTION_TAPPED_X = ASTHMA_CUCUMBER_ACTION_TAPPED_N.ToForms();
        // Bulldog
		public static readonly Color ASTHMA_BULLDOG_PAGEBG_N = Color.FromBytes(0xeb, 0xf2, 0xff);
		/// <summary>
		/// Bulldog's page background has the same bytes as SuperHero's, and its toolbar background
		/// is plain white.
		/// </summary>
		public static readonly Xamarin.Forms.Color ASTHMA_BULLDOG_PAGEBG_X = ASTHMA_BULLDOG_PAGEBG_N.ToForms();
		public static readonly Color ASTHMA_BULLDOG_TOOLBARBG_N = Color.FromBytes(0xff, 0xff, 0xff);
		public static readonly Xamarin.Forms.Color ASTHMA_BULLDOG_TOOLBARBG_X = ASTHMA_BULLDOG_TOOLBARBG_N.ToForms();
		public static readonly Color ASTHMA_BULLDOG_INACTIVE_N = Color.FromBytes(0x00, 0x70, 0xc0);
		public static readonly Xamarin.Forms.Color ASTHMA_BULLDOG_INACTIVE_X = ASTHMA_BULLDOG_INACTIVE_N.ToForms();
		/// <summary>
		/// Contrast and action share the same bytes in this theme, so those two roles look
		/// identical.
		/// </summary>
		public static readonly Color ASTHMA_BULLDOG_CONTRAST_N = Color.FromBytes(0xff, 0x00, 0x00);
		public static readonly Xamarin.Forms.Color ASTHMA_BULLDOG_CONTRAST_X = ASTHMA_BULLDOG_CONTRAST_N.ToForms();
		public static readonly Color ASTHMA_BULLDOG_ACTION_N = Color.FromBytes(0xff, 0x00, 0x00);
		public static readonly Xamarin.Forms.Color ASTHMA_BULLDOG_ACTION_X = ASTHMA_BULLDOG_ACTION_N.ToForms();
		public static readonly Color ASTHMA_BULLDOG_ACTION_TAPPED_N = Color.FromBytes(0xb1, 0x1f, 0x1f);
		public static readonly Xamarin.Forms.Color ASTHMA_BULLDOG_ACTION_TAPPED_X = ASTHMA_BULLDOG_ACTION_TAPPED_N.ToForms();
        // AutumnGold
		public static readonly Color ASTHMA_AUTUMN_GOLD_PAGEBG_N = Color.FromBytes(0xff, 0xf4, 0xce);
		public static readonly Xamarin.Forms.Color ASTHMA_AUTUMN_GOLD_PAGEBG_X = ASTHMA_AUTUMN_GOLD_PAGEBG_N.ToForms();
		public static readonly Color ASTHMA_AUTUMN_GOLD_TOOLBARBG_N = Color.FromBytes(0xff, 0xdf, 0x6b);
		public static readonly Xamarin.Forms.Color ASTHMA_AUTUMN_GOLD_TOOLBARBG_X = ASTHMA_AUTUMN_GOLD_TOOLBARBG_N.ToForms();
		/// <summary>
		/// Inactive repeats the toolbar background bytes, and further down action-tapped repeats
		/// contrast, so in this theme each of those pairs looks identical.
		/// </summary>
		public static readonly Color ASTHMA_AUTUMN_GOLD_INACTIVE_N = Color.FromBytes(0xff, 0xdf, 0x6b);
		public static readonly Xamarin.Forms.Color ASTHMA_AUTUMN_GOLD_INACTIVE_X = ASTHMA_AUTUMN_GOLD_INACTIVE_N.ToForms();
		public static readonly Color ASTHMA_AUTUMN_GOLD_CONTRAST_N = Color.FromBytes(0xca, 0x6f, 0x06);
		public static readonly Xamarin.Forms.Color ASTHMA_AUTUMN_GOLD_CONTRAST_X = ASTHMA_AUTUMN_GOLD_CONTRAST_N.ToForms();
		public static readonly Color ASTHMA_AUTUMN_GOLD_ACTION_N = Color.FromBytes(0x84, 0x67, 0x00);
		public static readonly Xamarin.Forms.Color ASTHMA_AUTUMN_GOLD_ACTION_X = ASTHMA_AUTUMN_GOLD_ACTION_N.ToForms();
		public static readonly Color ASTHMA_AUTUMN_GOLD_ACTION_TAPPED_N = Color.FromBytes(0xca, 0x6f, 0x06);
		public static readonly Xamarin.Forms.Color ASTHMA_AUTUMN_GOLD_ACTION_TAPPED_X = ASTHMA_AUTUMN_GOLD_ACTION_TAPPED_N.ToForms();
        // IceBlue
		public static readonly Color ASTHMA_ICE_BLUE_PAGEBG_N = Color.FromBytes(0xf2, 0xf8, 0xfc);
		public static readonly Xamarin.Forms.Color ASTHMA_ICE_BLUE_PAGEBG_X = ASTHMA_ICE_BLUE_PAGEBG_N.ToForms();
		public static readonly Color ASTHMA_ICE_BLUE_TOOLBARBG_N = Color.FromBytes(0xa3, 0xce, 0xed);
		public static readonly Xamarin.Forms.Color ASTHMA_ICE_BLUE_TOOLBARBG_X = ASTHMA_ICE_BLUE_TOOLBARBG_N.ToForms();
		public static readonly Color ASTHMA_ICE_BLUE_INACTIVE_N = Color.FromBytes(0x75, 0xb7, 0xe5);
		public static readonly Xamarin.Forms.Color ASTHMA_ICE_BLUE_INACTIVE_X = ASTHMA_ICE_BLUE_INACTIVE_N.ToForms();
		public static readonly Color ASTHMA_ICE_BLUE_CONTRAST_N = Color.FromBytes(0x1d, 0x62, 0x95);
		public static readonly Xamarin.Forms.Color ASTHMA_ICE_BLUE_CONTRAST_X = ASTHMA_ICE_BLUE_CONTRAST_N.ToForms();
		public static readonly Color ASTHMA_ICE_BLUE_ACTION_N = Color.FromBytes(0x13, 0x42, 0x63);
		public static readonly Xamarin.Forms.Color ASTHMA_ICE_BLUE_ACTION_X = ASTHMA_ICE_BLUE_ACTION_N.ToForms();
		public static readonly Color ASTHMA_ICE_BLUE_ACTION_TAPPED_N = Color.FromBytes(0x7f, 0xc1, 0xdb);
		public static readonly Xamarin.Forms.Color ASTHMA_ICE_BLUE_ACTION_TAPPED_X = ASTHMA_ICE_BLUE_ACTION_TAPPED_N.ToForms();
        // Festive
		public static readonly Color ASTHMA_FESTIVE_PAGEBG_N = Color.FromBytes(0xea, 0xf6, 0xd1);
		public static readonly Xamarin.Forms.Color ASTHMA_FESTIVE_PAGEBG_X = ASTHMA_FESTIVE_PAGEBG_N.ToForms();
		public static readonly Color ASTHMA_FESTIVE_TOOLBARBG_N = Color.FromBytes(0x90, 0xc2, 0x26);
		public static readonly Xamarin.Forms.Color ASTHMA_FESTIVE_TOOLBARBG_X = ASTHMA_FESTIVE_TOOLBARBG_N.ToForms();
		public static readonly Color ASTHMA_FESTIVE_INACTIVE_N = Color.FromBytes(0xc0, 0xe4, 0x74);
		public static readonly Xamarin.Forms.Color ASTHMA_FESTIVE_INACTIVE_X = ASTHMA_FESTIVE_INACTIVE_N.ToForms();
		/// <summary>
		/// As in AutumnGold, contrast and action-tapped share the same bytes here.
		/// </summary>
		public static readonly Color ASTHMA_FESTIVE_CONTRAST_N = Color.FromBytes(0xc4, 0x2f, 0x1a);
		public static readonly Xamarin.Forms.Color ASTHMA_FESTIVE_CONTRAST_X = ASTHMA_FESTIVE_CONTRAST_N.ToForms();
		public static readonly Color ASTHMA_FESTIVE_ACTION_N = Color.FromBytes(0x3f, 0x78, 0x19);
		public static readonly Xamarin.Forms.Color ASTHMA_FESTIVE_ACTION_X = ASTHMA_FESTIVE_ACTION_N.ToForms();
		public static readonly Color ASTHMA_FESTIVE_ACTION_TAPPED_N = Color.FromBytes(0xc4, 0x2f, 0x1a);
		public static readonly Xamarin.Forms.Color ASTHMA_FESTIVE_ACTION_TAPPED_X = ASTHMA_FESTIVE_ACTION_TAPPED_N.ToForms();
        // SuperHero
		public static readonly Color ASTHMA_SUPERHERO_PAGEBG_N = Color.FromBytes(0xeb, 0xf2, 0xff);
		public static readonly Xamarin.Forms.Color ASTHMA_SUPERHERO_PAGEBG_X = ASTHMA_SUPERHERO_PAGEBG_N.ToForms();
		public static readonly Color ASTHMA_SUPERHERO_TOOLBARBG_N = Color.FromBytes(0x33, 0xcc, 0x33);
		public static readonly Xamarin.Forms.Color ASTHMA_SUPERHERO_TOOLBARBG_X = ASTHMA_SUPERHERO_TOOLBARBG_N.ToForms();
		public static readonly Color ASTHMA_SUPERHERO_INACTIVE_N = Color.FromBytes(0x00, 0xb0, 0xf0);
		public static readonly Xamarin.Forms.Color ASTHMA_SUPERHERO_INACTIVE_X = ASTHMA_SUPERHERO_INACTIVE_N.ToForms();
		public static readonly Color ASTHMA_SUPERHERO_CONTRAST_N = Color.FromBytes(0xfe, 0xc3, 0x06);
		public static readonly Xamarin.Forms.Color ASTHMA_SUPERHERO_CONTRAST_X = ASTHMA_SUPERHERO_CONTRAST_N.ToForms();
		public static readonly Color ASTHMA_SUPERHERO_ACTION_N = Color.FromBytes(0xff, 0x00, 0x00);
		public static readonly Xamarin.Forms.Color ASTHMA_SUPERHERO_ACTION_X = ASTHMA_SUPERHERO_ACTION_N.ToForms();
		public static readonly Color ASTHMA_SUPERHERO_ACTION_TAPPED_N = Color.FromBytes(0x00, 0x70, 0xc0);
		public static readonly Xamarin.Forms.Color ASTHMA_SUPERHERO_ACTION_TAPPED_X = ASTHMA_SUPERHERO_ACTION_TAPPED_N.ToForms();
        // SpicyHot
		public static readonly Color ASTHMA_SPICY_HOT_PAGEBG_N = Color.FromBytes(0xff, 0xf2, 0xda);
		public static readonly Xamarin.Forms.Color ASTHMA_SPICY_HOT_PAGEBG_X = ASTHMA_SPICY_HOT_PAGEBG_N.ToForms();
		public static readonly Color ASTHMA_SPICY_HOT_TOOLBARBG_N = Color.FromBytes(0xff, 0xd1, 0x47);
		public static readonly Xamarin.Forms.Color ASTHMA_SPICY_HOT_TOOLBARBG_X = ASTHMA_SPICY_HOT_TOOLBARBG_N.ToForms();
		public static readonly Color ASTHMA_SPICY_HOT_INACTIVE_N = Color.FromBytes(0xff, 0xbd, 0x47);
		public static readonly Xamarin.Forms.Color ASTHMA_SPICY_HOT_INACTIVE_X = ASTHMA_SPICY_HOT_INACTIVE_N.ToForms();
		/// <summary>
		/// SpicyHot's action-tapped is the same pure red used for Bulldog's contrast and action and
		/// SuperHero's action.
		/// </summary>
		public static readonly Color ASTHMA_SPICY_HOT_CONTRAST_N = Color.FromBytes(0xe8, 0x4c, 0x22);
		public static readonly Xamarin.Forms.Color ASTHMA_SPICY_HOT_CONTRAST_X = ASTHMA_SPICY_HOT_CONTRAST_N.ToForms();
		public static readonly Color ASTHMA_SPICY_HOT_ACTION_N = Color.FromBytes(0xf4, 0x9d, 0x00);
		public static readonly Xamarin.Forms.Color ASTHMA_SPICY_HOT_ACTION_X = ASTHMA_SPICY_HOT_ACTION_N.ToForms();
		public static readonly Color ASTHMA_SPICY_HOT_ACTION_TAPPED_N = Color.FromBytes(0xff, 0x00, 0x00);
		public static readonly Xamarin.Forms.Color ASTHMA_SPICY_HOT_ACTION_TAPPED_X = ASTHMA_SPICY_HOT_ACTION_TAPPED_N.ToForms();

        // General colours
		public static readonly Color ASTHMA_BLACK_N = Color.FromBytes(0x00, 0x00, 0x00);
		/// <summary>
		/// Plain colours not tied to any one theme, again each as an _N and _X pair; black and
		/// white are spelled out as bytes rather than taken from a library constant.
		/// </summary>
		public static readonly Xamarin.Forms.Color ASTHMA_BLACK_X = ASTHMA_BLACK_N.ToForms();
		public static readonly Color ASTHMA_WHITE_N = Color.FromBytes(0xff, 0xff, 0xff);
		public static readonly Xamarin.Forms.Color ASTHMA_WHITE_X = ASTHMA_WHITE_N.ToForms();
		public static readonly Color ASTHMA_YELLOW_N = Color.FromBytes(0xe5, 0xe5, 0x00);
		public static readonly Xamarin.Forms.Color ASTHMA_YELLOW_X = ASTHMA_YELLOW_N.ToForms();
		public static readonly Color ASTHMA_PURPLE_N = Color.FromBytes(0x73, 0x00, 0x73);
		public static readonly Xamarin.Forms.Color ASTHMA_PURPLE_X = ASTHMA_PURPLE_N.ToForms();
		public static readonly Color ASTHMA_BURGUNDY_N = Color.FromBytes(0x6f, 0x04, 0x04);
		public static readonly Xamarin.Forms.Color ASTHMA_BURGUNDY_X = ASTHMA_BURGUNDY_N.ToForms();
	
	
	}



}
