/*
 * Runs the lobby's main screen. Awake starts the adventure manager and requests user data, and
 * Start fills the labels from the string table. Update polls static new-content flags each frame
 * to show or hide badge icons. Activate, run when the lobby is shown, sets the font, bodies and
 * camera, fills the top team info, and refreshes tutorial, affinity, blacksmith and quest state.
 * It then starts the adventure-list and attack-power requests. The three event banners are built
 * lazily from one EventAlarm prefab, and the Move methods pass button presses to LobbyManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UILobbyMain : MonoBehaviour
    {
        /// <summary>
        /// Length is a count marker, not a mode: its value is 3.
        /// </summary>
        public enum BattleModeType
        {
            Adventure = 0,
            Battle,
            PvP,
            Length
        }
        /// <summary>
        /// Smithy and TeamBattle both equal 1, so the members after them count on from 2 and Length
        /// is 10, not the number of members before it.
        /// </summary>
        public enum LobbyContentType
        {
            Hero = 0,
            Smithy,
            TeamBattle = 1,
            PvP,
            Guild,
            Friend,
            Costume,
            Shop,
            Affinity,
            Mission,
            Quest,
            Length
        }
        [SerializeField] UIBanner _banner;

        [SerializeField] private Image _newHeroListFlag = null;
        [SerializeField] private Image _newMissionFlag = null;
        [SerializeField] private Image _newQuestFlag = null;
        [SerializeField] private Image _newAffinityFlag = null;
        [SerializeField] private Image _newBlacksmithFlag = null;
        [SerializeField] private Image _newAdventureFlag = null;

        [SerializeField] private GameObject _stageBonusEventRoot = null;
        [SerializeField] private GameObject _blacksmithBonusEventRoot = null;
        [SerializeField] private GameObject _freeCostumeEventRoot = null;
        /// <summary>
        /// Created on first use by the matching Show method and reused after that. They stay null
        /// until then, and the Hide methods rely on that.
        /// </summary>
        private UIEventAlarm _stageBonusEvent = null;
        private UIEventAlarm _blacksmithBonusEvent = null;
        private UIEventAlarm _freeCostumeEvent = null;

        /// <summary>
        /// Filled by LocalizingText and given the current-language font by SetFont. LocalizingText
        /// writes indices 0 through 12, so the array must hold at least 13 labels.
        /// </summary>
        [SerializeField] private Text[] _textFiled = null;

        /// <summary>
        /// Colours for the stage bonus text: gold for the gold part, green for the experience part,
        /// white for separators.
        /// </summary>
        private readonly Color32 GoldColor = new Color32(255, 204, 0, 255);
        private readonly Color32 ExpColor = new Color32(105, 230, 37, 255);
        private readonly Color32 NormalColor = new Color32(255, 255, 255, 255);

        /// <summary>
        /// Static so CheckAffinityNewFlag can set it without a lobby instance. The badge reads it
        /// only in ConfirmAffinityFlag, so a change shows only at the next Activate or explicit
        /// confirm.
        /// </summary>
        public static bool m_AffinityNewFlag = false;

        public string[] _textArray;
        /// <summary>
        /// Forces the camera reset on the first Activate; later activations reset it only on a coin
        /// flip.
        /// </summary>
        public bool _bFirstTime = true;

        [SerializeField] private Button _questBtn;
        [SerializeField] private Button _heroBtn;
        [SerializeField] private Button _shopBtn;
        [SerializeField] private Button _pvpBtn;
        [SerializeField] private Button _eventBtn;

        public UIBanner Banner { get { return _banner; } }
        public Button QuestBtn { get { return _questBtn; } }
        public Button HeroBtn { get { return _heroBtn; } }
        public Button ShopBtn { get { return _shopBtn; } }
        public Button PvpBtn { get { return _pvpBtn; } }
        public Button EventBtn { get { return _eventBtn; } }

        private void Awake()
        {
            useGUILayout = false;
            AdventureManager.Instance.Initialize();

            // Awake runs before Start, so this user request is sent before the labels are
            // localized.
            SocketLobbyProtocol.SendReqUser(false);
            
        }

        private void Start()
        {
            LocalizingText();
        }

        /// <summary>
        /// Polled every frame instead of event driven. Each badge follows its static flag within
        /// one frame, whichever screen set it.
        /// </summary>
        private void Update()
        {
            if (UIMission.NewFlag)
            {
                ShowNewMissionFlag();
            }
            else
            {
                HideNewMissionFlag();
            }

            if (UIQuest.NewFlag)
            {
                ShowNewQuestFlag();
            }
            else
            {
                HideNewQuestFlag();
            }

            if (UIHeroList._newFlag)
            {
                ShowNewHeroListFlag();
            }
            else
            {
                HideNewHeroListFlag();
            }

            if (AdventureManager.NewFlag)
            {
                ShowNewAdventureFlag();
            }
            else
            {
                HideNewAdventureFlag();
            }

        }

        private void OnDestroy()
        {

        }

        public void LocalizingText()
        {
            // The array is newly allocated, with all entries null, on each call; nothing here
            // fills it.
            int length = 11;
            _textArray = new string[length];

            _textFiled[0].text = Tables.Instance.GetString(200);
            _textFiled[1].text = Tables.Instance.GetString(201);
            _textFiled[2].text = Tables.Instance.GetString(202);
            _textFiled[3].text = Tables.Instance.GetString(205);
            _textFiled[4].text = Tables.Instance.GetString(206);
            _textFiled[5].text = Tables.Instance.GetString(207);
            _textFiled[6].text = Tables.Instance.GetString(208);
            _textFiled[7].text = Tables.Instance.GetString(209);
            _textFiled[8].text = Tables.Instance.GetString(210);
            _textFiled[9].text = Tables.Instance.GetString(277);
            _textFiled[10].text = Tables.Instance.GetString(400);
            _textFiled[11].text = Tables.Instance.GetString(250);
            _textFiled[12].text = Tables.Instance.GetString(500);
        }

        #region Public Methods

        public void Activate()
        {
            // The font is set before anything is shown, so labels render in the current language's
            // font.
            SetFont();

            Players.ShowLobbyBodies(true);
            OffsetFollowCamera.Instance.gameObject.SetActive(true);

            // Random.value lies between 0 and 1, so after the first activation about half of all
            // activations pick a new camera.
            if (_bFirstTime || UnityEngine.Random.value < 0.5f)
            {
                LobbyManager.Instance.CameraPivot.Clear();
                Sharing.Party[0].LobbyBody.SetCameraPivots();

                OffsetFollowCamera ofc = OffsetFollowCamera.Instance;
                // The integer Random.Range excludes its upper bound, so this picks a lobby camera
                // from 1 to length - 1 and never 0. Index 0 is then applied with false.
                ofc.ChangeCameraInfo(OFCameraType.Lobby, UnityEngine.Random.Range(1, ofc.GetCameraInfoLength(OFCameraType.Lobby)), true);
                ofc.ChangeCameraInfo(OFCameraType.Lobby, 0, false);

                _bFirstTime = false;
            }

            // Top bar shows the mounted profile icon, nickname and team level, with its title
            // hidden.
            LobbyManager.Instance.TopInfo.ActivateTeamInfo(
                Tables.Instance.GetProfileIcon(UserGoodsInfo.MntProfileIcon).Path,
                UserGoodsInfo.Nickname,
                UserGoodsInfo.TeamLevel);
            LobbyManager.Instance.TopInfo.Show(true);
            LobbyManager.Instance.TopInfo.Title.gameObject.SetActive(false);

            base.gameObject.SetActive(true);

            // Mission and quest lists are checked on every activation; the blacksmith list only
            // when BlacksmithChecker reports an added item.
            ListController.Instance.OnCheckDelegate(ListType.Mission);
            ListController.Instance.OnCheckDelegate(ListType.Quest);

            Players.ResetLobbyBodies();

            SetIAPProducts();

            // The nickname tutorial input is set until the tutorial entry reaches 10000.
            if (Sharing.Tutorial[(int)TutorialType.NickNameTutorial] != 10000)
            {
                TutorialManager.Instance.SetTutorialInputCommand(TutorialType.NickNameTutorial);
            }

            // The event popup shows only when the FirstLogin pref is 1, the nickname entry is
            // 10000 and no tutorial is running. Resetting the pref to 0 keeps it from showing
            // again. PlayerPrefs.GetInt returns 0 for a missing key, so it needs the pref to have
            // been set to 1.
            if (PlayerPrefs.GetInt("FirstLogin") == 1 && Sharing.Tutorial[(int)TutorialType.NickNameTutorial] == 10000 &&
                TutorialInputController.Instance.CheckTutorialing() == false)
            {
                Sharing.ShowPopupEvent();
                PlayerPrefs.SetInt("FirstLogin", 0);
            }

            // The affinity list check comes before ConfirmAffinityFlag, which reads
            // m_AffinityNewFlag.
            ListController.Instance.OnCheckDelegate(ListType.Affinity);
            ConfirmAffinityFlag();
            if (BlacksmithChecker.IsAddedItem)
                ListController.Instance.OnCheckDelegate(ListType.BlackSmith);

            ConfirmBlacksmithFlag();

            // The quest button is hidden once every quest is cleared and shown again otherwise.
            if (QuestManager.Instance.IsAllClearQuest())
            {
                _questBtn.gameObject.SetActive(false);
            }
            else
            {
                _questBtn.gameObject.SetActive(true);
            }

            LobbyManager.Instance.CheckStageBonusEvent();
            LobbyManager.Instance.CheckBlacksmithBonusEvent();

            QuestManager.Instance.CheckMainLobbyQuestAlarm();

            // The receiving indicator is shown before the two HTTP requests start.
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallAdventureList();
            HttpManager.Instance.CallAttackPower();
        }

        private void SetIAPProducts()
        {
            IAPManager.Instance.SetProductId();
        }

        public void ShowNewMissionFlag()
        {
            // Each badge method null-checks its image, so a lobby layout without that badge does
            // not throw.
            if (_newMissionFlag != null)
            {
                _newMissionFlag.gameObject.SetActive(true);
            }
        }

        public void HideNewMissionFlag()
        {
            if (_newMissionFlag != null)
            {
                _newMissionFlag.gameObject.SetActive(false);
            }
        }

        public void ShowNewQuestFlag()
        {
            if (_newQuestFlag != null)
            {
                _newQuestFlag.gameObject.SetActive(true);
            }
        }

        public void HideNewQuestFlag()
        {
            if (_newQuestFlag != null)
            {
                _newQuestFlag.gameObject.SetActive(false);
            }
        }

        public void ShowNewHeroListFlag()
        {
            if (_newHeroListFlag != null)
            {
                _newHeroListFlag.gameObject.SetActive(true);
            }
        }

        public void HideNewHeroListFlag()
        {
            if (_newHeroListFlag != null)
            {
                _newHeroListFlag.gameObject.SetActive(false);
            }
        }

        public void ShowNewAdventureFlag()
        {
            if (_newAdventureFlag != null)
            {
                _newAdventureFlag.gameObject.SetActive(true);
            }
        }

        public void HideNewAdventureFlag()
        {
            if (_newAdventureFlag != null)
            {
                _newAdventureFlag.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The ratios are fractions: 0.5 means a 50% bonus.
        /// </summary>
        public void ShowStageEventFlag(float bonusGoldRatio, float bonusExpRatio)
        {
            if (null == _stageBonusEvent)
            {
                // The alarm prefab is instantiated under its root only once; later calls reuse the
                // cached component.
                GameObject prefab = AppHelper.LoadResource(Bundles.Scene, "EventAlarm") as GameObject;
                GameObject root = AppHelper.AddUIChild(_stageBonusEventRoot, prefab);
                _stageBonusEvent = root.GetComponent<UIEventAlarm>();
            }

            string desc = string.Empty;
            // Both bonuses get a fixed three-colour line. A single bonus gets a formatted
            // percentage in its own colour. With neither above zero, the description stays empty.
            if (bonusGoldRatio > 0f && bonusExpRatio > 0f)
            {
                desc = ColorHelper.GetColorMarkup(GoldColor, GetStringFromTable(600005)) 
                    + ColorHelper.GetColorMarkup(NormalColor, "/")
                    + ColorHelper.GetColorMarkup(ExpColor, GetStringFromTable(600006))
                    + ColorHelper.GetColorMarkup(NormalColor, GetStringFromTable(600007));
            }
            else if (bonusGoldRatio > 0f && bonusExpRatio <= 0f)
            {
                float bonus = (float)bonusGoldRatio;
                // Example: bonusGoldRatio 0.5 passes 50 to the format string from entry 600003.
                desc = string.Format(GetStringFromTable(600003), (bonus * 100f));
                desc = ColorHelper.GetColorMarkup(GoldColor, desc);
            }
            else if (bonusGoldRatio <= 0f && bonusExpRatio > 0f)
            {
                float bonus = (float)bonusExpRatio;
                desc = string.Format(GetStringFromTable(600004), (bonus * 100f));
                desc = ColorHelper.GetColorMarkup(ExpColor, desc);
            }

            // The title is always set and the root shown, even when desc is empty.
            string title = GetStringFromTable(610001);
            _stageBonusEvent.Init(title, desc);

            _stageBonusEventRoot.SetActive(true);
        }

        public void HideStageEventFlag()
        {
            // Only hides when the alarm was created, because the root is activated only by the
            // Show method.
            if (null != _stageBonusEvent)
            {
                _stageBonusEventRoot.SetActive(false);
            }
        }

        public void ShowBlacksmithEventFlag(float materialRatio, float costRatio)
        {
            if (null == _blacksmithBonusEvent)
            {
                GameObject prefab = AppHelper.LoadResource(Bundles.Scene, "EventAlarm") as GameObject;
                GameObject root = AppHelper.AddUIChild(_blacksmithBonusEventRoot, prefab);
                _blacksmithBonusEvent = root.GetComponent<UIEventAlarm>();
            }

            // The description starts empty and stays empty when neither ratio is above zero.
            float temp = 0f;
            string desc = string.Empty;

            if (materialRatio > 0f && costRatio > 0f)
            {
                desc =  GetStringFromTable(610004);
            }
            else if (materialRatio > 0f && costRatio <= 0f)
            {
                temp = 1f - costRatio;
                desc = string.Format(GetStringFromTable(600011), (temp * 100f));
            }
            else if (materialRatio <= 0f && costRatio > 0f)
            {
                // costRatio is the remaining cost fraction: costRatio 0.8 gives temp 0.2, so 20
                // goes into the format string.
                temp = 1f - costRatio;
                desc = string.Format(GetStringFromTable(600012), (temp * 100f));
            }

            string title = GetStringFromTable(610003);

            // The whole chosen description is coloured yellow after the branch, unlike the stage
            // banner's per-part colours.
            desc = ColorHelper.GetColorMarkup(new Color32(255, 255, 0, 255), desc);
            _blacksmithBonusEvent.Init(title, desc);

            _blacksmithBonusEventRoot.SetActive(true);
        }

        public void HideBlacksmithEventFlag()
        {
            if (null != _blacksmithBonusEventRoot)
            {
                _blacksmithBonusEventRoot.SetActive(false);
            }
        }

        public void ShowFreeCostumeEventFlag()
        {
            if (null == _freeCostumeEvent)
            {
                GameObject prefab = AppHelper.LoadResource(Bundles.Scene, "EventAlarm") as GameObject;
                GameObject root = AppHelper.AddUIChild(_freeCostumeEventRoot, prefab);
                _freeCostumeEvent = root.GetComponent<UIEventAlarm>();
            }

            string desc = GetStringFromTable(600015);
            desc = ColorHelper.GetColorMarkup(new Color32(255, 255, 0, 255), desc);
            string desc2 = string.Empty;
            // Only the first description line is shown. The text goes into desc1 and desc2 stays
            // empty.
            _freeCostumeEvent.SetEventDescVisibility(true, false);
            _freeCostumeEvent.Init(desc, desc2);

            _freeCostumeEventRoot.SetActive(true);
        }

        public void HideFreeCostumeEventFlag()
        {
            if (null != _blacksmithBonusEventRoot)
            {
                _freeCostumeEventRoot.SetActive(false);
            }
        }

        public void MoveHeroScene()
        {
            LobbyManager.Instance.HeroMove(true);
        }

        public void MoveMissionScene()
        {
            LobbyManager.Instance.MissionMove();
        }

        public void MoveHelpScene()
        {
            LobbyManager.Instance.HelpMove(HelpType.None);
        }

        public void MoveCostumeScene()
        {
            LobbyManager.Instance.CostumeMove();
        }

        public void MoveShopScene()
        {
            LobbyManager.Instance.ShopMove(0);
        }

        public void MoveAffinityScene()
        {
            LobbyManager.Instance.AffinityMove();
        }

        public void MoveWorldMapScene()
        {
            LobbyManager.Instance.WorldMapChapterMove(true);
        }
        public void MoveTeamBattleScene()
        {
            LobbyManager.Instance.TeamBattleMove(true);
        }
        public void MovePvpScene()
        {
			LobbyManager.Instance.PvpMove();
        }

        public void MoveBlacksmithScene()
        {
            LobbyManager.Instance.BlacksmithMove(1);
        }

        /// <summary>
        /// Only reruns the lobby quest alarm check; no scene change is made here.
        /// </summary>
        public void MoveQuestScene()
        {
            QuestManager.Instance.CheckMainLobbyQuestAlarm();
        }

        public void MoveDailyCheckPopup()
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            // Sends the daily reward check with Flag.Yes cast to int, showing the receiving
            // indicator while it runs.
            HttpManager.Instance.CallDailyRewardCheck((int)Flag.Yes);
        }

        public void MoveExploration()
        {
            SoundManager.Instance.PlaySound(1, 10, 0f);
            LobbyManager.Instance.AdventureMove(true);
        }

        public void OnGiftButton(int index)
        {

        }

        public void OnFriendButton()
        {
            LobbyManager.Instance.FriendMove();
        }

        public void ConfirmAffinityFlag()
        {
            _newAffinityFlag.gameObject.SetActive(m_AffinityNewFlag);
        }

        public void ConfirmBlacksmithFlag()
        {
            _newBlacksmithFlag.gameObject.SetActive(BlacksmithChecker.GetBlacksmithLobbyFlag());
        }
        #endregion
        /// <summary>
        /// Thin wrapper over the string table, used for all the event banner texts.
        /// </summary>
        public string GetStringFromTable(int index)
        {
            string desc = Tables.Instance.GetString(index);
            return desc;
        }

        private void SetFont()
        {
            Font targetFont = ControlTower.Instance.GetFont(LangSettings.Current);
            UIHelper.SetFont(_textFiled, targetFont);
        }

        /// <summary>
        /// Resets the flag, then sets it on the first true condition, tested in order: potion count
        /// at or above its cap, any affinity items held, then a cleared affinity quest. The return
        /// statements skip the later, costlier checks.
        /// </summary>
        public static void CheckAffinityNewFlag()
        {
            m_AffinityNewFlag = false;
            if (UserGoodsInfo.AffinityPotion >= UserGoodsInfo.AffinityPotionMaxCount)
            {
                m_AffinityNewFlag = true;
                return;
            }

            if (Items.Instance.GetItemList(ItemType.Affinity, 0, false, false).Count != 0)
            {
                m_AffinityNewFlag = true;
                return;
            }

            if (AffinityQuestManager.Instance.CheckClearQuest())
            {
                m_AffinityNewFlag = true;
                return;
            }
        }
    }
}
