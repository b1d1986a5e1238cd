#pragma warning disable 1591

namespace Miberio.Android {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int abc_ab_share_pack_mtrl_alpha = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int abc_btn_borderless_material = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int abc_btn_check_material = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int abc_btn_check_to_on_mtrl_000 = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int abc_btn_check_to_on_mtrl_015 = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int abc_btn_default_mtrl_shape = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int abc_btn_radio_material = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int abc_btn_radio_to_on_mtrl_000 = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int abc_btn_radio_to_on_mtrl_015 = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int abc_btn_rating_star_off_mtrl_alpha = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int abc_btn_rating_star_on_mtrl_alpha = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int abc_btn_switch_to_on_mtrl_00001 = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int abc_btn_switch_to_on_mtrl_00012 = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int abc_cab_background_internal_bg = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int abc_cab_background_top_material = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int abc_cab_background_top_mtrl_alpha = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int abc_dialog_material_background_dark = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int abc_dialog_material_background_light = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int abc_edit_text_material = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int abc_ic_ab_back_mtrl_am_alpha = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int abc_ic_clear_mtrl_alpha = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int abc_ic_commit_search_api_mtrl_alpha = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int abc_ic_go_search_api_mtrl_alpha = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int abc_ic_menu_cut_mtrl_alpha = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int abc_ic_menu_moreoverflow_mtrl_alpha = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int abc_ic_menu_selectall_mtrl_alpha = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int abc_ic_menu_share_mtrl_alpha = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int abc_ic_search_api_mtrl_alpha = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int abc_ic_voice_search_api_mtrl_alpha = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int abc_item_background_holo_dark = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int abc_item_background_holo_light = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int abc_list_divider_mtrl_alpha = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int abc_list_focused_holo = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int abc_list_longpressed_holo = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int abc_list_pressed_holo_dark = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int abc_list_pressed_holo_light = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int abc_list_selector_background_transition_holo_dark = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int abc_list_selector_background_transition_holo_light = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int abc_list_selector_disabled_holo_dark = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int abc_list_selector_disabled_holo_light = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int abc_list_selector_holo_dark = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int abc_list_selector_holo_light = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int abc_menu_hardkey_panel_mtrl_mult = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int abc_popup_background_mtrl_mult = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int abc_ratingbar_full_material = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int abc_spinner_mtrl_am_alpha = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int abc_spinner_textfield_background_material = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int abc_switch_thumb_material = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int abc_switch_track_mtrl_alpha = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int abc_tab_indicator_material = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int abc_tab_indicator_mtrl_alpha = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int abc_text_cursor_mtrl_alpha = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int abc_textfield_activated_mtrl_alpha = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int abc_textfield_default_mtrl_alpha = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int abc_textfield_search_activated_mtrl_alpha = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int abc_textfield_search_default_mtrl_alpha = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int abc_textfield_search_material = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int accept_n_48px = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int accept_y_48px = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int activity_icon_feet_amber_48px = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int activity_icon_feet_green_48px = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int activity_icon_feet_red_48px = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int activity_icon_wf_00_48px = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int activity_icon_wf_05_48px = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int activity_icon_wf_10_48px = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int activity_icon_wf_15_48px = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int activity_icon_wf_20_48px = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int activity_icon_wf_25_48px = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int activity_icon_wf_30_48px = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int activity_icon_wf_35_48px = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int activity_icon_wf_40_48px = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int activity_icon_wf_45_48px = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int activity_icon_wf_50_48px = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int activity_icon_wf_55_48px = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int activity_icon_wf_60_48px = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int activity_icon_wf_less_48px = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int activity_icon_wf_more_48px = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int activity_nudge_48px = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int addfood_alcohol_48px = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int addfood_breakfast_48px = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int addfood_dinner_48px = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int addfood_gallery_off_48px = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int addfood_gallery_on_48px = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int addfood_lunch_48px = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int addfood_photo_off_48px = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int addfood_photo_on_48px = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int addfood_snacks_48px = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int addfood_soft_48px = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int alarms_48px = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int alarms_repeat_48px = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int battery_0_48px = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int battery_1_48px = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int battery_2_48px = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int battery_3_48px = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int battery_4_48px = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int battery_5_48px = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int bb2icons_48px = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int bb2settings_cog_48px = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int bloodpressure_prepare_48px = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int bloodpressure_prepare_72px = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int bloodpressure_pulseicon_48px = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int bloodpressure_read_48px = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int bloodpressure_read_72px = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int bloodpressure_reading_48px = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int bloodpressure_reading_72px = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int bloodpressure_ready_48px = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int bloodpressure_ready_72px = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int bloodpressure_resulticon_48px = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int bloodpressure_setup_48px = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int bloodpressure_setup_72px = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int bloodpressure_strapon_48px = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int bloodpressure_strapon_72px = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int bmi_icon_f_l_48px = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int bmi_icon_f_m_48px = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int bmi_icon_f_s_48px = 2130837620;
			
			// aapt resource value: 0x7f020075
			public const int bmi_icon_f_xl_48px = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int bmi_icon_f_xs_48px = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int bmi_icon_m_l_48px = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int bmi_icon_m_m_48px = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int bmi_icon_m_s_48px = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int bmi_icon_m_xl_48px = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int bmi_icon_m_xs_48px = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int bmi_icon_s_l_48px = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int bmi_icon_s_m_48px = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int bmi_icon_s_s_48px = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int bmi_icon_s_xl_48px = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int bmi_icon_s_xs_48px = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int bmi_icon_slider_f_xl_48px = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int bmi_icon_slider_f_xs_48px = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int bmi_icon_slider_m_xl_48px = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int bmi_icon_slider_m_xs_48px = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int bt_peakflow_01_48px = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int bt_peakflow_01_72px = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int buddyband2_connecting_48px = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int buddyband2_connecting_72px = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int buddyband2_identify_screen_48px = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int buddyband2_identify_screen_72px = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int buddyband_buzzing_48px = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int buddyband_buzzing_72px = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int buddyband_connecting_48px = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int buddyband_connecting_72px = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int buddyband_identify_48px = 2130837647;
			
			// aapt resource value: 0x7f020090
			public const int buddyband_identify_72px = 2130837648;
			
			// aapt resource value: 0x7f020091
			public const int buy_amazon_icon_48px = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int cast_ic_notification_0 = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int cast_ic_notification_1 = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int cast_ic_notification_2 = 2130837652;
			
			// aapt resource value: 0x7f020095
			public const int cast_ic_notification_connecting = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int cast_ic_notification_on = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int checkbox_big_off_48px = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int checkbox_big_on_48px = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int checkbox_off_48px = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public const int checkbox_on_48px = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int choice_bad_48px = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int choice_good_48px = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public const int closebox_48px = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public const int common_full_open_on_phone = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public const int common_ic_googleplayservices = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public const int common_signin_btn_icon_dark = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public const int common_signin_btn_icon_disabled_dark = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public const int common_signin_btn_icon_disabled_focus_dark = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public const int common_signin_btn_icon_disabled_focus_light = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public const int common_signin_btn_icon_disabled_light = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public const int common_signin_btn_icon_focus_dark = 2130837669;
			
