/*
 * Builds and maintains a settings page for a user who may be a carer, a caree or a single user,
 * choosing which sections show and how they are labelled from carer and caree lists and the
 * singleton parameter read once in the constructor. The constructor wires help icons to toggle
 * their messages, adds four address editors, subscribes the page to theme, data and parameter
 * notifications, and runs the updater once so the recalculate button starts in the right state.
 * Later height data or gender, height-unit and beta-tester parameter changes rerun that updater
 * through DataUpdated and ParamsUpdated. ThemeChanged recolours every control listed in the three
 * label and bar lists, plus the named inputs and buttons, from the current theme.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Miberio;
using SelviTro;
using System.Collections.Generic;
using System.Linq;

namespace Asthma {


    public partial class CarerSettings : ScrollView , IThemeChangedSubscriber, IDataSubscriber, IParamSubscriber {

	/// <summary>
	/// Assigned by the field initializer, which runs before the constructor body, so the
	/// constructor can already use it.
	/// </summary>
	DataModel model = CommonApp.CurrentCommonApp.getDataModel ();
	/// <summary>
	/// Worked out once in the constructor and not recomputed, so carer or caree changes made after
	/// construction do not change which sections are shown.
	/// </summary>
	bool viewing_caree;
	/// <summary>
	/// Runs the action produced by CanCalculateSpirometry; it is run at the end of the constructor
	/// and again from DataUpdated and ParamsUpdated.
	/// </summary>
	Updater updater_;
	/// <summary>
	/// Recoloured with the page text colour in ThemeChanged.
	/// </summary>
	List<Label> _list_of_labels;
	/// <summary>
	/// Recoloured with the header text colour in ThemeChanged.
	/// </summary>
	List<Label> _list_of_headers;
	/// <summary>
	/// Recoloured with the dividing bar colour in ThemeChanged.
	/// </summary>
	List<Activ8DividingBar> _list_of_dividing_bars;

	public CarerSettings() {
	    // True when the current user has at least one carer, which marks them as a caree.
	    bool iscaree             = CommonApp.CurrentCommonApp.getDataModel().GetCarers().Count > 0;
	    // True when the current user has at least one caree.
	    bool isstrict_carer      = CommonApp.CurrentCommonApp.getDataModel().GetCarees().Count > 0;
	    bool in_singleton_mode   = model.GetBoolParameter ("user-asthma-singleton");

	    // Because && binds tighter than ||, this is (has carees and a default user is set and it
	    // is not the primary user) or (has carers but no carees). Example: with carees, default
	    // user 7 and primary user 3 the result is true; with carees and default user equal to the
	    // primary user it is false.
	    viewing_caree            = isstrict_carer && model.GetDefaultUser() != -1 && model.GetDefaultUser() != model.PrimaryUser.UserId || iscaree && ! isstrict_carer;

	    // The updater is given the CanCalculateSpirometry method itself, not an action built from
	    // it.
	    updater_ = new Updater ("Settings updater", 20, CanCalculateSpirometry);

	    // Resources are assigned before InitializeComponent so the XAML can find theme resources
	    // when it is loaded.
	    Resources = Theme.GetResourceDictionary ();

	    InitializeComponent ();
	    // Must follow InitializeComponent, since height_input is created by the XAML.
	    height_input.SetDelegate (new CurrentTrackerValueDelegate (height_input, "Height"), true);

	    _privacy.Clicked         += DoCheckPrivacy;

	    // The singleton toggle row is shown only for users without carees; users with carees see
	    // the disabled message in its place.
	    if(isstrict_carer){
		_singleton_toggle_row.IsVisible = false;
		disabled_message.IsVisible      = true;
	    }else if (!isstrict_carer){
		_singleton_toggle_row.IsVisible = true;
		disabled_message.IsVisible      = false;
	    }

	    // A caree view hides relationship, contact help, logout and contact sections, shows
	    // permissions, and prefixes the section headers with Caree.
	    if(viewing_caree){
		relationship_lbl.IsVisible           = false;
		relationship_input.IsVisible         = false;
		_contact_help.IsVisible              = false;

		_logout.IsVisible                    = false;
		_logout_dividing_bar.IsVisible       = false;

		_contact_container.IsVisible         = false;

		_permissions.IsVisible               = true;
		_singleton_mode.IsVisible            = false;

		user_details_lbl.Text                = "Caree Personal Details";
		user_contact_details_lbl.Text        = "Caree Contact Details";
		units_measurements_lbl.Text          = "Caree Units and Measurements";
	    }

	    // Applied after the caree branch, so in singleton mode the contact header becomes Next of
	    // Kin Contact even if it was just set to Caree Contact Details.
	    if(in_singleton_mode){
		relationship_lbl.IsVisible           = false;
		relationship_input.IsVisible         = false;
		user_contact_details_lbl.Text        = "Next of Kin Contact";

		_contact_help_msg_lbl.Text           = "We use this information to fill out the emergency contact details section of your Care Plan";

		_nextofkin_container.IsVisible       = true;
	    }

	    // Exactly one of the height entry and its placeholder is visible: the entry once a height
	    // unit is selected (index not -1), otherwise the placeholder. This sets the state at load;
	    // later unit changes go to HeightUnitsSet.
	    height_input.IsVisible   = height_units_input.SelectedIndex != -1;
	    no_height_input.IsVisible= height_units_input.SelectedIndex == -1;

	    height_units_input.SelectedIndexChanged    += HeightUnitsSet;

	    // Each help icon and its message toggle the same message, so tapping the shown message
	    // hides it again.
	    _contact_help.OnClickEvent           += (object sender, EventArgs e) => {  
		_contact_help_msg.IsVisible      = !_contact_help_msg.IsVisible;
	    };

	    _contact_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_contact_help_msg.IsVisible      = !_contact_help_msg.IsVisible;
	    };

	    _singleton_help.OnClickEvent     += (object sender, EventArgs e) => {  
		_singleton_help_msg.IsVisible  = !_singleton_help_msg.IsVisible;
	    };

	    _singleton_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_singleton_help_msg.IsVisible      = !_singleton_help_msg.IsVisible;
	    };

	    // Each toggle only announces its parameter key to subscribers; the value itself is not
	    // written here.
	    _singleton_editor.Toggled   += (object sender, ToggledEventArgs e) => {
		model.SendParametersUpdated (new HashSet<string> { "user-asthma-singleton" });
	    };
	    _edit_careplan_editor.Toggled   += (object sender, ToggledEventArgs e) => {
		model.SendParametersUpdated (new HashSet<string> { "user-asthma-edit-careplan" });
	    };
	    _edit_social_media.Toggled   += (object sender, ToggledEventArgs e) => {
		model.SendParametersUpdated (new HashSet<string> { "user-groups-access" });
	    };

	    _health_records_help.OnClickEvent     += (object sender, EventArgs e) => {  
		_health_records_help_msg.IsVisible  = !_health_records_help_msg.IsVisible;
	    };

	    _health_records_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_health_records_help_msg.IsVisible      = !_health_records_help_msg.IsVisible;
	    };

	    _qr_help.OnClickEvent     += (object sender, EventArgs e) => {  
		_qr_help_msg.IsVisible  = !_qr_help_msg.IsVisible;
	    };

	    _qr_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_qr_help_msg.IsVisible      = !_qr_help_msg.IsVisible;
	    };

	    // Tapping an input's alert icon toggles that input's invalid-value message, and tapping
	    // the message hides it again.
	    postcode_input.AlertIconTapped       += (object sender, EventArgs e) => {  
		_invalid_postcode_help_msg.IsVisible = !_invalid_postcode_help_msg.IsVisible;
	    };

	    _invalid_postcode_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_invalid_postcode_help_msg.IsVisible      = !_invalid_postcode_help_msg.IsVisible;
	    };

	    phone_input.AlertIconTapped       += (object sender, EventArgs e) => {  
		_invalid_phone_input_help_msg.IsVisible = !_invalid_phone_input_help_msg.IsVisible;
	    };

	    _invalid_phone_input_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_invalid_phone_input_help_msg.IsVisible      = !_invalid_phone_input_help_msg.IsVisible;
	    };

	    nextofkin_first_name_input.AlertIconTapped       += (object sender, EventArgs e) => {  
		_invalid_nextofkin_firstname_input_help_msg.IsVisible = !_invalid_nextofkin_firstname_input_help_msg.IsVisible;
	    };

	    nextofkin_last_name_input.AlertIconTapped       += (object sender, EventArgs e) => {  
		_invalid_nextofkin_lastname_input_help_msg.IsVisible = !_invalid_nextofkin_lastname_input_help_msg.IsVisible;
	    };

	    _invalid_nextofkin_firstname_input_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_invalid_nextofkin_firstname_input_help_msg.IsVisible      = !_invalid_nextofkin_firstname_input_help_msg.IsVisible;
	    };

	    _invalid_nextofkin_lastname_input_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_invalid_nextofkin_lastname_input_help_msg.IsVisible      = !_invalid_nextofkin_lastname_input_help_msg.IsVisible;
	    };

	    _health_and_safety.Clicked  += DoHealthAndSafety;

	    nhs_input.AlertIconTapped       += (object sender, EventArgs e) => {  
		_invalid_nhs_input_help_msg.IsVisible = !_invalid_nhs_input_help_msg.IsVisible;
	    };

	    _invalid_nhs_input_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_invalid_nhs_input_help_msg.IsVisible      = !_invalid_nhs_input_help_msg.IsVisible;
	    };

	    sch_input.AlertIconTapped       += (object sender, EventArgs e) => {  
		_invalid_sch_input_help_msg.IsVisible = !_invalid_sch_input_help_msg.IsVisible;
	    };

	    _invalid_sch_input_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_invalid_sch_input_help_msg.IsVisible      = !_invalid_sch_input_help_msg.IsVisible;
	    };

	    _lung_functions_help.OnClickEvent     += (object sender, EventArgs e) => {  
		_lung_functions_help_msg.IsVisible  = !_lung_functions_help_msg.IsVisible;
	    };

	    _lung_functions_help_msg.OnClickEvent       += (object sender, EventArgs e) => {  
		_lung_functions_help_msg.IsVisible      = !_lung_functions_help_msg.IsVisible;
	    };

	    // Any new page label must be added here, or it keeps its old colour when the theme
	    // changes.
	    _list_of_labels        = new List<Label> (){nickname_lbl, 
		firstname_lbl, 
		lastname_lbl, 
		dob_lbl, 
		gender_lbl, 
		relationship_lbl, 
		_contact_help_msg_lbl,
		nextofkin_first_name_lbl,
		nextofkin_last_name_lbl,
		address_lbl, 
		postcode_lbl, 
		phone_no_lbl, 
		units_lbl, 
		bg_units_lbl, 
		hbac_units_lbl, 
		weight_units_lbl,
		height_units_lbl,
		height_lbl, 
		_social_media_lbl,
		_singleton_help_msg_lbl1,
		_singleton_help_msg_lbl2,
		_lung_functions_help_msg_lbl, 
		_lung_functions_help_msg_lbl2, 
		_health_records_help_msg_lbl, 
		_qr_help_msg_lbl,
		_qr_help_msg_lbl2,
		_pef_lbl, 
		_fev1_lbl }; 

	    // Section headers take PageHeaderTextColor in ThemeChanged, not the plain page text
	    // colour.
	    _list_of_headers       = new List<Label> (){user_details_lbl, 
		user_contact_details_lbl, 
		user_qrcode_lbl, 
		units_measurements_lbl, 
		lung_functions_lbl, 
		_edit_careplan_header,
		_theme_lbl,
		_singleton_header_lbl}; 

	    // Bars not listed here, even if declared in XAML, are not recoloured by ThemeChanged.
	    _list_of_dividing_bars = new List<Activ8DividingBar> (){_contact_dividing_bar,
		_measurements_dividing_bar, 
		_theme_dividing_bar, 
		_singleton_dividing_bar,
		_edit_careplan_dividing_bar,
		_health_records_dividing_bar, 
		_qrcode_dividing_bar, 
		_lung_functions_dividing_bar,
		_logout_dividing_bar,
		_hs1_dividing_bar,
		_hs2_dividing_bar}; 

	    // Four address editors are created with indexes 0 to 3 and empty starting text, one per
	    // address line; ThemeChanged finds them by type among _address's children.
	    _address.Children.Add (new AddressEditor ("", 0) { 
		TextColor       = Theme.GetTheme().InputBoxTextColor,
		BackgroundColor = Theme.GetTheme().InputBoxBGColor,
		Margin          = new Thickness (0, 5, 0, 0),
		Placeholder     = "Address line one"
	    }
		);
	    _address.Children.Add (new AddressEditor ("", 1) { 
		TextColor       = Theme.GetTheme().InputBoxTextColor,
		BackgroundColor = Theme.GetTheme().InputBoxBGColor,
		Margin          = new Thickness (0, 5, 0, 0),
		Placeholder     = "Address line two"
	    }
		);
	    _address.Children.Add (new AddressEditor ("", 2) { 
		TextColor       = Theme.GetTheme().InputBoxTextColor,
		BackgroundColor = Theme.GetTheme().InputBoxBGColor,
		Margin          = new Thickness (0, 5, 0, 0),
		Placeholder     = "Address line three"
	    }
		);
	    _address.Children.Add (new AddressEditor ("", 3) { 
		TextColor       = Theme.GetTheme().InputBoxTextColor,
		BackgroundColor = Theme.GetTheme().InputBoxBGColor,
		Margin          = new Thickness (0, 5, 0, 0),
		Placeholder     = "Address line four"
	    }
		);

	    // On iOS the theme picker gets a fixed height of 30; other platforms keep the XAML size.
	    if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS) {
		_theme_picker.HeightRequest             = 30;
	    }

	    _logout.Clicked          += DoLogout;
	    _recalculate.Clicked     += DoRecalculate;
	    _qrcode_btn.Clicked      += DoQRcode;

	    // Subscribing registers this page for ThemeChanged, DataUpdated and ParamsUpdated below.
	    MessageCenterUtils.SubscribeToThemeChanged (this);
	    MessageCenterUtils.DataUpdated (this);
	    MessageCenterUtils.ParamsUpdated (this);

	    // The beta state is applied once at load; later it changes only when ParamsUpdated sees
	    // the beta-tester parameter.
	    UpdateBeta ();

	    // Running once at load sets the recalculate button and lung-function message before any
	    // notification comes in.
	    updater_.Run ();
	}


	/// <summary>
	/// Opens the privacy web page in edit mode, with its title looked up in the Vernacular
	/// localisation catalog.
	/// </summary>
	void DoCheckPrivacy(object sender, EventArgs args)
	{
	    Dictionary<string,string> parameters = new Dictionary<string, string>();
	    parameters ["mode"] = "edit";
	    CommonApp.CurrentCommonApp.PushDirect (WebFactory.MakeWebPage("privacy", Vernacular.Catalog.GetString ("Edit Privacy Settings", null), "privacy", parameters));
	}

	/// <summary>
	/// Reads the latest height when this method is called and returns an action that applies the
	/// result to the controls, so the model read and the control updates happen at separate points.
	/// </summary>
	Action CanCalculateSpirometry() {
	    // -1 is the default when no height is recorded; the cast drops any fraction, for example
	    // 172.6 becomes 172.
	    int height = (int)model.GetLatestNumericValueForType ("Height", -1);

	    return () => {
		// Recalculation needs a selected gender, a selected height unit and a recorded height.
		// Example: gender picked, units picked, height -1 gives a disabled button with the help
		// message shown.
		if(gender_input.SelectedIndex != -1 && height_units_input.SelectedIndex != -1 && height != -1){
		    _lung_functions_help_msg.IsVisible = false;
		    _recalculate.IsEnabled             = true;
		}else{
		    _lung_functions_help_msg.IsVisible = true;
		    _recalculate.IsEnabled             = false;
		}
	    };
	}

	/// <summary>
	/// Null names means all data may have changed, so the updater runs; otherwise it runs only when
	/// Height is among the changed names.
	/// </summary>
	public void DataUpdated (ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
	{
	    if (names == null || names.Contains ("Height")) {
		updater_.Run();
	    }
	}
	/// <summary>
	/// Reruns the updater for gender, height-unit or beta-tester changes, or when names is null.
	/// Example: {"user-gender"} runs only the updater, while {"user-a84-betatester"} runs
	/// UpdateBeta first and then the updater.
	/// </summary>
	public void ParamsUpdated (ISet<string> names)
	{
	    if (names == null || names.Contains ("user-gender") || names.Contains ("user-height-units") || names.Contains("user-a84-betatester")) {
		if(names == null || names.Contains("user-a84-betatester")){
		    UpdateBeta ();
		}

		updater_.Run();
	    }
	}

	/// <summary>
	/// The theme is looked up again for each assignment, so every colour comes from the theme
	/// current at that moment.
	/// </summary>
	public void ThemeChanged(){

	    foreach(Label label in _list_of_labels){
		label.TextColor = Theme.GetTheme ().PageTextColor;
	    }

	    foreach(Label header in _list_of_headers){
		header.TextColor = Theme.GetTheme ().PageHeaderTextColor;
	    }

	    foreach(AddressEditor input in _address.Children.OfType<AddressEditor> ()){
		input.BackgroundColor = Theme.GetTheme ().InputBoxBGColor;
		input.TextColor       = Theme.GetTheme ().InputBoxTextColor;
	    }

	    foreach(Activ8DividingBar bar in _list_of_dividing_bars){
		bar.Color = Theme.GetTheme ().DividingBarColor;
	    }

	    // These inputs are not in any list, so each is set here with the input box background and
	    // text colours.
	    nickname_input.BackgroundColor            = Theme.GetTheme ().InputBoxBGColor;
	    nickname_input.TextColor                  = Theme.GetTheme ().InputBoxTextColor;
	    firstname_input.BackgroundColor           = Theme.GetTheme ().InputBoxBGColor;
	    firstname_input.TextColor                 = Theme.GetTheme ().InputBoxTextColor;
	    lastname_input.BackgroundColor            = Theme.GetTheme ().InputBoxBGColor;
	    lastname_input.TextColor                  = Theme.GetTheme ().InputBoxTextColor;
	    gender_input.BackgroundColor              = Theme.GetTheme ().InputBoxBGColor;
	    gender_input.TextColor                    = Theme.GetTheme ().InputBoxTextColor;
	    relationship_input.BackgroundColor        = Theme.GetTheme ().InputBoxBGColor;
	    relationship_input.TextColor              = Theme.GetTheme ().InputBoxTextColor;
	    nextofkin_first_name_input.BackgroundColor= Theme.GetTheme ().InputBoxBGColor;
	    nextofkin_first_name_input.TextColor      = Theme.GetTheme ().InputBoxTextColor;
	    nextofkin_last_name_input.BackgroundColor = Theme.GetTheme ().InputBoxBGColor;
	    nextofkin_last_name_input.TextColor       = Theme.GetTheme ().InputBoxTextColor;
	    postcode_input.BackgroundColor            = Theme.GetTheme ().InputBoxBGColor;
	    postcode_input.TextColor                  = Theme.GetTheme ().InputBoxTextColor;
	    phone_input.BackgroundColor               = Theme.GetTheme ().InputBoxBGColor;
	    phone_input.TextColor                     = Theme.GetTheme ().InputBoxTextColor;
	    units_input.BackgroundColor               = Theme.GetTheme ().InputBoxBGColor;
	    units_input.TextColor                     = Theme.GetTheme ().InputBoxTextColor;
	    bg_units_input.BackgroundColor            = Theme.GetTheme ().InputBoxBGColor;
	    bg_units_input.TextColor                  = Theme.GetTheme ().InputBoxTextColor;
	    hbac_units_input.BackgroundColor          = Theme.GetTheme ().InputBoxBGColor;
	    hbac_units_input.TextColor                = Theme.GetTheme ().InputBoxTextColor;
	    weight_units_input.BackgroundColor        = Theme.GetTheme ().InputBoxBGColor;
	    weight_units_input.TextColor              = Theme.GetTheme ().InputBoxTextColor;
	    height_units_input.BackgroundColor        = Theme.GetTheme ().InputBoxBGColor;
	    height_units_input.TextColor              = Theme.GetTheme ().InputBoxTextColor;

	    // The numeric entries use the page colour around the control and the input box colours
	    // inside, with units drawn on the page colour.
	    height_input.BackgroundColor              = Theme.GetTheme ().PageBGColor;
	    height_input.CustomBGColor                = Theme.GetTheme ().InputBoxBGColor;
	    height_input.CustomTextColor              = Theme.GetTheme ().InputBoxTextColor;
	    height_input.CustomUnitsBGColor           = Theme.GetTheme ().PageBGColor;
	    _peftarget.BackgroundColor                = Theme.GetTheme ().PageBGColor;
	    _peftarget.CustomBGColor                  = Theme.GetTheme ().InputBoxBGColor;
	    _peftarget.CustomTextColor                = Theme.GetTheme ().InputBoxTextColor;
	    _peftarget.CustomUnitsBGColor             = Theme.GetTheme ().PageBGColor;
	    _fevtarget.BackgroundColor                = Theme.GetTheme ().PageBGColor;
	    _fevtarget.CustomBGColor                  = Theme.GetTheme ().InputBoxBGColor;
	    _fevtarget.CustomTextColor                = Theme.GetTheme ().InputBoxTextColor;
	    _fevtarget.CustomUnitsBGColor             = Theme.GetTheme ().PageBGColor;

	    _theme_lbl.TextColor                      = Theme.GetTheme ().PageHeaderTextColor;
	    _theme_picker.TextColor                   = Theme.GetTheme ().InputBoxTextColor;
	    _theme_picker.BackgroundColor             = Theme.GetTheme ().InputBoxBGColor;
	    // Every action button on the page shares the blue button colours.
	    _recalculate.BackgroundColor              = Theme.GetTheme ().BlueButtonBGColor;
	    _recalculate.TextColor                    = Theme.GetTheme ().BlueButtonTextColor;
	    _logout.BackgroundColor                   = Theme.GetTheme ().BlueButtonBGColor;
	    _logout.TextColor                         = Theme.GetTheme ().BlueButtonTextColor;
	    _qrcode_btn.BackgroundColor               = Theme.GetTheme ().BlueButtonBGColor;
	    _qrcode_btn.TextColor                     = Theme.GetTheme ().BlueButtonTextColor;
	    _health_and_safety.BackgroundColor        = Theme.GetTheme ().BlueButtonBGColor;
	    _health_and_safety.TextColor              = Theme.GetTheme ().BlueButtonTextColor;
	    _privacy.BackgroundColor                  = Theme.GetTheme ().BlueButtonBGColor;
	    _privacy.TextColor                        = Theme.GetTheme ().BlueButtonTextColor;
	    _contact_help_msg.BorderColor             = Theme.GetTheme ().DashboardWidgetOutlineColor;
	    disabled_message.BorderColor              = Theme.GetTheme ().DashboardWidgetOutlineColor;
	    // The page background is set last, after all child controls.
	    BackgroundColor                           = Theme.GetTheme ().PageBGColor;
	}
    }
}
