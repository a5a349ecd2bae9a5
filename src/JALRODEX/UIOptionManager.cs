/*
 * Runs the options popup. Awake fills localized labels, copies the saved sound, FPS, joystick and
 * notification settings from PlayerPrefs into the sliders, toggles and mute buttons, and attaches
 * one IUITabButtonUser per TabType to the tab controller. Activate shows the panel, loads any
 * missing bar sprites and returns the view to the sound page. Each tab handler then calls
 * ChangeTab and a Display method, which clears the other pages first. Control callbacks save
 * values to PlayerPrefs and pass them on to SoundManager, NotificationManager or QualitySettings.
 * The language path and the Facebook or GPGS logout paths destroy most scene objects and reload
 * the Title level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIOptionManager : MonoBehaviour
	{
		/// <summary>
		/// Each value is the tab index given to GetTab and ChangeTab, so the order must match the
		/// tab controller's tabs.
		/// </summary>
		public enum TabType
		{
			Sound,
			Game,
			Setting,
			Info,
			FQA
		}
		/// <summary>
		/// Values are string-table ids passed to GetStringFromTable, not positions.
		/// </summary>
		public enum contentTextOptionType
		{
			Title = 29013,
			Sound = 29014,
			Game = 29043,
			OK = 27028,
			Setting = 29049,
			Info = 29050,
			FacebookLogOut = 1012,
			FQA = 1201
		}
		/// <summary>
		/// Obtained by casting the int passed to OnClickJALRODEXHelp. Any other number matches no
		/// case and leaves the address, subject and body empty except for the device footer.
		/// </summary>
		public enum FQAType
		{
			General,
			Billing,
			Bug,
			Feedback
		}
		
		[SerializeField]
		private Image imgListBack;
		
		[SerializeField]
		private Button btnOk;
		
		[SerializeField]
		private Text textOk;
		
		[SerializeField]
		private Image[] bgBar;
		
		[SerializeField]
		private Image[] fillBar;
		
		[SerializeField]
		private Image[] handleBar;
		
		[SerializeField]
		private UITabController _tabController;
		
		[SerializeField]
		private GameObject _optionSound;
		
		[SerializeField]
		private GameObject _optionGame;
		
		[SerializeField]
		private GameObject _optionSetting;
		
		[SerializeField]
		private Text _allCheckText;
		
		[SerializeField]
		private Text _localCheckText;
		
		[SerializeField]
		private Text _pushCheckText;
		
		[SerializeField]
		private Text _teamBattleInvitationCheckText;
		
		[SerializeField]
		private Toggle _allCheck;
		
		[SerializeField]
		private Toggle _localCheck;
		
		[SerializeField]
		private Toggle _pushCheck;
		
		[SerializeField]
		private Toggle _teamBattleInvitationCheck;
		
		[SerializeField]
		private GameObject _optionInfo;
		
		[SerializeField]
		private GameObject _optionFQA;

		[SerializeField]
		private GameObject _coupon;

		[SerializeField]
		private Text		_couponText;

		public Text[] contentTextObj;
		
		[SerializeField]
		private Image imgGraphic;
		
		[SerializeField]
		private Image imgJoystick;
		
		[SerializeField]
		private Image[] imgPoints;
		
		public GameObject[] BtnMute;

		[SerializeField]
		private Image[] bgmValues;
		
		public Slider[] SliderVolume;

		[SerializeField]
		private Text bgmText;

		[SerializeField]
		private Text seText;

		[SerializeField]
		private Text voiceText;

		public Slider sliderFPS;
		public Slider sliderJoystick;
		
		[SerializeField]
		private Text fpsText;
		
		[SerializeField]
		private Text joystickText;
		
		private string[] _connectText = new string[] { "Guest", "Connect\nFacebook", "Connect\nGoogle" };
		
		private string[] _disconnectText = new string[] { "Guest", "Disconnect\nFacebook", "Disconnect\nGoogle" };
		
		/// <summary>
		/// Indexed by the same int that GetPrefKeyForSound casts to SoundType, for sprite names
		/// such as "option_se_btn_on". Its order must follow that mapping.
		/// </summary>
		public string[] ImageType = new string[] { "bgm", "se", "voice" };
		
		[SerializeField]
		private Button[] _socialConnect;
		
		[SerializeField]
		private Button[] _socialDisconnect;
		
		[SerializeField]
		private Text[] _socialConnetText;
		
		[SerializeField]
		private Text[] _socialDisconnectText;

		[SerializeField]
		private GameObject[] SocialConnectObj;

		[SerializeField]
		private GameObject[] KakaoButtons;

		[SerializeField]
		private GameObject _kakaoUserObj;

		[SerializeField]
		private Text _kakaoGameIDText;

		[SerializeField]
		private Text _kakaoUserID;

		[SerializeField]
		private Text[] _fqaText;
		
		/// <summary>
		/// Set by the first OnConnectForSocial call, after which later calls start no connection.
		/// Nothing in this class clears it.
		/// </summary>
		public bool IsClickConnectBtn;
		/// <summary>
		/// Set only for logout types 1 and 2, so a type 3 logout can be repeated.
		/// </summary>
		private bool IsClickDisconnectBtn;

		private void Awake()
		{
			// The order here fixes which contentTextObj element gets which label, and
			// contentTextObj needs at least these seven entries.
			string[] contentTextOption = new string[]{	GetStringFromTable((int)contentTextOptionType.Title), 
				GetStringFromTable((int)contentTextOptionType.Sound), 
				GetStringFromTable((int)contentTextOptionType.Game), 
				GetStringFromTable((int)contentTextOptionType.OK), 
				GetStringFromTable((int)contentTextOptionType.Setting),
				GetStringFromTable((int)contentTextOptionType.Info),
				GetStringFromTable((int)contentTextOptionType.FQA)};

			// _fqaText must have at least four elements.
			_fqaText[0].text = GetStringFromTable(12001);
			_fqaText[1].text = GetStringFromTable(12002);
			_fqaText[2].text = GetStringFromTable(12003);
			_fqaText[3].text = GetStringFromTable(12004);

			_couponText.text = GetStringFromTable(32211);
			_allCheckText.text = GetStringFromTable(32201);
			_localCheckText.text = GetStringFromTable(32202);
			_pushCheckText.text = GetStringFromTable(32203);
			_teamBattleInvitationCheckText.text = GetStringFromTable(28044);

			for(int i = 0; i < contentTextOption.Length; i++)
			{
				contentTextObj[i].text = contentTextOption [i];
			}

			imgListBack.sprite = AssetBundleLoader.Instance.LoadSprite("option_base");
			imgListBack.SetNativeSize();
			
			// BtnMute.Length drives this loop, so SliderVolume and ImageType need at least as many
			// entries. A missing mute key reads as 0 and shows the "off" sprite, which OnClickMute
			// also treats as muted.
			for(int i=0; i<BtnMute.Length; i++)
			{
				SliderVolume[i].value = PlayerPrefs.GetFloat(GetPrefKeyForSoundVolume(i));
				
				if(PlayerPrefs.GetInt(GetPrefKeyForSound(i)) == 0)
				{
					BtnMute[i].GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("option_" + ImageType[i] + "_btn_off");
				}
				else
				{
					BtnMute[i].GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("option_" + ImageType[i] + "_btn_on");	
				}
			}
			
			// Each tab receives a handler holding this manager. Pressing the tab button calls that
			// handler's OnTabButton.
			var tabSound = _tabController.GetTab((int)TabType.Sound);
			tabSound.User = new UITabSound (this);
			tabSound.SetTitle(GetStringFromTable((int)contentTextOptionType.Sound));

			var tabGame = _tabController.GetTab((int)TabType.Game);
			tabGame.User = new UITabGame (this);
			tabGame.SetTitle(GetStringFromTable((int)contentTextOptionType.Game));
			
			var tabSetting = _tabController.GetTab((int)TabType.Setting);
			tabSetting.User = new UITabSetting (this);
			tabSetting.SetTitle(GetStringFromTable((int)contentTextOptionType.Setting));
			
			var tabInfo = _tabController.GetTab((int)TabType.Info);
			tabInfo.User = new UITabInfo(this);
			tabInfo.SetTitle(GetStringFromTable((int)contentTextOptionType.Info));
			
			var tabFQA = _tabController.GetTab((int)TabType.FQA);
			tabFQA.User = new UITabFQA (this);
			tabFQA.SetTitle(GetStringFromTable((int)contentTextOptionType.FQA));
						
			// The FPS slider is limited to 24 to 60. A missing "FPS" key reads as 0, which the
			// slider clamps to 24. vSyncCount is zeroed because Unity ignores targetFrameRate
			// while vSync is on. Only the slider is restored here, not the frame rate itself.
			sliderFPS.maxValue = 60.0f;
			sliderFPS.minValue = 24.0f;
			
			QualitySettings.vSyncCount = 0;
			sliderFPS.value = PlayerPrefs.GetInt("FPS");
			fpsText.text = sliderFPS.value.ToString();			
			
			// The range is 4 to 20, so a missing "JoystickAlpha" key shows 4.
			sliderJoystick.maxValue = 20.0f;
			sliderJoystick.minValue = 4.0f;
			sliderJoystick.value = PlayerPrefs.GetInt("JoystickAlpha");

			joystickText.text = sliderJoystick.value.ToString();	
			
			int localNotification = PlayerPrefs.GetInt("localNotification");
			int pushNotification = PlayerPrefs.GetInt("pushNotification");
			
			// Only one toggle is switched on per case. For example, local 1 and push 0 turns on
			// just _localCheck. When both are 0, the two single toggles are turned off and
			// _allCheck is left as it is.
			if(localNotification == 1 && pushNotification == 1)
			{
				_allCheck.isOn = true;
			}
			else if(localNotification == 1)
			{
				_localCheck.isOn = true;
			}
			else if(pushNotification == 1)
			{
				_pushCheck.isOn = true;
			}
			else
			{
				_localCheck.isOn = false;
				_pushCheck.isOn = false;
			}
			
			_teamBattleInvitationCheck.isOn = TeamBattleManager.Instance.IsInvitationNoticeVisible();
		}
		
		private void Start()
		{

		}
		
		private void Update()
		{

		}

		/// <summary>
		/// Bar, fill and handle sprites load only where still null, so reopening the popup does not
		/// reload them. The point, graphic and joystick sprites reload every time.
		/// </summary>
		public void Activate(bool bActivated)
		{
			if(bActivated)
			{
				gameObject.SetActive(true);
				
				for(int i = 0; i < bgBar.Length; i++)
				{
					if(bgBar[i].sprite == null)
					{
						bgBar[i].sprite = AssetBundleLoader.Instance.LoadSprite("option_control_bar_base");
					}
				}

				for(int i = 0; i < fillBar.Length; i++)
				{
					if(fillBar[i].sprite == null)
					{
						fillBar[i].sprite = AssetBundleLoader.Instance.LoadSprite("option_control_bar_full");
					}
				}

				for(int i = 0; i < handleBar.Length; i++)
				{
					if(handleBar[i].sprite == null)
					{
						handleBar[i].sprite = AssetBundleLoader.Instance.LoadSprite("option_control_btn");
					}
				}
				
				int countOptionPoints = imgPoints.Length;
				
				for(int i = 0; i < countOptionPoints; i++)
				{
					imgPoints[i].sprite = AssetBundleLoader.Instance.LoadSprite("option_graphic_point");
				}
				
				imgGraphic.sprite = AssetBundleLoader.Instance.LoadSprite("option_graphic_btn");
				imgGraphic.SetNativeSize();
				
				imgJoystick.sprite = AssetBundleLoader.Instance.LoadSprite("option_joystick_btn");
				imgJoystick.SetNativeSize();

				// The view returns to tab 0 and the sound page, with the game, setting and info
				// pages hidden. _optionFQA and _coupon are not touched here.
				_optionGame.SetActive(false);
				
				_tabController.ChangeTab(0);
				_optionGame.SetActive(false);
				_optionSetting.SetActive(false);
				_optionInfo.SetActive(false);
				_optionSound.SetActive(true);

				SetSocialButton();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// SocialConnectObj and KakaoButtons need at least one and three entries. When the login
		/// type value is 0, buttons 0 and 1 and the user panel are hidden. Otherwise button 2 is
		/// hidden and the panel shows a table label with KakaoManager's userID.
		/// </summary>
		private void SetSocialButton()
		{
			SocialConnectObj[0].SetActive(false);

			if((int)Sharing.LoginTypeValue == 0)
			{
				for(int i = 0; i < 3; i++)
				{
					if(i != 2)
						KakaoButtons[i].SetActive(false);
				}

				_kakaoUserObj.SetActive(false);
			}
			else
			{
				for(int i = 0; i < 3; i++)
				{
					if(i == 2)
						KakaoButtons[i].SetActive(false);
				}

				_kakaoUserObj.SetActive(true);
				_kakaoGameIDText.text = GetStringFromTable(1030);
				_kakaoUserID.text = KakaoManager.Instance.userID;
			}
		}
		
		/// <summary>
		/// value is both the SoundType and the slider index. The label shows the slider value times
		/// 20, truncated, so 0.47 gives 9.4 and displays "9". The volume is passed to SoundManager
		/// even when no case matches.
		/// </summary>
		public void OnChangeVolume(int value)
		{
			switch((SoundType)value)
			{
			case SoundType.BGM:
				bgmText.text = ((int)(SliderVolume[value].value * 20.0f)).ToString();
				PlayerPrefs.SetFloat("bgmVolume", SliderVolume[value].value);
				break;
			case SoundType.SE:
				seText.text = ((int)(SliderVolume[value].value * 20.0f)).ToString();
				PlayerPrefs.SetFloat("seVolume", SliderVolume[value].value);
				Debug.Log("?");
				break;
			case SoundType.VOICE:
				voiceText.text = ((int)(SliderVolume[value].value * 20.0f)).ToString();
				PlayerPrefs.SetFloat("voiceVolume", SliderVolume[value].value);
				break;
			}
			SoundManager.Instance.SetSoundVolume((SoundType)value, SliderVolume[value].value);
		}
		
		public void OnChangeFPS(int value)
		{
			QualitySettings.vSyncCount = 0;
			// The slider value is truncated to an int, applied as the frame rate, and saved under
			// the "FPS" key that Awake reads back.
			Application.targetFrameRate = (int)sliderFPS.value;
			PlayerPrefs.SetInt("FPS", Application.targetFrameRate);
			fpsText.text = ((int)sliderFPS.value).ToString();
		}
		
		public void OnChangeJoystic()
		{
			// The alpha is saved as a truncated int, and Awake restores it from the same key.
			PlayerPrefs.SetInt("JoystickAlpha", (int)sliderJoystick.value);
			joystickText.text = ((int)sliderJoystick.value).ToString();
		}

		/// <summary>
		/// A stored 0 means muted, and each click flips it. Because the key is read again after
		/// being written, the first branch always ends in TurnOffMuteSound and the second always in
		/// TurnOnMuteSound. Unmuting BGM plays a random track at 0.5, and muting it stops the
		/// sound.
		/// </summary>
		public void OnClickMute(int value)
		{
			SoundManager.Instance.PlaySound(SoundType.SE, SE.COMMON_OPTION_SELECT, 0);

			if(PlayerPrefs.GetInt(GetPrefKeyForSound(value)) == 0)
			{
				PlayerPrefs.SetInt(GetPrefKeyForSound(value), 1);
				
				bool muteValue = PlayerPrefs.GetInt(GetPrefKeyForSound(value)) == 0;
				
				if(muteValue)
				{
					SoundManager.Instance.TurnOnMuteSound((SoundType)value);
				}
				else
				{
					SoundManager.Instance.TurnOffMuteSound((SoundType)value);
				}
				
				BtnMute[value].GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("option_" + ImageType[value] + "_btn_on");

				// Sound listen seeing
				if(value == (int)SoundType.BGM)
				{
					SoundManager.Instance.PlayRandomSound((SoundType)value, 0.5f);
				}
			}
			else
			{
				PlayerPrefs.SetInt(GetPrefKeyForSound(value), 0);
				
				bool muteValue = PlayerPrefs.GetInt(GetPrefKeyForSound(value)) == 0;
				
				if(muteValue)
				{
					SoundManager.Instance.TurnOnMuteSound((SoundType)value);
				}
				else
				{
					SoundManager.Instance.TurnOffMuteSound((SoundType)value);
				}
				
				BtnMute[value].GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("option_" + ImageType[value] + "_btn_off");

				if(value == (int)SoundType.BGM)
				{
					SoundManager.Instance.StopSound((SoundType)value);
				}
			}
		}

		public void OnClickExitBtn()
		{
			SoundManager.Instance.PlaySound(SoundType.SE, SE.COMMON_CLOSE_POPUP, 0);

			// The toggle states are saved before the popup destroys itself, so closing always
			// stores the notification choices.
			OnCheckNotification();
			Destroy(gameObject);
		}

		public void OnClickJALRODEXHelp(int type)
		{
			FQAType fqaType = (FQAType)type;

			string addrTo = string.Empty;
			string subject = string.Empty;
			string body = string.Empty;

			switch(fqaType)
			{
			case FQAType.General:
				addrTo = GetStringFromTable(1211);
				subject = GetStringFromTable(12101);
				body = string.Format(GetStringFromTable(12102), KakaoManager.Instance.userID);
				break;
			case FQAType.Billing:
				addrTo = GetStringFromTable(1212);
				subject = GetStringFromTable(12103);
				body = string.Format(GetStringFromTable(12104), KakaoManager.Instance.userID);
				break;
			case FQAType.Bug:
				addrTo = GetStringFromTable(1213);
				subject = GetStringFromTable(12105);
				body = string.Format(GetStringFromTable(12106), KakaoManager.Instance.userID);
				break;
			case FQAType.Feedback:
				addrTo = GetStringFromTable(1214);
				subject = GetStringFromTable(12107);
				body = string.Format(GetStringFromTable(12108), KakaoManager.Instance.userID);
				break;
			}

			// A footer with device model, OS, game version and local time is added to every mail
			// body, whichever case matched.
			body += "\n\n\n\n________\nDevice Model : " + SystemInfo.deviceModel +
				"\nDevice OS : " + SystemInfo.operatingSystem +
				"\nGame Version : " + GameSettings.Version +
				"\nFQA Time : " + DateTime.Now.ToString("yyyy.dd.MM/HH:mm") +
				"\n________";

			// Only subject and body are encoded. The address from the table is inserted as it is.
			string email = "mailto:" + addrTo + "?subject=" + HelpURL(subject) + "&body=" + HelpURL(body);
			Debug.Log(email);

			Application.OpenURL(email);
		}

		private string HelpURL(string url)
		{
			return WWW.EscapeURL(url).Replace("+", "%20");
		}

		/// <summary>
		/// The language is saved first so the reloaded Title scene reads it. The singletons are
		/// destroyed immediately so they do not survive into the reload. ControlTower is left alive
		/// on this path, unlike in ResetGame.
		/// </summary>
		public void OnClickLocaleBtn(int locale)
		{
			PlayerPrefs.SetInt("Language", locale);
			LangSettings.Current = (LangSettings.Lang)locale;
			
			DestroyAllGameObjects();
			
			GameObject.DestroyImmediate(ScenarioManager.Instance.gameObject);
			GameObject.DestroyImmediate(UIIndicator.Instance.gameObject);
			GameObject.DestroyImmediate(UIMessageBox.Instance.gameObject);
			GameObject.DestroyImmediate(UISystem.Instance.gameObject);
			
			AssetBundleLoader.Instance.LoadLevel("Title");
		}

		/// <summary>
		/// The coupon popup is created under this popup's parent, so it survives when
		/// OnClickExitBtn destroys this object. It is centred and registered with LobbyManager
		/// before the options close.
		/// </summary>
		public void OnClickCoupon()
		{
			GameObject parentNode = transform.parent.gameObject;
			
			GameObject obj = AppHelper.LoadResource("Prefabs/Coupon/", "CouponInputPopup") as GameObject;
			
			GameObject temp = AppHelper.AddUIChild(parentNode, obj);
			
			RectTransform objRect = temp.GetComponent<RectTransform>();
			
			objRect.anchorMin = new Vector2(0.5f, 0.5f);
			objRect.anchorMax = new Vector2(0.5f, 0.5f);
			objRect.pivot = new Vector2(0.5f, 0.5f);
			objRect.transform.localPosition = Vector3.zero;
			
			LobbyManager.Instance.CouponPopup = temp.GetComponent<UICouponPopup>();

			OnClickExitBtn();
		}
		
		/// <summary>
		/// FindObjectsOfType returns only active objects, including this popup. Objects whose names
		/// match the plugin, store, socket or resolution patterns are skipped so they survive the
		/// scene reload. Destroy takes effect at the end of the frame, unlike the DestroyImmediate
		/// calls that follow it in callers.
		/// </summary>
		public void DestroyAllGameObjects()
		{
			GameObject[] allObjects = UnityEngine.Object.FindObjectsOfType<GameObject>();
			
			for(int i=0; i< allObjects.Length ; i++)
			{
				if(allObjects[i].name.Equals("UnityFacebookSDKPlugin") == true ||
				   allObjects[i].name.Equals("PlayGames_QueueRunner") == true ||
				   allObjects[i].name.Equals("GooglePlayService") == true ||
				   allObjects[i].name.Contains("StoreKit") == true ||
				   allObjects[i].name.Contains("GoogleIAB") == true ||
				   allObjects[i].name.Contains("SocketNetwork(Clone)") == true ||
				   allObjects[i].name.Contains("ResolutionPanel") == true )
					continue;
				
				GameObject.Destroy(allObjects[i]);
			}
		}
		
		/// <summary>
		/// Every Display method except DisplayCoupon hides all pages through clearContext first, so
		/// exactly one page stays visible.
		/// </summary>
		public void DisplaySound()
		{
			clearContext();
			_optionSound.SetActive(true);
		}
		
		public void DisplayGame()
		{			
			clearContext();
			_optionGame.SetActive(true);
		}
		
		public void DisplaySetting()
		{
			clearContext();
			_optionSetting.SetActive(true);
		}
		
		public void DisplayInfo()
		{
			clearContext();
			
			_optionInfo.SetActive(true);
		}
		
		public void DisplayFQA()
		{
			clearContext ();
			
			_optionFQA.SetActive(true);
		}

		public void DisplayCoupon()
		{
			// clearContext is not called here, so the coupon panel appears on top of whichever
			// page is showing. UITabFQA relies on this after DisplayFQA.
			_coupon.SetActive(true);
		}
		
		public void clearContext()
		{
			_optionSound.SetActive(false);
			_optionGame.SetActive(false);
			_optionSetting.SetActive(false);
			_optionInfo.SetActive(false);
			_optionFQA.SetActive(false);
			_coupon.SetActive(false);
		}
		
		public void ChangeTab(int index)
		{
			_tabController.ChangeTab(index);
		}
		
		/// <summary>
		/// Keeps _allCheck consistent with the two single toggles. For example, local on, push off
		/// and all on turns all off. It then saves the result.
		/// </summary>
		public void OnCheckToggle()
		{
			if(_localCheck.isOn == true && _pushCheck.isOn == true)
			{
				_allCheck.isOn = true;
			}
			else if(_localCheck.isOn == true && _allCheck.isOn == true)
			{
				_allCheck.isOn = false;
			}
			else if(_pushCheck.isOn == true && _allCheck.isOn == true)
			{
				_allCheck.isOn = false;
			}
			
			OnCheckNotification();
		}
		
		/// <summary>
		/// When all is turned off, both single toggles are cleared only if both were on, so one on
		/// stays on. Nothing is saved here. Saving happens later through OnCheckNotification.
		/// </summary>
		public void OnCheckAllToggle()
		{
			if(_allCheck.isOn == true)
			{
				_localCheck.isOn = true;
				_pushCheck.isOn = true;
			}
			else if(_allCheck.isOn == false &&
			        _localCheck.isOn == true &&
			        _pushCheck.isOn == true)
			{
				_localCheck.isOn = false;
				_pushCheck.isOn = false;
			}
		}
		
		public void OnCheckNotification()
		{
			// Each toggle is stored as 1 or 0 under the keys Awake reads, and passed to
			// NotificationManager.
			if(_localCheck.isOn == true)
			{
				PlayerPrefs.SetInt("localNotification", 1);
				NotificationManager.SwitchLocalNotificationStatus(true);
			}
			else
			{
				PlayerPrefs.SetInt("localNotification", 0);
				NotificationManager.SwitchLocalNotificationStatus(false);
			}
			
			if(_pushCheck.isOn == true)
			{
				PlayerPrefs.SetInt("pushNotification", 1);
				NotificationManager.SwitchPushNotificationStatus(true);
			}
			else
			{
				PlayerPrefs.SetInt("pushNotification", 0);
				NotificationManager.SwitchPushNotificationStatus(false);
			}
			
			// This only ever sets _allCheck. Clearing it is left to OnCheckToggle.
			if(_pushCheck.isOn == true && _localCheck.isOn == true)
				_allCheck.isOn = true;
		}
		
		public void OnCheckTeamBattleInvitation()
		{
			TeamBattleManager.SetInvitationNoticeVisible(_teamBattleInvitationCheck.isOn);
		}

		public void OnConnectForSocial(int type)
		{
			// All PlayerPrefs, including sound, FPS and language, are wiped on every call, before
			// the single-use guard is checked. Type 1 is Facebook, 2 is GPGS and 3 is
			// KakaoManager.
			PlayerPrefs.DeleteAll();
			LobbyManager.Instance.IsFrameAnimating = true;

			if(IsClickConnectBtn == false)
			{
				IsClickConnectBtn = true;

				switch(type)
				{
				case 1:
					FBHolder.Instance.ConnectInitFacebook();
					break;
				case 2:
					GPGSManager.Instance.ConnectGPGS();
					break;
				case 3:
					KakaoManager.Instance.KakaoConnect();
					break;
				}
			}
		}
		
		public void OnLogoutSocial(int type)
		{
			// Prefs are wiped on every call. Types 1 and 2 lock further logouts, mark the next
			// login as first, and reset the game. Type 3 only calls KakaoManager's logout.
			PlayerPrefs.DeleteAll();
			
			if(IsClickDisconnectBtn == false)
			{
				switch(type)
				{
				case 1:
					IsClickDisconnectBtn = true;
					FBHolder.Instance.LogOutFacebook();
					Sharing.isFirstLogin = true;
					ResetGame();
					break;
				case 2:
					IsClickDisconnectBtn = true;
					GPGSManager.Instance.LogoutGPGS();
					Sharing.isFirstLogin = true;
					ResetGame();
					break;
				case 3:
					KakaoManager.Instance.KakaoLogout();
					break;
				}
			}
		}

		public void OnUnlinkKakao()
		{
			KakaoManager.Instance.KakaoUnlink();
		}

		/// <summary>
		/// Same teardown as the language path, but ControlTower is also destroyed and
		/// AssetBundleLoader is reset. AssetBundleLoader itself is kept alive because it loads
		/// Title afterwards.
		/// </summary>
		public void ResetGame()
		{
			DestroyAllGameObjects();
			
			GameObject.DestroyImmediate(ControlTower.Instance.gameObject);
			GameObject.DestroyImmediate(ScenarioManager.Instance.gameObject);
			GameObject.DestroyImmediate(UIIndicator.Instance.gameObject);
			GameObject.DestroyImmediate(UIMessageBox.Instance.gameObject);
			GameObject.DestroyImmediate(UISystem.Instance.gameObject);
			AssetBundleLoader.Instance.Reset();
			
			AssetBundleLoader.Instance.LoadLevel("Title");
		}

		/// <summary>
		/// Lets other code re-run SetSocialButton after the login state changes.
		/// </summary>
		public void RefreshSetting()
		{
			SetSocialButton();
		}
		
		/// <summary>
		/// These keys must stay the same as the ones Awake and OnClickMute read and write. The
		/// volume keys below must also match the literal names OnChangeVolume saves.
		/// </summary>
		private string GetPrefKeyForSound(int value)
		{
			switch((SoundType)value)
			{
			case SoundType.BGM:
				return "bgm";
			case SoundType.SE:
				return "se";
			case SoundType.VOICE:
				return "voice";
			default:
				return string.Empty;
			}
		}
		
		private string GetPrefKeyForSoundVolume(int value)
		{
			switch((SoundType)value)
			{
			case SoundType.BGM:
				return "bgmVolume";
			case SoundType.SE:
				return "seVolume";
			case SoundType.VOICE:
				return "voiceVolume";
			default:
				return string.Empty;
			}
		}

		private static string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}
	}
}
