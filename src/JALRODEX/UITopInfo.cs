/*
 * Drives a top bar that shows goods counters, refill timers, either a team panel or a frame title,
 * and three "new" badges. Update runs every frame and copies three static flags onto their badge
 * objects. SetFrameTitle reads the top frame from Sharing and calls TeamInfo.Activate in the lobby
 * or TeamInfo.DeActive elsewhere. Both of those call SetGoodsIcon on
 * LobbyManager.Instance.TopInfo, which picks the goods objects and timer type for that frame. Show
 * refreshes the counter texts from UserGoodsInfo, and the menu buttons open popups through the
 * PopupControl and LobbyManager singletons.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UITopInfo : MonoBehaviour
    {
        /// <summary>
        /// Selects which branch GoToTopRight runs.
        /// </summary>
        public enum TopInfoMenuType
        {
            Option,
            Mail,
        }

        /// <summary>
        /// Each value is cast to int to index _counters in SetCounters, so the array needs at least
        /// seven entries in this order.
        /// </summary>
        public enum TopGoodsObjType
        {
            StagePotion,
            Crystal,
            Gold,
            Affinity,
            HonorPoint,
            BattlePotion,
            EvolutionStone,

        }

        /// <summary>
        /// Cast to int to index _goodsTimer: Affinity 0, Stage 1, Battle 2, Shop 3, PvP 4.
        /// </summary>
        public enum TopGoodsType
        {
            Affinity,
            Stage,
            Battle,
            Shop,
            PvP,
        }


        public const int MAXBATTLEPOTION = 10;
        /// <summary>
        /// TeamInfo is a plain serializable class, not a component, so Unity sends it no messages
        /// and this object's Start calls its Start.
        /// </summary>
        [SerializeField]
        private TeamInfo _team;


        [SerializeField]
        private Text _title;

        [SerializeField]
        private ItemCounter[] _counters;

        /// <summary>
        /// SetGoodsIcon indexes entries 0 and 3 through 6, so the array needs at least seven
        /// entries; it never touches entries 1 and 2.
        /// </summary>
        [SerializeField]
        private GameObject[] _goodsObj;

        [SerializeField]
        private Text[] _goodsTimer; //0 == affinity, 1 == stage, 2 == battle

        public GameObject BlockPanel;

        public GameObject TopBlockPanel;

        public GameObject newMailFlag;
        public GameObject newProfileFlag;
        public GameObject newTeamMarkFlag;

        public ScreenType _startType;
        public ScreenType _currentType;
        public TopGoodsType _goodsType;

        /// <summary>
        /// Static, so every instance shares one value; Update copies it to newProfileFlag and
        /// OnProfileButton clears it.
        /// </summary>
        public static bool m_ProfileNewFlag = false;

        [SerializeField]
        private Image _teamMarkIcon;

        public TeamInfo Team { get { return _team; } }
        public Text Title { get { return _title; } }

        #region Unity
        void Awake()
        {
            // Turns off the OnGUI layout pass for this component.
            useGUILayout = false;
        }

        void Start()
        {
            // The team panel sets its fonts and registers its attack-power refresh before the bar
            // hides itself, and the bar stays hidden until Show(true).
            _team.Start();
            BlockActive(false);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs only while the bar is active, so the badges catch up with their flags on the first
        /// frame after Show(true).
        /// </summary>
        void Update()
        {
            SetMailNewFlag();
            SetProfileNewFlag();
            SetTeamMarkNewFlag();
        }
        #endregion

        // NEW 마크 .
        private void SetMailNewFlag()
        {
            // SetActive is only called when the badge differs from the flag, not every frame.
            if (newMailFlag.activeInHierarchy != UserMailList.m_NewFlag)
            {
                newMailFlag.SetActive( UserMailList.m_NewFlag);
            }
        }

        private void SetProfileNewFlag()
        {
            if (newProfileFlag.activeInHierarchy != m_ProfileNewFlag )
            {
                newProfileFlag.SetActive( m_ProfileNewFlag );
            }
        }

        private void SetTeamMarkNewFlag()
        {
            // Unlike the two checks above, this one compares activeSelf.
            if( newTeamMarkFlag.activeSelf != UITeamMarkNew._newFlag)
            {
                newTeamMarkFlag.SetActive(UITeamMarkNew._newFlag);
            }
        }

        /// <summary>
        /// Counters are refreshed even when bShown is false.
        /// </summary>
        public void Show(bool bShown)
        {
            gameObject.SetActive(bShown);

            SetCounters();
        }

        /// <summary>
        /// Does the same as SetMailNewFlag, but calls SetActive without checking the current state.
        /// </summary>
        public void SetNewMailIcon()
        {
            if (UserMailList.m_NewFlag == true)
            { 
                newMailFlag.gameObject.SetActive(true);
            }
            else
            {
                newMailFlag.gameObject.SetActive(false);
            }
        }

        //프레임 타입에 따라 보여주는 아이콘변경.
        public void SetGoodsIcon()
        {
            // The checks run in order and the last branch catches every other frame; goods objects
            // 1 and 2 keep whatever state they already had.
            if (Sharing.FrameTop() == FrameType.Affinity)
            {
                _goodsType = TopGoodsType.Affinity;
                _goodsObj[3].SetActive(true);
                _goodsObj[0].SetActive(false);
                _goodsObj[4].SetActive(false);
                _goodsObj[5].SetActive(false);
                _goodsObj[6].SetActive(false);
            }
            else if (Sharing.FrameTop() == FrameType.Shop)
            {
                _goodsType = TopGoodsType.Shop;
                _goodsObj[0].SetActive(true);
                _goodsObj[3].SetActive(false);
                _goodsObj[4].SetActive(true);
                _goodsObj[5].SetActive(false);
                _goodsObj[6].SetActive(false);
            }
            else if (Sharing.FrameTop() == FrameType.PvPModeSelect || Sharing.FrameTop() == FrameType.PvP)
            {
                // Shows objects 4 and 5 and clears the PvP timer text (index 4) on entering this
                // frame.
                _goodsType = TopGoodsType.PvP;
                _goodsObj[0].SetActive(false);
                _goodsObj[4].SetActive(true);
                _goodsObj[3].SetActive(false);
                _goodsObj[5].SetActive(true);
                _goodsObj[6].SetActive(false);

                SetZeroTimer((int)TopGoodsType.PvP);
            }
            else if (Sharing.FrameTop() == FrameType.Hero || Sharing.FrameTop() == FrameType.HeroInventory ||
                     Sharing.FrameTop() == FrameType.HeroSkill)
            {
                // Matches the default branch except that object 6 is shown, and _goodsType is also
                // Stage.
                _goodsType = TopGoodsType.Stage;
                _goodsObj[0].SetActive(true);
                _goodsObj[3].SetActive(false);
                _goodsObj[4].SetActive(false);
                _goodsObj[5].SetActive(false);
                _goodsObj[6].SetActive(true);
            }
            else
            {
                _goodsType = TopGoodsType.Stage;
                _goodsObj[0].SetActive(true);
                _goodsObj[3].SetActive(false);
                _goodsObj[4].SetActive(false);
                _goodsObj[5].SetActive(false);
                _goodsObj[6].SetActive(false);
            }
        }

        public void SetCounters()
        {
            // Each counter also gets its type, so ItemCounter can add "/max" for the two potion
            // kinds.
            _counters[(int)TopGoodsObjType.StagePotion].Set(UserGoodsInfo.StagePotion, TopGoodsObjType.StagePotion);
            _counters[(int)TopGoodsObjType.Crystal].Set(UserGoodsInfo.Crystal, TopGoodsObjType.Crystal);
            _counters[(int)TopGoodsObjType.Gold].Set(UserGoodsInfo.Gold, TopGoodsObjType.Gold);
            _counters[(int)TopGoodsObjType.Affinity].Set(UserGoodsInfo.AffinityPotion, TopGoodsObjType.Affinity);
            _counters[(int)TopGoodsObjType.HonorPoint].Set(UserGoodsInfo.HonorPoint, TopGoodsObjType.HonorPoint);
            _counters[(int)TopGoodsObjType.BattlePotion].Set(UserGoodsInfo.BattlePotion, TopGoodsObjType.BattlePotion);
            _counters[(int)TopGoodsObjType.EvolutionStone].Set(UserGoodsInfo.EvolutionStone, TopGoodsObjType.EvolutionStone);
        }

        /// <summary>
        /// Writes only while the timer text is active. Example: _time 125 becomes TimeSpan 0:02:05
        /// and shows "02:05". Only the Minutes and Seconds parts are shown, so 3725 s (1:02:05)
        /// also shows "02:05".
        /// </summary>
        public void SetGoodsTimer(TopGoodsType _type, int _time)
        {
            int _timer_index = (int)_type;
            if (_goodsTimer[_timer_index].gameObject.activeSelf)
            {
                TimeSpan time_span = TimeSpan.FromSeconds(_time);
                if (_type == TopGoodsType.Stage)
                {
                    // At or above the stage potion cap the timer shows a single space and skips
                    // formatting.
                    if (UserGoodsInfo.StagePotion >= UserGoodsInfo.StagePotionMaxCount)
                    {
                        _goodsTimer[_timer_index].text = " ";
                        return;
                    }

                    _goodsTimer[_timer_index].text = string.Format("{0:D2}:{1:D2}", time_span.Minutes, time_span.Seconds);
                }
                else if (_type == TopGoodsType.PvP)
                {
                    // The PvP timer is blanked when battle potions reach their cap, not stage
                    // potions.
                    if (UserGoodsInfo.BattlePotion >= UserGoodsInfo.BattlePotionMaxCount)
                    {
                        _goodsTimer[_timer_index].text = " ";
                        return;
                    }
                    _goodsTimer[_timer_index].text = string.Format("{0:D2}:{1:D2}", time_span.Minutes, time_span.Seconds);
                }
                else
                {
                    _goodsTimer[_timer_index].text = string.Format("{0:D2}:{1:D2}", time_span.Minutes, time_span.Seconds);
                }
            }
        } 

        /// <summary>
        /// Takes a raw array index, so callers cast TopGoodsType themselves, as SetGoodsIcon does.
        /// </summary>
        public void SetZeroTimer(int _arrayIndex)
        {
            _goodsTimer[_arrayIndex].text = string.Empty ;
        }

        public void BlockActive(bool _value)
        {
            BlockPanel.SetActive(_value);
        }

        public void TopBlockActive(bool _value)
        {
            TopBlockPanel.SetActive(_value);
        }


        /// <summary>
        /// The index is passed through unchanged to LobbyManager.ShopMove;
        /// OnStagePotionButtonClicked passes 0 the same way.
        /// </summary>
        public void  OnPlusButton (int index)
        {
            LobbyManager.Instance.ShopMove(index);
        }

        public void OnTalkButton()
        {
            // The popup must exist before CommonPopup.Instance can take its text, so creation
            // comes first.
            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
            CommonPopup.Instance.SetText(Tables.Instance.GetString(26000));
        }

        #region MenuButton
        public void OnMailButton()
        {
            OpenMailPopup();
        }

        public void OpenMailPopup()
        {
            // GoToTopRight never yields before its work, so StartCoroutine runs the whole body
            // right away and the popup opens inside this call.
            StartCoroutine(GoToTopRight(TopInfoMenuType.Mail));
        }

        public void OnOptionButton()
        {
            StartCoroutine(GoToTopRight(TopInfoMenuType.Option));
        }

        public void OnProfileButton()
        {
            // The flag is cleared first, so the next Update hides the profile badge.
            m_ProfileNewFlag = false;
            PopupControl.Instance.PopupCreation("ProfilePopup");
            ProfilePopup.Instance.Activate();
        }

        private IEnumerator GoToTopRight(TopInfoMenuType menuType)
        {
            switch (menuType)
            {
                case TopInfoMenuType.Option:
                    // Reuses the Option already held by LobbyManager; otherwise
                    // LobbyManager.CreateUIOption is called.
                    if (LobbyManager.Instance.Option != null)
                    {
                        LobbyManager.Instance.Option.Activate(true);
                    }
                    else
                    {
                        LobbyManager.CreateUIOption();
                    }
                    break;
                case TopInfoMenuType.Mail:
                    if (LobbyManager.Instance.Mail != null)
                    {
                        LobbyManager.Instance.Mail.Activate(true);
                    }
                    else
                    {
                        // The new Mail component is stored on LobbyManager, so later calls take
                        // the Activate-only branch.
                        GameObject go = PopupControl.Instance.PopupGetCreation("Mail");
                        LobbyManager.Instance.Mail = go.GetComponent<UIMail>();
                        LobbyManager.Instance.Mail.Activate(true);
                    }
                    break;
            }

            yield break;
        }
        #endregion

        public void BackButtonClicked()
        {
            LobbyManager.Instance.GoToBackFrame();
        }

        public void SetFrameTitle(string title)
        {
            _title.text = title;
        }
        /// <summary>
        /// In the lobby the title is hidden and the team panel shows the mounted profile icon,
        /// nickname and team level. In any other frame the team panel is hidden and the title text
        /// is chosen from the string table by frame. Frames not listed get empty text.
        /// </summary>
        public void SetFrameTitle()
        {
            FrameType nType = Sharing.FrameTop();
            if (nType == FrameType.Lobby)
            {
                _title.gameObject.SetActive(false);
                ActivateTeamInfo(Tables.Instance.GetProfileIcon(UserGoodsInfo.MntProfileIcon).Path, UserGoodsInfo.Nickname, UserGoodsInfo.TeamLevel);
            }
            else
            {
                // The title stays hidden while its text changes and is shown again after the
                // switch.
                _title.gameObject.SetActive(false);
                _team.DeActive();
                switch (Sharing.FrameTop())
                {
                    case FrameType.Hero:
                        _title.text = Tables.Instance.GetString(100011);
                        break;
                    case FrameType.HeroInventory:
                        _title.text = Tables.Instance.GetString(304);
                        break;
                    case FrameType.HeroSkill:
                        _title.text = Tables.Instance.GetString(27007);
                        break;
                    case FrameType.Shop:
                        _title.text = Tables.Instance.GetString(100005);
                        break;
                    case FrameType.Costume:
                        _title.text = Tables.Instance.GetString(100004);
                        break;
                    case FrameType.Affinity:
                        _title.text = Tables.Instance.GetString(100003);
                        break;
                    case FrameType.WorldMapWorld:
                        _title.text = Tables.Instance.GetString(100007);
                        break;
                    // No text is set here, so the title keeps its previous text, such as one set
                    // through SetFrameTitle(string).
                    case FrameType.WorldMapChapter:
                        break;
                    case FrameType.TeamBattleModeSelect:
                    case FrameType.TeamBattleRoom:
                        _title.text = Tables.Instance.GetString(100008);
                        break;
                    case FrameType.LobbyRaid:
                        _title.text = Tables.Instance.GetString(100009);
                        break;
                    case FrameType.PvPModeSelect:
                    case FrameType.PvP:
                        _title.text = Tables.Instance.GetString(100006);
                        break;
                    case FrameType.Mission: //미션
                        _title.text = Tables.Instance.GetString(100010);
                        break;
                    case FrameType.Blacksmith: //대장간
                        _title.text = Tables.Instance.GetString(201);
                        break;
                    case FrameType.Friend: //친구
                        _title.text = Tables.Instance.GetString(277);
                        break;
                    case FrameType.DailyDungeon: //던전
                        _title.text = Tables.Instance.GetString(330);
                        break;
                    case FrameType.Quest: //수주소
                        _title.text = Tables.Instance.GetString(400);
                        break;
                    case FrameType.Adventure: //모험단
                        _title.text = Tables.Instance.GetString(500);
                        break;
                    case FrameType.Help: //도움말
                        _title.text = Tables.Instance.GetString(500901);
                        break;
                    case FrameType.InfinityDungeon:
                        _title.text = Tables.Instance.GetString(745017);
                        break;
                    default:
                        _title.text = string.Empty;
                        break;
                }

                _title.gameObject.SetActive(true);
            }
        }

        public void ActivateTeamInfo(string facePath, string nickname, int level)
        {
            // After the team panel is filled, the mounted team mark index is looked up in the
            // table and its first icon path is loaded as the sprite.
            Team.Activate(facePath, nickname, level);

            int markIdx = UserGoodsInfo.GetMountedTeamMarkIndex();
            TRTeamMark markTable = Tables.Instance.GetTeamMark( markIdx);
            SetTeamMarkIcon(AssetBundleLoader.Instance.LoadSprite(markTable.IconPath1));
        }

        public void SetTeamMarkIcon(Sprite sprite)
        {
            _teamMarkIcon.sprite = sprite;
        }

        public void OnStagePotionButtonClicked()
        {
            LobbyManager.Instance.ShopMove(0);
        }


        public void OnTeamMarkButtonClicked()
        {
            GameObject go = PopupControl.Instance.PopupCreation("UITeamMarkNew");
            LobbyManager.Instance.SetTeamMarkPopup(go.GetComponent<UITeamMarkNew>());
        }

        public enum ScreenType
        {
            Lobby,
            Hero,
            HeroList,
            HeroSetting,
            Shop,
            Costume,
            Affinity,
            Friend,
            WorldMap,
            WorldMapHero,
            WorldMapHeroList,
            WorldMapHeroSetting,
            DailyDungeon,
            TeamBattle,
            LobbyRaid,
            PvP,
            LobbyTeamBattle,
            RoomsTeamBattle,
            Mission
        }

        [Serializable]
        public class TeamInfo
        {
            [SerializeField]
            private Image _face;
            [SerializeField]
            private Button _back;
            [SerializeField]
            private Text _nickname;
            [SerializeField]
            private Text _level;
            [SerializeField]
            private Image _exp;
            [SerializeField]
            private Text _expText;
            [SerializeField]
            private GameObject _info;
            [SerializeField]
            private Text _teamAttackPowerTitle;
            [SerializeField]
            private Text _teamAttackPowerValue;

            /// <summary>
            /// Every text gets its font from ControlTower.Fonts, indexed by the current language
            /// cast to int.
            /// </summary>
            public void Start()
            {
                _nickname.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
                _teamAttackPowerTitle.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
                _teamAttackPowerValue.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
                _teamAttackPowerTitle.text = Tables.Instance.GetString(613);

                // Registers the same RefreshAttackPower delegate that OnDestroy removes, so
                // LobbyManager can recompute the value later; it also fills the value once now.
                if (LobbyManager.Instance != null)
                {
                    LobbyManager.Instance.SetRefreshAttackPower(RefreshAttackPower);
                    RefreshAttackPower();
                }
            }

            public void OnDestroy()
            {
                if (_face != null)
                {
                    _face.sprite = null;
                }

                if (LobbyManager.Instance != null)
                {
                    LobbyManager.Instance.RemoveRefreshAttackPower(RefreshAttackPower);
                }
            }

            public Button BackButton { get { return _back; } }

            public void ChangeLeader(Sprite face)
            {
                _face.sprite = face;
            }

            /// <summary>
            /// Fill takes the raw ratio and the label truncates: 0.456 gives a fill of 0.456 and
            /// the text "45%".
            /// </summary>
            public void SetExp(float ratio)
            {
                _exp.fillAmount = ratio;
                ratio *= 100.0f;
                int tmpInt = (int)ratio;
                _expText.text = tmpInt.ToString() + "%";
            }

            public void SetNickName(string nickName)
            {
                _nickname.text = nickName;
            }

            public void Activate(string facePath, string nickname, int level )
            {
                // Hides the back button and shows the info group; DeActive does the reverse.
                _back.gameObject.SetActive(false);
                _info.gameObject.SetActive(true);

                Sprite face = AssetBundleLoader.Instance.LoadSprite(facePath);
                ChangeLeader(face);

                _nickname.text = nickname;
                _level.text = level.ToString();
                RefreshAttackPower();

                // The float casts avoid integer division: TeamExp 30 and MaxExp 120 give 0.25,
                // shown as "25%". A MaxExp of 0 gives infinity or NaN rather than an exception.
                float ratio = (float)UserGoodsInfo.TeamExp / (float)UserGoodsInfo.MaxExp;
                SetExp(ratio);

                // Both Activate and DeActive make the top bar pick its goods icons again for the
                // current frame.
                LobbyManager.Instance.TopInfo.SetGoodsIcon();
            }

            public void DeActive()
            {
                _info.gameObject.SetActive(false);
                _back.gameObject.SetActive(true);

                LobbyManager.Instance.TopInfo.SetGoodsIcon();
            }

            /// <summary>
            /// Sums CalculatePower(false) over every party member; the sum is computed even when
            /// the value text is missing and is then not shown.
            /// </summary>
            private void RefreshAttackPower()
            {
                int teamAttacPower = 0;

                for (int index = 0; index < Sharing.Party.Length; ++index)
                {
                    teamAttacPower += Sharing.Party[index].CalculatePower(false);
                }

                if (_teamAttackPowerValue != null)
                {
                    _teamAttackPowerValue.text = teamAttacPower.ToString();
                }
            }
        }

        /// <summary>
        /// Holds one counter text and formats a count for it.
        /// </summary>
        [Serializable]
        private class ItemCounter //재화들을 보기 편하게
        {
            [SerializeField]
            private Text _counter;
            public void Set(long count, TopGoodsObjType type)
            {

                if (type == TopGoodsObjType.StagePotion)
                {
                    // "{0:#,0}" groups thousands, so 12345 prints as "12,345" (the separator
                    // depends on the current culture). Potions append their cap, so 5 with a cap
                    // of 60 prints "5/60".
                    _counter.text = string.Format("{0:#,0}", count) + "/" +UserGoodsInfo.StagePotionMaxCount.ToString();
                }
                else if(type == TopGoodsObjType.BattlePotion)
                {
                    _counter.text = string.Format("{0:#,0}", count) + "/" + UserGoodsInfo.BattlePotionMaxCount.ToString();
                }
                else
                {
                    _counter.text = string.Format("{0:#,0}", count);
                }
            }
        }
    }
}
