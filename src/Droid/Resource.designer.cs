#pragma warning disable 1591

namespace RalreLor.Droid {
	public partial class Resource {
		
		public class Animation {
			
			// aapt resource value: 0x7f010000
			public const int fade_end = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int slide_in_from_right = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int slide_out_to_left = 2130771970;
			
			// aapt resource value: 0x7f010003
			public const int transition_fadein = 2130771971;
			
			// aapt resource value: 0x7f010004
			public const int transition_fadeout = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int transition_slideup = 2130771973;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public class Attribute {
			
			// aapt resource value: 0x7f030000
			public const int actionBarSize = 2130903040;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Color {
			
			// aapt resource value: 0x7f050000
			public const int nmlblackcolor = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int nmlc_darkgrey_alpha = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int NMLColorGrey = 2131034114;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7f070000
			public const int actionbar_background = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int actionbar_bg = 2131165185;
			
			// aapt resource value: 0x7f070002
			public const int actionbar_shadow = 2131165186;
			
			// aapt resource value: 0x7f070003
			public const int album_artwork_placeholder = 2131165187;
			
			// aapt resource value: 0x7f070004
			public const int albumplaceholder = 2131165188;
			
			// aapt resource value: 0x7f070005
			public const int cover_default = 2131165189;
			
			// aapt resource value: 0x7f070006
			public const int Default_Cover = 2131165190;
			
			// aapt resource value: 0x7f070007
			public const int Details_DefaultImage = 2131165191;
			
			// aapt resource value: 0x7f070008
			public const int dialog_background = 2131165192;
			
			// aapt resource value: 0x7f070009
			public const int dialog_full_transparent = 2131165193;
			
			// aapt resource value: 0x7f07000a
			public const int EdgesSquare = 2131165194;
			
			// aapt resource value: 0x7f07000b
			public const int GEOImg_Africa = 2131165195;
			
			// aapt resource value: 0x7f07000c
			public const int GEOImg_Americas = 2131165196;
			
			// aapt resource value: 0x7f07000d
			public const int GEOImg_Asia = 2131165197;
			
			// aapt resource value: 0x7f07000e
			public const int GEOImg_Europe = 2131165198;
			
			// aapt resource value: 0x7f07000f
			public const int GEOImg_Oceania = 2131165199;
			
			// aapt resource value: 0x7f070010
			public const int headerbg = 2131165200;
			
			// aapt resource value: 0x7f070011
			public const int MenuIconBrowse = 2131165201;
			
			// aapt resource value: 0x7f070012
			public const int MenuIconBrowseS = 2131165202;
			
			// aapt resource value: 0x7f070013
			public const int MenuIconHome = 2131165203;
			
			// aapt resource value: 0x7f070014
			public const int MenuIconHomeS = 2131165204;
			
			// aapt resource value: 0x7f070015
			public const int MenuIconOthers = 2131165205;
			
			// aapt resource value: 0x7f070016
			public const int MenuIconOthersS = 2131165206;
			
			// aapt resource value: 0x7f070017
			public const int MenuIconPlaylist = 2131165207;
			
			// aapt resource value: 0x7f070018
			public const int MenuIconPlaylistS = 2131165208;
			
			// aapt resource value: 0x7f070019
			public const int MenuIconSearch = 2131165209;
			
			// aapt resource value: 0x7f07001a
			public const int MenuIconSearchS = 2131165210;
			
			// aapt resource value: 0x7f07001b
			public const int nml_bg_overshadow_left = 2131165211;
			
			// aapt resource value: 0x7f07001c
			public const int no_content_available = 2131165212;
			
			// aapt resource value: 0x7f07001d
			public const int no_cover = 2131165213;
			
			// aapt resource value: 0x7f07001e
			public const int nowplayingloading = 2131165214;
			
			// aapt resource value: 0x7f07001f
			public const int placeholder_square = 2131165215;
			
			// aapt resource value: 0x7f070020
			public const int rounded_fullwidth = 2131165216;
			
			// aapt resource value: 0x7f070021
			public const int selberio_blank_album = 2131165217;
			
			// aapt resource value: 0x7f070022
			public const int SELBERIO_Logo = 2131165218;
			
			// aapt resource value: 0x7f070023
			public const int SELBERIOBlackAlphaBackground = 2131165219;
			
			// aapt resource value: 0x7f070024
			public const int SELBERIOColorOvershadowWhite = 2131165220;
			
			// aapt resource value: 0x7f070025
			public const int ShapeDialog = 2131165221;
			
			// aapt resource value: 0x7f070026
			public const int transparent = 2131165222;
			
			// aapt resource value: 0x7f070027
			public const int white_100 = 2131165223;
			
			// aapt resource value: 0x7f070028
			public const int britishisles = 2131165224;
			
			// aapt resource value: 0x7f070029
			public const int centraleurope = 2131165225;
			
			// aapt resource value: 0x7f07002a
			public const int nordic = 2131165226;
			
			// aapt resource value: 0x7f07002b
			public const int northamerica = 2131165227;
			
			// aapt resource value: 0x7f07002c
			public const int latinamerica = 2131165228;
			
			// aapt resource value: 0x7f07002d
			public const int eastasia = 2131165229;
			
			// aapt resource value: 0x7f07002e
			public const int southasia = 2131165230;
			
			// aapt resource value: 0x7f07002f
			public const int westafrica = 2131165231;
			
			// aapt resource value: 0x7f070030
			public const int southernafrica = 2131165232;
			
			// aapt resource value: 0x7f070031
			public const int australia = 2131165233;
			
			// aapt resource value: 0x7f070032
			public const int pacificislands = 2131165234;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			// aapt resource value: 0x7f0800a0
			public const int action0 = 2131230880;
			
			// aapt resource value: 0x7f0800b2
			public const int actions = 2131230898;
			
			// aapt resource value: 0x7f0800a1
			public const int action_bar = 2131230881;
			
			// aapt resource value: 0x7f0800a2
			public const int action_bar_activity_content = 2131230882;
			
			// aapt resource value: 0x7f0800a3
			public const int action_bar_container = 2131230883;
			
			// aapt resource value: 0x7f0800a4
			public const int action_bar_root = 2131230884;
			
			// aapt resource value: 0x7f0800a5
			public const int action_bar_spinner = 2131230885;
			
			// aapt resource value: 0x7f0800a6
			public const int action_bar_subtitle = 2131230886;
			
			// aapt resource value: 0x7f0800a7
			public const int action_bar_title = 2131230887;
			
			// aapt resource value: 0x7f0800a8
			public const int action_container = 2131230888;
			
			// aapt resource value: 0x7f0800a9
			public const int action_context_bar = 2131230889;
			
			// aapt resource value: 0x7f0800aa
			public const int action_divider = 2131230890;
			
			// aapt resource value: 0x7f0800ab
			public const int action_image = 2131230891;
			
			// aapt resource value: 0x7f0800ac
			public const int action_menu_divider = 2131230892;
			
			// aapt resource value: 0x7f0800ad
			public const int action_menu_presenter = 2131230893;
			
			// aapt resource value: 0x7f0800ae
			public const int action_mode_bar = 2131230894;
			
			// aapt resource value: 0x7f0800af
			public const int action_mode_bar_stub = 2131230895;
			
			// aapt resource value: 0x7f0800b0
			public const int action_mode_close_button = 2131230896;
			
			// aapt resource value: 0x7f0800b1
			public const int action_text = 2131230897;
			
			// aapt resource value: 0x7f0800b3
			public const int activity_chooser_view_content = 2131230899;
			
			// aapt resource value: 0x7f0800b4
			public const int add = 2131230900;
			
			// aapt resource value: 0x7f0800b5
			public const int adjust_height = 2131230901;
			
			// aapt resource value: 0x7f0800b6
			public const int adjust_width = 2131230902;
			
			// aapt resource value: 0x7f0800b7
			public const int albumCover = 2131230903;
			
			// aapt resource value: 0x7f0800b8
			public const int albumHeaderView = 2131230904;
			
			// aapt resource value: 0x7f080001
			public const int AlbumText = 2131230721;
			
			// aapt resource value: 0x7f0800b9
			public const int alertTitle = 2131230905;
			
			// aapt resource value: 0x7f0800ba
			public const int all = 2131230906;
			
			// aapt resource value: 0x7f080000
			public const int ALT = 2131230720;
			
			// aapt resource value: 0x7f0800bb
			public const int always = 2131230907;
			
			// aapt resource value: 0x7f0800bc
			public const int async = 2131230908;
			
			// aapt resource value: 0x7f080002
			public const int AudioPlayerMainContainer = 2131230722;
			
			// aapt resource value: 0x7f0800bd
			public const int auto = 2131230909;
			
			// aapt resource value: 0x7f0800be
			public const int back_menu = 2131230910;
			
			// aapt resource value: 0x7f0800bf
			public const int beginning = 2131230911;
			
			// aapt resource value: 0x7f0800c0
			public const int blocking = 2131230912;
			
			// aapt resource value: 0x7f0800c1
			public const int bottom = 2131230913;
			
			// aapt resource value: 0x7f0800c2
			public const int browser_actions_header_text = 2131230914;
			
			// aapt resource value: 0x7f0800c3
			public const int browser_actions_menu_item_icon = 2131230915;
			
			// aapt resource value: 0x7f0800c4
			public const int browser_actions_menu_item_text = 2131230916;
			
			// aapt resource value: 0x7f0800c5
			public const int browser_actions_menu_items = 2131230917;
			
			// aapt resource value: 0x7f0800c6
			public const int browser_actions_menu_view = 2131230918;
			
			// aapt resource value: 0x7f0800c7
			public const int btnAlertOK = 2131230919;
			
			// aapt resource value: 0x7f080003
			public const int BtnCodeActivation = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int BtnConfirmBack = 2131230724;
			
			// aapt resource value: 0x7f0800c8
			public const int btnConfirmCancel = 2131230920;
			
			// aapt resource value: 0x7f0800c9
			public const int btnConfirmOK = 2131230921;
			
			// aapt resource value: 0x7f080005
			public const int BtnCreateAccount = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int BtnCreateAccountCancel = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int BtnCreateAccountOther = 2131230727;
			
			// aapt resource value: 0x7f0800ca
			public const int btnCreateCancel = 2131230922;
			
			// aapt resource value: 0x7f0800cb
			public const int btnCreateSave = 2131230923;
			
			// aapt resource value: 0x7f0800cc
			public const int btnEmptyCancel = 2131230924;
			
			// aapt resource value: 0x7f0800cd
			public const int btnMainCancel = 2131230925;
			
			// aapt resource value: 0x7f0800ce
			public const int btnMainCreate = 2131230926;
			
			// aapt resource value: 0x7f080008
			public const int BtnMainForgotPassword = 2131230728;
			
			// aapt resource value: 0x7f080009
			public const int BtnMainLogin = 2131230729;
			
			// aapt resource value: 0x7f08000a
			public const int BtnMainPreviewNML = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int BtnMainSignUp = 2131230731;
			
			// aapt resource value: 0x7f0800cf
			public const int btnNext = 2131230927;
			
			// aapt resource value: 0x7f08000c
			public const int BtnOthersLogout = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int BtnPassReset = 2131230733;
			
			// aapt resource value: 0x7f0800d0
			public const int btnPasswordCancel = 2131230928;
			
			// aapt resource value: 0x7f0800d1
			public const int btnPasswordConfirm = 2131230929;
			
			// aapt resource value: 0x7f0800d2
			public const int btnPlay = 2131230930;
			
			// aapt resource value: 0x7f0800d3
			public const int btnPrevious = 2131230931;
			
			// aapt resource value: 0x7f0800d4
			public const int btnRepeat = 2131230932;
			
			// aapt resource value: 0x7f0800d5
			public const int btnShuffle = 2131230933;
			
			// aapt resource value: 0x7f08000e
			public const int ButtonLater = 2131230734;
			
			// aapt resource value: 0x7f08000f
			public const int ButtonOK = 2131230735;
			
			// aapt resource value: 0x7f0800d6
			public const int buttonPanel = 2131230934;
			
			// aapt resource value: 0x7f080010
			public const int ButtonWarningViewOK = 2131230736;
			
			// aapt resource value: 0x7f080011
			public const int ButtonWelcomeViewOK = 2131230737;
			
			// aapt resource value: 0x7f0800d7
			public const int cancel_action = 2131230935;
			
			// aapt resource value: 0x7f0800d8
			public const int cat_artwork1 = 2131230936;
			
			// aapt resource value: 0x7f0800d9
			public const int cat_artwork10 = 2131230937;
			
			// aapt resource value: 0x7f0800da
			public const int cat_artwork11 = 2131230938;
			
			// aapt resource value: 0x7f0800db
			public const int cat_artwork12 = 2131230939;
			
			// aapt resource value: 0x7f0800dc
			public const int cat_artwork2 = 2131230940;
			
			// aapt resource value: 0x7f0800dd
			public const int cat_artwork3 = 2131230941;
			
			// aapt resource value: 0x7f0800de
			public const int cat_artwork4 = 2131230942;
			
			// aapt resource value: 0x7f0800df
			public const int cat_artwork5 = 2131230943;
			
			// aapt resource value: 0x7f0800e0
			public const int cat_artwork6 = 2131230944;
			
			// aapt resource value: 0x7f0800e1
			public const int cat_artwork7 = 2131230945;
			
			// aapt resource value: 0x7f0800e2
			public const int cat_artwork8 = 2131230946;
			
			// aapt resource value: 0x7f0800e3
			public const int cat_artwork9 = 2131230947;
			
			// aapt resource value: 0x7f0800e4
			public const int cat_label1 = 2131230948;
			
			// aapt resource value: 0x7f0800e5
			public const int cat_label10 = 2131230949;
			
			// aapt resource value: 0x7f0800e6
			public const int cat_label11 = 2131230950;
			
			// aapt resource value: 0x7f0800e7
			public const int cat_label12 = 2131230951;
			
			// aapt resource value: 0x7f0800e8
			public const int cat_label2 = 2131230952;
			
			// aapt resource value: 0x7f0800e9
			public const int cat_label3 = 2131230953;
			
			// aapt resource value: 0x7f0800ea
			public const int cat_label4 = 2131230954;
			
			// aapt resource value: 0x7f0800eb
			public const int cat_label5 = 2131230955;
			
			// aapt resource value: 0x7f0800ec
			public const int cat_label6 = 2131230956;
			
			// aapt resource value: 0x7f0800ed
			public const int cat_label7 = 2131230957;
			
			// aapt resource value: 0x7f0800ee
			public const int cat_label8 = 2131230958;
			
			// aapt resource value: 0x7f0800ef
			public const int cat_label9 = 2131230959;
			
			// aapt resource value: 0x7f0800f0
			public const int cat_layout1 = 2131230960;
			
			// aapt resource value: 0x7f0800f1
			public const int cat_layout10 = 2131230961;
			
			// aapt resource value: 0x7f0800f2
			public const int cat_layout11 = 2131230962;
			
			// aapt resource value: 0x7f0800f3
			public const int cat_layout12 = 2131230963;
			
			// aapt resource value: 0x7f0800f4
			public const int cat_layout2 = 2131230964;
			
			// aapt resource value: 0x7f0800f5
			public const int cat_layout3 = 2131230965;
			
			// aapt resource value: 0x7f0800f6
			public const int cat_layout4 = 2131230966;
			
			// aapt resource value: 0x7f0800f7
			public const int cat_layout5 = 2131230967;
			
			// aapt resource value: 0x7f0800f8
			public const int cat_layout6 = 2131230968;
			
			// aapt resource value: 0x7f0800f9
			public const int cat_layout7 = 2131230969;
			
			// aapt resource value: 0x7f0800fa
			public const int cat_layout8 = 2131230970;
			
			// aapt resource value: 0x7f0800fb
			public const int cat_layout9 = 2131230971;
			
			// aapt resource value: 0x7f080013
			public const int CellDataLayout = 2131230739;
			
			// aapt resource value: 0x7f080014
			public const int CellImage = 2131230740;
			
			// aapt resource value: 0x7f080015
			public const int CellText = 2131230741;
			
			// aapt resource value: 0x7f0800fc
			public const int center = 2131230972;
			
			// aapt resource value: 0x7f0800fd
			public const int center_horizontal = 2131230973;
			
			// aapt resource value: 0x7f0800fe
			public const int center_vertical = 2131230974;
			
			// aapt resource value: 0x7f0800ff
			public const int checkbox = 2131230975;
			
			// aapt resource value: 0x7f080100
			public const int chronometer = 2131230976;
			
			// aapt resource value: 0x7f080101
			public const int clip_horizontal = 2131230977;
			
			// aapt resource value: 0x7f080102
			public const int clip_vertical = 2131230978;
			
			// aapt resource value: 0x7f080103
			public const int collapseActionView = 2131230979;
			
			// aapt resource value: 0x7f080104
			public const int container = 2131230980;
			
			// aapt resource value: 0x7f080105
			public const int containerAudioSettingsLow = 2131230981;
			
			// aapt resource value: 0x7f080106
			public const int containerAudioSettingsPremium = 2131230982;
			
			// aapt resource value: 0x7f080107
			public const int containerAudioSettingsStandard = 2131230983;
			
			// aapt resource value: 0x7f080016
			public const int ContainerPlayerButtons = 2131230742;
			
			// aapt resource value: 0x7f080017
			public const int ContainerPlayerProgress = 2131230743;
			
			// aapt resource value: 0x7f080018
			public const int ContainerTrackDetail = 2131230744;
			
			// aapt resource value: 0x7f080019
			public const int ContainerTrackDetails = 2131230745;
			
			// aapt resource value: 0x7f08001a
			public const int FUNCTION = 2131230746;
			
			// aapt resource value: 0x7f080012
			public const int CTRL = 2131230738;
			
			// aapt resource value: 0x7f080108
			public const int content = 2131230984;
			
			// aapt resource value: 0x7f080109
			public const int contentPanel = 2131230985;
			
			// aapt resource value: 0x7f08010a
			public const int coordinator = 2131230986;
			
			// aapt resource value: 0x7f08010b
			public const int custom = 2131230987;
			
			// aapt resource value: 0x7f08010c
			public const int customPanel = 2131230988;
			
			// aapt resource value: 0x7f08010d
			public const int dark = 2131230989;
			
			// aapt resource value: 0x7f08010e
			public const int decor_content_parent = 2131230990;
			
			// aapt resource value: 0x7f08010f
			public const int default_activity_button = 2131230991;
			
			// aapt resource value: 0x7f080110
			public const int descAudioSettingsLow = 2131230992;
			
			// aapt resource value: 0x7f080111
			public const int descAudioSettingsPremium = 2131230993;
			
			// aapt resource value: 0x7f080112
			public const int descAudioSettingsStandard = 2131230994;
			
			// aapt resource value: 0x7f080113
			public const int design_bottom_sheet = 2131230995;
			
			// aapt resource value: 0x7f080114
			public const int design_menu_item_action_area = 2131230996;
			
			// aapt resource value: 0x7f080115
			public const int design_menu_item_action_area_stub = 2131230997;
			
			// aapt resource value: 0x7f080116
			public const int design_menu_item_text = 2131230998;
			
			// aapt resource value: 0x7f080117
			public const int design_navigation_view = 2131230999;
			
			// aapt resource value: 0x7f080118
			public const int disableHome = 2131231000;
			
			// aapt resource value: 0x7f080119
			public const int edit_query = 2131231001;
			
			// aapt resource value: 0x7f08011a
			public const int end = 2131231002;
			
			// aapt resource value: 0x7f08011b
			public const int end_padder = 2131231003;
			
			// aapt resource value: 0x7f08011c
			public const int enterAlways = 2131231004;
			
			// aapt resource value: 0x7f08011d
			public const int enterAlwaysCollapsed = 2131231005;
			
			// aapt resource value: 0x7f08011e
			public const int exitUntilCollapsed = 2131231006;
			
			// aapt resource value: 0x7f08011f
			public const int expand_activities_button = 2131231007;
			
			// aapt resource value: 0x7f080120
			public const int expanded_menu = 2131231008;
			
			// aapt resource value: 0x7f080121
			public const int fa_artwork = 2131231009;
			
			// aapt resource value: 0x7f080122
			public const int fa_artwork1 = 2131231010;
			
			// aapt resource value: 0x7f080123
			public const int fa_artwork2 = 2131231011;
			
			// aapt resource value: 0x7f080124
			public const int fa_artwork3 = 2131231012;
			
			// aapt resource value: 0x7f080125
			public const int fa_artwork4 = 2131231013;
			
			// aapt resource value: 0x7f080126
			public const int fa_artwork5 = 2131231014;
			
			// aapt resource value: 0x7f080127
			public const int fa_artwork6 = 2131231015;
			
			// aapt resource value: 0x7f080128
			public const int fa_artwork7 = 2131231016;
			
			// aapt resource value: 0x7f080129
			public const int fa_artwork8 = 2131231017;
			
			// aapt resource value: 0x7f08012a
			public const int fa_artwork9 = 2131231018;
			
			// aapt resource value: 0x7f08012b
			public const int fa_label = 2131231019;
			
			// aapt resource value: 0x7f08012c
			public const int fa_label1 = 2131231020;
			
			// aapt resource value: 0x7f08012d
			public const int fa_label2 = 2131231021;
			
			// aapt resource value: 0x7f08012e
			public const int fa_label3 = 2131231022;
			
			// aapt resource value: 0x7f08012f
			public const int fa_label4 = 2131231023;
			
			// aapt resource value: 0x7f080130
			public const int fa_label5 = 2131231024;
			
			// aapt resource value: 0x7f080131
			public const int fa_label6 = 2131231025;
			
			// aapt resource value: 0x7f080132
			public const int fa_label7 = 2131231026;
			
			// aapt resource value: 0x7f080133
			public const int fa_label8 = 2131231027;
			
			// aapt resource value: 0x7f080134
			public const int fa_label9 = 2131231028;
			
			// aapt resource value: 0x7f080135
			public const int fa_layout1 = 2131231029;
			
			// aapt resource value: 0x7f080136
			public const int fa_layout2 = 2131231030;
			
			// aapt resource value: 0x7f080137
			public const int fa_layout3 = 2131231031;
			
			// aapt resource value: 0x7f080138
			public const int fa_layout4 = 2131231032;
			
			// aapt resource value: 0x7f080139
			public const int fa_layout5 = 2131231033;
			
			// aapt resource value: 0x7f08013a
			public const int fa_layout6 = 2131231034;
			
			// aapt resource value: 0x7f08013b
			public const int fa_layout7 = 2131231035;
			
			// aapt resource value: 0x7f08013c
			public const int fa_layout8 = 2131231036;
			
			// aapt resource value: 0x7f08013d
			public const int fa_layout9 = 2131231037;
			
			// aapt resource value: 0x7f08013e
			public const int fill = 2131231038;
			
			// aapt resource value: 0x7f08013f
			public const int fill_horizontal = 2131231039;
			
			// aapt resource value: 0x7f080140
			public const int fill_vertical = 2131231040;
			
			// aapt resource value: 0x7f080142
			public const int @fixed = 2131231042;
			
			// aapt resource value: 0x7f080141
			public const int filled = 2131231041;
			
			// aapt resource value: 0x7f080143
			public const int forever = 2131231043;
			
			// aapt resource value: 0x7f08001b
			public const int FragmentFooter = 2131230747;
			
			// aapt resource value: 0x7f08001c
			public const int FragmentMenuToolbar = 2131230748;
			
			// aapt resource value: 0x7f08001d
			public const int FragmentRecentAdditions = 2131230749;
			
			// aapt resource value: 0x7f080144
			public const int ghost_view = 2131231044;
			
			// aapt resource value: 0x7f080145
			public const int group_divider = 2131231045;
			
			// aapt resource value: 0x7f080146
			public const int home = 2131231046;
			
			// aapt resource value: 0x7f080147
			public const int homeAsUp = 2131231047;
			
			// aapt resource value: 0x7f08001e
			public const int IAlbumCover = 2131230750;
			
			// aapt resource value: 0x7f080148
			public const int icon = 2131231048;
			
			// aapt resource value: 0x7f080149
			public const int iconAudioSettingsLow = 2131231049;
			
			// aapt resource value: 0x7f08014a
			public const int iconAudioSettingsPremium = 2131231050;
			
			// aapt resource value: 0x7f08014b
			public const int iconAudioSettingsStandard = 2131231051;
			
			// aapt resource value: 0x7f08014c
			public const int icon_group = 2131231052;
			
			// aapt resource value: 0x7f08014d
			public const int icon_only = 2131231053;
			
			// aapt resource value: 0x7f08014e
			public const int ifRoom = 2131231054;
			
			// aapt resource value: 0x7f08014f
			public const int image = 2131231055;
			
			// aapt resource value: 0x7f08001f
			public const int ImageArtworks1 = 2131230751;
			
			// aapt resource value: 0x7f080020
			public const int ImageArtworks2 = 2131230752;
			
			// aapt resource value: 0x7f080021
			public const int ImageArtworks3 = 2131230753;
			
			// aapt resource value: 0x7f080022
			public const int ImageArtworks4 = 2131230754;
			
			// aapt resource value: 0x7f080023
			public const int ImageArtworks5 = 2131230755;
			
			// aapt resource value: 0x7f080024
			public const int ImageCategoryArtwork = 2131230756;
			
			// aapt resource value: 0x7f080025
			public const int ImageMenuBrowse = 2131230757;
			
			// aapt resource value: 0x7f080026
			public const int ImageMenuHome = 2131230758;
			
			// aapt resource value: 0x7f080027
			public const int ImageMenuOthers = 2131230759;
			
			// aapt resource value: 0x7f080028
			public const int ImageMenuPlaylists = 2131230760;
			
			// aapt resource value: 0x7f080029
			public const int ImageMenuSearch = 2131230761;
			
			// aapt resource value: 0x7f08002a
			public const int ImagePlaceHolder = 2131230762;
			
			// aapt resource value: 0x7f080151
			public const int imgCategory = 2131231057;
			
			// aapt resource value: 0x7f080152
			public const int imgOffline = 2131231058;
			
			// aapt resource value: 0x7f080150
			public const int imageView1 = 2131231056;
			
			// aapt resource value: 0x7f08002b
			public const int ImageWarningViewLogo = 2131230763;
			
			// aapt resource value: 0x7f08002c
			public const int ImageWelcomeViewLogo = 2131230764;
			
			// aapt resource value: 0x7f080153
			public const int info = 2131231059;
			
			// aapt resource value: 0x7f08002d
			public const int InnerFooterView = 2131230765;
			
			// aapt resource value: 0x7f080154
			public const int italic = 2131231060;
			
			// aapt resource value: 0x7f080155
			public const int item_touch_helper_previous_elevation = 2131231061;
			
			// aapt resource value: 0x7f08002f
			public const int LComposer = 2131230767;
			
			// aapt resource value: 0x7f080158
			public const int lComposerName = 2131231064;
			
			// aapt resource value: 0x7f080030
			public const int LContainer = 2131230768;
			
			// aapt resource value: 0x7f080031
			public const int LContributors = 2131230769;
			
			// aapt resource value: 0x7f080038
			public const int LabelAppMessage = 2131230776;
			
			// aapt resource value: 0x7f080032
			public const int LIcon = 2131230770;
			
			// aapt resource value: 0x7f080033
			public const int LMenu = 2131230771;
			
			// aapt resource value: 0x7f08002e
			public const int LArranger = 2131230766;
			
			// aapt resource value: 0x7f080156
			public const int lArrangerName = 2131231062;
			
			// aapt resource value: 0x7f080035
			public const int LTitle = 2131230773;
			
			// aapt resource value: 0x7f080037
			public const int LWork = 2131230775;
			
			// aapt resource value: 0x7f08015b
			public const int lTrackTitle = 2131231067;
			
			// aapt resource value: 0x7f080036
			public const int LTrackTitle = 2131230774;
			
			// aapt resource value: 0x7f08015c
			public const int lWorkTitle = 2131231068;
			
			// aapt resource value: 0x7f08015a
			public const int lSubTitle = 2131231066;
			
			// aapt resource value: 0x7f080157
			public const int lArtistName = 2131231063;
			
			// aapt resource value: 0x7f080159
			public const int lMainTitle = 2131231065;
			
			// aapt resource value: 0x7f080039
			public const int LabelAppSubMessage = 2131230777;
			
			// aapt resource value: 0x7f08015d
			public const int labelCurrentTime = 2131231069;
			
			// aapt resource value: 0x7f08015e
			public const int labelDuration = 2131231070;
			
			// aapt resource value: 0x7f08015f
			public const int labeled = 2131231071;
			
			// aapt resource value: 0x7f080160
			public const int largeLabel = 2131231072;
			
			// aapt resource value: 0x7f08003a
			public const int LabelSearchEmptyMessage = 2131230778;
			
			// aapt resource value: 0x7f08003b
			public const int LabelSearchEmptyTitle = 2131230779;
			
			// aapt resource value: 0x7f08003c
			public const int LabelSearchIntroMessage = 2131230780;
			
			// aapt resource value: 0x7f08003d
			public const int LabelSearchIntroTitle = 2131230781;
			
			// aapt resource value: 0x7f08003e
			public const int LabelWarningViewText = 2131230782;
			
			// aapt resource value: 0x7f08003f
			public const int LabelWarningViewTitle = 2131230783;
			
			// aapt resource value: 0x7f080040
			public const int LabelWelcomeViewEnjoy = 2131230784;
			
			// aapt resource value: 0x7f080041
			public const int LabelWelcomeViewText = 2131230785;
			
			// aapt resource value: 0x7f080042
			public const int LabelWelcomeViewTitle = 2131230786;
			
			// aapt resource value: 0x7f080043
			public const int LayoutAlbumPage = 2131230787;
			
			// aapt resource value: 0x7f080044
			public const int LayoutCategoryPage = 2131230788;
			
			// aapt resource value: 0x7f080045
			public const int LayoutContents = 2131230789;
			
			// aapt resource value: 0x7f080046
			public const int LayoutOfflineMode = 2131230790;
			
			// aapt resource value: 0x7f080047
			public const int LayoutSearchEmpty = 2131230791;
			
			// aapt resource value: 0x7f080048
			public const int LayoutSearchIntro = 2131230792;
			
			// aapt resource value: 0x7f080049
			public const int LayoutSearchPage = 2131230793;
			
			// aapt resource value: 0x7f080161
			public const int lblCategory = 2131231073;
			
			// aapt resource value: 0x7f08004a
			public const int LblCodeActivationDescription = 2131230794;
			
			// aapt resource value: 0x7f08004b
			public const int LblCodeActivationTitle = 2131230795;
			
			// aapt resource value: 0x7f08004c
			public const int LblConfirmDescription = 2131230796;
			
			// aapt resource value: 0x7f08004d
			public const int LblConfirmTitle = 2131230797;
			
			// aapt resource value: 0x7f08004e
			public const int LblCreateAccountAnd = 2131230798;
			
			// aapt resource value: 0x7f08004f
			public const int LblCreateAccountGDPR = 2131230799;
			
			// aapt resource value: 0x7f080050
			public const int LblCreateAccountNMLUser = 2131230800;
			
			// aapt resource value: 0x7f080051
			public const int LblCreateAccountPrivacy = 2131230801;
			
			// aapt resource value: 0x7f080052
			public const int LblCreateAccountTerms = 2131230802;
			
			// aapt resource value: 0x7f080053
			public const int LblCreateAccountTitle = 2131230803;
			
			// aapt resource value: 0x7f080054
			public const int LblCreateAccountUniversity = 2131230804;
			
			// aapt resource value: 0x7f080055
			public const int LblCreateAccountWelcome = 2131230805;
			
			// aapt resource value: 0x7f080162
			public const int lblEmptyMessage = 2131231074;
			
			// aapt resource value: 0x7f080163
			public const int lblEmptyTitle = 2131231075;
			
			// aapt resource value: 0x7f080056
			public const int LblMainVersion = 2131230806;
			
			// aapt resource value: 0x7f080057
			public const int LblMenuBrowse = 2131230807;
			
			// aapt resource value: 0x7f080058
			public const int LblMenuHome = 2131230808;
			
			// aapt resource value: 0x7f080059
			public const int LblMenuOthers = 2131230809;
			
			// aapt resource value: 0x7f08005a
			public const int LblMenuPlaylists = 2131230810;
			
			// aapt resource value: 0x7f08005b
			public const int LblMenuSearch = 2131230811;
			
			// aapt resource value: 0x7f080164
			public const int lblOfflineMessage = 2131231076;
			
			// aapt resource value: 0x7f080165
			public const int lblOfflineTitle = 2131231077;
			
			// aapt resource value: 0x7f08005c
			public const int LblPassResetDescription = 2131230812;
			
			// aapt resource value: 0x7f08005d
			public const int LblPassResetTitle = 2131230813;
			
			// aapt resource value: 0x7f080166
			public const int lblPasswordMessage = 2131231078;
			
			// aapt resource value: 0x7f080167
			public const int lblPasswordTitle = 2131231079;
			
			// aapt resource value: 0x7f08005e
			public const int LblRecentAdditions = 2131230814;
			
			// aapt resource value: 0x7f080168
			public const int left = 2131231080;
			
			// aapt resource value: 0x7f080169
			public const int light = 2131231081;
			
			// aapt resource value: 0x7f08016a
			public const int line1 = 2131231082;
			
			// aapt resource value: 0x7f08016b
			public const int line3 = 2131231083;
			
			// aapt resource value: 0x7f08016c
			public const int linearLayout1 = 2131231084;
			
			// aapt resource value: 0x7f08005f
			public const int LinearLayout1 = 2131230815;
			
			// aapt resource value: 0x7f080060
			public const int LinearLayout2 = 2131230816;
			
			// aapt resource value: 0x7f080061
			public const int LinearLayout3 = 2131230817;
			
			// aapt resource value: 0x7f080062
			public const int LinearLayout4 = 2131230818;
			
			// aapt resource value: 0x7f080063
			public const int LinearLayout5 = 2131230819;
			
			// aapt resource value: 0x7f080064
			public const int LinearLayout6 = 2131230820;
			
			// aapt resource value: 0x7f080065
			public const int LinearLayout7 = 2131230821;
			
			// aapt resource value: 0x7f080066
			public const int LinearLayoutAudioSettings = 2131230822;
			
			// aapt resource value: 0x7f080067
			public const int LinearLayoutBrowse = 2131230823;
			
			// aapt resource value: 0x7f080068
			public const int LinearLayoutCodeActivation = 2131230824;
			
			// aapt resource value: 0x7f080069
			public const int LinearLayoutCreateAccount = 2131230825;
			
			// aapt resource value: 0x7f08006a
			public const int LinearLayoutHomePage = 2131230826;
			
			// aapt resource value: 0x7f08006b
			public const int LinearLayoutListViewCell = 2131230827;
			
			// aapt resource value: 0x7f08006c
			public const int LinearLayoutMain = 2131230828;
			
			// aapt resource value: 0x7f08006d
			public const int LinearLayoutMenuBrowse = 2131230829;
			
			// aapt resource value: 0x7f08006e
			public const int LinearLayoutMenuCell = 2131230830;
			
			// aapt resource value: 0x7f08006f
			public const int LinearLayoutMenuHome = 2131230831;
			
			// aapt resource value: 0x7f080070
			public const int LinearLayoutMenuLightCell = 2131230832;
			
			// aapt resource value: 0x7f080071
			public const int LinearLayoutMenuOthers = 2131230833;
			
			// aapt resource value: 0x7f080072
			public const int LinearLayoutMenuPlaylists = 2131230834;
			
			// aapt resource value: 0x7f080073
			public const int LinearLayoutMenuSearch = 2131230835;
			
			// aapt resource value: 0x7f080074
			public const int LinearLayoutOthers = 2131230836;
			
			// aapt resource value: 0x7f080075
			public const int LinearLayoutOthers1 = 2131230837;
			
			// aapt resource value: 0x7f080076
			public const int LinearLayoutPasswordReset = 2131230838;
			
			// aapt resource value: 0x7f080077
			public const int LinearLayoutPlaylistFolders = 2131230839;
			
			// aapt resource value: 0x7f080078
			public const int LinearLayoutPlaylistItems = 2131230840;
			
			// aapt resource value: 0x7f080079
			public const int LinearLayoutPlaylists = 2131230841;
			
			// aapt resource value: 0x7f08007a
			public const int LinearLayoutRecentlyPlayedListViewCell = 2131230842;
			
			// aapt resource value: 0x7f08007b
			public const int LinearWarningView1 = 2131230843;
			
			// aapt resource value: 0x7f08016f
			public const int list_item = 2131231087;
			
			// aapt resource value: 0x7f08016d
			public const int listMode = 2131231085;
			
			// aapt resource value: 0x7f08007c
			public const int ListOthers = 2131230844;
			
			// aapt resource value: 0x7f08007d
			public const int ListViewCategoryListViewPage = 2131230845;
			
			// aapt resource value: 0x7f08016e
			public const int listViewContainer = 2131231086;
			
			// aapt resource value: 0x7f08007e
			public const int ListViewListViewPage = 2131230846;
			
			// aapt resource value: 0x7f08007f
			public const int ListViewSearchResults = 2131230847;
			
			// aapt resource value: 0x7f080170
			public const int loadedAlbumCover = 2131231088;
			
			// aapt resource value: 0x7f080171
			public const int loadedAlbumInfoPageControl = 2131231089;
			
			// aapt resource value: 0x7f080172
			public const int loadedAlbumInfoView = 2131231090;
			
			// aapt resource value: 0x7f080173
			public const int loadedAlbumMeta = 2131231091;
			
			// aapt resource value: 0x7f080174
			public const int loadedAlbumTracksView = 2131231092;
			
			// aapt resource value: 0x7f080175
			public const int loadedplaylistCover = 2131231093;
			
			// aapt resource value: 0x7f080176
			public const int loadedplaylistTracksView = 2131231094;
			
			// aapt resource value: 0x7f080034
			public const int LPlayPauseButton = 2131230772;
			
			// aapt resource value: 0x7f080177
			public const int masked = 2131231095;
			
			// aapt resource value: 0x7f080178
			public const int media_actions = 2131231096;
			
			// aapt resource value: 0x7f080081
			public const int MenuIcon = 2131230849;
			
			// aapt resource value: 0x7f080082
			public const int MenuText = 2131230850;
			
			// aapt resource value: 0x7f080080
			public const int META = 2131230848;
			
			// aapt resource value: 0x7f080179
			public const int message = 2131231097;
			
			// aapt resource value: 0x7f08017a
			public const int middle = 2131231098;
			
			// aapt resource value: 0x7f08017b
			public const int mini = 2131231099;
			
			// aapt resource value: 0x7f0801ac
			public const int multiply = 2131231148;
			
			// aapt resource value: 0x7f08017c
			public const int mr_art = 2131231100;
			
			// aapt resource value: 0x7f08017d
			public const int mr_cast_checkbox = 2131231101;
			
			// aapt resource value: 0x7f08017e
			public const int mr_cast_close_button = 2131231102;
			
			// aapt resource value: 0x7f08017f
			public const int mr_cast_group_icon = 2131231103;
			
			// aapt resource value: 0x7f080180
			public const int mr_cast_group_name = 2131231104;
			
			// aapt resource value: 0x7f080181
			public const int mr_cast_list = 2131231105;
			
			// aapt resource value: 0x7f080182
			public const int mr_cast_meta = 2131231106;
			
			// aapt resource value: 0x7f080183
			public const int mr_cast_meta_art = 2131231107;
			
			// aapt resource value: 0x7f080184
			public const int mr_cast_meta_subtitle = 2131231108;
			
			// aapt resource value: 0x7f080185
			public const int mr_cast_meta_title = 2131231109;
			
			// aapt resource value: 0x7f080186
			public const int mr_cast_route_icon = 2131231110;
			
			// aapt resource value: 0x7f080187
			public const int mr_cast_route_name = 2131231111;
			
			// aapt resource value: 0x7f080188
			public const int mr_cast_stop_button = 2131231112;
			
			// aapt resource value: 0x7f080189
			public const int mr_cast_volume_layout = 2131231113;
			
			// aapt resource value: 0x7f08018a
			public const int mr_cast_volume_slider = 2131231114;
			
			// aapt resource value: 0x7f08018b
			public const int mr_chooser_list = 2131231115;
			
			// aapt resource value: 0x7f08018c
			public const int mr_chooser_route_desc = 2131231116;
			
			// aapt resource value: 0x7f08018d
			public const int mr_chooser_route_icon = 2131231117;
			
			// aapt resource value: 0x7f08018e
			public const int mr_chooser_route_name = 2131231118;
			
			// aapt resource value: 0x7f08018f
			public const int mr_chooser_title = 2131231119;
			
			// aapt resource value: 0x7f080190
			public const int mr_close = 2131231120;
			
			// aapt resource value: 0x7f080191
			public const int mr_control_divider = 2131231121;
			
			// aapt resource value: 0x7f080192
			public const int mr_control_playback_ctrl = 2131231122;
			
			// aapt resource value: 0x7f080193
			public const int mr_control_subtitle = 2131231123;
			
			// aapt resource value: 0x7f080194
			public const int mr_control_title = 2131231124;
			
			// aapt resource value: 0x7f080195
			public const int mr_control_title_container = 2131231125;
			
			// aapt resource value: 0x7f080196
			public const int mr_custom_control = 2131231126;
			
			// aapt resource value: 0x7f080197
			public const int mr_default_control = 2131231127;
			
			// aapt resource value: 0x7f080198
			public const int mr_dialog_area = 2131231128;
			
			// aapt resource value: 0x7f080199
			public const int mr_dialog_header_name = 2131231129;
			
			// aapt resource value: 0x7f08019a
			public const int mr_expandable_area = 2131231130;
			
			// aapt resource value: 0x7f08019b
			public const int mr_group_expand_collapse = 2131231131;
			
			// aapt resource value: 0x7f08019c
			public const int mr_group_volume_route_name = 2131231132;
			
			// aapt resource value: 0x7f08019d
			public const int mr_group_volume_slider = 2131231133;
			
			// aapt resource value: 0x7f08019e
			public const int mr_media_main_control = 2131231134;
			
			// aapt resource value: 0x7f08019f
			public const int mr_name = 2131231135;
			
			// aapt resource value: 0x7f0801a0
			public const int mr_picker_close_button = 2131231136;
			
			// aapt resource value: 0x7f0801a1
			public const int mr_picker_list = 2131231137;
			
			// aapt resource value: 0x7f0801a2
			public const int mr_picker_route_icon = 2131231138;
			
			// aapt resource value: 0x7f0801a3
			public const int mr_picker_route_name = 2131231139;
			
			// aapt resource value: 0x7f0801a4
			public const int mr_playback_control = 2131231140;
			
			// aapt resource value: 0x7f0801a5
			public const int mr_title_bar = 2131231141;
			
			// aapt resource value: 0x7f0801a6
			public const int mr_volume_control = 2131231142;
			
			// aapt resource value: 0x7f0801a7
			public const int mr_volume_group_list = 2131231143;
			
			// aapt resource value: 0x7f0801a8
			public const int mr_volume_item_icon = 2131231144;
			
			// aapt resource value: 0x7f0801a9
			public const int mr_volume_slider = 2131231145;
			
			// aapt resource value: 0x7f0801aa
			public const int mtrl_child_content_container = 2131231146;
			
			// aapt resource value: 0x7f0801ab
			public const int mtrl_internal_children_alpha_tag = 2131231147;
			
			// aapt resource value: 0x7f0801ad
			public const int navigation_header_container = 2131231149;
			
			// aapt resource value: 0x7f0801ae
			public const int never = 2131231150;
			
			// aapt resource value: 0x7f080088
			public const int NewVersionMainLayout = 2131230856;
			
			// aapt resource value: 0x7f0801b2
			public const int none = 2131231154;
			
			// aapt resource value: 0x7f0801b3
			public const int normal = 2131231155;
			
			// aapt resource value: 0x7f0801b4
			public const int notification_background = 2131231156;
			
			// aapt resource value: 0x7f0801b5
			public const int notification_main_column = 2131231157;
			
			// aapt resource value: 0x7f0801b6
			public const int notification_main_column_container = 2131231158;
			
			// aapt resource value: 0x7f0801af
			public const int nmlactionbar_title = 2131231151;
			
			// aapt resource value: 0x7f080083
			public const int NMLAlertLayout = 2131230851;
			
			// aapt resource value: 0x7f080084
			public const int NMLConfirmOptionLayout = 2131230852;
			
			// aapt resource value: 0x7f080085
			public const int NMLCreateOptionLayout = 2131230853;
			
			// aapt resource value: 0x7f080086
			public const int NMLLoaderLayout = 2131230854;
			
			// aapt resource value: 0x7f0801b0
			public const int nmlothersactionbar_icon = 2131231152;
			
			// aapt resource value: 0x7f0801b1
			public const int nmlothersactionbar_title = 2131231153;
			
			// aapt resource value: 0x7f080087
			public const int NMLPasswordConfirmLayout = 2131230855;
			
			// aapt resource value: 0x7f0801b7
			public const int otherstoolbar = 2131231159;
			
			// aapt resource value: 0x7f0801b8
			public const int outline = 2131231160;
			
			// aapt resource value: 0x7f0801b9
			public const int parallax = 2131231161;
			
			// aapt resource value: 0x7f0801ba
			public const int parentPanel = 2131231162;
			
			// aapt resource value: 0x7f0801bb
			public const int parent_matrix = 2131231163;
			
			// aapt resource value: 0x7f0801bc
			public const int pin = 2131231164;
			
			// aapt resource value: 0x7f080089
			public const int PlaylistDataPageLayout = 2131230857;
			
			// aapt resource value: 0x7f0801bd
			public const int playlistHeaderView = 2131231165;
			
			// aapt resource value: 0x7f0801be
			public const int processSlider = 2131231166;
			
			// aapt resource value: 0x7f0801c0
			public const int progress_circular = 2131231168;
			
			// aapt resource value: 0x7f0801c1
			public const int progress_horizontal = 2131231169;
			
			// aapt resource value: 0x7f0801bf
			public const int progressBar1 = 2131231167;
			
			// aapt resource value: 0x7f0801c3
			public const int radio = 2131231171;
			
			// aapt resource value: 0x7f0801c4
			public const int recyclerView = 2131231172;
			
			// aapt resource value: 0x7f08008a
			public const int RelativeLayoutListView = 2131230858;
			
			// aapt resource value: 0x7f08008b
			public const int RelativeLayoutOthers1 = 2131230859;
			
			// aapt resource value: 0x7f08008c
			public const int RelativeLayoutOthers2 = 2131230860;
			
			// aapt resource value: 0x7f08008d
			public const int RelativeLayoutOthers3 = 2131230861;
			
			// aapt resource value: 0x7f08008e
			public const int RelativeLayoutOthers4 = 2131230862;
			
			// aapt resource value: 0x7f08008f
			public const int RelativeLayoutStaticPage = 2131230863;
			
			// aapt resource value: 0x7f0801c5
			public const int right = 2131231173;
			
			// aapt resource value: 0x7f0801c6
			public const int right_icon = 2131231174;
			
			// aapt resource value: 0x7f0801c7
			public const int right_side = 2131231175;
			
			// aapt resource value: 0x7f0801c2
			public const int rListMenu = 2131231170;
			
			// aapt resource value: 0x7f0801c8
			public const int rowAudioSettingsLow = 2131231176;
			
			// aapt resource value: 0x7f0801c9
			public const int rowAudioSettingsPremium = 2131231177;
			
			// aapt resource value: 0x7f0801ca
			public const int rowAudioSettingsStandard = 2131231178;
			
			// aapt resource value: 0x7f0801cb
			public const int save_image_matrix = 2131231179;
			
			// aapt resource value: 0x7f0801cc
			public const int save_non_transition_alpha = 2131231180;
			
			// aapt resource value: 0x7f0801cd
			public const int save_scale_type = 2131231181;
			
			// aapt resource value: 0x7f0801ce
			public const int screen = 2131231182;
			
			// aapt resource value: 0x7f0801cf
			public const int scroll = 2131231183;
			
			// aapt resource value: 0x7f0801d4
			public const int scrollable = 2131231188;
			
			// aapt resource value: 0x7f0801d0
			public const int scrollIndicatorDown = 2131231184;
			
			// aapt resource value: 0x7f0801d1
			public const int scrollIndicatorUp = 2131231185;
			
			// aapt resource value: 0x7f0801d2
			public const int scrollView = 2131231186;
			
			// aapt resource value: 0x7f0801d3
			public const int scrollViewContainer = 2131231187;
			
			// aapt resource value: 0x7f080092
			public const int ScrollViewStaticPage = 2131230866;
			
			// aapt resource value: 0x7f0801df
			public const int searchbar = 2131231199;
			
			// aapt resource value: 0x7f0801d5
			public const int search_badge = 2131231189;
			
			// aapt resource value: 0x7f0801d6
			public const int search_bar = 2131231190;
			
			// aapt resource value: 0x7f0801d7
			public const int search_button = 2131231191;
			
			// aapt resource value: 0x7f0801d8
			public const int search_close_btn = 2131231192;
			
			// aapt resource value: 0x7f0801d9
			public const int search_edit_frame = 2131231193;
			
			// aapt resource value: 0x7f0801da
			public const int search_go_btn = 2131231194;
			
			// aapt resource value: 0x7f0801db
			public const int search_mag_icon = 2131231195;
			
			// aapt resource value: 0x7f0801dc
			public const int search_plate = 2131231196;
			
			// aapt resource value: 0x7f0801dd
			public const int search_src_text = 2131231197;
			
			// aapt resource value: 0x7f0801de
			public const int search_voice_btn = 2131231198;
			
			// aapt resource value: 0x7f0801e0
			public const int select_dialog_listview = 2131231200;
			
			// aapt resource value: 0x7f0801e1
			public const int selected = 2131231201;
			
			// aapt resource value: 0x7f080090
			public const int SHIFT = 2131230864;
			
			// aapt resource value: 0x7f0801e2
			public const int shortcut = 2131231202;
			
			// aapt resource value: 0x7f0801e3
			public const int showCustom = 2131231203;
			
			// aapt resource value: 0x7f0801e4
			public const int showHome = 2131231204;
			
			// aapt resource value: 0x7f0801e5
			public const int showTitle = 2131231205;
			
			// aapt resource value: 0x7f0801e6
			public const int smallLabel = 2131231206;
			
			// aapt resource value: 0x7f0801e7
			public const int snackbar_action = 2131231207;
			
			// aapt resource value: 0x7f0801e8
			public const int snackbar_text = 2131231208;
			
			// aapt resource value: 0x7f0801e9
			public const int snap = 2131231209;
			
			// aapt resource value: 0x7f0801ea
			public const int snapMargins = 2131231210;
			
			// aapt resource value: 0x7f0801eb
			public const int spacer = 2131231211;
			
			// aapt resource value: 0x7f0801ec
			public const int split_action_bar = 2131231212;
			
			// aapt resource value: 0x7f0801ed
			public const int src_atop = 2131231213;
			
			// aapt resource value: 0x7f0801ee
			public const int src_in = 2131231214;
			
			// aapt resource value: 0x7f0801ef
			public const int src_over = 2131231215;
			
			// aapt resource value: 0x7f0801f0
			public const int standard = 2131231216;
			
			// aapt resource value: 0x7f0801f1
			public const int start = 2131231217;
			
			// aapt resource value: 0x7f0801f2
			public const int status_bar_latest_event_content = 2131231218;
			
			// aapt resource value: 0x7f0801f3
			public const int stretch = 2131231219;
			
			// aapt resource value: 0x7f0801f4
			public const int submenuarrow = 2131231220;
			
			// aapt resource value: 0x7f0801f5
			public const int submit_area = 2131231221;
			
			// aapt resource value: 0x7f080091
			public const int SYM = 2131230865;
			
			// aapt resource value: 0x7f0801f6
			public const int tabMode = 2131231222;
			
			// aapt resource value: 0x7f080093
			public const int TrackText = 2131230867;
			
			// aapt resource value: 0x7f0801f7
			public const int tag_transition_group = 2131231223;
			
			// aapt resource value: 0x7f0801f8
			public const int tag_unhandled_key_event_manager = 2131231224;
			
			// aapt resource value: 0x7f0801f9
			public const int tag_unhandled_key_listeners = 2131231225;
			
			// aapt resource value: 0x7f0801fa
			public const int text = 2131231226;
			
			// aapt resource value: 0x7f0801fb
			public const int text2 = 2131231227;
			
			// aapt resource value: 0x7f080200
			public const int textinput_counter = 2131231232;
			
			// aapt resource value: 0x7f080201
			public const int textinput_error = 2131231233;
			
			// aapt resource value: 0x7f080202
			public const int textinput_helper_text = 2131231234;
			
			// aapt resource value: 0x7f0801fc
			public const int textSpacerNoButtons = 2131231228;
			
			// aapt resource value: 0x7f0801fd
			public const int textSpacerNoTitle = 2131231229;
			
			// aapt resource value: 0x7f0801fe
			public const int textStart = 2131231230;
			
			// aapt resource value: 0x7f0801ff
			public const int text_input_password_toggle = 2131231231;
			
			// aapt resource value: 0x7f080203
			public const int time = 2131231235;
			
			// aapt resource value: 0x7f080204
			public const int tipTextView = 2131231236;
			
			// aapt resource value: 0x7f080205
			public const int title = 2131231237;
			
			// aapt resource value: 0x7f080206
			public const int titleAudioSettingsLow = 2131231238;
			
			// aapt resource value: 0x7f080207
			public const int titleAudioSettingsPremium = 2131231239;
			
			// aapt resource value: 0x7f080208
			public const int titleAudioSettingsStandard = 2131231240;
			
			// aapt resource value: 0x7f080209
			public const int titleDividerNoCustom = 2131231241;
			
			// aapt resource value: 0x7f08020a
			public const int title_template = 2131231242;
			
			// aapt resource value: 0x7f08020b
			public const int toolbar = 2131231243;
			
			// aapt resource value: 0x7f08020c
			public const int top = 2131231244;
			
			// aapt resource value: 0x7f08020d
			public const int topPanel = 2131231245;
			
			// aapt resource value: 0x7f08020e
			public const int touch_outside = 2131231246;
			
			// aapt resource value: 0x7f08020f
			public const int transition_current_scene = 2131231247;
			
			// aapt resource value: 0x7f080210
			public const int transition_layout_save = 2131231248;
			
			// aapt resource value: 0x7f080211
			public const int transition_position = 2131231249;
			
			// aapt resource value: 0x7f080212
			public const int transition_scene_layoutid_cache = 2131231250;
			
			// aapt resource value: 0x7f080213
			public const int transition_transform = 2131231251;
			
			// aapt resource value: 0x7f080214
			public const int txtAlertMessage = 2131231252;
			
			// aapt resource value: 0x7f080215
			public const int txtAlertTitle = 2131231253;
			
			// aapt resource value: 0x7f080094
			public const int TxtCodeActivation = 2131230868;
			
			// aapt resource value: 0x7f080216
			public const int txtConfirmMessage = 2131231254;
			
			// aapt resource value: 0x7f080095
			public const int TxtCreateAccountConfirm = 2131230869;
			
			// aapt resource value: 0x7f080096
			public const int TxtCreateAccountEmailAddress = 2131230870;
			
			// aapt resource value: 0x7f080097
			public const int TxtCreateAccountFirstName = 2131230871;
			
			// aapt resource value: 0x7f080098
			public const int TxtCreateAccountLastName = 2131230872;
			
			// aapt resource value: 0x7f080099
			public const int TxtCreateAccountPassword = 2131230873;
			
			// aapt resource value: 0x7f080217
			public const int txtCreateName = 2131231255;
			
			// aapt resource value: 0x7f080218
			public const int txtCreateTitle = 2131231256;
			
			// aapt resource value: 0x7f08009a
			public const int TxtMainPassword = 2131230874;
			
			// aapt resource value: 0x7f08009b
			public const int TxtMainUserName = 2131230875;
			
			// aapt resource value: 0x7f08009c
			public const int TxtPassResetEmailAddress = 2131230876;
			
			// aapt resource value: 0x7f080219
			public const int txtPassword = 2131231257;
			
			// aapt resource value: 0x7f08021a
			public const int uniform = 2131231258;
			
			// aapt resource value: 0x7f08021b
			public const int unlabeled = 2131231259;
			
			// aapt resource value: 0x7f08021c
			public const int up = 2131231260;
			
			// aapt resource value: 0x7f08021d
			public const int useLogo = 2131231261;
			
			// aapt resource value: 0x7f08021e
			public const int view_offset_helper = 2131231262;
			
			// aapt resource value: 0x7f08021f
			public const int visible = 2131231263;
			
			// aapt resource value: 0x7f080220
			public const int volume_item_container = 2131231264;
			
			// aapt resource value: 0x7f08009d
			public const int WarningViewMainLayout = 2131230877;
			
			// aapt resource value: 0x7f08009e
			public const int WebViewStaticPage = 2131230878;
			
			// aapt resource value: 0x7f08009f
			public const int WelcomeViewMainLayout = 2131230879;
			
			// aapt resource value: 0x7f080221
			public const int wide = 2131231265;
			
			// aapt resource value: 0x7f080222
			public const int withText = 2131231266;
			
			// aapt resource value: 0x7f080223
			public const int wrap_content = 2131231267;
			
						// aapt resource value: 0x7f080224
			public const int actionbar = 2131231268;
			
			// aapt resource value: 0x7f080225
			public const int ActionButton = 2131231269;
			
			// aapt resource value: 0x7f080226
			public const int AlbumCover = 2131231270;
			
			// aapt resource value: 0x7f080227
			public const int AlbumHeaderLayout = 2131231271;
			
			// aapt resource value: 0x7f080228
			public const int AlbumHeaderView = 2131231272;
			
			// aapt resource value: 0x7f080229
			public const int AlbumMetadataDisplay = 2131231273;
			
			// aapt resource value: 0x7f08022a
			public const int albumName = 2131231274;
			
			// aapt resource value: 0x7f08022b
			public const int AlbumPageScrollView = 2131231275;
			
			// aapt resource value: 0x7f08022c
			public const int AlbumParentLayout = 2131231276;
			
			// aapt resource value: 0x7f08022d
			public const int appBar = 2131231277;
			
			// aapt resource value: 0x7f08022e
			public const int appToolBar = 2131231278;
			
			// aapt resource value: 0x7f08022f
			public const int audioplayerpage_LoadedAlbumCover = 2131231279;
			
			// aapt resource value: 0x7f080230
			public const int audioplayerpage_LoadedAlbumMeta = 2131231280;
			
			// aapt resource value: 0x7f080231
			public const int audioset_description_low = 2131231281;
			
			// aapt resource value: 0x7f080232
			public const int audioset_description_premium = 2131231282;
			
			// aapt resource value: 0x7f080233
			public const int audioset_description_standard = 2131231283;
			
			// aapt resource value: 0x7f080234
			public const int audioset_icon_low = 2131231284;
			
			// aapt resource value: 0x7f080235
			public const int audioset_icon_premium = 2131231285;
			
			// aapt resource value: 0x7f080236
			public const int audioset_icon_standard = 2131231286;
			
			// aapt resource value: 0x7f080237
			public const int audioset_labelmaintext_low = 2131231287;
			
			// aapt resource value: 0x7f080238
			public const int audioset_labelmaintext_premium = 2131231288;
			
			// aapt resource value: 0x7f080239
			public const int audioset_labelmaintext_standard = 2131231289;
			
			// aapt resource value: 0x7f08023a
			public const int audioset_row_low = 2131231290;
			
			// aapt resource value: 0x7f08023b
			public const int audioset_row_premium = 2131231291;
			
			// aapt resource value: 0x7f08023c
			public const int audioset_row_standard = 2131231292;
			
			// aapt resource value: 0x7f08023d
			public const int BottomPlayer_Container = 2131231293;
			
			// aapt resource value: 0x7f08023e
			public const int btn_preview_yes = 2131231294;
			
			// aapt resource value: 0x7f08023f
			public const int btn_yes = 2131231295;
			
			// aapt resource value: 0x7f080240
			public const int btnCancel = 2131231296;
			
			// aapt resource value: 0x7f080241
			public const int btnCancelList = 2131231297;
			
			// aapt resource value: 0x7f080242
			public const int btnCloseBox = 2131231298;
			
			// aapt resource value: 0x7f080243
			public const int btnConfirm = 2131231299;
			
			// aapt resource value: 0x7f080244
			public const int btnCreateList = 2131231300;
			
			// aapt resource value: 0x7f080245
			public const int btnCreateNew = 2131231301;
			
			// aapt resource value: 0x7f080246
			public const int btnForgot = 2131231302;
			
			// aapt resource value: 0x7f080247
			public const int btnGotoArtists = 2131231303;
			
			// aapt resource value: 0x7f080248
			public const int btnLoadAgain = 2131231304;
			
			// aapt resource value: 0x7f080249
			public const int btnlogin = 2131231305;
			
			// aapt resource value: 0x7f08024a
			public const int btnLogin = 2131231306;
			
			// aapt resource value: 0x7f08024b
			public const int btnLogout = 2131231307;
			
			// aapt resource value: 0x7f08024c
			public const int btnNo = 2131231308;
			
			// aapt resource value: 0x7f08024d
			public const int btnOfflineMode = 2131231309;
			
			// aapt resource value: 0x7f08024e
			public const int btnPlayAllMedia = 2131231310;
			
			// aapt resource value: 0x7f08024f
			public const int btnPlayPause = 2131231311;
			
			// aapt resource value: 0x7f080250
			public const int btnPreview = 2131231312;
			
			// aapt resource value: 0x7f080251
			public const int btnRetry = 2131231313;
			
			// aapt resource value: 0x7f080252
			public const int btnSignup = 2131231314;
			
			// aapt resource value: 0x7f080253
			public const int btnSubmit = 2131231315;
			
			// aapt resource value: 0x7f080254
			public const int btnTrackInfoConfirm = 2131231316;
			
			// aapt resource value: 0x7f080255
			public const int btnWCCNextPage = 2131231317;
			
			// aapt resource value: 0x7f080256
			public const int btnYes = 2131231318;
			
			// aapt resource value: 0x7f080257
			public const int Button_Cancel = 2131231319;
			
			// aapt resource value: 0x7f080258
			public const int Button_Other = 2131231320;
			
			// aapt resource value: 0x7f080259
			public const int Button_Submit = 2131231321;
			
			// aapt resource value: 0x7f08025a
			public const int CancelButton = 2131231322;
			
			// aapt resource value: 0x7f08025b
			public const int cancelbutton = 2131231323;
			
			// aapt resource value: 0x7f08025c
			public const int cancelPlayButton = 2131231324;
			
			// aapt resource value: 0x7f08025d
			public const int categoryPage = 2131231325;
			
			// aapt resource value: 0x7f08025e
			public const int cell_container = 2131231326;
			
			// aapt resource value: 0x7f08025f
			public const int cellCover = 2131231327;
			
			// aapt resource value: 0x7f080260
			public const int cellIcon = 2131231328;
			
			// aapt resource value: 0x7f080261
			public const int cellLayout = 2131231329;
			
			// aapt resource value: 0x7f080262
			public const int cellText = 2131231330;
			
			// aapt resource value: 0x7f080263
			public const int cellTitle = 2131231331;
			
			// aapt resource value: 0x7f080264
			public const int cellType = 2131231332;
			
			// aapt resource value: 0x7f080265
			public const int CenteredTextOnlyActionBarText = 2131231333;
			
			// aapt resource value: 0x7f080266
			public const int confirmPlayButton = 2131231334;
			
			// aapt resource value: 0x7f080267
			public const int container_album_header = 2131231335;
			
			// aapt resource value: 0x7f080268
			public const int CreateMenu_Cancel = 2131231336;
			
			// aapt resource value: 0x7f080269
			public const int CreateMenu_Confirm = 2131231337;
			
			// aapt resource value: 0x7f08026a
			public const int CreateMenu_Name = 2131231338;
			
			// aapt resource value: 0x7f08026b
			public const int CreateMenu_Title = 2131231339;
			
			// aapt resource value: 0x7f08026c
			public const int CreatePassword_Cancel = 2131231340;
			
			// aapt resource value: 0x7f08026d
			public const int CreatePassword_Confirm = 2131231341;
			
			// aapt resource value: 0x7f08026e
			public const int CreatePassword_Message = 2131231342;
			
			// aapt resource value: 0x7f08026f
			public const int CreatePassword_Name = 2131231343;
			
			// aapt resource value: 0x7f080270
			public const int CreatePassword_Title = 2131231344;
			
			// aapt resource value: 0x7f080271
			public const int createTitulo = 2131231345;
			
			// aapt resource value: 0x7f080272
			public const int CustomConfirmation_Cancel = 2131231346;
			
			// aapt resource value: 0x7f080273
			public const int CustomConfirmation_OK = 2131231347;
			
			// aapt resource value: 0x7f080274
			public const int CustomMessage_Title = 2131231348;
			
			// aapt resource value: 0x7f080275
			public const int customToolBarTitle = 2131231349;
			
			// aapt resource value: 0x7f080276
			public const int dialog_playlist_layout = 2131231350;
			
			// aapt resource value: 0x7f080277
			public const int emptylist_title = 2131231351;
			
			// aapt resource value: 0x7f080278
			public const int EmptyPlaylistContainer = 2131231352;
			
			// aapt resource value: 0x7f080279
			public const int empytlist_button = 2131231353;
			
			// aapt resource value: 0x7f08027a
			public const int empytlist_message = 2131231354;
			
			// aapt resource value: 0x7f08027b
			public const int EndButton = 2131231355;
			
			// aapt resource value: 0x7f08027c
			public const int footer_player = 2131231356;
			
			// aapt resource value: 0x7f08027d
			public const int FooterBar = 2131231357;
			
			// aapt resource value: 0x7f08027e
			public const int footerFrame = 2131231358;
			
			// aapt resource value: 0x7f08027f
			public const int FooterLayoutFragment = 2131231359;
			
			// aapt resource value: 0x7f080280
			public const int footerPlayer = 2131231360;
			
			// aapt resource value: 0x7f080281
			public const int FooterPlayer = 2131231361;
			
			// aapt resource value: 0x7f080282
			public const int footerPlayerContainer = 2131231362;
			
			// aapt resource value: 0x7f080283
			public const int frameFooterPlayer = 2131231363;
			
			// aapt resource value: 0x7f080284
			public const int GoMenuBar = 2131231364;
			
			// aapt resource value: 0x7f080285
			public const int headerLayoutArtwork = 2131231365;
			
			// aapt resource value: 0x7f080286
			public const int imageAlbumCover = 2131231366;
			
			// aapt resource value: 0x7f080287
			public const int imageView = 2131231367;
			
			// aapt resource value: 0x7f080288
			public const int imagHeader = 2131231368;
			
			// aapt resource value: 0x7f080289
			public const int ImagViewHeader = 2131231369;
			
			// aapt resource value: 0x7f08028a
			public const int imgBrowse = 2131231370;
			
			// aapt resource value: 0x7f08028b
			public const int imgCategoryArtwork = 2131231371;
			
			// aapt resource value: 0x7f08028c
			public const int imgEmptyList = 2131231372;
			
			// aapt resource value: 0x7f08028d
			public const int imgHome = 2131231373;
			
			// aapt resource value: 0x7f08028e
			public const int imgListPic = 2131231374;
			
			// aapt resource value: 0x7f08028f
			public const int imgLoadedPlaylistCover = 2131231375;
			
			// aapt resource value: 0x7f080290
			public const int imgLogo = 2131231376;
			
			// aapt resource value: 0x7f080291
			public const int imgOthers = 2131231377;
			
			// aapt resource value: 0x7f080292
			public const int imgPlaylist = 2131231378;
			
			// aapt resource value: 0x7f080293
			public const int imgRecentAdditions0 = 2131231379;
			
			// aapt resource value: 0x7f080294
			public const int imgRecentAdditions1 = 2131231380;
			
			// aapt resource value: 0x7f080295
			public const int imgRecentAdditions2 = 2131231381;
			
			// aapt resource value: 0x7f080296
			public const int imgRecentAdditions3 = 2131231382;
			
			// aapt resource value: 0x7f080297
			public const int imgRecentAdditions4 = 2131231383;
			
			// aapt resource value: 0x7f080298
			public const int imgSearch = 2131231384;
			
			// aapt resource value: 0x7f080299
			public const int imgSelectedPlaylistSongIcon = 2131231385;
			
			// aapt resource value: 0x7f08029a
			public const int imgTrackInfoIcon = 2131231386;
			
			// aapt resource value: 0x7f08029b
			public const int imgWCCLogo = 2131231387;
			
			// aapt resource value: 0x7f08029c
			public const int IV_Offline = 2131231388;
			
			// aapt resource value: 0x7f08029d
			public const int ivAlbumSelectedImage = 2131231389;
			
			// aapt resource value: 0x7f08029e
			public const int ivLPlayerAlbumCover = 2131231390;
			
			// aapt resource value: 0x7f08029f
			public const int l_loadingfullscreen = 2131231391;
			
			// aapt resource value: 0x7f0802a0
			public const int Label_Policy = 2131231392;
			
			// aapt resource value: 0x7f0802a1
			public const int Label_Terms = 2131231393;
			
			// aapt resource value: 0x7f0802a2
			public const int Label_University = 2131231394;
			
			// aapt resource value: 0x7f0802a3
			public const int LabelArrangerName = 2131231395;
			
			// aapt resource value: 0x7f0802a4
			public const int LabelArtistName = 2131231396;
			
			// aapt resource value: 0x7f0802a5
			public const int LabelComposerName = 2131231397;
			
			// aapt resource value: 0x7f0802a6
			public const int LabelCurrentTime = 2131231398;
			
			// aapt resource value: 0x7f0802a7
			public const int labelDescription = 2131231399;
			
			// aapt resource value: 0x7f0802a8
			public const int LabelDuration = 2131231400;
			
			// aapt resource value: 0x7f0802a9
			public const int labelTitle = 2131231401;
			
			// aapt resource value: 0x7f0802aa
			public const int LabelTrackTitle = 2131231402;
			
			// aapt resource value: 0x7f0802ab
			public const int LabelWorkTitle = 2131231403;
			
			// aapt resource value: 0x7f0802ac
			public const int Layout_MenuButtons = 2131231404;
			
			// aapt resource value: 0x7f0802ad
			public const int LayoutAllPlaylistContainer = 2131231405;
			
			// aapt resource value: 0x7f0802ae
			public const int layoutForPopupEmpty = 2131231406;
			
			// aapt resource value: 0x7f0802af
			public const int layoutPlayerMenuContainer = 2131231407;
			
			// aapt resource value: 0x7f0802b0
			public const int layoutPlaylistImage = 2131231408;
			
			// aapt resource value: 0x7f0802b1
			public const int layoutRoot = 2131231409;
			
			// aapt resource value: 0x7f0802b2
			public const int lblAppMessage = 2131231410;
			
			// aapt resource value: 0x7f0802b3
			public const int lblBrowse = 2131231411;
			
			// aapt resource value: 0x7f0802b4
			public const int lblContributors = 2131231412;
			
			// aapt resource value: 0x7f0802b5
			public const int lblDescription = 2131231413;
			
			// aapt resource value: 0x7f0802b6
			public const int lblHeaderText = 2131231414;
			
			// aapt resource value: 0x7f0802b7
			public const int lblHeaderTitle = 2131231415;
			
			// aapt resource value: 0x7f0802b8
			public const int lblHome = 2131231416;
			
			// aapt resource value: 0x7f0802b9
			public const int lblLinear = 2131231417;
			
			// aapt resource value: 0x7f0802ba
			public const int lblMessage = 2131231418;
			
			// aapt resource value: 0x7f0802bb
			public const int lblOffline = 2131231419;
			
			// aapt resource value: 0x7f0802bc
			public const int lblOfflineMore = 2131231420;
			
			// aapt resource value: 0x7f0802bd
			public const int lblOthers = 2131231421;
			
			// aapt resource value: 0x7f0802be
			public const int lblPlaylist = 2131231422;
			
			// aapt resource value: 0x7f0802bf
			public const int lblPlaylistPasswordMessage = 2131231423;
			
			// aapt resource value: 0x7f0802c0
			public const int lblPlaylistPasswordTitle = 2131231424;
			
			// aapt resource value: 0x7f0802c1
			public const int lblRecents = 2131231425;
			
			// aapt resource value: 0x7f0802c2
			public const int lblSearch = 2131231426;
			
			// aapt resource value: 0x7f0802c3
			public const int lblTitle = 2131231427;
			
			// aapt resource value: 0x7f0802c4
			public const int lblTrackInfoDescription = 2131231428;
			
			// aapt resource value: 0x7f0802c5
			public const int lblTrackInfoTitle = 2131231429;
			
			// aapt resource value: 0x7f0802c6
			public const int lblVersion = 2131231430;
			
			// aapt resource value: 0x7f0802c7
			public const int lblWork = 2131231431;
			
			// aapt resource value: 0x7f0802c8
			public const int lbOffline = 2131231432;
			
			// aapt resource value: 0x7f0802c9
			public const int lbOfflineRemark = 2131231433;
			
			// aapt resource value: 0x7f0802ca
			public const int lin_list = 2131231434;
			
			// aapt resource value: 0x7f0802cb
			public const int linearLayout = 2131231435;
			
			// aapt resource value: 0x7f0802cc
			public const int list_view = 2131231436;
			
			// aapt resource value: 0x7f0802cd
			public const int listInstruction = 2131231437;
			
			// aapt resource value: 0x7f0802ce
			public const int listMenu = 2131231438;
			
			// aapt resource value: 0x7f0802cf
			public const int listMenuView = 2131231439;
			
			// aapt resource value: 0x7f0802d0
			public const int listtabIcon = 2131231440;
			
			// aapt resource value: 0x7f0802d1
			public const int listtabTitle = 2131231441;
			
			// aapt resource value: 0x7f0802d2
			public const int listView = 2131231442;
			
			// aapt resource value: 0x7f0802d3
			public const int ListViewContainer = 2131231443;
			
			// aapt resource value: 0x7f0802d4
			public const int llBrowseMenu = 2131231444;
			
			// aapt resource value: 0x7f0802d5
			public const int llHomeMenu = 2131231445;
			
			// aapt resource value: 0x7f0802d6
			public const int llOthersMenu = 2131231446;
			
			// aapt resource value: 0x7f0802d7
			public const int llPlayListMenu = 2131231447;
			
			// aapt resource value: 0x7f0802d8
			public const int llSearchMenu = 2131231448;
			
			// aapt resource value: 0x7f0802d9
			public const int lnrMainLayout = 2131231449;
			
			// aapt resource value: 0x7f0802da
			public const int lnrMenuToolBar = 2131231450;
			
			// aapt resource value: 0x7f0802db
			public const int LoadAlbuminfoContainer = 2131231451;
			
			// aapt resource value: 0x7f0802dc
			public const int LoadAlbumTracks = 2131231452;
			
			// aapt resource value: 0x7f0802dd
			public const int LoadedAlbumCover = 2131231453;
			
			// aapt resource value: 0x7f0802de
			public const int LoadedAlbumInfoPageControl = 2131231454;
			
			// aapt resource value: 0x7f0802df
			public const int LoadedAlbumMetaData = 2131231455;
			
			// aapt resource value: 0x7f0802e0
			public const int LoadedAlbumTracksView = 2131231456;
			
			// aapt resource value: 0x7f0802e1
			public const int LoadedPlaylistRightMenuListView = 2131231457;
			
			// aapt resource value: 0x7f0802e2
			public const int LoadedPlaylistViewPager = 2131231458;
			
			// aapt resource value: 0x7f0802e3
			public const int lstLoadedPlaylistTrackData = 2131231459;
			
			// aapt resource value: 0x7f0802e4
			public const int lvwCategories = 2131231460;
			
			// aapt resource value: 0x7f0802e5
			public const int lvwNoCover = 2131231461;
			
			// aapt resource value: 0x7f0802e6
			public const int lvwRecentAdditions = 2131231462;
			
			// aapt resource value: 0x7f0802e7
			public const int main_content = 2131231463;
			
			// aapt resource value: 0x7f0802e8
			public const int main_menu1Stub = 2131231464;
			
			// aapt resource value: 0x7f0802e9
			public const int MainActionBar = 2131231465;
			
			// aapt resource value: 0x7f0802ea
			public const int MainActivityLayout = 2131231466;
			
			// aapt resource value: 0x7f0802eb
			public const int MainLayout = 2131231467;
			
			// aapt resource value: 0x7f0802ec
			public const int mainLayout = 2131231468;
			
			// aapt resource value: 0x7f0802ed
			public const int MainLinearLayoutLogin = 2131231469;
			
			// aapt resource value: 0x7f0802ee
			public const int mainMenuActionBar = 2131231470;
			
			// aapt resource value: 0x7f0802ef
			public const int MainPage_Root = 2131231471;
			
			// aapt resource value: 0x7f0802f0
			public const int MainView = 2131231472;
			
			// aapt resource value: 0x7f0802f1
			public const int menu_cell_leftIcon = 2131231473;
			
			// aapt resource value: 0x7f0802f2
			public const int menu_cell_text = 2131231474;
			
			// aapt resource value: 0x7f0802f3
			public const int menu_image = 2131231475;
			
			// aapt resource value: 0x7f0802f4
			public const int menu_left_icon = 2131231476;
			
			// aapt resource value: 0x7f0802f5
			public const int menu_text = 2131231477;
			
			// aapt resource value: 0x7f0802f6
			public const int MenuBar = 2131231478;
			
			// aapt resource value: 0x7f0802f7
			public const int menuListView = 2131231479;
			
			// aapt resource value: 0x7f0802f8
			public const int MenuToolBar = 2131231480;
			
			// aapt resource value: 0x7f0802f9
			public const int menuToolbar_container = 2131231481;
			
			// aapt resource value: 0x7f0802fa
			public const int MenuToolBarHolder = 2131231482;
			
			// aapt resource value: 0x7f0802fb
			public const int MenuTrackImageView = 2131231483;
			
			// aapt resource value: 0x7f0802fc
			public const int my_toolbar = 2131231484;
			
			// aapt resource value: 0x7f0802fd
			public const int name = 2131231485;
			
			// aapt resource value: 0x7f0802fe
			public const int navigation_bar = 2131231486;
			
			// aapt resource value: 0x7f0802ff
			public const int NewPlaylistButton = 2131231487;
			
			// aapt resource value: 0x7f080300
			public const int newPlaylistName = 2131231488;
			
			// aapt resource value: 0x7f080301
			public const int NMLActionBar_Title = 2131231489;
			
			// aapt resource value: 0x7f080302
			public const int NMLEmptyListMessage_btnAction = 2131231490;
			
			// aapt resource value: 0x7f080303
			public const int NMLEmptyListMessage_Icon = 2131231491;
			
			// aapt resource value: 0x7f080304
			public const int NMLEmptyListMessage_Message = 2131231492;
			
			// aapt resource value: 0x7f080305
			public const int NMLEmptyListMessage_Title = 2131231493;
			
			// aapt resource value: 0x7f080306
			public const int NMLIMGOMLogo = 2131231494;
			
			// aapt resource value: 0x7f080307
			public const int NMLLLMenuToolBar = 2131231495;
			
			// aapt resource value: 0x7f080308
			public const int NMLMenuToolbar = 2131231496;
			
			// aapt resource value: 0x7f080309
			public const int NMLRLHomeContainer = 2131231497;
			
			// aapt resource value: 0x7f08030a
			public const int NMLSVMainContainer = 2131231498;
			
			// aapt resource value: 0x7f08030b
			public const int nmlToolBar = 2131231499;
			
			// aapt resource value: 0x7f08030c
			public const int NMLToolBar = 2131231500;
			
			// aapt resource value: 0x7f08030d
			public const int NMLTVOMContent = 2131231501;
			
			// aapt resource value: 0x7f08030e
			public const int NMLTVOMHeader = 2131231502;
			
			// aapt resource value: 0x7f08030f
			public const int NMLWVContent = 2131231503;
			
			// aapt resource value: 0x7f080310
			public const int OfflineContentPlaylistsPage = 2131231504;
			
			// aapt resource value: 0x7f080311
			public const int OfflineMode_Message = 2131231505;
			
			// aapt resource value: 0x7f080312
			public const int OfflineMode_Retry = 2131231506;
			
			// aapt resource value: 0x7f080313
			public const int OfflineMode_Title = 2131231507;
			
			// aapt resource value: 0x7f080314
			public const int okbutton = 2131231508;
			
			// aapt resource value: 0x7f080315
			public const int pageTitle = 2131231509;
			
			// aapt resource value: 0x7f080316
			public const int photoalbum_title = 2131231510;
			
			// aapt resource value: 0x7f080317
			public const int player_fragment = 2131231511;
			
			// aapt resource value: 0x7f080318
			public const int PlayerContent = 2131231512;
			
			// aapt resource value: 0x7f080319
			public const int playerFooter = 2131231513;
			
			// aapt resource value: 0x7f08031a
			public const int playerFooterView = 2131231514;
			
			// aapt resource value: 0x7f08031b
			public const int playerlayout = 2131231515;
			
			// aapt resource value: 0x7f08031c
			public const int PlayerProgressBar = 2131231516;
			
			// aapt resource value: 0x7f08031d
			public const int playFooter = 2131231517;
			
			// aapt resource value: 0x7f08031e
			public const int Playlist_ActionbarTitle = 2131231518;
			
			// aapt resource value: 0x7f08031f
			public const int Playlist_Details_ArtWork = 2131231519;
			
			// aapt resource value: 0x7f080320
			public const int playlist_folder_icon = 2131231520;
			
			// aapt resource value: 0x7f080321
			public const int playlist_folder_menu = 2131231521;
			
			// aapt resource value: 0x7f080322
			public const int playlist_folder_title = 2131231522;
			
			// aapt resource value: 0x7f080323
			public const int Playlist_Header = 2131231523;
			
			// aapt resource value: 0x7f080324
			public const int Playlist_ListView = 2131231524;
			
			// aapt resource value: 0x7f080325
			public const int PlaylistAddToListView = 2131231525;
			
			// aapt resource value: 0x7f080326
			public const int PlaylistPage_CustomScrollView = 2131231526;
			
			// aapt resource value: 0x7f080327
			public const int PopDialog_Message = 2131231527;
			
			// aapt resource value: 0x7f080328
			public const int PopDialogEdit = 2131231528;
			
			// aapt resource value: 0x7f080329
			public const int PopDialogEditShouldDisable = 2131231529;
			
			// aapt resource value: 0x7f08032a
			public const int PopDialogMessage = 2131231530;
			
			// aapt resource value: 0x7f08032b
			public const int PopDialogTitle = 2131231531;
			
			// aapt resource value: 0x7f08032c
			public const int profileimg = 2131231532;
			
			// aapt resource value: 0x7f08032d
			public const int RecentlyPlayedPage_lvwItem = 2131231533;
			
			// aapt resource value: 0x7f08032e
			public const int recyclerFeaturedAdditions = 2131231534;
			
			// aapt resource value: 0x7f08032f
			public const int recyclerPlaylistList = 2131231535;
			
			// aapt resource value: 0x7f080330
			public const int recyclerViewData = 2131231536;
			
			// aapt resource value: 0x7f080331
			public const int rlQueue = 2131231537;
			
			// aapt resource value: 0x7f080332
			public const int rlylayoutPalette = 2131231538;
			
			// aapt resource value: 0x7f080333
			public const int root = 2131231539;
			
			// aapt resource value: 0x7f080334
			public const int rvMenuPalette = 2131231540;
			
			// aapt resource value: 0x7f080335
			public const int rvRightMenu = 2131231541;
			
			// aapt resource value: 0x7f080336
			public const int SearchResultsListView = 2131231542;
			
			// aapt resource value: 0x7f080337
			public const int searchView = 2131231543;
			
			// aapt resource value: 0x7f080338
			public const int SELBERIO_Toolbar = 2131231544;
			
			// aapt resource value: 0x7f080339
			public const int SELBERIOFlvVideoPlayer = 2131231545;
			
			// aapt resource value: 0x7f08033a
			public const int SELBERIOFooterBar = 2131231546;
			
			// aapt resource value: 0x7f08033b
			public const int NMLMenuBar = 2131231547;
			
			// aapt resource value: 0x7f08033c
			public const int SELBERIOMenuToolBar = 2131231548;
			
			// aapt resource value: 0x7f08033d
			public const int SELBERIOToolbar = 2131231549;
			
			// aapt resource value: 0x7f08033e
			public const int SELBERIOToolBar = 2131231550;
			
			// aapt resource value: 0x7f08033f
			public const int t1 = 2131231551;
			
			// aapt resource value: 0x7f080340
			public const int t2 = 2131231552;
			
			// aapt resource value: 0x7f080341
			public const int t3 = 2131231553;
			
			// aapt resource value: 0x7f080342
			public const int t_message = 2131231554;
			
			// aapt resource value: 0x7f080343
			public const int t_preview2 = 2131231555;
			
			// aapt resource value: 0x7f080344
			public const int t_title = 2131231556;
			
			// aapt resource value: 0x7f080345
			public const int TabBodyViewPager = 2131231557;
			
			// aapt resource value: 0x7f080346
			public const int TabBodyViewPagerIndicator = 2131231558;
			
			// aapt resource value: 0x7f080347
			public const int Text_ConfirmPassword = 2131231559;
			
			// aapt resource value: 0x7f080348
			public const int Text_Email = 2131231560;
			
			// aapt resource value: 0x7f080349
			public const int Text_FirstName = 2131231561;
			
			// aapt resource value: 0x7f08034a
			public const int Text_LastName = 2131231562;
			
			// aapt resource value: 0x7f08034b
			public const int Text_Password = 2131231563;
			
			// aapt resource value: 0x7f08034c
			public const int textArrangers = 2131231564;
			
			// aapt resource value: 0x7f08034d
			public const int textCaption = 2131231565;
			
			// aapt resource value: 0x7f08034e
			public const int textComposers = 2131231566;
			
			// aapt resource value: 0x7f08034f
			public const int textLeftIcon = 2131231567;
			
			// aapt resource value: 0x7f080350
			public const int textMenu = 2131231568;
			
			// aapt resource value: 0x7f080351
			public const int textName = 2131231569;
			
			// aapt resource value: 0x7f080352
			public const int textTitle = 2131231570;
			
			// aapt resource value: 0x7f080353
			public const int textView = 2131231571;
			
			// aapt resource value: 0x7f080354
			public const int textView1 = 2131231572;
			
			// aapt resource value: 0x7f080355
			public const int textView2 = 2131231573;
			
			// aapt resource value: 0x7f080356
			public const int ToolBar = 2131231574;
			
			// aapt resource value: 0x7f080357
			public const int toolBarTitle = 2131231575;
			
			// aapt resource value: 0x7f080358
			public const int toolbarView = 2131231576;
			
			// aapt resource value: 0x7f080359
			public const int track_cell_album_artwork = 2131231577;
			
			// aapt resource value: 0x7f08035a
			public const int track_cell_album_title = 2131231578;
			
			// aapt resource value: 0x7f08035b
			public const int TrackList_Artist = 2131231579;
			
			// aapt resource value: 0x7f08035c
			public const int TrackList_Cover = 2131231580;
			
			// aapt resource value: 0x7f08035d
			public const int TrackList_MenuList = 2131231581;
			
			// aapt resource value: 0x7f08035e
			public const int TrackList_Title = 2131231582;
			
			// aapt resource value: 0x7f08035f
			public const int TrackMenuDialogView = 2131231583;
			
			// aapt resource value: 0x7f080360
			public const int txtActionBarTitle = 2131231584;
			
			// aapt resource value: 0x7f080361
			public const int txtActivationCode = 2131231585;
			
			// aapt resource value: 0x7f080362
			public const int txtAlbum = 2131231586;
			
			// aapt resource value: 0x7f080363
			public const int txtAlert = 2131231587;
			
			// aapt resource value: 0x7f080364
			public const int txtArtist = 2131231588;
			
			// aapt resource value: 0x7f080365
			public const int txtEditAlbumTitle = 2131231589;
			
			// aapt resource value: 0x7f080366
			public const int txtEmptyBody = 2131231590;
			
			// aapt resource value: 0x7f080367
			public const int txtEmptyMessage = 2131231591;
			
			// aapt resource value: 0x7f080368
			public const int txtEmptyTitle = 2131231592;
			
			// aapt resource value: 0x7f080369
			public const int txtHeaderTitle = 2131231593;
			
			// aapt resource value: 0x7f08036a
			public const int txtListOwnerName = 2131231594;
			
			// aapt resource value: 0x7f08036b
			public const int txtListTitle = 2131231595;
			
			// aapt resource value: 0x7f08036c
			public const int txtLoadedPlaylistRightMenuArtist = 2131231596;
			
			// aapt resource value: 0x7f08036d
			public const int txtLoadedPlaylistRightMenuTitle = 2131231597;
			
			// aapt resource value: 0x7f08036e
			public const int txtLoadingNoResponse = 2131231598;
			
			// aapt resource value: 0x7f08036f
			public const int txtLoadingNoResponseSecond = 2131231599;
			
			// aapt resource value: 0x7f080370
			public const int txtMessage1 = 2131231600;
			
			// aapt resource value: 0x7f080371
			public const int txtMessage2 = 2131231601;
			
			// aapt resource value: 0x7f080372
			public const int txtNewPlaylistName = 2131231602;
			
			// aapt resource value: 0x7f080373
			public const int txtOfflineMessage = 2131231603;
			
			// aapt resource value: 0x7f080374
			public const int txtOfflineTitle = 2131231604;
			
			// aapt resource value: 0x7f080375
			public const int txtPasswordMessage = 2131231605;
			
			// aapt resource value: 0x7f080376
			public const int txtPasswordTitle = 2131231606;
			
			// aapt resource value: 0x7f080377
			public const int txtPlaylisPasswordText = 2131231607;
			
			// aapt resource value: 0x7f080378
			public const int txtRMHeaderPlaylistName = 2131231608;
			
			// aapt resource value: 0x7f080379
			public const int txtRMHeaderPlaylistText = 2131231609;
			
			// aapt resource value: 0x7f08037a
			public const int txtSearchIntroMessage = 2131231610;
			
			// aapt resource value: 0x7f08037b
			public const int txtSearchIntroTitle = 2131231611;
			
			// aapt resource value: 0x7f08037c
			public const int txttEmail = 2131231612;
			
			// aapt resource value: 0x7f08037d
			public const int txtTitle = 2131231613;
			
			// aapt resource value: 0x7f08037e
			public const int txtTrackAlbum = 2131231614;
			
			// aapt resource value: 0x7f08037f
			public const int txtTrackTitle = 2131231615;
			
			// aapt resource value: 0x7f080380
			public const int txtUserName = 2131231616;
			
			// aapt resource value: 0x7f080381
			public const int txtVesrion = 2131231617;
			
			// aapt resource value: 0x7f080382
			public const int txtWCCSubTitle = 2131231618;
			
			// aapt resource value: 0x7f080383
			public const int txtWCCTitle = 2131231619;
			
			// aapt resource value: 0x7f080384
			public const int UserListMenu_Cancel = 2131231620;
			
			// aapt resource value: 0x7f080385
			public const int UserListMenu_CreateNew = 2131231621;
			
			// aapt resource value: 0x7f080386
			public const int vContainerPlayerProgress = 2131231622;
			
			// aapt resource value: 0x7f080387
			public const int vContainerTrackDetail = 2131231623;
			
			// aapt resource value: 0x7f080388
			public const int vpLoadedAlbumInfo = 2131231624;
			
			// aapt resource value: 0x7f080389
			public const int vw_toolbar = 2131231625;
			
			// aapt resource value: 0x7f08038a
			public const int vwEmpty = 2131231626;
			
			// aapt resource value: 0x7f08038b
			public const int vwMenu = 2131231627;
			
			// aapt resource value: 0x7f08038c
			public const int vwOffline = 2131231628;
			
			// aapt resource value: 0x7f08038d
			public const int vwRecentAdditionsRow = 2131231629;
			
			// aapt resource value: 0x7f08038e
			public const int vwRoot_MenuContainer = 2131231630;
			
			// aapt resource value: 0x7f08038f
			public const int vwSearchIntro = 2131231631;
			
static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			// aapt resource value: 0x7f090000
			public const int abc_config_activityDefaultDur = 2131296256;
			
			// aapt resource value: 0x7f090001
			public const int abc_config_activityShortDur = 2131296257;
			
			// aapt resource value: 0x7f090002
			public const int app_bar_elevation_anim_duration = 2131296258;
			
			// aapt resource value: 0x7f090003
			public const int bottom_sheet_slide_duration = 2131296259;
			
			// aapt resource value: 0x7f090004
			public const int cancel_button_image_alpha = 2131296260;
			
			// aapt resource value: 0x7f090005
			public const int config_tooltipAnimTime = 2131296261;
			
			// aapt resource value: 0x7f090006
			public const int design_snackbar_text_max_lines = 2131296262;
			
			// aapt resource value: 0x7f090007
			public const int design_tab_indicator_anim_duration_ms = 2131296263;
			
			// aapt resource value: 0x7f090008
			public const int google_play_services_version = 2131296264;
			
			// aapt resource value: 0x7f090009
			public const int hide_password_duration = 2131296265;
			
			// aapt resource value: 0x7f09000a
			public const int mr_controller_volume_group_list_animation_duration_ms = 2131296266;
			
			// aapt resource value: 0x7f09000b
			public const int mr_controller_volume_group_list_fade_in_duration_ms = 2131296267;
			
			// aapt resource value: 0x7f09000c
			public const int mr_controller_volume_group_list_fade_out_duration_ms = 2131296268;
			
			// aapt resource value: 0x7f09000d
			public const int mr_update_routes_delay_ms = 2131296269;
			
			// aapt resource value: 0x7f09000e
			public const int mtrl_btn_anim_delay_ms = 2131296270;
			
			// aapt resource value: 0x7f09000f
			public const int mtrl_btn_anim_duration_ms = 2131296271;
			
			// aapt resource value: 0x7f090010
			public const int mtrl_chip_anim_duration = 2131296272;
			
			// aapt resource value: 0x7f090011
			public const int mtrl_tab_indicator_anim_duration_ms = 2131296273;
			
			// aapt resource value: 0x7f090012
			public const int show_password_duration = 2131296274;
			
			// aapt resource value: 0x7f090013
			public const int status_bar_notification_info_maxnum = 2131296275;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Interpolator {
			
			// aapt resource value: 0x7f0a0000
			public const int mr_fast_out_slow_in = 2131361792;
			
			// aapt resource value: 0x7f0a0001
			public const int mr_linear_out_slow_in = 2131361793;
			
			// aapt resource value: 0x7f0a0002
			public const int mtrl_fast_out_linear_in = 2131361794;
			
			// aapt resource value: 0x7f0a0003
			public const int mtrl_fast_out_slow_in = 2131361795;
			
			// aapt resource value: 0x7f0a0004
			public const int mtrl_linear = 2131361796;
			
			// aapt resource value: 0x7f0a0005
			public const int mtrl_linear_out_slow_in = 2131361797;
			
			static Interpolator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f0b0000
			public const int actionbar_title_layout = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int ActionBarPhotoAlbumTitle = 2131427329;
			
			// aapt resource value: 0x7f0b0002
			public const int ActionBarSimpleTitle = 2131427330;
			
			// aapt resource value: 0x7f0b0003
			public const int ActionBarStyle_Playlist = 2131427331;
			
			// aapt resource value: 0x7f0b0004
			public const int ActionBarView = 2131427332;
			
			// aapt resource value: 0x7f0b0005
			public const int ActionTitle = 2131427333;
			
			// aapt resource value: 0x7f0b0006
			public const int activity_ContentDetails = 2131427334;
			
			// aapt resource value: 0x7f0b0007
			public const int AlbumCustomTitle = 2131427335;
			
			// aapt resource value: 0x7f0b0008
			public const int AlbumPage = 2131427336;
			
			// aapt resource value: 0x7f0b0009
			public const int AlbumPageRightMenu = 2131427337;
			
			// aapt resource value: 0x7f0b000a
			public const int AlbumRightMenu = 2131427338;
			
			// aapt resource value: 0x7f0b000b
			public const int AlbumTracksGridViewItem = 2131427339;
			
			// aapt resource value: 0x7f0b000c
			public const int AudioPlayerMenuRecyclerViewItem = 2131427340;
			
			// aapt resource value: 0x7f0b000d
			public const int AudioPlayerPage = 2131427341;
			
			// aapt resource value: 0x7f0b000e
			public const int AudioPlayerPageRightMenu = 2131427342;
			
			// aapt resource value: 0x7f0b000f
			public const int AudioSettingsPage = 2131427343;
			
			// aapt resource value: 0x7f0b0010
			public const int Browse = 2131427344;
			
			// aapt resource value: 0x7f0b0011
			public const int Category = 2131427345;
			
			// aapt resource value: 0x7f0b0012
			public const int CategoryListRow = 2131427346;
			
			// aapt resource value: 0x7f0b0013
			public const int CenteredTextOnlyActionBar = 2131427347;
			
			// aapt resource value: 0x7f0b0014
			public const int Confirmation = 2131427348;
			
			// aapt resource value: 0x7f0b0015
			public const int ConfirmMenuView = 2131427349;
			
			// aapt resource value: 0x7f0b0016
			public const int content_ActionBarMyCache = 2131427350;
			
			// aapt resource value: 0x7f0b0017
			public const int content_WCCCommon = 2131427351;
			
			// aapt resource value: 0x7f0b0018
			public const int CreateAccount = 2131427352;
			
			// aapt resource value: 0x7f0b0019
			public const int CreatePlaylist = 2131427353;
			
			// aapt resource value: 0x7f0b001a
			public const int CreatePlaylist_Password = 2131427354;
			
			// aapt resource value: 0x7f0b001b
			public const int CustomActionbar = 2131427355;
			
			// aapt resource value: 0x7f0b001c
			public const int CustomPopMessage = 2131427356;
			
			// aapt resource value: 0x7f0b001d
			public const int CustomRecentTitle = 2131427357;
			
			// aapt resource value: 0x7f0b001e
			public const int Dialog_Playlist = 2131427358;
			
			// aapt resource value: 0x7f0b001f
			public const int Dialog_PlaylistPageRightMenu = 2131427359;
			
			// aapt resource value: 0x7f0b0020
			public const int EmptyMessagePage = 2131427360;
			
			// aapt resource value: 0x7f0b0021
			public const int EmptyOrNoContentView = 2131427361;
			
			// aapt resource value: 0x7f0b0022
			public const int EmptyTracklist = 2131427362;
			
			// aapt resource value: 0x7f0b0023
			public const int FeaturedAdditionsRow = 2131427363;
			
			// aapt resource value: 0x7f0b0024
			public const int FooterPlayerView = 2131427364;
			
			// aapt resource value: 0x7f0b0025
			public const int girdview = 2131427365;
			
			// aapt resource value: 0x7f0b0026
			public const int HomePage = 2131427366;
			
			// aapt resource value: 0x7f0b0027
			public const int Layout_ActionBar = 2131427367;
			
			// aapt resource value: 0x7f0b0028
			public const int Layout_AddList = 2131427368;
			
			// aapt resource value: 0x7f0b0029
			public const int layout_offline_content = 2131427369;
			
			// aapt resource value: 0x7f0b002a
			public const int Layout_PasswordConfirm = 2131427370;
			
			// aapt resource value: 0x7f0b002b
			public const int layout_playlist_tab_cell = 2131427371;
			
			// aapt resource value: 0x7f0b002c
			public const int layout_playlist_track_cell = 2131427372;
			
			// aapt resource value: 0x7f0b002d
			public const int layout_progressdialog = 2131427373;
			
			// aapt resource value: 0x7f0b002e
			public const int layout_recentlyplayed_cell = 2131427374;
			
			// aapt resource value: 0x7f0b002f
			public const int layout_region_list_cell = 2131427375;
			
			// aapt resource value: 0x7f0b0030
			public const int Layout_ShowEmptyMessage = 2131427376;
			
			// aapt resource value: 0x7f0b0031
			public const int layout_usermenu_cell = 2131427377;
			
			// aapt resource value: 0x7f0b0032
			public const int Layout_WarningStaleSubscription = 2131427378;
			
			// aapt resource value: 0x7f0b0033
			public const int Layout_WelcomePreview = 2131427379;
			
			// aapt resource value: 0x7f0b0034
			public const int LayoutUserPlaylistMenu = 2131427380;
			
			// aapt resource value: 0x7f0b0035
			public const int LensActivate = 2131427381;
			
			// aapt resource value: 0x7f0b0036
			public const int listview_album_track_cell = 2131427382;
			
			// aapt resource value: 0x7f0b0037
			public const int listview_folder_list_cell = 2131427383;
			
			// aapt resource value: 0x7f0b0038
			public const int listview_menu_cell = 2131427384;
			
			// aapt resource value: 0x7f0b0039
			public const int listview_playlist_page_menu_cell = 2131427385;
			
			// aapt resource value: 0x7f0b003a
			public const int LoadedPlaylistRightMenu = 2131427386;
			
			// aapt resource value: 0x7f0b003b
			public const int LoadingNoResponse = 2131427387;
			
			// aapt resource value: 0x7f0b003c
			public const int LoginView = 2131427388;
			
			// aapt resource value: 0x7f0b003d
			public const int menu_bar = 2131427389;
			
			// aapt resource value: 0x7f0b003e
			public const int NewPlaylistConfirmation = 2131427390;
			
			// aapt resource value: 0x7f0b003f
			public const int NewVersionAppView = 2131427391;
			
			// aapt resource value: 0x7f0b0040
			public const int NMLActionBar = 2131427392;
			
			// aapt resource value: 0x7f0b0041
			public const int NMLEmptyListMessage = 2131427393;
			
			// aapt resource value: 0x7f0b0042
			public const int OfflineContentPlaylistsPage = 2131427394;
			
			// aapt resource value: 0x7f0b0043
			public const int OfflineLayout = 2131427395;
			
			// aapt resource value: 0x7f0b0044
			public const int OfflineMode = 2131427396;
			
			// aapt resource value: 0x7f0b0044
			public const int offlinemode = 2131427396;
			
			// aapt resource value: 0x7f0b0045
			public const int OfflinePlaylistDataPage = 2131427397;
			
			// aapt resource value: 0x7f0b0046
			public const int OfflinePopup = 2131427398;
			
			// aapt resource value: 0x7f0b0047
			public const int OthersPage = 2131427399;
			
			// aapt resource value: 0x7f0b0048
			public const int Page_PlayListItems = 2131427400;
			
			// aapt resource value: 0x7f0b0049
			public const int PlaylistDataPage = 2131427401;
			
			// aapt resource value: 0x7f0b004a
			public const int PlaylistFoldersPage = 2131427402;
			
			// aapt resource value: 0x7f0b004b
			public const int PlaylistPage = 2131427403;
			
			// aapt resource value: 0x7f0b004c
			public const int PlaylistPageRightMenu = 2131427404;
			
			// aapt resource value: 0x7f0b004d
			public const int PlaylistsPage = 2131427405;
			
			// aapt resource value: 0x7f0b004e
			public const int popup_menu_cell = 2131427406;
			
			// aapt resource value: 0x7f0b004f
			public const int PopupCreateFolder_v1 = 2131427407;
			
			// aapt resource value: 0x7f0b0050
			public const int PopupOfflineMode = 2131427408;
			
			// aapt resource value: 0x7f0b0051
			public const int PopupPasswordConfirm_v1 = 2131427409;
			
			// aapt resource value: 0x7f0b0052
			public const int PromptNewPlaylist = 2131427410;
			
			// aapt resource value: 0x7f0b0053
			public const int PromptPlaylistPassword = 2131427411;
			
			// aapt resource value: 0x7f0b0054
			public const int RecentAdditionsPage = 2131427412;
			
			// aapt resource value: 0x7f0b0055
			public const int RecentlyPlayedPage = 2131427413;
			
			// aapt resource value: 0x7f0b0056
			public const int ResetPWD = 2131427414;
			
			// aapt resource value: 0x7f0b0057
			public const int RightActionBarItem = 2131427415;
			
			// aapt resource value: 0x7f0b0058
			public const int searchpage = 2131427416;
			
			// aapt resource value: 0x7f0b0059
			public const int SELBERIOEmptyListView = 2131427417;
			
			// aapt resource value: 0x7f0b005a
			public const int SELBERIOOfflineIndicator = 2131427418;
			
			// aapt resource value: 0x7f0b005b
			public const int ShowListMenu = 2131427419;
			
			// aapt resource value: 0x7f0b005c
			public const int StaticPage = 2131427420;
			
			// aapt resource value: 0x7f0b005d
			public const int toolbar_custom = 2131427421;
			
			// aapt resource value: 0x7f0b005e
			public const int ToolbarView = 2131427422;
			
			// aapt resource value: 0x7f0b005f
			public const int ToolTitle = 2131427423;
			
			// aapt resource value: 0x7f0b0060
			public const int UserListPage = 2131427424;
			
			// aapt resource value: 0x7f0b0061
			public const int UserPlaylistMenu = 2131427425;
			
			// aapt resource value: 0x7f0b0062
			public const int view_actiontitlebar = 2131427426;
			
			// aapt resource value: 0x7f0b0063
			public const int ViewOffline = 2131427427;
			
			// aapt resource value: 0x7f0b0064
			public const int vw_search = 2131427428;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Mipmap {
			
			// aapt resource value: 0x7f0c0000
			public const int placeholder_selberio = 2131492864;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f0d0000
			public const int ApplicationName = 2131558400;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public class Style {
			
			// aapt resource value: 0x7f0e0000
			public const int dialog_animation = 2131623936;
			
			// aapt resource value: 0x7f0e0001
			public const int dialog_animation_right_to_left = 2131623937;
			
			// aapt resource value: 0x7f0e0002
			public const int dialog_submenu_show_amination = 2131623938;
			
			// aapt resource value: 0x7f0e0003
			public const int DialogAnimation = 2131623939;
			
			// aapt resource value: 0x7f0e0004
			public const int DialogSlideAnimation = 2131623940;
			
			// aapt resource value: 0x7f0e0005
			public const int Grow = 2131623941;
			
			// aapt resource value: 0x7f0e0006
			public const int NMLTheme = 2131623942;
			
			// aapt resource value: 0x7f0e0007
			public const int NMLTheme_AudioPlayer = 2131623943;
			
			// aapt resource value: 0x7f0e0008
			public const int NMLTheme_Login = 2131623944;
			
			// aapt resource value: 0x7f0e0009
			public const int RightMenu_animation = 2131623945;
			
			// aapt resource value: 0x7f0e000a
			public const int SELBERIOTheme = 2131623946;
			
			// aapt resource value: 0x7f0e000b
			public const int SELBERIOTheme_Login = 2131623947;
			
			// aapt resource value: 0x7f0e000c
			public const int SELBERIOTheme_Transparent = 2131623948;
			
			// aapt resource value: 0x7f0e000d
			public const int ThemeDeviceDefaultLightNoTitleBarFullScreen = 2131623949;
			
			// aapt resource value: 0x7f0e000e
			public const int triggerActivityDialogAnim = 2131623950;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public class Xml {
			
			// aapt resource value: 0x7f0f0000
			public const int fadein_slideup = 2131689472;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
