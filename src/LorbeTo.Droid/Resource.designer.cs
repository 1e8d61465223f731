// The resource ids of the app, as Xamarin.Android's build generates them from Resources/.
public static partial class Resource
{
    public static partial class Anim
    {
        public const int circle_rotation = 2130771982;
    }

    public static partial class Color
    {
        public const int progress = 2131034203;
        public const int password_available = 2131034211;
        public const int secondary_text = 2131034213;
        public const int error = 2131034215;
    }

    public static partial class Drawable
    {
        public const int border = 2131165198;
        public const int tint_normal = 2131165336;
        public const int tint_accent = 2131165351;
    }

    public static partial class Id
    {
        public const int app_root = 2131230740;
        public const int content_frame = 2131230741;
        public const int focusHandler = 2131230742;
        public const int key_io = 2131230743;
        public const int layout_menu = 2131230744;
        public const int toolbar = 2131230745;
        public const int toolbar_layout = 2131230746;
        public const int video_view = 2131230747;
        public const int app_bar = 2131230769;
        public const int app_count_text = 2131230778;
        public const int loader_image = 2131230791;
        public const int completed_image = 2131230792;
        public const int input_field = 2131230796;
        public const int drawer_view = 2131230832;
        public const int content_divider = 2131230838;
        public const int dapp_layout = 2131230870;
        public const int list_focus = 2131230904;
        public const int search_result = 2131230921;
        public const int app_count_wide = 2131230926;
        public const int app_count_center = 2131230927;
        public const int fingerprint_title = 2131230930;
        public const int header_list = 2131230934;
        public const int tab_layout = 2131230987;
        public const int view_pager = 2131230990;
        public const int title_text = 2131231005;
        public const int web_view = 2131231026;
        public const int recycler_view = 2131231029;
    }

    public static partial class Layout
    {
        public const int app_activity = 2131361800;
        public const int main_activity_plain = 2131361801;
        public const int collectible_detail_video_page = 2131361802;
        public const int wallet_security_dialog = 2131361803;
        public const int wallet_security_dialog_fingerprint = 2131361804;
        public const int drawer_row = 2131361805;
        public const int menu_item_row = 2131361806;
        public const int seven_page = 2131361887;
        public const int nine_page = 2131361888;
        public const int eleven_page = 2131361889;
        public const int ten_page = 2131361890;
        public const int list_content_row = 2131361891;
        public const int coin_item_row = 2131361892;
        public const int list_busy_row = 2131361893;
        public const int input_field_page = 2131361907;
        public const int search_field_page = 2131361908;
        public const int thirteen_page = 2131361924;
        public const int two_page = 2131361944;
        public const int twelve_page = 2131361956;
        public const int eight_page = 2131361957;
        public const int five_page = 2131361958;
        public const int three_page = 2131361959;
        public const int thirty_one_page = 2131361960;
        public const int four_page = 2131361961;
        public const int one_page = 2131361963;
        public const int fifteen_page = 2131361964;
        public const int fourteen_page = 2131361965;
        public const int seventeen_page = 2131361979;
        public const int nineteen_page = 2131361980;
        public const int twenty_six_page = 2131361982;
        public const int twenty_seven_page = 2131361983;
        public const int list_with_header_page = 2131361984;
        public const int twenty_three_page = 2131361985;
        public const int twenty_two_page = 2131361987;
        public const int list_page = 2131361988;
        public const int primary_action_page = 2131361990;
        public const int twenty_one_page = 2131361991;
        public const int twenty_nine_page = 2131361993;
        public const int sixteen_page = 2131361994;
        public const int eighteen_page = 2131361995;
        public const int twenty_page = 2131361996;
        public const int thirty_page = 2131361997;
        public const int twenty_eight_page = 2131361998;
        public const int six_page = 2131362003;
    }

    public static partial class String
    {
        public const int app_name = 2131623968;
        public const int app_center_secret = 2131623969;
    }
}