			// aapt resource value: 0x7f0200a6
			public const int common_signin_btn_icon_focus_light = 2130837670;
			
			// aapt resource value: 0x7f0200a7
			public const int common_signin_btn_icon_light = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public const int common_signin_btn_icon_normal_dark = 2130837672;
			
			// aapt resource value: 0x7f0200a9
			public const int common_signin_btn_icon_normal_light = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public const int common_signin_btn_icon_pressed_dark = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public const int common_signin_btn_icon_pressed_light = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int common_signin_btn_text_dark = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public const int common_signin_btn_text_disabled_dark = 2130837677;
			
			// aapt resource value: 0x7f0200ae
			public const int common_signin_btn_text_disabled_focus_dark = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public const int common_signin_btn_text_disabled_focus_light = 2130837679;
			
			// aapt resource value: 0x7f0200b0
			public const int common_signin_btn_text_disabled_light = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public const int common_signin_btn_text_focus_dark = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public const int common_signin_btn_text_focus_light = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public const int common_signin_btn_text_light = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public const int common_signin_btn_text_normal_dark = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public const int common_signin_btn_text_normal_light = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public const int common_signin_btn_text_pressed_dark = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public const int common_signin_btn_text_pressed_light = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public const int custom_tracker_48px = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public const int device_placeholder_48px = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public const int disclosure_48px = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public const int disclosure_off_48px = 2130837691;
			
			// aapt resource value: 0x7f0200bc
			public const int disclosure_on_48px = 2130837692;
			
			// aapt resource value: 0x7f0200bd
			public const int dl_activity_48px = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public const int dl_calories_48px = 2130837694;
			
			// aapt resource value: 0x7f0200bf
			public const int dl_quality_48px = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public const int dl_sleeptime_48px = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public const int editorColor = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public const int firmware_48px = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public const int fooddiary_nodata = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public const int fooddiary_nodata_48px = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public const int google_store = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public const int graph_activity_48px = 2130837702;
			
			// aapt resource value: 0x7f0200c7
			public const int graph_awake_48px = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public const int graph_deep_48px = 2130837704;
			
			// aapt resource value: 0x7f0200c9
			public const int graph_light_48px = 2130837705;
			
			// aapt resource value: 0x7f0200ca
			public const int graph_loading_48px = 2130837706;
			
			// aapt resource value: 0x7f0200cb
			public const int graph_nodata = 2130837707;
			
			// aapt resource value: 0x7f0200cc
			public const int graph_nodata_48px = 2130837708;
			
			// aapt resource value: 0x7f0200cd
			public const int graph_sleep_48px = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public const int hb_closebox_48px = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public const int hb_post_comment_48px = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public const int hb_submit_post_48px = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public const int hb_upload_48px = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public const int hd_gesture_dtap_48px = 2130837714;
			
			// aapt resource value: 0x7f0200d3
			public const int hd_gesture_swipe_48px = 2130837715;
			
			// aapt resource value: 0x7f0200d4
			public const int hdb_bmi_off_48px = 2130837716;
			
			// aapt resource value: 0x7f0200d5
			public const int hdb_bmi_on_48px = 2130837717;
			
			// aapt resource value: 0x7f0200d6
			public const int hdb_fd_alcohol_off_48px = 2130837718;
			
			// aapt resource value: 0x7f0200d7
			public const int hdb_fd_alcohol_on_48px = 2130837719;
			
			// aapt resource value: 0x7f0200d8
			public const int hdb_fd_bad_off_48px = 2130837720;
			
			// aapt resource value: 0x7f0200d9
			public const int hdb_fd_bad_on_48px = 2130837721;
			
			// aapt resource value: 0x7f0200da
			public const int hdb_fd_breakfast_off_48px = 2130837722;
			
			// aapt resource value: 0x7f0200db
			public const int hdb_fd_breakfast_on_48px = 2130837723;
			
			// aapt resource value: 0x7f0200dc
			public const int hdb_fd_dinner_off_48px = 2130837724;
			
			// aapt resource value: 0x7f0200dd
			public const int hdb_fd_dinner_on_48px = 2130837725;
			
			// aapt resource value: 0x7f0200de
			public const int hdb_fd_food_off_48px = 2130837726;
			
			// aapt resource value: 0x7f0200df
			public const int hdb_fd_food_on_48px = 2130837727;
			
			// aapt resource value: 0x7f0200e0
			public const int hdb_fd_good_off_48px = 2130837728;
			
			// aapt resource value: 0x7f0200e1
			public const int hdb_fd_good_on_48px = 2130837729;
			
			// aapt resource value: 0x7f0200e2
			public const int hdb_fd_lunch_off_48px = 2130837730;
			
			// aapt resource value: 0x7f0200e3
			public const int hdb_fd_lunch_on_48px = 2130837731;
			
			// aapt resource value: 0x7f0200e4
			public const int hdb_fd_snack_off_48px = 2130837732;
			
			// aapt resource value: 0x7f0200e5
			public const int hdb_fd_snack_on_48px = 2130837733;
			
			// aapt resource value: 0x7f0200e6
			public const int hdb_fd_soft_off_48px = 2130837734;
			
			// aapt resource value: 0x7f0200e7
			public const int hdb_fd_soft_on_48px = 2130837735;
			
			// aapt resource value: 0x7f0200e8
			public const int hdb_reset_48px = 2130837736;
			
			// aapt resource value: 0x7f0200e9
			public const int hdb_steps_off_48px = 2130837737;
			
			// aapt resource value: 0x7f0200ea
			public const int hdb_steps_on_48px = 2130837738;
			
			// aapt resource value: 0x7f0200eb
			public const int hdb_weight_off_48px = 2130837739;
			
			// aapt resource value: 0x7f0200ec
			public const int hdb_weight_on_48px = 2130837740;
			
			// aapt resource value: 0x7f0200ed
			public const int ic_cast_dark = 2130837741;
			
			// aapt resource value: 0x7f0200ee
			public const int ic_cast_disabled_light = 2130837742;
			
			// aapt resource value: 0x7f0200ef
			public const int ic_cast_light = 2130837743;
			
			// aapt resource value: 0x7f0200f0
			public const int ic_cast_off_light = 2130837744;
			
			// aapt resource value: 0x7f0200f1
			public const int ic_cast_on_0_light = 2130837745;
			
			// aapt resource value: 0x7f0200f2
			public const int ic_cast_on_1_light = 2130837746;
			
			// aapt resource value: 0x7f0200f3
			public const int ic_cast_on_2_light = 2130837747;
			
			// aapt resource value: 0x7f0200f4
			public const int ic_cast_on_light = 2130837748;
			
			// aapt resource value: 0x7f0200f5
			public const int ic_media_pause = 2130837749;
			
			// aapt resource value: 0x7f0200f6
			public const int ic_media_play = 2130837750;
			
