namespace JALRODEX
{
	// The sound parts and sound ids that SoundManager.PlaySound takes (besides SoundType, SFXID and
	// BlacksmithSound in DefineEnums). A part is a channel (SoundType): BGM = 0, SE = 1, VOICE = 2.
	// An id is a row Index of the part's sound table (BGMSound, UISound, VoiceSound): 16 is the
	// button tap, 13 the close, 10 the move to a screen, 9 the small icon click, as the numbered
	// calls use them.

	public enum SoundMaxType
	{
		System = (int)SoundType.SE,
	}

	public enum SoundGroup
	{
		Interface = (int)SoundType.SE,
	}

	public enum ResourcesSoundType
	{
		SOUND_UI = (int)SoundType.SE,
	}

	public enum eSoundCategory
	{
		UI = (int)SoundType.SE,
	}

	public enum SoundBankType
	{
		FX = (int)SoundType.SE,
	}

	/// <summary>
	/// The UI part under its channel name.
	/// </summary>
	public static class SoundChannel
	{
		public const SoundType UI = SoundType.SE;
	}

	/// <summary>
	/// The part the search-and-go buttons play on.
	/// </summary>
	public static class SndBinding
	{
		public const SoundType JALRODEX_SearchGo = SoundType.SE;
	}

	/// <summary>
	/// UI sound ids; Obj holds the navigation pair.
	/// </summary>
	public static class SE
	{
		public const int COMMON_BUTTON_TAP = 16;
		public const int COMMON_CLOSE_POPUP = 13;
		public const int COMMON_OPTION_SELECT = 16;

		public enum Obj
		{
			Nav = 10,
			Back = 13,
		}
	}

	public enum SoundID
	{
		Touch_Small = 9,
		Touch_Normal = 16,
	}

	public enum eUISound
	{
		Button_Cancel = 13,
		Button_Confirm = 16,
	}

	public enum eInterfaceSound
	{
		UIButton = 16,
	}

	public enum SoundFxType
	{
		SFX_ClickSlotBt = 16,
	}

	public enum JALRODEX_UI_KIND
	{
		NORMAL_OPEN = 10,
	}
}
