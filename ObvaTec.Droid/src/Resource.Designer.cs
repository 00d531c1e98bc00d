#pragma warning disable 1591

namespace ObvaTec.Droid
{
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
			global::Cirrious.MvvmCross.Plugins.Network.Droid.Resource.String.ApplicationName = global::ObvaTec.Droid.Resource.String.ApplicationName;
			global::Cirrious.MvvmCross.Plugins.Network.Droid.Resource.String.Hello = global::ObvaTec.Droid.Resource.String.Hello;
			global::ObvaTec.BluetoothPlugin.Droid.Resource.String.ApplicationName = global::ObvaTec.Droid.Resource.String.ApplicationName;
			global::ObvaTec.BluetoothPlugin.Droid.Resource.String.Hello = global::ObvaTec.Droid.Resource.String.Hello;
		}
		
		public partial class Animation
		{
			public const int push_left_in = 2130968576;
			public const int push_left_out = 2130968577;
			public const int push_right_in = 2130968578;
			public const int push_right_out = 2130968579;
			
			static Animation()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation()
			{
			}
		}
		
		public partial class Attribute
		{
			public const int DialogTitle = 2130771977;
			public const int ListSeperatorLine = 2130771987;
			public const int MainPage_TitleBar = 2130772023;
			public const int MainPage_TitleBarButton = 2130772024;
			public const int MeasurementLabel = 2130771990;
			public const int MessageDetailHeadingLabel = 2130771994;
			public const int MessageDetailText = 2130771995;
			public const int MessageLabel = 2130771991;
			public const int MessageTextLabel = 2130771993;
			public const int MessageTimeLabel = 2130771992;
			public const int MoreButton = 2130771985;
			public const int MvxBind = 2130772025;
			public const int MvxDropDownItemTemplate = 2130772029;
			public const int MvxItemTemplate = 2130772028;
			public const int MvxLang = 2130772026;
			public const int MvxSource = 2130772030;
			public const int MvxTemplate = 2130772027;
			public const int NavBackBarButton = 2130771983;
			public const int NavBar = 2130771981;
			public const int NavBarLine = 2130771986;
			public const int NavBarPostponeButton = 2130771984;
			public const int NavBarTitle = 2130771982;
			public const int NoButton = 2130771976;
			public const int PageFooter = 2130771980;
			public const int PageTitle = 2130771978;
			public const int PencilIconStyle = 2130772005;
			public const int PleaseWaitTitle = 2130771989;
			public const int PostPoneDialog = 2130771988;
			public const int ReminderDescriptionHeadingLabel = 2130771998;
			public const int ReminderDescriptionLabel = 2130772000;
			public const int ReminderEventNameLabel = 2130772001;
			public const int ReminderFeedbackLabel = 2130772002;
			public const int ReminderFromToHeadingLabel = 2130772003;
			public const int ReminderFromToLabel = 2130772004;
			public const int ReminderLocationHeadingLabel = 2130771997;
			public const int ReminderLocationLabel = 2130771999;
			public const int TemperatureLabel = 2130771996;
			public const int UserAndServerInfoLabel = 2130771979;
			public const int Wizard_BottomButton = 2130772009;
			public const int Wizard_Button = 2130772008;
			public const int Wizard_MajorEditText = 2130772022;
			public const int Wizard_MajorText = 2130772012;
			public const int Wizard_NavBackBarButton = 2130772021;
			public const int Wizard_NextButton = 2130772017;
			public const int Wizard_NoButton = 2130772019;
			public const int Wizard_PlusMinus = 2130772014;
			public const int Wizard_Question = 2130772006;
			public const int Wizard_Question2 = 2130772020;
			public const int Wizard_SaveButton = 2130772015;
			public const int Wizard_StartButton = 2130772016;
			public const int Wizard_StatusText = 2130772013;
			public const int Wizard_StepText = 2130772011;
			public const int Wizard_Title = 2130772007;
			public const int Wizard_YesButton = 2130772018;
			public const int Wizard_YesNoButton = 2130772010;
			public const int YesButton = 2130771975;
			public const int adapterViewBackground = 2130771971;
			public const int circleCrop = 2130771970;
			public const int headerBackground = 2130771972;
			public const int headerTextColor = 2130771973;
			public const int imageAspectRatio = 2130771969;
			public const int imageAspectRatioAdjust = 2130771968;
			public const int mode = 2130771974;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public partial class Color
		{
			public const int black_color = 2131165194;
			public const int bluelanguagemenu_color = 2131165240;
			public const int common_action_bar_splitter = 2131165193;
			public const int common_signin_btn_dark_text_default = 2131165184;
			public const int common_signin_btn_dark_text_disabled = 2131165186;
			public const int common_signin_btn_dark_text_focused = 2131165187;
			public const int common_signin_btn_dark_text_pressed = 2131165185;
			public const int common_signin_btn_default_background = 2131165192;
			public const int common_signin_btn_light_text_default = 2131165188;
			public const int common_signin_btn_light_text_disabled = 2131165190;
			public const int common_signin_btn_light_text_focused = 2131165191;
			public const int common_signin_btn_light_text_pressed = 2131165189;
			public const int common_signin_btn_text_dark = 2131165242;
			public const int common_signin_btn_text_light = 2131165243;
			public const int dark_orange_color = 2131165201;
			public const int darkgray_color = 2131165199;
			public const int dialog_label_color = 2131165219;
			public const int ed_listitem_backcolor = 2131165241;
			public const int fallbutton_normal_color = 2131165220;
			public const int fallbutton_pressed_color = 2131165221;
			public const int gray_color = 2131165197;
			public const int green_color = 2131165203;
			public const int light_orange_color = 2131165202;
			public const int lightgray_color = 2131165198;
			public const int listseperatorlinecolor = 2131165226;
			public const int measurementboxbackgroundcolor = 2131165227;
			public const int measurementboxbordercolor = 2131165228;
			public const int measurementboxlabelcolor = 2131165229;
			public const int morebuttonbackgroundcolor = 2131165222;
			public const int morebuttonlabelcolor = 2131165223;
			public const int navbar_high_color = 2131165214;
			public const int navbar_low_color = 2131165213;
			public const int navbartitle_color = 2131165212;
			public const int no_color = 2131165208;
			public const int no_color_pressed = 2131165209;
			public const int orange_color = 2131165200;
			public const int pagefooter_color = 2131165211;
			public const int pagetitle_color = 2131165210;
			public const int pagetitlelinecolor = 2131165225;
			public const int pink_color = 2131165204;
			public const int red_color = 2131165195;
			public const int reminderdescriptioncolor = 2131165235;
			public const int reminderdescriptionheadingcolor = 2131165233;
			public const int remindereventnamecolor = 2131165236;
			public const int reminderfeedbackcolor = 2131165237;
			public const int reminderfromtocolor = 2131165239;
			public const int reminderfromtoheadingcolor = 2131165238;
			public const int reminderlocationcolor = 2131165234;
			public const int reminderlocationheadingcolor = 2131165232;
			public const int save_color = 2131165216;
			public const int start_color = 2131165215;
			public const int temperaturebackgroundcolor = 2131165231;
			public const int temperaturelabelcolor = 2131165230;
			public const int titlelinecolor = 2131165224;
			public const int transparent = 2131165205;
			public const int white_color = 2131165196;
			public const int wizard_question2_color = 2131165218;
			public const int wizard_question_color = 2131165217;
			public const int yes_color = 2131165206;
			public const int yes_color_pressed = 2131165207;
			public const int c3 = 2131165244;
			public const int custom_btn_dialog = 2131165245;
			public const int gray = 2131165246;
			public const int green = 2131165247;
			public const int theme = 2131165248;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public partial class Drawable
		{
			public const int acute = 2130837504;
			public const int address = 2130837505;
			public const int alarm = 2130837506;
			public const int apollo_back_button = 2130837507;
			public const int apollo_nav_bar = 2130837508;
			public const int audio = 2130837509;
			public const int bag = 2130837510;
			public const int bag_for_dad = 2130837511;
			public const int bag_for_mom = 2130837512;
			public const int basketball = 2130837513;
			public const int bath = 2130837514;
			public const int bicycling = 2130837515;
			public const int birthday = 2130837516;
			public const int blood_pressure = 2130837517;
			public const int bloodsugar = 2130837518;
			public const int bmiscale = 2130837519;
			public const int body_locator = 2130837520;
			public const int body_switch = 2130837521;
			public const int brushteeth = 2130837522;
			public const int btn_radio = 2130837523;
			public const int bug = 2130837524;
			public const int bus = 2130837525;
			public const int calendar = 2130837526;
			public const int camera = 2130837527;
			public const int camera_crop_height = 2130837528;
			public const int camera_crop_width = 2130837529;
			public const int chairtest = 2130837530;
			public const int changeschema = 2130837531;
			public const int check_mark = 2130837532;
			public const int citizen_full_name = 2130837533;
			public const int citizens = 2130837534;
			public const int city = 2130837535;
			public const int cleaning = 2130837536;
			public const int closeicon = 2130837537;
			public const int clothes = 2130837538;
			public const int collapse = 2130837539;
			public const int common_full_open_on_phone = 2130837540;
			public const int common_ic_googleplayservices = 2130837541;
			public const int common_signin_btn_icon_dark = 2130837542;
			public const int common_signin_btn_icon_disabled_dark = 2130837543;
			public const int common_signin_btn_icon_disabled_focus_dark = 2130837544;
			public const int common_signin_btn_icon_disabled_focus_light = 2130837545;
			public const int common_signin_btn_icon_disabled_light = 2130837546;
			public const int common_signin_btn_icon_focus_dark = 2130837547;
			public const int common_signin_btn_icon_focus_light = 2130837548;
			public const int common_signin_btn_icon_light = 2130837549;
			public const int common_signin_btn_icon_normal_dark = 2130837550;
			public const int common_signin_btn_icon_normal_light = 2130837551;
			public const int common_signin_btn_icon_pressed_dark = 2130837552;
			public const int common_signin_btn_icon_pressed_light = 2130837553;
			public const int common_signin_btn_text_dark = 2130837554;
			public const int common_signin_btn_text_disabled_dark = 2130837555;
			public const int common_signin_btn_text_disabled_focus_dark = 2130837556;
			public const int common_signin_btn_text_disabled_focus_light = 2130837557;
			public const int common_signin_btn_text_disabled_light = 2130837558;
			public const int common_signin_btn_text_focus_dark = 2130837559;
			public const int common_signin_btn_text_focus_light = 2130837560;
			public const int common_signin_btn_text_light = 2130837561;
			public const int common_signin_btn_text_normal_dark = 2130837562;
			public const int common_signin_btn_text_normal_light = 2130837563;
			public const int common_signin_btn_text_pressed_dark = 2130837564;
			public const int common_signin_btn_text_pressed_light = 2130837565;
			public const int computer = 2130837566;
			public const int cook = 2130837567;
			public const int coughing_grey = 2130837568;
			public const int coughing_white = 2130837569;
			public const int cover_diniing_table = 2130837570;
			public const int cpr = 2130837571;
			public const int custom_measure_radio_button = 2130837572;
			public const int custom_seek_bar = 2130837573;
			public const int custom_thumb_state_default = 2130837574;
			public const int custom_thumb_state_pressed = 2130837575;
			public const int custom_thumb_state_selected = 2130837576;
			public const int dance = 2130837577;
			public const int dentist = 2130837578;
			public const int depression = 2130837579;
			public const int dept = 2130837580;
			public const int dialog_border = 2130837581;
			public const int dificulty_grey = 2130837582;
			public const int dificulty_white = 2130837583;
			public const int doctor = 2130837584;
			public const int earlydetection = 2130837585;
			public const int earlysigns = 2130837586;
			public const int eat = 2130837587;
			public const int ed_input = 2130837588;
			public const int ed_text_edge = 2130837589;
			public const int edittext_error = 2130837590;
			public const int edittext_normal = 2130837591;
			public const int exam = 2130837592;
			public const int fadedline = 2130837593;
			public const int fahne_da = 2130837594;
			public const int fahne_en = 2130837595;
			public const int fall_button = 2130837596;
			public const int family = 2130837597;
			public const int femaleback = 2130837598;
			public const int femalefront = 2130837599;
			public const int femaleleft = 2130837600;
			public const int femaleright = 2130837601;
			public const int forkknife = 2130837602;
			public const int friends = 2130837603;
			public const int fruit = 2130837604;
			public const int gaming = 2130837605;
			public const int goal = 2130837606;
			public const int gradient = 2130837607;
			public const int greeninfo = 2130837608;
			public const int grey_border = 2130837609;
			public const int heart_grey = 2130837610;
			public const int heart_white = 2130837611;
			public const int heartrate = 2130837612;
			public const int holiday = 2130837613;
			public const int home = 2130837614;
			public const int homephone = 2130837615;
			public const int homework = 2130837616;
			public const int ic_menu_back = 2130837617;
			public const int ic_pulltorefresh_arrow = 2130837618;
			public const int ic_tab_artists = 2130837619;
			public const int ic_tab_artists_grey = 2130837620;
			public const int ic_tab_artists_white = 2130837621;
			public const int Icon = 2130837622;
			public const int ifall = 2130837623;
			public const int image = 2130837624;
			public const int inbed = 2130837625;
			public const int increase_grey = 2130837626;
			public const int increase_white = 2130837627;
			public const int info = 2130837628;
			public const int key = 2130837629;
			public const int kors = 2130837630;
			public const int leave = 2130837631;
			public const int list_abdominal_grey = 2130837632;
			public const int list_abdominal_selected = 2130837633;
			public const int list_back_land_1 = 2130837634;
			public const int list_back_land_2 = 2130837635;
			public const int list_back_land_3 = 2130837636;
			public const int list_blood_pressure_grey = 2130837637;
			public const int list_blood_pressure_selected = 2130837638;
			public const int list_border = 2130837639;
			public const int list_breath_grey = 2130837640;
			public const int list_breath_selected = 2130837641;
			public const int list_cough_grey = 2130837642;
			public const int list_cough_selected = 2130837643;
			public const int list_doyoufeellife_grey = 2130837644;
			public const int list_doyoufeellife_selected = 2130837645;
			public const int list_headhache_grey = 2130837646;
			public const int list_headhache_selected = 2130837647;
			public const int list_nonin_grey = 2130837648;
			public const int list_nonin_selected = 2130837649;
			public const int list_selected = 2130837650;
			public const int list_selected_back = 2130837651;
			public const int list_selected_next = 2130837652;
			public const int list_selector = 2130837653;
			public const int list_selector_baseline = 2130837654;
			public const int list_seperator_line = 2130837655;
			public const int list_sight_grey = 2130837656;
			public const int list_sight_selected = 2130837657;
			public const int list_spit_grey = 2130837658;
			public const int list_spit_selected = 2130837659;
			public const int list_temperature_grey = 2130837660;
			public const int list_temperature_selected = 2130837661;
			public const int list_zephyr_grey = 2130837662;
			public const int list_zephyr_selected = 2130837663;
			public const int logbook = 2130837664;
			public const int logo_fensabex2 = 2130837665;
			public const int lunchbox = 2130837666;
			public const int lung_grey = 2130837667;
			public const int lung_white = 2130837668;
			public const int maleback = 2130837669;
			public const int malefront = 2130837670;
			public const int maleleft = 2130837671;
			public const int maleright = 2130837672;
			public const int measurement = 2130837673;
			public const int medicine = 2130837674;
			public const int meeting = 2130837675;
			public const int message_unread_icon = 2130837676;
			public const int mobilephone = 2130837677;
			public const int more_button = 2130837678;
			public const int movie = 2130837679;
			public const int movie_tv = 2130837680;
			public const int music = 2130837681;
			public const int myactivities = 2130837682;
			public const int navbar = 2130837683;
			public const int navbarline = 2130837684;
			public const int no_button = 2130837685;
			public const int none = 2130837686;
			public const int nothing = 2130837687;
			public const int oval_button = 2130837688;
			public const int pain = 2130837689;
			public const int pain_dot_circle = 2130837690;
			public const int painscaleaim = 2130837691;
			public const int party = 2130837692;
			public const int pause = 2130837693;
			public const int pdf_icon = 2130837694;
			public const int pencil = 2130837695;
			public const int phone = 2130837696;
			public const int pie_back = 2130837697;
			public const int play = 2130837698;
			public const int pregnant = 2130837699;
			public const int pulltorefresh_down_arrow = 2130837700;
			public const int pulltorefresh_up_arrow = 2130837701;
			public const int radio_checked = 2130837702;
			public const int radio_off = 2130837703;
			public const int radio_off_baseline = 2130837704;
			public const int radio_on = 2130837705;
			public const int radio_on_baseline = 2130837706;
			public const int reading = 2130837707;
			public const int refresh = 2130837708;
			public const int regionaloffice = 2130837709;
			public const int relax = 2130837710;
			public const int results = 2130837711;
			public const int riding = 2130837712;
			public const int roundbox = 2130837713;
			public const int rounded_corner = 2130837714;
			public const int rounded_corner_wheel = 2130837715;
			public const int scale_icon = 2130837716;
			public const int school = 2130837717;
			public const int schoolbag = 2130837718;
			public const int screen = 2130837719;
			public const int seek_bar_thumb = 2130837720;
			public const int select_wizard_blue = 2130837721;
			public const int select_wizard_transparent = 2130837722;
			public const int setthetable = 2130837723;
			public const int settings = 2130837724;
			public const int shopping = 2130837725;
			public const int signalling_connected = 2130837726;
			public const int signalling_disconnected = 2130837727;
			public const int smile_no_pain = 2130837728;
			public const int smile_pain = 2130837729;
			public const int snack = 2130837730;
			public const int spinner_back_medium = 2130837731;
			public const int spirometer = 2130837732;
			public const int splash_scaling = 2130837733;
			public const int sport = 2130837734;
			public const int stop = 2130837735;
			public const int swimming = 2130837736;
			public const int sym_keyboard_delete = 2130837737;
			public const int sym_keyboard_feedback_return = 2130837738;
			public const int table_cell_indicator = 2130837739;
			public const int temperature_button = 2130837740;
			public const int tennis = 2130837741;
			public const int thermometer_grey = 2130837742;
			public const int thermometer_white = 2130837743;
			public const int tobs = 2130837744;
			public const int todolist = 2130837745;
			public const int toggle_button_back = 2130837746;
			public const int toilet = 2130837747;
			public const int train = 2130837748;
			public const int travel = 2130837749;
			public const int tree_index = 2130837750;
			public const int turnament = 2130837751;
			public const int uncollapse = 2130837752;
			public const int user_avatar_default = 2130837753;
			public const int volleyball = 2130837754;
			public const int walkthedog = 2130837755;
			public const int wheel = 2130837756;
			public const int wheel_bg = 2130837757;
			public const int wheel_val = 2130837758;
			public const int white_settings = 2130837759;
			public const int wizard_next_button = 2130837760;
			public const int wizard_no_button = 2130837761;
			public const int wizard_save_button = 2130837762;
			public const int wizard_start_button = 2130837763;
			public const int wizard_yes_button = 2130837764;
			public const int work = 2130837765;
			public const int workflow = 2130837766;
			public const int yes_button = 2130837767;
			public const int Arrow_down = 2130837768;
			public const int Arrow_up = 2130837769;
			public const int BgEditText = 2130837770;
			public const int EditText = 2130837771;
			public const int EditTextWithErrorStyle = 2130837772;
			public const int MeasurementChoice = 2130837773;
			public const int Pie = 2130837774;
			public const int arrow = 2130837775;
			public const int bag_alt = 2130837776;
			public const int btnPause = 2130837777;
			public const int btnPlay = 2130837778;
			public const int default_actor = 2130837779;
			public const int default_patient_icon = 2130837780;
			public const int dialogo = 2130837781;
			public const int dialogo_off = 2130837782;
			public const int small_red_dot = 2130837783;
			public const int text_edit = 2130837784;
			public const int text_edit_error = 2130837785;
			public const int userdefault = 2130837786;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			public const int ButtonNo = 2131296282;
			public const int ButtonSave = 2131296431;
			public const int ButtonYes = 2131296281;
			public const int CancelButton = 2131296276;
			public const int ConfirmButton = 2131296266;
			public const int EditTextDetail = 2131296280;
			public const int MvxBindingTagUnique = 2131296258;
			public const int NoButton = 2131296269;
			public const int PulseLabel = 2131296552;
			public const int PulseUnitLabel = 2131296554;
			public const int Reading = 2131296274;
			public const int ReadingUnits = 2131296275;
			public const int TextViewValueSeekBarPain = 2131296556;
			public const int Web = 2131296537;
			public const int YesButton = 2131296268;
			public const int acuteInfo = 2131296290;
			public const int adjust_height = 2131296259;
			public const int adjust_width = 2131296260;
			public const int audioCheckBox = 2131296590;
			public const int audioList = 2131296285;
			public const int backButton = 2131296283;
			public const int badge_count = 2131296623;
			public const int bloodDiaEditText = 2131296308;
			public const int bloodDialogMessage = 2131296305;
			public const int bloodPulseEditText = 2131296310;
			public const int bloodPulseLabel = 2131296313;
			public const int bloodPulseTextLabel = 2131296312;
			public const int bloodSugarDialogMessage = 2131296315;
			public const int bloodSugarEditText = 2131296316;
			public const int bloodSugarLabel = 2131296317;
			public const int bloodSugarYesButton = 2131296318;
			public const int bloodSugar_summary = 2131296543;
			public const int bloodSysDiaLabel = 2131296311;
			public const int bloodSysDiaTextLabel = 2131296306;
			public const int bloodSysEditText = 2131296307;
			public const int bloodSysLabel = 2131296309;
			public const int bodylocator_root = 2131296462;
			public const int both = 2131296262;
			public const int bottomBar = 2131296614;
			public const int bottom_menu = 2131296331;
			public const int btnAkut = 2131296354;
			public const int btnInfo = 2131296356;
			public const int btnReset = 2131296605;
			public const int btnStart = 2131296372;
			public const int btn_add = 2131296375;
			public const int btn_cancel = 2131296469;
			public const int btn_cancelPosition = 2131296476;
			public const int btn_close = 2131296603;
			public const int btn_decision_collapse = 2131296588;
			public const int btn_delete = 2131296472;
			public const int btn_measure_pulse = 2131296477;
			public const int btn_message_collapse = 2131296585;
			public const int btn_move = 2131296471;
			public const int btn_ok = 2131296475;
			public const int btn_play = 2131296288;
			public const int btn_stop = 2131296287;
			public const int btn_submit = 2131296361;
			public const int btn_swich_body = 2131296461;
			public const int button1 = 2131296348;
			public const int button2 = 2131296349;
			public const int buttonMinusPain = 2131296555;
			public const int buttonPlusPain = 2131296557;
			public const int button_awareness = 2131296481;
			public const int cancelButton = 2131296279;
			public const int cell_back_image = 2131296342;
			public const int cell_back_selection_image = 2131296337;
			public const int cell_image = 2131296340;
			public const int cell_next_selection_image = 2131296339;
			public const int cell_prev_selection_image = 2131296338;
			public const int cell_title = 2131296341;
			public const int chooseDomainView = 2131296320;
			public const int dateTextView = 2131296491;
			public const int descriptionLabel = 2131296570;
			public const int descriptionView = 2131296571;
			public const int dialogCorrectPosition = 2131296474;
			public const int dialogListView = 2131296267;
			public const int dialogMessage = 2131296265;
			public const int dialogMove = 2131296473;
			public const int discard = 2131296326;
			public const int domainTextView = 2131296610;
			public const int edChangeSchemaFrameView = 2131296376;
			public const int ed_ed_appetite_list = 2131296399;
			public const int ed_ed_thirst_list = 2131296401;
			public const int ed_ed_weight_list = 2131296403;
			public const int ed_everyday_fall_list = 2131296397;
			public const int ed_everyday_generally_list = 2131296391;
			public const int ed_everyday_hygiene_list = 2131296393;
			public const int ed_everyday_physical_list = 2131296395;
			public const int ed_home_howabout_list = 2131296387;
			public const int ed_home_whatdoescitizen_list = 2131296389;
			public const int ed_howmanybread = 2131296436;
			public const int ed_howmanycheese = 2131296442;
			public const int ed_howmanymeals = 2131296434;
			public const int ed_howmanymilk = 2131296440;
			public const int ed_howmanypotatos = 2131296438;
			public const int ed_med_alternativemedicine = 2131296428;
			public const int ed_med_discharged = 2131296421;
			public const int ed_med_managecitizen = 2131296422;
			public const int ed_med_morethan = 2131296420;
			public const int ed_med_oldmedicine = 2131296430;
			public const int ed_med_othermedicine = 2131296425;
			public const int ed_modulelist = 2131296284;
			public const int ed_ms_activity_list = 2131296383;
			public const int ed_ms_memory_list = 2131296381;
			public const int ed_ms_mood_list = 2131296378;
			public const int ed_ms_sleep_list = 2131296385;
			public const int ed_pc_breathing_list = 2131296409;
			public const int ed_pc_cough_list = 2131296411;
			public const int ed_pc_dizzy_list = 2131296417;
			public const int ed_pc_fatique_list = 2131296413;
			public const int ed_pc_feces_list = 2131296405;
			public const int ed_pc_pain_list = 2131296415;
			public const int ed_pc_urination_list = 2131296407;
			public const int ed_problemsufficient = 2131296448;
			public const int ed_uneatenfood = 2131296444;
			public const int ed_userlist = 2131296357;
			public const int ed_weightdecrease = 2131296446;
			public const int editText1 = 2131296468;
			public const int editTextComment = 2131296303;
			public const int edt_awareness = 2131296480;
			public const int edt_bloodpressure_high = 2131296482;
			public const int edt_body_area = 2131296466;
			public const int edt_ed_appetite = 2131296400;
			public const int edt_ed_thirst = 2131296402;
			public const int edt_ed_weight = 2131296404;
			public const int edt_everyday_fall = 2131296398;
			public const int edt_everyday_generally = 2131296392;
			public const int edt_everyday_hygiene = 2131296394;
			public const int edt_everyday_physical = 2131296396;
			public const int edt_home_howabout = 2131296388;
			public const int edt_home_whatdoescitizen = 2131296390;
			public const int edt_howmanybread = 2131296437;
			public const int edt_howmanycheese = 2131296443;
			public const int edt_howmanymeals = 2131296435;
			public const int edt_howmanymilk = 2131296441;
			public const int edt_howmanypotatos = 2131296439;
			public const int edt_ms_activity = 2131296384;
			public const int edt_ms_memory = 2131296382;
			public const int edt_ms_mood = 2131296379;
			public const int edt_ms_sleep = 2131296386;
			public const int edt_pc_breathing = 2131296410;
			public const int edt_pc_cough = 2131296412;
			public const int edt_pc_dizzy = 2131296418;
			public const int edt_pc_fatique = 2131296414;
			public const int edt_pc_feces = 2131296406;
			public const int edt_pc_pain = 2131296416;
			public const int edt_pc_urination = 2131296408;
			public const int edt_problemsufficient = 2131296449;
			public const int edt_pulse = 2131296478;
			public const int edt_respiration = 2131296484;
			public const int edt_temperature = 2131296483;
			public const int edt_uneatenfood = 2131296445;
			public const int edt_weightdecrease = 2131296447;
			public const int eventCheckBox = 2131296591;
			public const int eventsListView = 2131296352;
			public const int fadedline = 2131296497;
			public const int fallButton = 2131296492;
			public const int feedbackLabel = 2131296573;
			public const int feedbackView = 2131296574;
			public const int formLayout = 2131296360;
			public const int formShareContainer = 2131296613;
			public const int frameLayout3 = 2131296450;
			public const int frameLayout5 = 2131296460;
			public const int framelayout = 2131296604;
			public const int fromLabel = 2131296527;
			public const int fromView = 2131296528;
			public const int gridView = 2131296487;
			public const int gridview = 2131296256;
			public const int header = 2131296576;
			public const int hoursWheelView = 2131296322;
			public const int howtoGuide = 2131296294;
			public const int icon = 2131296622;
			public const int image = 2131296324;
			public const int imageButton1 = 2131296583;
			public const int imageLayout = 2131296289;
			public const int imageView1 = 2131296433;
			public const int imageViewSettings = 2131296548;
			public const int imageViewSignalling = 2131296547;
			public const int imv_body_locator = 2131296463;
			public const int imv_femaleback = 2131296453;
			public const int imv_femalefront = 2131296452;
			public const int imv_femaleleft = 2131296454;
			public const int imv_femaleright = 2131296455;
			public const int imv_maleback = 2131296457;
			public const int imv_malefront = 2131296456;
			public const int imv_maleleft = 2131296459;
			public const int imv_maleright = 2131296458;
			public const int item1 = 2131296608;
			public const int item_start = 2131296485;
			public const int keyboard_view = 2131296319;
			public const int label_counter_value = 2131296373;
			public const int label_minute_value = 2131296367;
			public const int label_second_value = 2131296368;
			public const int languageSpinner = 2131296560;
			public const int layoutBT = 2131296594;
			public const int layoutBody = 2131296451;
			public const int layoutButtonEdit = 2131296470;
			public const int layoutCalendar = 2131296582;
			public const int layoutDecision = 2131296586;
			public const int layoutDecisionTree = 2131296593;
			public const int layoutDecisionTreeButtons = 2131296346;
			public const int layoutGeneral = 2131296578;
			public const int layoutLogout = 2131296577;
			public const int layoutMessage = 2131296584;
			public const int layoutMessages = 2131296592;
			public const int layoutSyncData = 2131296597;
			public const int layoutTextInfoDecisionTree = 2131296343;
			public const int layout_alternativemedicine = 2131296427;
			public const int layout_by_citizen = 2131296423;
			public const int layout_by_other = 2131296426;
			public const int layout_medicine = 2131296419;
			public const int layout_oldmedicine = 2131296429;
			public const int layout_othermedicine = 2131296424;
			public const int layout_wheel = 2131296493;
			public const int layoutinfo = 2131296355;
			public const int layoutline = 2131296589;
			public const int lblCount = 2131296374;
			public const int lblHeight = 2131296364;
			public const int lblMinute = 2131296369;
			public const int lblSecond = 2131296371;
			public const int lblWeight = 2131296362;
			public const int leaveButton = 2131296615;
			public const int left_menu = 2131296329;
			public const int line0 = 2131296609;
			public const int linearLayout1 = 2131296286;
			public const int linearLayout11 = 2131296366;
			public const int linearLayout12 = 2131296599;
			public const int linearLayout13 = 2131296600;
			public const int linearLayout14 = 2131296602;
			public const int linearLayout2 = 2131296295;
			public const int linearLayout3 = 2131296297;
			public const int linearLayout4 = 2131296298;
			public const int linearLayout6 = 2131296587;
			public const int linearLayoutButtons = 2131296501;
			public const int locationLabel = 2131296568;
			public const int locationView = 2131296569;
			public const int loginButton = 2131296291;
			public const int mainLayout = 2131296486;
			public const int mainlayout = 2131296358;
			public const int measure_btn_next = 2131296333;
			public const int measure_btn_send = 2131296332;
			public const int menuButtonsLayout = 2131296546;
			public const int messageView = 2131296534;
			public const int message_row_cell = 2131296538;
			public const int minsWheelView = 2131296323;
			public const int modulemenuList = 2131296542;
			public const int moreButton = 2131296575;
			public const int mvx_MvxListView1 = 2131296347;
			public const int myProgress = 2131296598;
			public const int nameView = 2131296567;
			public const int navbar = 2131296292;
			public const int none = 2131296261;
			public const int noninSendButton = 2131296504;
			public const int o2EditText = 2131296550;
			public const int o2Label = 2131296549;
			public const int o2UnitLabel = 2131296551;
			public const int pImageView = 2131296489;
			public const int paddingview = 2131296302;
			public const int painScaleDialog = 2131296465;
			public const int painScaleSlider = 2131296467;
			public const int pairedDevicesListView = 2131296596;
			public const int paired_devices_label = 2131296595;
			public const int passwordEditText = 2131296271;
			public const int pencil_manual_input = 2131296301;
			public const int picklanguageLayout = 2131296559;
			public const int postponeButton = 2131296561;
			public const int postponeText = 2131296562;
			public const int progressBar = 2131296278;
			public const int pullDownFromTop = 2131296263;
			public const int pullUpFromBottom = 2131296264;
			public const int pull_to_refresh_image = 2131296565;
			public const int pull_to_refresh_progress = 2131296564;
			public const int pull_to_refresh_text = 2131296563;
			public const int pulseEditText = 2131296553;
			public const int relativeLayout1 = 2131296335;
			public const int relativeLayout2 = 2131296330;
			public const int relativeLayout21 = 2131296541;
			public const int rotateLeft = 2131296327;
			public const int rotateRight = 2131296328;
			public const int row1 = 2131296526;
			public const int row2 = 2131296529;
			public const int row3 = 2131296532;
			public const int row4 = 2131296533;
			public const int save = 2131296325;
			public const int scrollView = 2131296359;
			public const int scrollView1 = 2131296351;
			public const int seekBarPain = 2131296558;
			public const int selected = 2131296495;
			public const int sendButton = 2131296304;
			public const int statusTextView = 2131296536;
			public const int step1_btnsave = 2131296503;
			public const int step1_btnstart = 2131296502;
			public const int step1_lblcomments = 2131296498;
			public const int step1_lblstate = 2131296296;
			public const int step1_lbltitle = 2131296496;
			public const int step1_lblvalue = 2131296500;
			public const int step2_btnsave = 2131296525;
			public const int step2_btnstart = 2131296524;
			public const int step2_lblcomments = 2131296515;
			public const int step2_lblstate = 2131296544;
			public const int step2_lbltitle = 2131296522;
			public const int step2_lblvalue = 2131296523;
			public const int step3_lbl_max = 2131296521;
			public const int step3_lbl_min = 2131296520;
			public const int step3_lbltitle = 2131296514;
			public const int step3_lblvalue = 2131296518;
			public const int step3_seekbar = 2131296519;
			public const int step4_lblcomments = 2131296507;
			public const int step4_lbltitle = 2131296506;
			public const int step4_scrollview = 2131296505;
			public const int step5_lblcomments = 2131296510;
			public const int step5_lbltitle = 2131296509;
			public const int step5_scrollview = 2131296508;
			public const int step6_lblcomments = 2131296513;
			public const int step6_lbltitle = 2131296512;
			public const int step6_scrollview = 2131296511;
			public const int step_container = 2131296334;
			public const int subdomainsListView = 2131296321;
			public const int summaryTextView = 2131296490;
			public const int swipeContainer = 2131296616;
			public const int sysView = 2131296300;
			public const int temperature_increment_button_minus = 2131296516;
			public const int temperature_increment_button_plus = 2131296517;
			public const int textElement = 2131296494;
			public const int textVersion = 2131296580;
			public const int textView = 2131296432;
			public const int textView1 = 2131296344;
			public const int textView11 = 2131296539;
			public const int textView12 = 2131296540;
			public const int textView2 = 2131296499;
			public const int textView3 = 2131296370;
			public const int textView4 = 2131296464;
			public const int textView5 = 2131296479;
			public const int textView6 = 2131296380;
			public const int textViewChangePassword = 2131296273;
			public const int textViewLicenseAgreement = 2131296272;
			public const int textViewTitle = 2131296277;
			public const int theCheckBox = 2131296607;
			public const int theIcon = 2131296606;
			public const int theScroller = 2131296293;
			public const int titleRow = 2131296566;
			public const int title_label = 2131296336;
			public const int toLabel = 2131296530;
			public const int toView = 2131296531;
			public const int todoList = 2131296572;
			public const int txtHeight = 2131296365;
			public const int txtStopwatch = 2131296601;
			public const int txtWeight = 2131296363;
			public const int txt_user = 2131296579;
			public const int txt_version = 2131296581;
			public const int updatedate_label = 2131296535;
			public const int usernameEditText = 2131296270;
			public const int videoContainer = 2131296612;
			public const int videoLayout = 2131296611;
			public const int view1 = 2131296377;
			public const int webView1 = 2131296350;
			public const int webViewDescription = 2131296345;
			public const int webViewParseError = 2131296353;
			public const int webview = 2131296257;
			public const int weightCancelButton = 2131296620;
			public const int weightDialogMessage = 2131296618;
			public const int weightEditText = 2131296619;
			public const int weightLabel = 2131296299;
			public const int weightSendButton = 2131296545;
			public const int weightYesButton = 2131296314;
			public const int weight_summary = 2131296617;
			public const int wheelControl = 2131296488;
			public const int widget = 2131296621;
			public const int LinearLayoutForm = 2131296624;
			public const int RefreshLayout = 2131296625;
			public const int Version = 2131296626;
			public const int WebParseError = 2131296627;
			public const int backbutton1 = 2131296628;
			public const int beforeUseCommentBtn = 2131296629;
			public const int beforeUseCommentInput = 2131296630;
			public const int beforeUseCommentSend = 2131296631;
			public const int browser = 2131296632;
			public const int btnCancelPainPosition = 2131296633;
			public const int btnCancelPainScaleDialog = 2131296634;
			public const int btnChangeBody = 2131296635;
			public const int btnConfirmPainPosition = 2131296636;
			public const int btnDeletePain = 2131296637;
			public const int btnLeave = 2131296638;
			public const int btnMove = 2131296639;
			public const int btnPlay = 2131296640;
			public const int btnSave = 2131296641;
			public const int btnSubmit = 2131296642;
			public const int btnSubmitForm = 2131296643;
			public const int btn_AppExit = 2131296644;
			public const int btn_AppReset = 2131296645;
			public const int btn_AppStart = 2131296646;
			public const int btn_Submit = 2131296647;
			public const int btn_awareness = 2131296648;
			public const int btn_plus_start = 2131296649;
			public const int buttonGoAcute = 2131296650;
			public const int buttonGoInfo = 2131296651;
			public const int buttonViewSeekBarMinusPain = 2131296652;
			public const int buttonViewSeekBarPlusPain = 2131296653;
			public const int closeButton = 2131296654;
			public const int contentLayout = 2131296655;
			public const int contentView = 2131296656;
			public const int desc_web = 2131296657;
			public const int detail = 2131296658;
			public const int deviceBluetoothIDText = 2131296659;
			public const int dialogButtonCancel = 2131296660;
			public const int dialogButtonOK = 2131296661;
			public const int editArea = 2131296662;
			public const int editButtons = 2131296663;
			public const int editTextManualInput = 2131296664;
			public const int editTextPercentage = 2131296665;
			public const int editTextPulse = 2131296666;
			public const int formSharingContainer = 2131296667;
			public const int help_document_text = 2131296668;
			public const int imageBodyBoy1 = 2131296669;
			public const int imageBodyBoy2 = 2131296670;
			public const int imageBodyBoy3 = 2131296671;
			public const int imageBodyBoy4 = 2131296672;
			public const int imageBodyGirl1 = 2131296673;
			public const int imageBodyGirl2 = 2131296674;
			public const int imageBodyGirl3 = 2131296675;
			public const int imageBodyGirl4 = 2131296676;
			public const int imgInfo = 2131296677;
			public const int imvLocator = 2131296678;
			public const int lWheel = 2131296679;
			public const int layoutBodyLocator = 2131296680;
			public const int layout_decision_tree_buttons = 2131296681;
			public const int layout_textinfo_decision_tree = 2131296682;
			public const int lblMinuteValue = 2131296683;
			public const int lblSecondValue = 2131296684;
			public const int lblStopwatch = 2131296685;
			public const int lbl_Counter = 2131296686;
			public const int lbl_height = 2131296687;
			public const int lbl_weight = 2131296688;
			public const int listImageViewPatient = 2131296689;
			public const int llItem = 2131296690;
			public const int message_detail_read = 2131296691;
			public const int myLinearLayoutImages = 2131296692;
			public const int next_button = 2131296693;
			public const int no_button = 2131296694;
			public const int okButton = 2131296695;
			public const int painCorrectPosition = 2131296696;
			public const int painMove = 2131296697;
			public const int pps_data_upper_ScrollView = 2131296698;
			public const int rWheel = 2131296699;
			public const int reminder_scroll_container = 2131296700;
			public const int remindertime_edit_text = 2131296701;
			public const int result_type_label = 2131296702;
			public const int sbTemperature = 2131296703;
			public const int textViewO2Label = 2131296704;
			public const int textViewO2Units = 2131296705;
			public const int textViewPulseLabel = 2131296706;
			public const int textViewPulseUnits = 2131296707;
			public const int textViewValueSeekBarPain = 2131296708;
			public const int title = 2131296709;
			public const int titleDialogTextView = 2131296710;
			public const int title_bar_menu_iv_icon = 2131296711;
			public const int tobsview_txt_bloodpressure_high = 2131296712;
			public const int tobsview_txt_comment = 2131296713;
			public const int tobsview_txt_pulse = 2131296714;
			public const int tobsview_txt_respiration = 2131296715;
			public const int tobsview_txt_temperature = 2131296716;
			public const int treeList = 2131296717;
			public const int txtActionCare = 2131296718;
			public const int txtItem = 2131296719;
			public const int txtLastActivity = 2131296720;
			public const int txtMeasure2 = 2131296721;
			public const int txtMeasurePatientDetails = 2131296722;
			public const int txt_MinuteValue = 2131296723;
			public const int txt_SecondValue = 2131296724;
			public const int txt_awareness = 2131296725;
			public const int videoFrame = 2131296726;
			public const int wcMain = 2131296727;
			public const int weightDialogEditText = 2131296728;
			public const int weightDialogKeyboardView = 2131296729;
			public const int weightDialogUnitsTextView = 2131296730;
			public const int yes_button = 2131296731;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Integer
		{
			public const int google_play_services_version = 2131230720;
			
			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer()
			{
			}
		}
		
		public partial class Layout
		{
			public const int ApolloConfirmDialog = 2130903040;
			public const int ApolloListDialog = 2130903041;
			public const int ApolloLoginDialog = 2130903042;
			public const int ApolloMeasurementFev1Dialog = 2130903043;
			public const int ApolloProgressDialog = 2130903044;
			public const int ApolloTextDialog = 2130903045;
			public const int ApolloWebLoginDialog = 2130903046;
			public const int ApolloYesNoDialog = 2130903047;
			public const int attention_citizen_list = 2130903048;
			public const int audio_list = 2130903049;
			public const int audio_list_item = 2130903050;
			public const int auth_domain = 2130903051;
			public const int blood_pressure = 2130903052;
			public const int bloodpressuredialog = 2130903053;
			public const int bloodsugardialog = 2130903054;
			public const int chooseDomain = 2130903055;
			public const int count_down_timer = 2130903056;
			public const int cropimage = 2130903057;
			public const int custom_measure_wizard_phone = 2130903058;
			public const int custom_measure_wizard_tablet = 2130903059;
			public const int custom_step_row = 2130903060;
			public const int custom_step_row_phone = 2130903061;
			public const int custom_step_row_port = 2130903062;
			public const int DecisionTreeDetailView = 2130903063;
			public const int DecisionTreeInfoView = 2130903064;
			public const int DecisionTreeListDetailView = 2130903065;
			public const int DecisionTreeListView = 2130903066;
			public const int DecisionTreeMainElementView = 2130903067;
			public const int device_name = 2130903068;
			public const int earlydetection = 2130903069;
			public const int ed_baseform_layout = 2130903070;
			public const int ed_bmi_view = 2130903071;
			public const int ed_chairtest = 2130903072;
			public const int ed_changeschema = 2130903073;
			public const int ed_citizen_detail = 2130903074;
			public const int ed_depressionscale = 2130903075;
			public const int ed_list_item = 2130903076;
			public const int ed_list_item_native = 2130903077;
			public const int ed_nutritionschema = 2130903078;
			public const int ed_painscale = 2130903079;
			public const int ed_tobs_view = 2130903080;
			public const int ed_user_list_row = 2130903081;
			public const int ed_wheelview_phone = 2130903082;
			public const int ed_wheelview_tablet = 2130903083;
			public const int event_row = 2130903084;
			public const int fall = 2130903085;
			public const int HelpDetailView = 2130903086;
			public const int HelpView = 2130903087;
			public const int item_custom_measurement = 2130903088;
			public const int item_decisiontree = 2130903264;
			public const int item_decisiontree_detail = 2130903089;
			public const int item_decisiontreelist_detail = 2130903090;
			public const int item_help_list = 2130903091;
			public const int item_wheel_phone = 2130903092;
			public const int item_wheel_tablet = 2130903093;
			public const int language_row = 2130903094;
			public const int layout_sending_data = 2130903095;
			public const int ListCustomMeasurementsView = 2130903096;
			public const int main = 2130903097;
			public const int measure_nonin = 2130903098;
			public const int measure_step_4 = 2130903099;
			public const int measure_step_4_tablet = 2130903100;
			public const int measure_step_5 = 2130903101;
			public const int measure_step_5_tablet = 2130903102;
			public const int measure_step_6 = 2130903103;
			public const int measure_step_6_tablet = 2130903104;
			public const int measure_temperature = 2130903105;
			public const int measure_wizard_phone = 2130903106;
			public const int measure_wizard_tablet = 2130903107;
			public const int measure_yesno = 2130903108;
			public const int measure_yesno_tablet = 2130903109;
			public const int measure_yesnocomment = 2130903110;
			public const int measure_yesnocomment_tablet = 2130903111;
			public const int measure_zephyr = 2130903112;
			public const int message_detail = 2130903113;
			public const int message_list = 2130903114;
			public const int message_list_tablet = 2130903115;
			public const int message_response = 2130903116;
			public const int message_response_web = 2130903117;
			public const int message_row = 2130903118;
			public const int message_row_tablet = 2130903119;
			public const int modulemenu = 2130903120;
			public const int modulemenu_list_row = 2130903121;
			public const int myglucohealth = 2130903122;
			public const int navigation_bar = 2130903123;
			public const int no_sync_data_item = 2130903124;
			public const int nonin = 2130903125;
			public const int nonindialog = 2130903126;
			public const int painscale_slider_control = 2130903127;
			public const int picklanguage = 2130903128;
			public const int postpone = 2130903129;
			public const int postpone_list_row = 2130903130;
			public const int pregnant_measure_step_abdominalpain = 2130903131;
			public const int pregnant_measure_step_abdominalpain_tablet = 2130903132;
			public const int pregnant_measure_step_doyoufeel_life = 2130903133;
			public const int pregnant_measure_step_doyoufeel_life_tablet = 2130903134;
			public const int pregnant_measure_step_headache = 2130903135;
			public const int pregnant_measure_step_headache_tablet = 2130903136;
			public const int pregnant_measure_step_sightimpairment = 2130903137;
			public const int pregnant_measure_step_sightimpairment_tablet = 2130903138;
			public const int pregnant_measurement_phone = 2130903139;
			public const int pregnant_measurement_tablet = 2130903140;
			public const int pull_to_refresh_header = 2130903141;
			public const int reminder = 2130903142;
			public const int reminder_web = 2130903143;
			public const int row_videomeetinglistmodule = 2130903144;
			public const int settings = 2130903145;
			public const int settings_detail = 2130903146;
			public const int spinner_awareness_dropdown = 2130903147;
			public const int spinner_awareness_item = 2130903148;
			public const int SplashScreen = 2130903149;
			public const int step_row = 2130903150;
			public const int step_row_phone = 2130903151;
			public const int step_row_port = 2130903152;
			public const int timerdialog = 2130903153;
			public const int todo_list_item_row = 2130903154;
			public const int todo_list_row = 2130903155;
			public const int userdomain_row = 2130903156;
			public const int VideoView = 2130903157;
			public const int VideoView_tablet = 2130903158;
			public const int view_videomeetinglistmodule = 2130903159;
			public const int web_browser = 2130903160;
			public const int weight = 2130903161;
			public const int weightdialog = 2130903162;
			public const int widget_with_badge = 2130903163;
			public const int widget_with_no_badge = 2130903164;
			public const int AttentionCitizenListView = 2130903165;
			public const int AutoFormView = 2130903166;
			public const int BloodPressure = 2130903167;
			public const int CheckedBaseLineView = 2130903168;
			public const int DecisionTreeDetailLayout = 2130903169;
			public const int DecisionTreeInfoLayout = 2130903170;
			public const int DecisionTreeListDetailLayout = 2130903171;
			public const int DecisionTreeListLayout = 2130903172;
			public const int DecisionTreeMainElementLayout = 2130903173;
			public const int EDBMIFormView = 2130903174;
			public const int EDChairTestView = 2130903175;
			public const int EDDetailCitizen = 2130903176;
			public const int EarlyDetectionDxHealthDialogWheelPhone = 2130903177;
			public const int EarlyDetectionDxHealthDialogWheelTablet = 2130903178;
			public const int ModuleMenuView = 2130903179;
			public const int Timer = 2130903181;
			public const int TimerView = 2130903182;
			public const int TobsView = 2130903183;
			public const int TypueWhActivity = 2130903184;
			public const int VideoChatPhone = 2130903185;
			public const int VideoChatTablet = 2130903186;
			public const int VideoMeetingListModule = 2130903187;
			public const int Web = 2130903188;
			public const int Weight = 2130903189;
			public const int WeightDialog = 2130903190;
			public const int WheelItemPhone = 2130903191;
			public const int WheelItemTablet = 2130903192;
			public const int activity_measure_wizard = 2130903193;
			public const int activity_measure_wizard_tablet = 2130903194;
			public const int activity_splashscreen = 2130903195;
			public const int audio_file_list = 2130903196;
			public const int dialog_noninModal = 2130903197;
			public const int fragment_healthdata_bloodpressure = 2130903198;
			public const int fragment_healthdata_weight = 2130903199;
			public const int help_detail_view = 2130903200;
			public const int help_view = 2130903201;
			public const int home_view = 2130903202;
			public const int message_detail_view = 2130903203;
			public const int message_list_view_phone = 2130903204;
			public const int message_list_view_tablet = 2130903205;
			public const int message_response_view = 2130903206;
			public const int pain_scale_view = 2130903207;
			public const int reminder_view = 2130903208;
			public const int screen_measure_landscape = 2130903209;
			public const int screen_measure_portrait = 2130903210;
			public const int screen_mygluco = 2130903211;
			public const int user_material_join_password = 2130903212;
			public const int view_ask_language = 2130903213;
			public const int view_breath_question = 2130903214;
			public const int view_breath_question_tablet = 2130903215;
			public const int view_cough_question = 2130903216;
			public const int view_cough_question_tablet = 2130903217;
			public const int view_feel_worse_question = 2130903218;
			public const int view_feel_worse_question_tablet = 2130903219;
			public const int view_headache_question = 2130903220;
			public const int view_headache_question_tablet = 2130903221;
			public const int view_measure_fev1 = 2130903222;
			public const int view_measure_heartrate = 2130903223;
			public const int view_measure_temperature = 2130903224;
			public const int view_painSlider = 2130903225;
			public const int view_pain_question = 2130903226;
			public const int view_pain_question_tablet = 2130903227;
			public const int view_setting = 2130903228;
			public const int view_setting_detail = 2130903229;
			public const int view_sight_question = 2130903230;
			public const int view_sight_question_tablet = 2130903231;
			public const int view_spit_question = 2130903232;
			public const int view_spit_question_tablet = 2130903233;
			public const int view_splash = 2130903234;
			public const int view_wheels = 2130903235;
			public const int widget_care = 2130903236;
			public const int wizard_measure_pregnant = 2130903237;
			public const int wizard_measure_pregnant_tablet = 2130903238;
			public const int zephyr = 2130903239;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class String
		{
			public const int ApplicationName = 2131099687;
			public const int Hello = 2131099686;
			public const int auth_google_play_services_client_facebook_display_name = 2131099649;
			public const int auth_google_play_services_client_google_display_name = 2131099648;
			public const int common_android_wear_notification_needs_update_text = 2131099652;
			public const int common_android_wear_update_text = 2131099665;
			public const int common_android_wear_update_title = 2131099663;
			public const int common_google_play_services_api_unavailable_text = 2131099677;
			public const int common_google_play_services_enable_button = 2131099661;
			public const int common_google_play_services_enable_text = 2131099660;
			public const int common_google_play_services_enable_title = 2131099659;
			public const int common_google_play_services_error_notification_requested_by_msg = 2131099654;
			public const int common_google_play_services_install_button = 2131099658;
			public const int common_google_play_services_install_text_phone = 2131099656;
			public const int common_google_play_services_install_text_tablet = 2131099657;
			public const int common_google_play_services_install_title = 2131099655;
			public const int common_google_play_services_invalid_account_text = 2131099671;
			public const int common_google_play_services_invalid_account_title = 2131099670;
			public const int common_google_play_services_needs_enabling_title = 2131099653;
			public const int common_google_play_services_network_error_text = 2131099669;
			public const int common_google_play_services_network_error_title = 2131099668;
			public const int common_google_play_services_notification_needs_update_title = 2131099651;
			public const int common_google_play_services_notification_ticker = 2131099650;
			public const int common_google_play_services_sign_in_failed_text = 2131099679;
			public const int common_google_play_services_sign_in_failed_title = 2131099678;
			public const int common_google_play_services_unknown_issue = 2131099672;
			public const int common_google_play_services_unsupported_text = 2131099674;
			public const int common_google_play_services_unsupported_title = 2131099673;
			public const int common_google_play_services_update_button = 2131099675;
			public const int common_google_play_services_update_text = 2131099664;
			public const int common_google_play_services_update_title = 2131099662;
			public const int common_google_play_services_updating_text = 2131099667;
			public const int common_google_play_services_updating_title = 2131099666;
			public const int common_open_on_phone = 2131099676;
			public const int common_signin_button_text = 2131099680;
			public const int common_signin_button_text_long = 2131099681;
			public const int pull_to_refresh_pull_label = 2131099682;
			public const int pull_to_refresh_refreshing_label = 2131099684;
			public const int pull_to_refresh_release_label = 2131099683;
			public const int pull_to_refresh_tap_label = 2131099685;
			public const int Cancel = 2131099688;
			public const int ManualBloodTextTitle = 2131099689;
			public const int ManualWeightTextTitle = 2131099690;
			public const int Next = 2131099691;
			public const int NotValid = 2131099692;
			public const int Ok = 2131099693;
			public const int UrlNotRecognized = 2131099694;
			public const int sendStr = 2131099695;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public partial class Style
		{
			public const int BaseDialogTitle = 2131361847;
			public const int BaseListSeperatorLine = 2131361878;
			public const int BaseMeasurementLabel = 2131361804;
			public const int BaseMessageDetailHeadingLabel = 2131361816;
			public const int BaseMessageDetailText = 2131361819;
			public const int BaseMessageLabel = 2131361807;
			public const int BaseMessageTextLabel = 2131361813;
			public const int BaseMessageTimeLabel = 2131361810;
			public const int BaseMoreButton_Phone = 2131361855;
			public const int BaseMoreButton_Tablet = 2131361856;
			public const int BaseNavBar = 2131361871;
			public const int BaseNavBarBackButton = 2131361868;
			public const int BaseNavBarLine = 2131361875;
			public const int BaseNavBarPostponeButton = 2131361863;
			public const int BaseNavBarTitle = 2131361801;
			public const int BasePageFooter = 2131361798;
			public const int BasePageTitle = 2131361795;
			public const int BaseReminderLabel = 2131361825;
			public const int BaseTemperatureLabel = 2131361822;
			public const int BaseUserAndServerInfoLabel = 2131361792;
			public const int BaseWizardButton = 2131361889;
			public const int BaseYesNoButton = 2131361852;
			public const int BaseYesNoButton_Phone = 2131361853;
			public const int BaseYesNoButton_Tablet = 2131361854;
			public const int CustomCheckBox = 2131361845;
			public const int CustomDialogTitle = 2131361846;
			public const int CustomSeekBar = 2131361930;
			public const int DialogTheme = 2131361842;
			public const int DialogTitle_Phone = 2131361848;
			public const int DialogTitle_Tablet = 2131361849;
			public const int FallButtonStyle = 2131361929;
			public const int ListSeperatorLine_Phone = 2131361879;
			public const int ListSeperatorLine_Tablet = 2131361880;
			public const int MainPage_Theme_Phone = 2131361883;
			public const int MainPage_Theme_Tablet_Landscape = 2131361885;
			public const int MainPage_Theme_Tablet_Portrait = 2131361884;
			public const int MainPage_TitleBar_Phone = 2131361922;
			public const int MainPage_TitleBar_Tablet_Landscape = 2131361923;
			public const int MainPage_TitleBar_Tablet_Portrait = 2131361924;
			public const int MainPage_TitleBarButton_Phone = 2131361925;
			public const int MainPage_TitleBarButton_Tablet_Landscape = 2131361926;
			public const int MainPage_TitleBarButton_Tablet_Portrait = 2131361927;
			public const int MeasurementDialogTheme = 2131361843;
			public const int MeasurementLabel_Phone = 2131361805;
			public const int MeasurementLabel_Tablet = 2131361806;
			public const int MessageDetailHeadingLabel_Phone = 2131361817;
			public const int MessageDetailHeadingLabel_Tablet = 2131361818;
			public const int MessageDetailText_Phone = 2131361821;
			public const int MessageDetailText_Tablet = 2131361820;
			public const int MessageLabel_Phone = 2131361808;
			public const int MessageLabel_Tablet = 2131361809;
			public const int MessageTextLabel_Phone = 2131361814;
			public const int MessageTextLabel_Tablet = 2131361815;
			public const int MessageTimeLabel_Phone = 2131361811;
			public const int MessageTimeLabel_Tablet = 2131361812;
			public const int MoreButton_Phone = 2131361861;
			public const int MoreButton_Tablet = 2131361862;
			public const int MyActionBarTheme = 2131361928;
			public const int NavBackBarButton_Phone = 2131361869;
			public const int NavBackBarButton_Tablet = 2131361870;
			public const int NavBar_Phone = 2131361872;
			public const int NavBar_Tablet_Landscape = 2131361874;
			public const int NavBar_Tablet_Portrait = 2131361873;
			public const int NavBarLine_Phone = 2131361876;
			public const int NavBarLine_Tablet = 2131361877;
			public const int NavBarPostponeButton_Phone = 2131361864;
			public const int NavBarPostponeButton_Tablet = 2131361865;
			public const int NavBarTitle_Phone = 2131361802;
			public const int NavBarTitle_Tablet = 2131361803;
			public const int NoButton_Phone = 2131361859;
			public const int NoButton_Tablet = 2131361860;
			public const int PageFooter_Phone = 2131361799;
			public const int PageFooter_Tablet = 2131361800;
			public const int PageTitle_Phone = 2131361796;
			public const int PageTitle_Tablet = 2131361797;
			public const int PencilIconStyle_Phone = 2131361866;
			public const int PencilIconStyle_Tablet = 2131361867;
			public const int PleaseWaitTitle_Phone = 2131361850;
			public const int PleaseWaitTitle_Tablet = 2131361851;
			public const int PostPoneDialog_Phone = 2131361881;
			public const int PostPoneDialog_Tablet = 2131361882;
			public const int RadioButton = 2131361844;
			public const int ReminderDescriptionHeadingLabel_Phone = 2131361828;
			public const int ReminderDescriptionHeadingLabel_Tablet = 2131361829;
			public const int ReminderDescriptionLabel_Phone = 2131361836;
			public const int ReminderDescriptionLabel_Tablet = 2131361837;
			public const int ReminderEventNameLabel_Phone = 2131361838;
			public const int ReminderEventNameLabel_Tablet = 2131361839;
			public const int ReminderFeedbackLabel_Phone = 2131361840;
			public const int ReminderFeedbackLabel_Tablet = 2131361841;
			public const int ReminderFromToHeadingLabel_Phone = 2131361831;
			public const int ReminderFromToHeadingLabel_Tablet = 2131361830;
			public const int ReminderFromToLabel_Phone = 2131361833;
			public const int ReminderFromToLabel_Tablet = 2131361832;
			public const int ReminderLocationHeadingLabel_Phone = 2131361826;
			public const int ReminderLocationHeadingLabel_Tablet = 2131361827;
			public const int ReminderLocationLabel_Phone = 2131361834;
			public const int ReminderLocationLabel_Tablet = 2131361835;
			public const int TemperatureLabel_Phone = 2131361823;
			public const int TemperatureLabel_Tablet = 2131361824;
			public const int Theme_Splash = 2131361931;
			public const int UserAndServerInfoLabel_Phone = 2131361793;
			public const int UserAndServerInfoLabel_Tablet = 2131361794;
			public const int Wizard_BaseNavBarBackButton = 2131361886;
			public const int Wizard_BottomButton_Phone = 2131361919;
			public const int Wizard_BottomButton_Tablet = 2131361918;
			public const int Wizard_Button_Phone = 2131361917;
			public const int Wizard_Button_Tablet = 2131361916;
			public const int Wizard_MajorEditText_Phone = 2131361906;
			public const int Wizard_MajorEditText_Tablet = 2131361907;
			public const int Wizard_MajorText_Phone = 2131361902;
			public const int Wizard_MajorText_Tablet = 2131361903;
			public const int Wizard_NavBackBarButton_Phone = 2131361887;
			public const int Wizard_NavBackBarButton_Tablet = 2131361888;
			public const int Wizard_NextButton_Phone = 2131361894;
			public const int Wizard_NextButton_Tablet = 2131361895;
			public const int Wizard_NoButton_Phone = 2131361897;
			public const int Wizard_NoButton_Tablet = 2131361899;
			public const int Wizard_PlusMinus_Phone = 2131361900;
			public const int Wizard_PlusMinus_Tablet = 2131361901;
			public const int Wizard_Question_Phone = 2131361908;
			public const int Wizard_Question_Tablet = 2131361909;
			public const int Wizard_Question2_Phone = 2131361910;
			public const int Wizard_Question2_Tablet = 2131361911;
			public const int Wizard_SaveButton_Phone = 2131361890;
			public const int Wizard_SaveButton_Tablet = 2131361891;
			public const int Wizard_StartButton_Phone = 2131361892;
			public const int Wizard_StartButton_Tablet = 2131361893;
			public const int Wizard_StatusText_Phone = 2131361904;
			public const int Wizard_StatusText_Tablet = 2131361905;
			public const int Wizard_StepText_Phone = 2131361914;
			public const int Wizard_StepText_Tablet = 2131361915;
			public const int Wizard_Title_Phone = 2131361912;
			public const int Wizard_Title_Tablet = 2131361913;
			public const int Wizard_YesButton_Phone = 2131361896;
			public const int Wizard_YesButton_Tablet = 2131361898;
			public const int Wizard_YesNoButton_Phone = 2131361921;
			public const int Wizard_YesNoButton_Tablet = 2131361920;
			public const int YesButton_Phone = 2131361857;
			public const int YesButton_Tablet = 2131361858;
			public const int ApolloDialogTheme = 2131361932;
			public const int AppTheme_Default_Main_Phone = 2131361933;
			public const int AppTheme_Default_Main_Tablet = 2131361934;
			public const int ColorScheme_Event_Default_NoActionBar = 2131361935;
			public const int ColorScheme_Event_Default_NoActionBar_Fullscreen = 2131361936;
			public const int DarkTheme = 2131361937;
			public const int DarkTheme_Tablet = 2131361938;
			public const int NoBorderDialogTheme = 2131361939;
			public const int ObvaTecTheme = 2131361940;
			public const int ObvaTecTheme_mq400 = 2131361941;
			public const int ObvaTecTheme_mq600 = 2131361942;
			public const int ObvaTecTheme_mq768 = 2131361943;
			public const int Theme_ObvaTec_phone = 2131361944;
			public const int Theme_ObvaTec_tablet = 2131361945;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		public partial class Xml
		{
			public const int file_paths = 2131034112;
			public const int keyboard2 = 2131034113;
			public const int widget_care = 2131034114;
			public const int ImperialWeightKeyboard = 2131034115;
			
			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml()
			{
			}
		}
	}
	
	public partial class Resource
	{
		
		public partial class Styleable
		{
			public static int[] LoadingImageView = new int[] {
					2130771968,
					2130771969,
					2130771970};
			
			public const int LoadingImageView_circleCrop = 2;
			public const int LoadingImageView_imageAspectRatio = 1;
			public const int LoadingImageView_imageAspectRatioAdjust = 0;
			
			public static int[] MvxBinding = new int[] {
					2130772025,
					2130772026};
			
			public const int MvxBinding_MvxBind = 0;
			public const int MvxBinding_MvxLang = 1;
			
			public static int[] MvxControl = new int[] {
					2130772027};
			
			public const int MvxControl_MvxTemplate = 0;
			
			public static int[] MvxImageView = new int[] {
					2130772030};
			
			public const int MvxImageView_MvxSource = 0;
			
			public static int[] MvxListView = new int[] {
					2130772028,
					2130772029};
			
			public const int MvxListView_MvxDropDownItemTemplate = 1;
			public const int MvxListView_MvxItemTemplate = 0;
			
			public static int[] PullToRefresh = new int[] {
					2130771971,
					2130771972,
					2130771973,
					2130771974};
			
			public const int PullToRefresh_adapterViewBackground = 0;
			public const int PullToRefresh_headerBackground = 1;
			public const int PullToRefresh_headerTextColor = 2;
			public const int PullToRefresh_mode = 3;
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