			// aapt resource value: 0x7f0200f7
			public const int ic_media_route_disabled_mono_dark = 2130837751;
			
			// aapt resource value: 0x7f0200f8
			public const int ic_media_route_off_mono_dark = 2130837752;
			
			// aapt resource value: 0x7f0200f9
			public const int ic_media_route_on_0_mono_dark = 2130837753;
			
			// aapt resource value: 0x7f0200fa
			public const int ic_media_route_on_1_mono_dark = 2130837754;
			
			// aapt resource value: 0x7f0200fb
			public const int ic_media_route_on_2_mono_dark = 2130837755;
			
			// aapt resource value: 0x7f0200fc
			public const int ic_media_route_on_mono_dark = 2130837756;
			
			// aapt resource value: 0x7f0200fd
			public const int ic_pause_dark = 2130837757;
			
			// aapt resource value: 0x7f0200fe
			public const int ic_pause_light = 2130837758;
			
			// aapt resource value: 0x7f0200ff
			public const int ic_play_dark = 2130837759;
			
			// aapt resource value: 0x7f020100
			public const int ic_play_light = 2130837760;
			
			// aapt resource value: 0x7f020101
			public const int ic_plusone_medium_off_client = 2130837761;
			
			// aapt resource value: 0x7f020102
			public const int ic_plusone_small_off_client = 2130837762;
			
			// aapt resource value: 0x7f020103
			public const int ic_plusone_standard_off_client = 2130837763;
			
			// aapt resource value: 0x7f020104
			public const int ic_plusone_tall_off_client = 2130837764;
			
			// aapt resource value: 0x7f020105
			public const int ic_setting_dark = 2130837765;
			
			// aapt resource value: 0x7f020106
			public const int ic_setting_light = 2130837766;
			
			// aapt resource value: 0x7f020107
			public const int icon = 2130837767;
			
			// aapt resource value: 0x7f020108
			public const int icon_addfood_48px = 2130837768;
			
			// aapt resource value: 0x7f020109
			public const int icon_adventures_48px = 2130837769;
			
			// aapt resource value: 0x7f02010a
			public const int icon_blank_48px = 2130837770;
			
			// aapt resource value: 0x7f02010b
			public const int icon_configure_48px = 2130837771;
			
			// aapt resource value: 0x7f02010c
			public const int icon_data_48px = 2130837772;
			
			// aapt resource value: 0x7f02010d
			public const int icon_dataupload_48px = 2130837773;
			
			// aapt resource value: 0x7f02010e
			public const int icon_devices_BT_48px = 2130837774;
			
			// aapt resource value: 0x7f02010f
			public const int icon_devices_USB_48px = 2130837775;
			
			// aapt resource value: 0x7f020110
			public const int icon_diary_48px = 2130837776;
			
			// aapt resource value: 0x7f020111
			public const int icon_grouplist_48px = 2130837777;
			
			// aapt resource value: 0x7f020112
			public const int icon_groups_48px = 2130837778;
			
			// aapt resource value: 0x7f020113
			public const int icon_help_48px = 2130837779;
			
			// aapt resource value: 0x7f020114
			public const int icon_login_48px = 2130837780;
			
			// aapt resource value: 0x7f020115
			public const int icon_manual_48px = 2130837781;
			
			// aapt resource value: 0x7f020116
			public const int icon_messages_48px = 2130837782;
			
			// aapt resource value: 0x7f020117
			public const int icon_pdf_48px = 2130837783;
			
			// aapt resource value: 0x7f020118
			public const int icon_post_48px = 2130837784;
			
			// aapt resource value: 0x7f020119
			public const int icon_rewards_48px = 2130837785;
			
			// aapt resource value: 0x7f02011a
			public const int icon_settings_48px = 2130837786;
			
			// aapt resource value: 0x7f02011b
			public const int icon_store_48px = 2130837787;
			
			// aapt resource value: 0x7f02011c
			public const int icon_upload_48px = 2130837788;
			
			// aapt resource value: 0x7f02011d
			public const int icon_videolist_48px = 2130837789;
			
			// aapt resource value: 0x7f02011e
			public const int led_blue_48px = 2130837790;
			
			// aapt resource value: 0x7f02011f
			public const int led_disabled_48px = 2130837791;
			
			// aapt resource value: 0x7f020120
			public const int led_green_48px = 2130837792;
			
			// aapt resource value: 0x7f020121
			public const int led_red_48px = 2130837793;
			
			// aapt resource value: 0x7f020122
			public const int less_info_48px = 2130837794;
			
			// aapt resource value: 0x7f020123
			public const int map_distance_48px = 2130837795;
			
			// aapt resource value: 0x7f020124
			public const int map_distance_72px = 2130837796;
			
			// aapt resource value: 0x7f020125
			public const int map_finish_48px = 2130837797;
			
			// aapt resource value: 0x7f020126
			public const int map_finish_72px = 2130837798;
			
			// aapt resource value: 0x7f020127
			public const int map_leaderboard_1_48px = 2130837799;
			
			// aapt resource value: 0x7f020128
			public const int map_leaderboard_1_72px = 2130837800;
			
			// aapt resource value: 0x7f020129
			public const int map_leaderboard_2_48px = 2130837801;
			
			// aapt resource value: 0x7f02012a
			public const int map_leaderboard_2_72px = 2130837802;
			
			// aapt resource value: 0x7f02012b
			public const int map_leaderboard_3_48px = 2130837803;
			
			// aapt resource value: 0x7f02012c
			public const int map_leaderboard_3_72px = 2130837804;
			
			// aapt resource value: 0x7f02012d
			public const int map_leaderboard_48px = 2130837805;
			
			// aapt resource value: 0x7f02012e
			public const int map_leaderboard_72px = 2130837806;
			
			// aapt resource value: 0x7f02012f
			public const int map_my_group_1_48px = 2130837807;
			
			// aapt resource value: 0x7f020130
			public const int map_my_group_1_72px = 2130837808;
			
			// aapt resource value: 0x7f020131
			public const int map_my_group_2_48px = 2130837809;
			
			// aapt resource value: 0x7f020132
			public const int map_my_group_2_72px = 2130837810;
			
			// aapt resource value: 0x7f020133
			public const int map_my_group_3_48px = 2130837811;
			
			// aapt resource value: 0x7f020134
			public const int map_my_group_3_72px = 2130837812;
			
			// aapt resource value: 0x7f020135
			public const int map_my_group_48px = 2130837813;
			
			// aapt resource value: 0x7f020136
			public const int map_my_group_72px = 2130837814;
			
			// aapt resource value: 0x7f020137
			public const int map_open_leaderboard_48px = 2130837815;
			
			// aapt resource value: 0x7f020138
			public const int map_open_leaderboard_72px = 2130837816;
			
			// aapt resource value: 0x7f020139
			public const int map_other_group_1_48px = 2130837817;
			
			// aapt resource value: 0x7f02013a
			public const int map_other_group_1_72px = 2130837818;
			
			// aapt resource value: 0x7f02013b
			public const int map_other_group_2_48px = 2130837819;
			
