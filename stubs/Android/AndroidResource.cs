// Stand-in for Mono.Android (Android.Resource, Android.Manifest): the platform's own resource ids and permission names.
namespace Android
{
	public sealed class Resource
	{
		/// <summary>
		/// The platform's Id class declares far more ids than this stub. Only these exist here, so
		/// reflection over Id, such as the host's id-name table, finds just these.
		/// </summary>
		public sealed class Id
		{
			public const int Background = 16908288, Checkbox = 16908289, Content = 16908290, Edit = 16908291, Empty = 16908292, Hint = 16908293, Icon = 16908294,
				Input = 16908297, List = 16908298, Message = 16908299, Primary = 16908300, Progress = 16908301, SelectedIcon = 16908302, SecondaryProgress = 16908303,
				Summary = 16908304, TabContent = 16908305, TabHost = 16908306, Tabs = 16908307, Text1 = 16908308, Text2 = 16908309, Title = 16908310, Toggle = 16908311,
				Widget = 16908312, Button1 = 16908313, Button2 = 16908314, Button3 = 16908315, Home = 16908332;
		}
		public sealed class Layout
		{
			public const int ActivityListItem = 17367040, ExpandableListContent = 17367041, SimpleExpandableListItem1 = 17367046, SimpleListItem1 = 17367043, SimpleListItem2 = 17367044,
				SimpleListItemChecked = 17367045, SimpleSpinnerItem = 17367048, SimpleSpinnerDropDownItem = 17367049, SimpleListItemSingleChoice = 17367055,
				SimpleListItemMultipleChoice = 17367056, SimpleSelectableListItem = 17367061, SimpleDropDownItem1Line = 17367050;
		}
		public sealed class Style
		{
			public const int Theme = 16973829, ThemeNoTitleBar = 16973830, ThemeNoTitleBarFullscreen = 16973831, ThemeTranslucent = 16973839, ThemeDialog = 16973835,
				ThemeHolo = 16973931, ThemeHoloLight = 16973934, ThemeHoloLightDialog = 16973935, ThemeDeviceDefaultDialog = 16974126, TextAppearanceLarge = 16973890,
				TextAppearanceMedium = 16973892, TextAppearanceSmall = 16973894, AnimationDialog = 16973824;
		}
		public sealed class Drawable
		{
			public const int IcDialogAlert = 17301543, IcDialogInfo = 17301659, IcMenuCamera = 17301559, IcMenuGallery = 17301567, StatNotifyChat = 17301647, IcDelete = 17301564,
				ButtonDefault = 17301508, Divider_horizontal_bright = 17301522;
		}
		public sealed class Color { public const int Transparent = 17170445, White = 17170443, Black = 17170444, DarkerGray = 17170432, HoloBlueLight = 17170450; }
		public sealed class String { public const int Ok = 17039370, Cancel = 17039360, Yes = 17039379, No = 17039369, Copy = 17039361; }
		public sealed class Attribute { public const int State_pressed = 16842919, State_checked = 16842912, State_focused = 16842908, State_selected = 16842913, State_enabled = 16842910; }
		public sealed class Animation { public const int FadeIn = 17432576, FadeOut = 17432577, SlideInLeft = 17432578, SlideOutRight = 17432579; }
	}

	public sealed class Manifest : Java.Lang.Object
	{
		/// <summary>
		/// The platform declares many more permission names than the ones listed here.
		/// </summary>
		public static class Permission
		{
			public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION", AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION",
				AccessLocationExtraCommands = "android.permission.ACCESS_LOCATION_EXTRA_COMMANDS", AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE",
				AccessWifiState = "android.permission.ACCESS_WIFI_STATE", Bluetooth = "android.permission.BLUETOOTH", BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN",
				Camera = "android.permission.CAMERA", ChangeWifiState = "android.permission.CHANGE_WIFI_STATE", DeletePackages = "android.permission.DELETE_PACKAGES",
				DevicePower = "android.permission.DEVICE_POWER", InstallPackages = "android.permission.INSTALL_PACKAGES", Internet = "android.permission.INTERNET",
				ModifyAudioSettings = "android.permission.MODIFY_AUDIO_SETTINGS", ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE",
				ReadLogs = "android.permission.READ_LOGS", ReadPhoneState = "android.permission.READ_PHONE_STATE", RecordAudio = "android.permission.RECORD_AUDIO",
				ReceiveBootCompleted = "android.permission.RECEIVE_BOOT_COMPLETED", Vibrate = "android.permission.VIBRATE", WakeLock = "android.permission.WAKE_LOCK",
				WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE", CallPhone = "android.permission.CALL_PHONE";
		}
	}
}
