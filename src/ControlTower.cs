/*
 * Bootstraps the app and stays loaded across scenes. Awake seeds PlayerPrefs defaults, makes sure
 * a SocketNetwork exists, builds the shared state transitions, scales the touch threshold and sets
 * the singleton. Start then runs a coroutine that sends the login request and polls flags in
 * Sharing, which other code sets, to chain a date request, a table download and the first scene
 * load. Static Android helpers hide the system bars and read the real display size. Focus, quit
 * and restart handlers leave team-battle rooms, warn when offline, and tear down scene objects
 * before reloading.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using GooglePlayGames;
using JALRODEX;

public class ControlTower : MonoBehaviour{
	public delegate void RunPtr();

	/// <summary>
	/// These values mirror Android's View.SYSTEM_UI_FLAG_* bit constants and are OR-ed together in
	/// Run.
	/// </summary>
	private const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;  
	private const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 256;  
	private const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512;  
	private const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024;  
	private const int SYSTEM_UI_FLAG_IMMERSIVE = 2048;  
	private const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 4096;  
	private const int SYSTEM_UI_FLAG_FULLSCREEN = 4;

	/// <summary>
	/// Assigned at the end of Awake and cleared in OnDestroy, so it is null before Awake finishes
	/// and after this object is destroyed.
	/// </summary>
	private static ControlTower _instance = null;
	public static ControlTower Instance{
		get{
			return _instance;
		}
	}

	[SerializeField]
	private string _nextLevelName;

	[SerializeField]
	private float _normalScreenHeight = 640f;

	[SerializeField]
	private float _minMove = 5f;

	[SerializeField]
	private Font[] _fonts;

	/// <summary>
	/// Stored squared so it can be compared with a squared distance without taking a square root.
	/// </summary>
	private float _sqrMinMove;
	private int[] _touchSelector;

	public float SqrMinMove{
		get{
			return _sqrMinMove;
		}
	}

	public Font[] Fonts{
		get{
			return _fonts;
		}
	}

	/// <summary>
	/// Written only by GetScreenResolution and only on Android; elsewhere both stay 0. Width always
	/// holds the longer side.
	/// </summary>
	private static int _widthRealPixels;
	private static int _heightRealPixels;
	/// <summary>
	/// Cached Java handles shared by both static helpers; windowInstance holds a Window after
	/// DisableNavUI but a WindowManager after GetScreenResolution.
	/// </summary>
	private static AndroidJavaObject activityInstance;
	private static AndroidJavaObject windowInstance;
	private static AndroidJavaObject viewInstance;
	private static AndroidJavaObject displayInstance;
	private static AndroidJavaObject metricsInstance;

	public static int WidthRealPixels{
		get{ return _widthRealPixels; }
	} 

	public static int HeightRealPixels{
		get{ return _heightRealPixels; }
	}

	/// <summary>
	/// Posted through runOnUiThread because Android view calls must run on the UI thread; does
	/// nothing until DisableNavUI has cached the decor view.
	/// </summary>
	public static void Run()  
	{  
		if (viewInstance != null) { 
			viewInstance.Call("setSystemUiVisibility", 
				SYSTEM_UI_FLAG_LAYOUT_STABLE |  
				SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION |  
				SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN |  
				SYSTEM_UI_FLAG_HIDE_NAVIGATION |  
				SYSTEM_UI_FLAG_FULLSCREEN | 
				SYSTEM_UI_FLAG_IMMERSIVE_STICKY );  
		}
	}  

	public static void DisableNavUI()  
	{ 
		if( Application.platform == RuntimePlatform.Android ) { 
			// Gets the current activity from UnityPlayer, then its window's decor view, then posts
			// Run to the UI thread. Off Android nothing happens.
			using (AndroidJavaClass class1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				activityInstance = class1.GetStatic<AndroidJavaObject>("currentActivity");  

				windowInstance = activityInstance.Call<AndroidJavaObject>("getWindow");  

				viewInstance = windowInstance.Call<AndroidJavaObject>("getDecorView");

				AndroidJavaRunnable runnable = new AndroidJavaRunnable(Run);  
				activityInstance.Call("runOnUiThread", runnable);
			}
		}
	}         

	public static void GetScreenResolution()  
	{    
		if (Application.platform == RuntimePlatform.Android) {
			using (AndroidJavaClass class1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				metricsInstance = new AndroidJavaObject("android.util.DisplayMetrics");
				activityInstance = class1.GetStatic<AndroidJavaObject>("currentActivity");  
				windowInstance = activityInstance.Call<AndroidJavaObject>("getWindowManager"); 
				displayInstance = windowInstance.Call<AndroidJavaObject>("getDefaultDisplay");
				// getRealMetrics fills the DisplayMetrics object with the full display size,
				// including any area covered by system bars.
				displayInstance.Call("getRealMetrics", metricsInstance);
				_widthRealPixels = metricsInstance.Get<int>("widthPixels");
				_heightRealPixels = metricsInstance.Get<int>("heightPixels");

				// Normalizes to landscape order whatever the current orientation, e.g. a 1080x1920
				// reading becomes width 1920, height 1080.
				if (_widthRealPixels < _heightRealPixels)
				{
					int temp = _widthRealPixels;
					_widthRealPixels = _heightRealPixels;
					_heightRealPixels = temp;
				}
			}
		}
	}

	public Font GetFont(int index){
        return _fonts[index];
    }

	/// <summary>
	/// Uses the enum's integer value as the index, so _fonts must be ordered like
	/// LangSettings.Lang; a value past the array end throws IndexOutOfRangeException.
	/// </summary>
	public Font GetFont(LangSettings.Lang lang){
		return _fonts[(int)lang];
	}

	protected void Awake(){
		JALRODEX.GraphicSettings.Detect();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// vSync is turned off so that Application.targetFrameRate takes effect.
		QualitySettings.vSyncCount = 0;

		if(PlayerPrefs.HasKey("userEmail")) {
			Sharing.userEmail = PlayerPrefs.GetString("userEmail");
		}

		// A saved FPS wins; otherwise 45 is applied and stored so later launches read the same
		// value.
		if(PlayerPrefs.HasKey("FPS")) {
			Application.targetFrameRate = PlayerPrefs.GetInt("FPS");
		}
		else {
			// default FPS : 45
			Application.targetFrameRate = 45;
			PlayerPrefs.SetInt("FPS", Application.targetFrameRate);
		}

		// 체크상태가 기본값
		if(!PlayerPrefs.HasKey("bgm")) {
			PlayerPrefs.SetInt("bgm", 1);
			PlayerPrefs.SetInt("se", 1);
			PlayerPrefs.SetInt("voice", 1);
		}

		// 볼륨값 기본값
		if(!PlayerPrefs.HasKey("bgmVolume")) {
			PlayerPrefs.SetFloat("bgmVolume", 0.5f);
			PlayerPrefs.SetFloat("seVolume", 0.5f);
			PlayerPrefs.SetFloat("voiceVolume", 0.5f);
		}

		if(!PlayerPrefs.HasKey("JoystickAlpha")) {
			PlayerPrefs.SetInt("JoystickAlpha", 12);
		}

		// Written on every launch, not just the first.
		PlayerPrefs.SetInt("FirstLogin", 1);

		if(null == SocketNetwork.Instance) {
			Instantiate(Resources.Load("Prefabs/Data/SocketNetwork"));
		}

		if(PlayerPrefs.HasKey("Language")) {
			LangSettings.Current = (LangSettings.Lang)PlayerPrefs.GetInt("Language");
		}

		if(!PlayerPrefs.HasKey("teambattleInvitation")) {
			TeamBattleManager.SetInvitationNoticeVisible(true);
		}

		Sharing.MakePlayControlStateTransition();
		Sharing.MakeTacticsStateTransition();
		Sharing.MakeGamePlayTimeScaleTransition();

		DontDestroyOnLoad(gameObject);
		// Scales the threshold by screen height, e.g. _minMove 5 on a 1280-pixel-high screen with
		// _normalScreenHeight 640 gives 10, stored as 100.
		float minMove = _minMove * ((float)Screen.height / _normalScreenHeight);
		_sqrMinMove = minMove * minMove;

		_instance = this;
	}

	protected void Start(){
		StartCoroutine(StartToLoing());
	}

	/// <summary>
	/// Polls each frame. Each flag is cleared before its next request is issued so every step fires
	/// once, in the order login, date, tables. The loop exits only after tables arrive; if a flag
	/// is never set, it keeps running every frame. Login types not in the switch send no request.
	/// </summary>
	IEnumerator StartToLoing() {
		InitCheckFlags();

		switch(Sharing.LoginTypeValue) {
		case LoginType.Guest:
			HttpManager.Instance.CallLogin(GameSettings.ClientVersion);
			break;

		case LoginType.FaceBook:
		case LoginType.Google:
		case LoginType.Kakao:
			HttpManager.Instance.CallLoginForSocial(GameSettings.ClientVersion, Sharing.Locale.ToString(), (int)Sharing.LoginTypeValue, Sharing.userEmail, Sharing.GetLoginId());
			break;
		}
		
		while (true) {
			if(LoginSuccessType.Success == Sharing.isSuccessLogin) {
				Sharing.isSuccessLogin = LoginSuccessType.Init;
				HttpManager.Instance.CallGetDate();
			}
			else if(true == Sharing.isSuccessSetDate) {
				Sharing.isSuccessSetDate = false;
				HttpManager.Instance.CallDownloadTable();
			}
			else if(true == Sharing.isSuccessSetTables) {
				Sharing.isSuccessSetTables = false;

				// If Tutorial[0] differs from 10000, the first-login tutorial stage is loaded;
				// otherwise _nextLevelName is loaded.
				if(Sharing.Tutorial[0] != 10000) {
					InitFirstLoginTutorial();
				}
				else {
					AssetBundleLoader.Instance.LoadLevel(_nextLevelName);
				}

				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Clears the other mode flags and forces manual, individual play. The difficulty, world,
	/// chapter, act and stage ids are set before CurrentStageDefinition is read, so the lookup
	/// resolves to the stage just set.
	/// </summary>
	private void InitFirstLoginTutorial() {
		Sharing.FoundRaidStageIndex = -1;
		Sharing.IsRaidBattle = false;
		Sharing.IsMultiuser = false;
		Sharing.IsDailyDungeon = false;
		Sharing.IsInfinityDungeon = false;

		Sharing.IsTutorial = true;
		Sharing.SwitchTacticsType(TacticsType.Individual);
		Sharing.SwitchPlayControlType(PlayControlType.Manual);
		Sharing.CurTacticsType = TacticsType.Individual;
		Sharing.CurPlayControlType = PlayControlType.Manual;


		PlayerPrefs.SetInt("CameraTypeIndex", 0);

		Sharing.SetCurrentDifficulty(5);
		Sharing.SetCurrentWorld(510);
		Sharing.SetCurrentChapter(5102);
		Sharing.SetCurrentAct(510200);
		Sharing.SetCurrentStage(51020001);

		Players.SetTutorialInfo();

		//get stage info
		TRStage stage = Sharing.CurrentStageDefinition;
		AssetBundleLoader.Instance.LoadLevel(stage.Scene);
	}

	/// <summary>
	/// Resets the flags so stale values from an earlier run cannot skip steps in the polling loop.
	/// </summary>
	private void InitCheckFlags() {
		Sharing.isSuccessLogin = LoginSuccessType.Init;
		Sharing.isSuccessSetDate = false;
		Sharing.isSuccessSetTables = false;
	}

	protected void Update() {
		TimeHelper.OnUpdate();
	}

	protected void OnDestroy() {
		Sharing.Cleanup();
		_instance = null;
	}

	/// <summary>
	/// Blocks the calling thread on the request. Returns "Success" when any response is received
	/// and an empty string on any exception; the response body is not read.
	/// </summary>
	public string GetHtmlFromUri(string resource) {
		string html = string.Empty;
		System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(resource);
		try {
			using (System.Net.HttpWebResponse resp = (System.Net.HttpWebResponse)req.GetResponse())
			{
				Debug.Log("Success!");
				return "Success";
			}
		} catch {
			Debug.Log("Failed");
			return string.Empty;
		}
	}

	/// <summary>
	/// The result comes from Application.internetReachability alone: true for carrier data or local
	/// network, false otherwise.
	/// </summary>
	public bool IsConnected(string hostedURL = "http://www.google.com"){
		if((Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) ||
		   (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork))
		{
			return true;
		}
		return false;
	}

	private void ClosePopup(){
		AppHelper.Quit();
	}

	/// <summary>
	/// On focus gain it re-applies immersive mode and, during a team battle with an active
	/// BattleManager, asks the server for the battle state. On focus loss with the team-battle room
	/// popup open, it clears the party, destroys the popup and notifies the lobby. In either case,
	/// when offline it shows a single-button popup whose button quits the app.
	/// </summary>
	protected void OnApplicationFocus(bool focusStatus) {
		Debug.Log("OnApplicationFocus : " + focusStatus);

		if (focusStatus) {
			DisableNavUI();
		}

		SocketNetwork.isForeground = focusStatus;

		if (!focusStatus) {
			if (UITeamBattleRoomPopup.Instance != null) {
				Sharing.MultiuserParty.Clear();
				Destroy(UITeamBattleRoomPopup.Instance.gameObject);
				SocketLobbyProtocol.SendOut(UserGoodsInfo.ServerIndex);
			}
		} else {
            if (focusStatus && BattleManager.Instance != null && Sharing.GetCurrentGamePlayMode().Equals (GamePlayMode.TeamBattle)) {
				HttpManager.Instance.CallCheckTeamBattle(StageHelper.GetTeamBattleMode(), Sharing.MultiRoomNo);
			}
		}

		if (!IsConnected()) {
			if (CommonPopup.Instance == null) {
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, ClosePopup);
			} else {
				CommonPopup.Instance.SetMethod(CommonPopup.CommonPopupState.SINGLE, ClosePopup);
			}

			CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(31019), Tables.Instance.GetString(1008), string.Empty, string.Empty);
		}
	}

	protected void OnApplicationQuit() {
		HttpManager.Instance.CallOffline();
		NotificationManager.CheckPotionNotification();

		// The socket is disconnected only in multiuser or PvP mode.
		if (Sharing.IsMultiuser || Sharing.IsPvPMode) {
			SocketNetwork.Instance.DisConnect();
		}
	}

	public void OnApplicationReStart() {

		OnApplicationQuit();
		OnRestart();
	}

	public void OnGameRestart()	{
		DestroyAllGameObjects();
		OnRestart();
	}

	/// <summary>
	/// Uses DestroyImmediate so these singletons, including this one, are gone before the loader is
	/// reset and the named scene is loaded.
	/// </summary>
	private void OnRestart() {
		DestroyAllGameObjects();

		Object.DestroyImmediate(Instance.gameObject);
		Object.DestroyImmediate(ScenarioManager.Instance.gameObject);	
		Object.DestroyImmediate(UIIndicator.Instance.gameObject);
		Object.DestroyImmediate(UIMessageBox.Instance.gameObject);
		Object.DestroyImmediate(UISystem.Instance.gameObject);
		
		AssetBundleLoader.Instance.Reset();
		AssetBundleLoader.Instance.LoadLevel("KakaoBI");
	}

	/// <summary>
	/// Objects whose names match the exceptions, exactly for the first three and by substring for
	/// the rest, survive. Destroy takes effect at the end of the frame.
	/// </summary>
	private void DestroyAllGameObjects() {
		GameObject[] objects = FindObjectsOfType<GameObject>();

		for (int i = 0; i < objects.Length; i++) {
			if (objects[i].name.Equals("UnityFacebookSDKPlugin") ||
				objects[i].name.Equals("PlayGames_QueueRunner") ||
				objects[i].name.Equals("GooglePlayService") ||
				objects[i].name.Contains("StoreKit") ||
				objects[i].name.Contains("GoogleIAB") ||
				objects[i].name.Contains("SocketNetwork") ||
				objects[i].name.Contains("SocketIOComponent") ||
				objects[i].name.Contains("ResolutionPanel")) {
				continue;
			}
			
			Destroy(objects[i]);
		}
	}
}