			// aapt resource value: 0x7f02013c
			public const int map_other_group_2_72px = 2130837820;
			
			// aapt resource value: 0x7f02013d
			public const int map_other_group_3_48px = 2130837821;
			
			// aapt resource value: 0x7f02013e
			public const int map_other_group_3_72px = 2130837822;
			
			// aapt resource value: 0x7f02013f
			public const int map_other_group_48px = 2130837823;
			
			// aapt resource value: 0x7f020140
			public const int map_other_group_72px = 2130837824;
			
			// aapt resource value: 0x7f020141
			public const int map_podium_48px = 2130837825;
			
			// aapt resource value: 0x7f020142
			public const int map_podium_72px = 2130837826;
			
			// aapt resource value: 0x7f020143
			public const int map_settings_48px = 2130837827;
			
			// aapt resource value: 0x7f020144
			public const int map_settings_72px = 2130837828;
			
			// aapt resource value: 0x7f020145
			public const int map_start_48px = 2130837829;
			
			// aapt resource value: 0x7f020146
			public const int map_start_72px = 2130837830;
			
			// aapt resource value: 0x7f020147
			public const int masthead = 2130837831;
			
			// aapt resource value: 0x7f020148
			public const int masthead_48px = 2130837832;
			
			// aapt resource value: 0x7f020149
			public const int mealchoice_0_0_48px = 2130837833;
			
			// aapt resource value: 0x7f02014a
			public const int mealchoice_0_1_48px = 2130837834;
			
			// aapt resource value: 0x7f02014b
			public const int mealchoice_1_0_48px = 2130837835;
			
			// aapt resource value: 0x7f02014c
			public const int mealchoice_1_1_48px = 2130837836;
			
			// aapt resource value: 0x7f02014d
			public const int mealchoice_2_0_48px = 2130837837;
			
			// aapt resource value: 0x7f02014e
			public const int mealchoice_2_1_48px = 2130837838;
			
			// aapt resource value: 0x7f02014f
			public const int mealchoice_3_0_48px = 2130837839;
			
			// aapt resource value: 0x7f020150
			public const int mealchoice_3_1_48px = 2130837840;
			
			// aapt resource value: 0x7f020151
			public const int mealchoice_4_0_48px = 2130837841;
			
			// aapt resource value: 0x7f020152
			public const int mealchoice_4_1_48px = 2130837842;
			
			// aapt resource value: 0x7f020153
			public const int mealchoice_5_0_48px = 2130837843;
			
			// aapt resource value: 0x7f020154
			public const int mealchoice_5_1_48px = 2130837844;
			
			// aapt resource value: 0x7f020155
			public const int medal_bronze_small_48px = 2130837845;
			
			// aapt resource value: 0x7f020156
			public const int medal_gold_large_back_48px = 2130837846;
			
			// aapt resource value: 0x7f020157
			public const int medal_gold_large_front_48px = 2130837847;
			
			// aapt resource value: 0x7f020158
			public const int medal_gold_large_strap_48px = 2130837848;
			
			// aapt resource value: 0x7f020159
			public const int medal_gold_small_48px = 2130837849;
			
			// aapt resource value: 0x7f02015a
			public const int medal_silver_small_48px = 2130837850;
			
			// aapt resource value: 0x7f02015b
			public const int menu_addfood_48px = 2130837851;
			
			// aapt resource value: 0x7f02015c
			public const int menu_adventures_48px = 2130837852;
			
			// aapt resource value: 0x7f02015d
			public const int menu_data_48px = 2130837853;
			
			// aapt resource value: 0x7f02015e
			public const int menu_diary_48px = 2130837854;
			
			// aapt resource value: 0x7f02015f
			public const int menu_divider_48px = 2130837855;
			
			// aapt resource value: 0x7f020160
			public const int menu_groups_48px = 2130837856;
			
			// aapt resource value: 0x7f020161
			public const int menu_help_48px = 2130837857;
			
			// aapt resource value: 0x7f020162
			public const int menu_icon = 2130837858;
			
			// aapt resource value: 0x7f020163
			public const int menu_icon_48px = 2130837859;
			
			// aapt resource value: 0x7f020164
			public const int menu_icon_topleft_48px = 2130837860;
			
			// aapt resource value: 0x7f020165
			public const int menu_icon_topleft_f_48px = 2130837861;
			
			// aapt resource value: 0x7f020166
			public const int menu_icon_topleft_m_48px = 2130837862;
			
			// aapt resource value: 0x7f020167
			public const int menu_manual_48px = 2130837863;
			
			// aapt resource value: 0x7f020168
			public const int menu_messages_48px = 2130837864;
			
			// aapt resource value: 0x7f020169
			public const int menu_post_48px = 2130837865;
			
			// aapt resource value: 0x7f02016a
			public const int menu_rewards_48px = 2130837866;
			
			// aapt resource value: 0x7f02016b
			public const int menu_settings_48px = 2130837867;
			
			// aapt resource value: 0x7f02016c
			public const int menu_store_48px = 2130837868;
			
			// aapt resource value: 0x7f02016d
			public const int menu_upload_0_48px = 2130837869;
			
			// aapt resource value: 0x7f02016e
			public const int menu_upload_10_48px = 2130837870;
			
			// aapt resource value: 0x7f02016f
			public const int menu_upload_1_48px = 2130837871;
			
			// aapt resource value: 0x7f020170
			public const int menu_upload_2_48px = 2130837872;
			
			// aapt resource value: 0x7f020171
			public const int menu_upload_3_48px = 2130837873;
			
			// aapt resource value: 0x7f020172
			public const int menu_upload_48px = 2130837874;
			
			// aapt resource value: 0x7f020173
			public const int menu_upload_4_48px = 2130837875;
			
			// aapt resource value: 0x7f020174
			public const int menu_upload_5_48px = 2130837876;
			
			// aapt resource value: 0x7f020175
			public const int menu_upload_6_48px = 2130837877;
			
			// aapt resource value: 0x7f020176
			public const int menu_upload_7_48px = 2130837878;
			
			// aapt resource value: 0x7f020177
			public const int menu_upload_8_48px = 2130837879;
			
			// aapt resource value: 0x7f020178
			public const int menu_upload_9_48px = 2130837880;
			
			// aapt resource value: 0x7f020179
			public const int menu_uploaddevices_48px = 2130837881;
			
			// aapt resource value: 0x7f02017a
			public const int messages_message_icon_48px = 2130837882;
			
			// aapt resource value: 0x7f02017b
			public const int messages_user_icon_48px = 2130837883;
			
			// aapt resource value: 0x7f02017c
			public const int more_info_48px = 2130837884;
			
			// aapt resource value: 0x7f02017d
			public const int mr_ic_audio_vol = 2130837885;
			
			// aapt resource value: 0x7f02017e
			public const int mr_ic_media_route_connecting_mono_dark = 2130837886;
			
			// aapt resource value: 0x7f02017f
			public const int mr_ic_media_route_connecting_mono_light = 2130837887;
			
			// aapt resource value: 0x7f020180
			public const int mr_ic_media_route_mono_dark = 2130837888;
			
			// aapt resource value: 0x7f020181
			public const int mr_ic_media_route_mono_light = 2130837889;
			
			// aapt resource value: 0x7f020182
			public const int mr_ic_pause_dark = 2130837890;
			
			// aapt resource value: 0x7f020183
			public const int mr_ic_pause_light = 2130837891;
			
			// aapt resource value: 0x7f020184
			public const int mr_ic_play_dark = 2130837892;
			
			// aapt resource value: 0x7f020185
			public const int mr_ic_play_light = 2130837893;
			
			// aapt resource value: 0x7f020186
			public const int mr_ic_settings_dark = 2130837894;
			
			// aapt resource value: 0x7f020187
			public const int mr_ic_settings_light = 2130837895;
			
			// aapt resource value: 0x7f020188
			public const int new_app_icon = 2130837896;
			
			// aapt resource value: 0x7f020189
			public const int new_app_icon_48px = 2130837897;
			
			// aapt resource value: 0x7f02018a
			public const int notification_calendar_off_48px = 2130837898;
			
			// aapt resource value: 0x7f02018b
			public const int notification_calendar_on_48px = 2130837899;
			
			// aapt resource value: 0x7f02018c
			public const int notification_call_off_48px = 2130837900;
			
			// aapt resource value: 0x7f02018d
			public const int notification_call_on_48px = 2130837901;
			
			// aapt resource value: 0x7f02018e
			public const int notification_mail_off_48px = 2130837902;
			
			// aapt resource value: 0x7f02018f
			public const int notification_mail_on_48px = 2130837903;
			
			// aapt resource value: 0x7f020190
			public const int notification_socialmedia_off_48px = 2130837904;
			
			// aapt resource value: 0x7f020191
			public const int notification_socialmedia_on_48px = 2130837905;
			
			// aapt resource value: 0x7f020192
			public const int notification_text_off_48px = 2130837906;
			
			// aapt resource value: 0x7f020193
			public const int notification_text_on_48px = 2130837907;
			
			// aapt resource value: 0x7f020194
			public const int notification_voicemail_off_48px = 2130837908;
			
			// aapt resource value: 0x7f020195
			public const int notification_voicemail_on_48px = 2130837909;
			
			// aapt resource value: 0x7f020196
			public const int notifications_48px = 2130837910;
			
			// aapt resource value: 0x7f020197
			public const int notifications_calendar_48px = 2130837911;
			
			// aapt resource value: 0x7f020198
			public const int notifications_call_48px = 2130837912;
			
			// aapt resource value: 0x7f020199
			public const int notifications_email_48px = 2130837913;
			
			// aapt resource value: 0x7f02019a
			public const int notifications_social_48px = 2130837914;
			
			// aapt resource value: 0x7f02019b
			public const int notifications_voicemail_48px = 2130837915;
			
			// aapt resource value: 0x7f02019c
			public const int peakflow_01_48px = 2130837916;
			
			// aapt resource value: 0x7f02019d
			public const int peakflow_01_72px = 2130837917;
			
			// aapt resource value: 0x7f02019e
			public const int peakflow_02_48px = 2130837918;
			
			// aapt resource value: 0x7f02019f
			public const int peakflow_02_72px = 2130837919;
			
			// aapt resource value: 0x7f0201a0
			public const int peakflow_03_48px = 2130837920;
			
			// aapt resource value: 0x7f0201a1
			public const int peakflow_03_72px = 2130837921;
			
			// aapt resource value: 0x7f0201a2
			public const int peakflow_04_48px = 2130837922;
			
			// aapt resource value: 0x7f0201a3
			public const int peakflow_04_72px = 2130837923;
			
			// aapt resource value: 0x7f0201a4
			public const int peakflow_05_48px = 2130837924;
			
			// aapt resource value: 0x7f0201a5
			public const int peakflow_05_72px = 2130837925;
			
			// aapt resource value: 0x7f0201a6
			public const int peakflow_06_48px = 2130837926;
			
			// aapt resource value: 0x7f0201a7
			public const int peakflow_06_72px = 2130837927;
			
			// aapt resource value: 0x7f0201a8
			public const int peakflow_resulticon_48px = 2130837928;
			
			// aapt resource value: 0x7f0201a9
			public const int peakflow_serial_48px = 2130837929;
			
			// aapt resource value: 0x7f0201aa
			public const int peakflow_serial_72px = 2130837930;
			
			// aapt resource value: 0x7f0201ab
			public const int powered_by_google_dark = 2130837931;
			
			// aapt resource value: 0x7f0201ac
			public const int powered_by_google_light = 2130837932;
			
			// aapt resource value: 0x7f0201ad
			public const int pulseox_01_48px = 2130837933;
			
			// aapt resource value: 0x7f0201ae
			public const int pulseox_01_72px = 2130837934;
			
			// aapt resource value: 0x7f0201af
			public const int pulseox_01_new_48px = 2130837935;
			
			// aapt resource value: 0x7f0201b0
			public const int pulseox_01_new_72px = 2130837936;
			
			// aapt resource value: 0x7f0201b1
			public const int pulseox_02_48px = 2130837937;
			
			// aapt resource value: 0x7f0201b2
			public const int pulseox_02_72px = 2130837938;
			
			// aapt resource value: 0x7f0201b3
			public const int pulseox_03_48px = 2130837939;
			
			// aapt resource value: 0x7f0201b4
			public const int pulseox_03_72px = 2130837940;
			
			// aapt resource value: 0x7f0201b5
			public const int pulseox_04_48px = 2130837941;
			
			// aapt resource value: 0x7f0201b6
			public const int pulseox_04_72px = 2130837942;
			
			// aapt resource value: 0x7f0201b7
			public const int pulseox_04_new_48px = 2130837943;
			
			// aapt resource value: 0x7f0201b8
			public const int pulseox_04_new_72px = 2130837944;
			
			// aapt resource value: 0x7f0201b9
			public const int pulseox_resulticon_48px = 2130837945;
			
			// aapt resource value: 0x7f0201ba
			public const int scales_analysing_48px = 2130837946;
			
			// aapt resource value: 0x7f0201bb
			public const int scales_analysing_72px = 2130837947;
			
			// aapt resource value: 0x7f0201bc
			public const int scales_bigbmi_icon_48px = 2130837948;
			
			// aapt resource value: 0x7f0201bd
			public const int scales_bigscales_icon_48px = 2130837949;
			
			// aapt resource value: 0x7f0201be
			public const int scales_good_bad_48px = 2130837950;
			
			// aapt resource value: 0x7f0201bf
			public const int scales_good_bad_72px = 2130837951;
			
			// aapt resource value: 0x7f0201c0
			public const int scales_no_socks_48px = 2130837952;
			
			// aapt resource value: 0x7f0201c1
			public const int scales_no_socks_72px = 2130837953;
			
			// aapt resource value: 0x7f0201c2
			public const int scales_smallbmr_icon_48px = 2130837954;
			
			// aapt resource value: 0x7f0201c3
			public const int scales_smallscales_icon_48px = 2130837955;
			
			// aapt resource value: 0x7f0201c4
			public const int shopitem_placeholder_48px = 2130837956;
			
			// aapt resource value: 0x7f0201c5
			public const int si_arm_strap_black_48px = 2130837957;
			
			// aapt resource value: 0x7f0201c6
			public const int si_arm_strap_black_small_48px = 2130837958;
			
			// aapt resource value: 0x7f0201c7
			public const int si_arm_strap_blue_48px = 2130837959;
			
			// aapt resource value: 0x7f0201c8
			public const int si_arm_strap_blue_small_48px = 2130837960;
			
			// aapt resource value: 0x7f0201c9
			public const int si_arm_strap_pink_48px = 2130837961;
			
			// aapt resource value: 0x7f0201ca
			public const int si_arm_strap_pink_small_48px = 2130837962;
			
			// aapt resource value: 0x7f0201cb
			public const int si_arm_strap_red_48px = 2130837963;
			
			// aapt resource value: 0x7f0201cc
			public const int si_arm_strap_red_small_48px = 2130837964;
			
			// aapt resource value: 0x7f0201cd
			public const int si_arm_strap_silver_48px = 2130837965;
			
			// aapt resource value: 0x7f0201ce
			public const int si_arm_strap_silver_small_48px = 2130837966;
			
			// aapt resource value: 0x7f0201cf
			public const int si_bag_splashproof_48px = 2130837967;
			
			// aapt resource value: 0x7f0201d0
			public const int si_bag_splashproof_small_48px = 2130837968;
			
			// aapt resource value: 0x7f0201d1
			public const int si_bag_waterproof_48px = 2130837969;
			
			// aapt resource value: 0x7f0201d2
			public const int si_bag_waterproof_small_48px = 2130837970;
			
			// aapt resource value: 0x7f0201d3
			public const int si_blood_pressure_48px = 2130837971;
			
			// aapt resource value: 0x7f0201d4
			public const int si_blood_pressure_small_48px = 2130837972;
			
			// aapt resource value: 0x7f0201d5
			public const int si_body_analyser_48px = 2130837973;
			
			// aapt resource value: 0x7f0201d6
			public const int si_body_analyser_small_48px = 2130837974;
			
			// aapt resource value: 0x7f0201d7
			public const int si_bt_peakflow_small_48px = 2130837975;
			
			// aapt resource value: 0x7f0201d8
			public const int si_buddy_black_48px = 2130837976;
			
			// aapt resource value: 0x7f0201d9
			public const int si_buddy_black_small_48px = 2130837977;
			
			// aapt resource value: 0x7f0201da
			public const int si_buddy_blue_48px = 2130837978;
			
			// aapt resource value: 0x7f0201db
			public const int si_buddy_blue_small_48px = 2130837979;
			
			// aapt resource value: 0x7f0201dc
			public const int si_buddy_pink_48px = 2130837980;
			
			// aapt resource value: 0x7f0201dd
			public const int si_buddy_pink_small_48px = 2130837981;
			
			// aapt resource value: 0x7f0201de
			public const int si_buddyband2_48px = 2130837982;
			
			// aapt resource value: 0x7f0201df
			public const int si_buddyband2_small_48px = 2130837983;
			
			// aapt resource value: 0x7f0201e0
			public const int si_buddyband_48px = 2130837984;
			
			// aapt resource value: 0x7f0201e1
			public const int si_buddyband_small_48px = 2130837985;
			
			// aapt resource value: 0x7f0201e2
			public const int si_buddystep_48px = 2130837986;
			
			// aapt resource value: 0x7f0201e3
			public const int si_buddystep_small_48px = 2130837987;
			
			// aapt resource value: 0x7f0201e4
			public const int si_instructions_body_analyser_48px = 2130837988;
			
			// aapt resource value: 0x7f0201e5
			public const int si_instructions_body_analyser_small_48px = 2130837989;
			
			// aapt resource value: 0x7f0201e6
			public const int si_instructions_buddy_48px = 2130837990;
			
			// aapt resource value: 0x7f0201e7
			public const int si_instructions_buddy_small_48px = 2130837991;
			
			// aapt resource value: 0x7f0201e8
			public const int si_peak_flow_48px = 2130837992;
			
			// aapt resource value: 0x7f0201e9
			public const int si_peak_flow_small_48px = 2130837993;
			
			// aapt resource value: 0x7f0201ea
			public const int si_pogo_48px = 2130837994;
			
			// aapt resource value: 0x7f0201eb
			public const int si_pogo_small_48px = 2130837995;
			
			// aapt resource value: 0x7f0201ec
			public const int si_protector_lanyard_black_48px = 2130837996;
			
			// aapt resource value: 0x7f0201ed
			public const int si_protector_lanyard_black_small_48px = 2130837997;
			
			// aapt resource value: 0x7f0201ee
			public const int si_protector_lanyard_blue_48px = 2130837998;
			
			// aapt resource value: 0x7f0201ef
			public const int si_protector_lanyard_blue_small_48px = 2130837999;
			
			// aapt resource value: 0x7f0201f0
			public const int si_protector_lanyard_pink_48px = 2130838000;
			
			// aapt resource value: 0x7f0201f1
			public const int si_protector_lanyard_pink_small_48px = 2130838001;
			
			// aapt resource value: 0x7f0201f2
			public const int si_protector_lanyard_red_48px = 2130838002;
			
			// aapt resource value: 0x7f0201f3
			public const int si_protector_lanyard_red_small_48px = 2130838003;
			
			// aapt resource value: 0x7f0201f4
			public const int si_protector_lanyard_silver_48px = 2130838004;
			
			// aapt resource value: 0x7f0201f5
			public const int si_protector_lanyard_silver_small_48px = 2130838005;
			
			// aapt resource value: 0x7f0201f6
			public const int si_pulse_oximeter_48px = 2130838006;
			
			// aapt resource value: 0x7f0201f7
			public const int si_pulse_oximeter_72px_op = 2130838007;
			
			// aapt resource value: 0x7f0201f8
			public const int si_pulse_oximeter_small_48px = 2130838008;
			
			// aapt resource value: 0x7f0201f9
			public const int si_pulseox2_48px = 2130838009;
			
			// aapt resource value: 0x7f0201fa
			public const int si_pulseox2_small_48px = 2130838010;
			
			// aapt resource value: 0x7f0201fb
			public const int si_scales_48px = 2130838011;
			
			// aapt resource value: 0x7f0201fc
			public const int si_scales_small_48px = 2130838012;
			
			// aapt resource value: 0x7f0201fd
			public const int si_sports_package_black_48px = 2130838013;
			
			// aapt resource value: 0x7f0201fe
			public const int si_sports_package_black_small_48px = 2130838014;
			
			// aapt resource value: 0x7f0201ff
			public const int si_sports_package_blue_48px = 2130838015;
			
			// aapt resource value: 0x7f020200
			public const int si_sports_package_blue_small_48px = 2130838016;
			
			// aapt resource value: 0x7f020201
			public const int si_sports_package_pink_48px = 2130838017;
			
			// aapt resource value: 0x7f020202
			public const int si_sports_package_pink_small_48px = 2130838018;
			
			// aapt resource value: 0x7f020203
			public const int si_step_counter_48px = 2130838019;
			
			// aapt resource value: 0x7f020204
			public const int si_step_counter_small_48px = 2130838020;
			
			// aapt resource value: 0x7f020205
			public const int si_thermometer_48px = 2130838021;
			
			// aapt resource value: 0x7f020206
			public const int si_thermometer_small_48px = 2130838022;
			
			// aapt resource value: 0x7f020207
			public const int si_usb_pulse_oximeter_48px = 2130838023;
			
			// aapt resource value: 0x7f020208
			public const int si_usb_pulse_oximeter_small_48px = 2130838024;
			
			// aapt resource value: 0x7f020209
			public const int si_wrightpeak_flow_small_48px = 2130838025;
			
			// aapt resource value: 0x7f02020a
			public const int sleep_mode_48px = 2130838026;
			
			// aapt resource value: 0x7f02020b
			public const int sleepmode_active_48px = 2130838027;
			
			// aapt resource value: 0x7f02020c
			public const int splash = 2130838028;
			
			// aapt resource value: 0x7f02020d
			public const int splashpage = 2130838029;
			
			// aapt resource value: 0x7f02020e
			public const int steps_cover_48px = 2130838030;
			
			// aapt resource value: 0x7f02020f
			public const int steps_icon_48px = 2130838031;
			
			// aapt resource value: 0x7f020210
			public const int thermometer_01_48px = 2130838032;
			
			// aapt resource value: 0x7f020211
			public const int thermometer_01_72px = 2130838033;
			
			// aapt resource value: 0x7f020212
			public const int thermometer_02_48px = 2130838034;
			
			// aapt resource value: 0x7f020213
			public const int thermometer_02_72px = 2130838035;
			
			// aapt resource value: 0x7f020214
			public const int thermometer_03_48px = 2130838036;
			
			// aapt resource value: 0x7f020215
			public const int thermometer_03_72px = 2130838037;
			
			// aapt resource value: 0x7f020216
			public const int thermometer_resulticon_48px = 2130838038;
			
			// aapt resource value: 0x7f020217
			public const int ti_appetite_48px = 2130838039;
			
			// aapt resource value: 0x7f020218
			public const int ti_appetite_off_48px = 2130838040;
			
			// aapt resource value: 0x7f020219
			public const int ti_appetite_on_48px = 2130838041;
			
			// aapt resource value: 0x7f02021a
			public const int ti_awake_48px = 2130838042;
			
			// aapt resource value: 0x7f02021b
			public const int ti_awake_off_48px = 2130838043;
			
			// aapt resource value: 0x7f02021c
			public const int ti_awake_on_48px = 2130838044;
			
			// aapt resource value: 0x7f02021d
			public const int ti_bloodpressure_48px = 2130838045;
			
			// aapt resource value: 0x7f02021e
			public const int ti_bloodpressure_off_48px = 2130838046;
			
			// aapt resource value: 0x7f02021f
			public const int ti_bloodpressure_on_48px = 2130838047;
			
			// aapt resource value: 0x7f020220
			public const int ti_breathing_48px = 2130838048;
			
			// aapt resource value: 0x7f020221
			public const int ti_breathing_off_48px = 2130838049;
			
			// aapt resource value: 0x7f020222
			public const int ti_breathing_on_48px = 2130838050;
			
			// aapt resource value: 0x7f020223
			public const int ti_cholesterol_48px = 2130838051;
			
			// aapt resource value: 0x7f020224
			public const int ti_cholesterol_off_48px = 2130838052;
			
			// aapt resource value: 0x7f020225
			public const int ti_cholesterol_on_48px = 2130838053;
			
			// aapt resource value: 0x7f020226
			public const int ti_cough_48px = 2130838054;
			
			// aapt resource value: 0x7f020227
			public const int ti_cough_off_48px = 2130838055;
			
			// aapt resource value: 0x7f020228
			public const int ti_cough_on_48px = 2130838056;
			
			// aapt resource value: 0x7f020229
			public const int ti_custom_48px = 2130838057;
			
			// aapt resource value: 0x7f02022a
			public const int ti_custom_off_48px = 2130838058;
			
			// aapt resource value: 0x7f02022b
			public const int ti_custom_on_48px = 2130838059;
			
			// aapt resource value: 0x7f02022c
			public const int ti_deepsleep_48px = 2130838060;
			
			// aapt resource value: 0x7f02022d
			public const int ti_deepsleep_off_48px = 2130838061;
			
			// aapt resource value: 0x7f02022e
			public const int ti_deepsleep_on_48px = 2130838062;
			
			// aapt resource value: 0x7f02022f
			public const int ti_energy_48px = 2130838063;
			
			// aapt resource value: 0x7f020230
			public const int ti_energy_off_48px = 2130838064;
			
			// aapt resource value: 0x7f020231
			public const int ti_energy_on_48px = 2130838065;
			
			// aapt resource value: 0x7f020232
			public const int ti_hba1c_48px = 2130838066;
			
			// aapt resource value: 0x7f020233
			public const int ti_hba1c_off_48px = 2130838067;
			
			// aapt resource value: 0x7f020234
			public const int ti_hba1c_on_48px = 2130838068;
			
			// aapt resource value: 0x7f020235
			public const int ti_inr_48px = 2130838069;
			
			// aapt resource value: 0x7f020236
			public const int ti_inr_off_48px = 2130838070;
			
			// aapt resource value: 0x7f020237
			public const int ti_inr_on_48px = 2130838071;
			
			// aapt resource value: 0x7f020238
			public const int ti_lightsleep_48px = 2130838072;
			
			// aapt resource value: 0x7f020239
			public const int ti_lightsleep_off_48px = 2130838073;
			
			// aapt resource value: 0x7f02023a
			public const int ti_lightsleep_on_48px = 2130838074;
			
			// aapt resource value: 0x7f02023b
			public const int ti_lungs_48px = 2130838075;
			
			// aapt resource value: 0x7f02023c
			public const int ti_lungs_off_48px = 2130838076;
			
			// aapt resource value: 0x7f02023d
			public const int ti_lungs_on_48px = 2130838077;
			
			// aapt resource value: 0x7f02023e
			public const int ti_none_48px = 2130838078;
			
			// aapt resource value: 0x7f02023f
			public const int ti_oxygen_48px = 2130838079;
			
			// aapt resource value: 0x7f020240
			public const int ti_oxygen_off_48px = 2130838080;
			
			// aapt resource value: 0x7f020241
			public const int ti_oxygen_on_48px = 2130838081;
			
			// aapt resource value: 0x7f020242
			public const int ti_peakflow_48px = 2130838082;
			
			// aapt resource value: 0x7f020243
			public const int ti_peakflow_off_48px = 2130838083;
			
			// aapt resource value: 0x7f020244
			public const int ti_peakflow_on_48px = 2130838084;
			
			// aapt resource value: 0x7f020245
			public const int ti_protein_48px = 2130838085;
			
			// aapt resource value: 0x7f020246
			public const int ti_protein_off_48px = 2130838086;
			
			// aapt resource value: 0x7f020247
			public const int ti_protein_on_48px = 2130838087;
			
			// aapt resource value: 0x7f020248
			public const int ti_pulserate_48px = 2130838088;
			
			// aapt resource value: 0x7f020249
			public const int ti_pulserate_off_48px = 2130838089;
			
			// aapt resource value: 0x7f02024a
			public const int ti_pulserate_on_48px = 2130838090;
			
			// aapt resource value: 0x7f02024b
			public const int ti_scales_48px = 2130838091;
			
			// aapt resource value: 0x7f02024c
			public const int ti_scales_off_48px = 2130838092;
			
			// aapt resource value: 0x7f02024d
			public const int ti_scales_on_48px = 2130838093;
			
			// aapt resource value: 0x7f02024e
			public const int ti_sleeptime_48px = 2130838094;
			
			// aapt resource value: 0x7f02024f
			public const int ti_sleeptime_off_48px = 2130838095;
			
			// aapt resource value: 0x7f020250
			public const int ti_sleeptime_on_48px = 2130838096;
			
			// aapt resource value: 0x7f020251
			public const int ti_steps_48px = 2130838097;
			
			// aapt resource value: 0x7f020252
			public const int ti_steps_off_48px = 2130838098;
			
			// aapt resource value: 0x7f020253
			public const int ti_steps_on_48px = 2130838099;
			
			// aapt resource value: 0x7f020254
			public const int ti_tapemeasure_48px = 2130838100;
			
			// aapt resource value: 0x7f020255
			public const int ti_tapemeasure_off_48px = 2130838101;
			
			// aapt resource value: 0x7f020256
			public const int ti_tapemeasure_on_48px = 2130838102;
			
			// aapt resource value: 0x7f020257
			public const int ti_temperature_48px = 2130838103;
			
			// aapt resource value: 0x7f020258
			public const int ti_temperature_off_48px = 2130838104;
			
			// aapt resource value: 0x7f020259
			public const int ti_temperature_on_48px = 2130838105;
			
			// aapt resource value: 0x7f02025a
			public const int ti_toiletsign_48px = 2130838106;
			
			// aapt resource value: 0x7f02025b
			public const int ti_toiletsign_off_48px = 2130838107;
			
			// aapt resource value: 0x7f02025c
			public const int ti_toiletsign_on_48px = 2130838108;
			
			// aapt resource value: 0x7f02025d
			public const int ti_wellness_48px = 2130838109;
			
			// aapt resource value: 0x7f02025e
			public const int ti_wellness_off_48px = 2130838110;
			
			// aapt resource value: 0x7f02025f
			public const int ti_wellness_on_48px = 2130838111;
			
			// aapt resource value: 0x7f020260
			public const int uiconfig_fontlarge_48px = 2130838112;
			
			// aapt resource value: 0x7f020261
			public const int uiconfig_fontmedium_48px = 2130838113;
			
			// aapt resource value: 0x7f020262
			public const int uiconfig_fontmicro_48px = 2130838114;
			
			// aapt resource value: 0x7f020263
			public const int uiconfig_fontminimicro_48px = 2130838115;
			
			// aapt resource value: 0x7f020264
			public const int uiconfig_fontsmall_48px = 2130838116;
			
			// aapt resource value: 0x7f020265
			public const int uiconfig_fontultramicro_48px = 2130838117;
			
			// aapt resource value: 0x7f020266
			public const int upload_audio_off_48px = 2130838118;
			
			// aapt resource value: 0x7f020267
			public const int upload_audio_on_48px = 2130838119;
			
			// aapt resource value: 0x7f020268
			public const int upload_bluetooth_off_48px = 2130838120;
			
			// aapt resource value: 0x7f020269
			public const int upload_bluetooth_on_48px = 2130838121;
			
			// aapt resource value: 0x7f02026a
			public const int upload_usb_off_48px = 2130838122;
			
			// aapt resource value: 0x7f02026b
			public const int upload_usb_on_48px = 2130838123;
			
			// aapt resource value: 0x7f02026c
			public const int usb_bstep2_01_48px = 2130838124;
			
			// aapt resource value: 0x7f02026d
			public const int usb_bstep2_01_72px = 2130838125;
			
			// aapt resource value: 0x7f02026e
			public const int usb_bstep2_02_48px = 2130838126;
			
			// aapt resource value: 0x7f02026f
			public const int usb_bstep2_02_72px = 2130838127;
			
			// aapt resource value: 0x7f020270
			public const int usb_bstep2_03_48px = 2130838128;
			
			// aapt resource value: 0x7f020271
			public const int usb_bstep2_03_72px = 2130838129;
			
			// aapt resource value: 0x7f020272
			public const int usb_bstep_01_48px = 2130838130;
			
			// aapt resource value: 0x7f020273
			public const int usb_bstep_01_72px = 2130838131;
			
			// aapt resource value: 0x7f020274
			public const int usb_bstep_02_48px = 2130838132;
			
			// aapt resource value: 0x7f020275
			public const int usb_bstep_02_72px = 2130838133;
			
			// aapt resource value: 0x7f020276
			public const int usb_bstep_03_48px = 2130838134;
			
			// aapt resource value: 0x7f020277
			public const int usb_bstep_03_72px = 2130838135;
			
			// aapt resource value: 0x7f020278
			public const int usb_pulseox_01_48px = 2130838136;
			
			// aapt resource value: 0x7f020279
			public const int usb_pulseox_01_72px = 2130838137;
			
			// aapt resource value: 0x7f02027a
			public const int usb_pulseox_02_48px = 2130838138;
			
			// aapt resource value: 0x7f02027b
			public const int usb_pulseox_02_72px = 2130838139;
			
			// aapt resource value: 0x7f02027c
			public const int usb_pulseox_03_48px = 2130838140;
			
			// aapt resource value: 0x7f02027d
			public const int usb_pulseox_03_72px = 2130838141;
			
			// aapt resource value: 0x7f02027e
			public const int usb_wpf_01_48px = 2130838142;
			
			// aapt resource value: 0x7f02027f
			public const int usb_wpf_01_72px = 2130838143;
			
			// aapt resource value: 0x7f020280
			public const int usb_wpf_02_48px = 2130838144;
			
			// aapt resource value: 0x7f020281
			public const int usb_wpf_02_72px = 2130838145;
			
			// aapt resource value: 0x7f020282
			public const int wheel_bg = 2130838146;
			
			// aapt resource value: 0x7f020283
			public const int wheel_val = 2130838147;
			
			// aapt resource value: 0x7f020284
			public const int notification_template_icon_bg = 2130838148;
		}
	}
}
#pragma warning restore 1591
