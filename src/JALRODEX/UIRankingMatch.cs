/*
 * Drives the PvP ranking screen, which has a season summary panel, three ranking tabs and a list
 * of ranked players built from prefab rows. Click handlers call RequestRankData, which shows a
 * "receiving" indicator and asks HttpManager for one kind of ranking. The Show*Ranking methods
 * rebuild the rows from the shared Sharing.currentRankingUser and Sharing.rankingPlayerInfo arrays
 * and mark the matching tab. UpdateSeasonInfo builds strings and sprites from
 * Sharing.SeasonInfoData and hands them to the serializable UISeasonInfo panel, which also picks a
 * win-streak bonus from the PvP rank bonus table. Each row is a UIRankingUser that copies its
 * prepared values onto its widgets.
 */
namespace JALRODEX
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Sprite and string arrays are filled in LoadResources, which runs from Start and again on
    /// each Activate, so every getter that reads them needs one of those calls to have run first.
    /// </summary>
    public class UIRankingMatch : MonoBehaviour
    {
        /// <summary>
        /// The first three list positions get their own frame sprite in GetRankIcon, and every
        /// later position shares the fourth.
        /// </summary>
        private const int _maxTop = 3;
        private const int _maxRank = 6;

        // 현재, 친구, Top
        public enum RankingType
        {
            Current = 0,
            Friend,
            Top
        }

        /// <summary>
        /// The first four values match the index order of _seasonInfoNamesText and
        /// _seasonInfoNames, and Length is the count of those entries.
        /// </summary>
        public enum SeasonInfoUI
        {
            WinRate = 0,
            SeasonEnd,
            MaximumWin,
            CurrentWin,

            Length
        }

        /// <summary>
        /// Write-only, so the rank image source used by GetRankIconWithPvP2 can be set from code as
        /// well as in the inspector.
        /// </summary>
        public UIPvP UIPvPRoot
        {
            set { _uiPvP = value; }
        }

        [SerializeField]
        private int _userListLimit = 10;

        [SerializeField]
        private GameObject _uiRankingUserPrefab;

        [SerializeField]
        private RectTransform _userTransform;

        [SerializeField]
        private UITabButton[] _rankingTabs;

        [SerializeField]
        private Text _startPvP;

        [SerializeField]
        private UISeasonInfo _uiSeasonInfo;

        [SerializeField]
        private UIRankInfo _uiRankInfo;

        [SerializeField]
        private UIPvP _uiPvP;

        [SerializeField]
        private Sprite[] _playerFaces;

        [SerializeField]
        private Text[] _UIText;

        [SerializeField]
        private UIFillGauge _seasonProgress;

        [SerializeField]
        private Text _seasonPeriod;

        public Button StartButton;

        public GameObject SeasonNewRewardMark;

        private Sprite[] _rankIcons;
        private Sprite[] _rankIconsWithPvP;
        private Sprite[] _seasonInfoNames;
        private string[] _gradeNamesText;
        private string[] _seasonInfoNamesText;
        private string[] _strUIText;
        private Sprite[] _gradeNames;

        /// <summary>
        /// Reads the player's own season record from Sharing.SeasonInfoData.userInfo. It is called
        /// after the rank table arrives (ReceivedRankTable), so that data must be loaded by then.
        /// </summary>
        public void UpdateSeasonInfo()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            _uiSeasonInfo.Initialize(GetRankIconWithPvP2(userInfo.rankInfo.Index),
                                     GetSeasonName(),
                                     GetRecord1Subject(),
                                     GetRecord1Value(),
                                     GetRecord2Subject(),
                                     GetRecord2Value(),
                                     GetRate(),
                                     GetRankSubjectText(),
                                     userInfo.rankInfo.Point.ToString(),
                                     GetMaxWin(),
                                     GetCurrentWin(),
                                     GetPeriodSubjectText(),
                                     GetGradeInfoSubject(),
                                     GetMyRank(),
                                     GetMyRankRatio());
        }

        /// <summary>
        /// Rows are rebuilt only when current-ranking data exists and is non-empty, but the Current
        /// tab is marked selected either way. With no data, the previous rows stay on screen.
        /// </summary>
        public void ShowCurrentRanking()
        {
            if (Sharing.currentRankingUser != null && Sharing.currentRankingUser.Length > 0)
            {
                UIIndicator.Instance.Show(IndicatorState.Length);
                RemoveUserList();
                MakeUserList();
            }

            _rankingTabs[0].IsSelected = true;
            _rankingTabs[1].IsSelected = false;
            _rankingTabs[2].IsSelected = false;
        }

        /// <summary>
        /// Unlike ShowCurrentRanking there is no null or empty check. MakeUserList reads
        /// Sharing.currentRankingUser, so that array must hold the friend data before this runs.
        /// </summary>
        public void ShowFriendRanking()
        {
            UIIndicator.Instance.Show(IndicatorState.Length);

            RemoveUserList();
            MakeUserList();

            _rankingTabs[0].IsSelected = false;
            _rankingTabs[1].IsSelected = true;
            _rankingTabs[2].IsSelected = false;
        }

        /// <summary>
        /// Same flow as the friend tab: MakeUserList reads the shared currentRankingUser array, so
        /// the top-ranking data must already be stored there.
        /// </summary>
        public void ShowTopRanking()
        {
            UIIndicator.Instance.Show(IndicatorState.Length);

            RemoveUserList();
            MakeUserList();

            _rankingTabs[0].IsSelected = false;
            _rankingTabs[1].IsSelected = false;
            _rankingTabs[2].IsSelected = true;
        }

        /// <summary>
        /// Only sends the request. Rebuilding the rows is left to the Show*Ranking methods.
        /// </summary>
        public void OnCurrentRanking()
        {
            RequestRankData(RankingType.Current);
        }

        public void OnFriendRanking()
        {
            RequestRankData(RankingType.Friend);
        }

        public void OnTopRanking()
        {
            RequestRankData(RankingType.Top);
        }

        public void OnStartPvP()
        {
            StartCoroutine(StartPvP());
        }

        /// <summary>
        /// Once the rank table is received, the Current tab is requested by default and the season
        /// panel is refreshed.
        /// </summary>
        public void ReceivedRankTable()
        {
            RequestRankData(RankingType.Current);
            UpdateSeasonInfo();
        }

        public void OnHelp()
        {
            PopupControl.Instance.PopupCreation("PvpRankInfoPopup");
            UIPvpRankInfoPopup.Instance.Activate();
        }

        public void OnClickShop()
        {
            LobbyManager.Instance.ShopMove(5);
        }

        public void OnClickSeasonInfo()
        {
            PopupControl.Instance.PopupCreation("PvpSeasonInfoPopup");
            UIPvPSeasonInfoPopup.Instance.Activate();
        }

        public void OnClickSeasonReward()
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallGetPvPSeasonReward();
        }

        /// <summary>
        /// Runs once when the component first starts. Activate repeats the same setup each time the
        /// screen is opened.
        /// </summary>
        private void Start()
        {
            SetTabText();

            LoadResources();

            _startPvP.text = Tables.Instance.GetString(28006);      // PvP 시작
            LocalizingText();
        }

        /// <summary>
        /// Runs every frame while active. Both calls parse the season start and end strings, so
        /// Sharing.SeasonInfoData.season must be set the whole time the screen is active.
        /// </summary>
        private void Update()
        {
            _seasonProgress.Ratio = GetPeriodRatio();
            _seasonPeriod.text = GetPeriod();
        }

        /// <summary>
        /// The rank-table request goes out first. Labels, sprites and the reward mark are then set
        /// up right away, without waiting for the response, before the object is shown.
        /// </summary>
        public void Activate()
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallRankTable();

            SetTabText();

            LoadResources();

            _startPvP.text = Tables.Instance.GetString(28006);      // PvP 시작
            LocalizingText();

            SetPvPStatus();

            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// _UIText needs at least six entries, filled here by fixed string-table ids. _strUIText is
        /// only sized to the four SeasonInfoUI values.
        /// </summary>
        private void LocalizingText()
        {
            int length = (int)SeasonInfoUI.Length;
            this._strUIText = new string[length];

            _UIText[0].text = Tables.Instance.GetString(228);
            _UIText[1].text = Tables.Instance.GetString(28019);
            _UIText[2].text = Tables.Instance.GetString(28021);
            _UIText[3].text = Tables.Instance.GetString(27077);
            _UIText[4].text = Tables.Instance.GetString(29033);
            _UIText[5].text = Tables.Instance.GetString(205);
        }

        /// <summary>
        /// A status of 2 shows the new-reward mark and 0 or 1 hide it. Any other value leaves the
        /// mark as it was.
        /// </summary>
        private void SetPvPStatus()
        {
            switch (Sharing.SeasonInfoData.userInfo.pvpStatus)
            {
                case 0:
                case 1:
                    SeasonNewRewardMark.SetActive(false);
                    break;
                case 2:
                    SeasonNewRewardMark.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// If no stage definition is found the app quits with the chapter/stage in the message.
        /// Otherwise the screen hides itself.
        /// </summary>
        private IEnumerator StartPvP()
        {
            TRStage stage = Sharing.CurrentStageDefinition;

            if (stage == null)
            {
                AppHelper.Quit("Could not find TRStage: " + Sharing.ChapterStage);
                yield break;
            }

            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each request shows the "receiving" indicator before the call is sent.
        /// </summary>
        private void RequestRankData(RankingType rankingType)
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);

            switch (rankingType)
            {
                case RankingType.Current:
                    HttpManager.Instance.CallCurrentRank();
                    break;
                case RankingType.Friend:
                    HttpManager.Instance.CallFriendRank();
                    break;
                case RankingType.Top:
                    HttpManager.Instance.CallTopRank();
                    break;
            }
        }

        /// <summary>
        /// Tab order is fixed: 0 is current, 1 is friend and 2 is top. The Show*Ranking methods use
        /// the same indexes.
        /// </summary>
        private void SetTabText()
        {
            _rankingTabs[0].SetTitle(Tables.Instance.GetString(28001));
            _rankingTabs[1].SetTitle(Tables.Instance.GetString(28002));
            _rankingTabs[2].SetTitle(Tables.Instance.GetString(28003));
        }

        /// <summary>
        /// Unity defers Destroy to the end of the frame, so the child count and indexes stay valid
        /// for the whole loop. The container is switched off and back on around the removal.
        /// </summary>
        private void RemoveUserList()
        {
            _userTransform.gameObject.SetActive(false);

            int childCount = _userTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = _userTransform.GetChild(i);
                Destroy(child.gameObject);
            }

            _userTransform.gameObject.SetActive(true);
        }

        /// <summary>
        /// Entries in currentRankingUser and rankingPlayerInfo are paired by the same index i, so
        /// rankingPlayerInfo must have at least count entries. For example, with a limit of 10 and
        /// 25 users, only the first 10 rows are built.
        /// </summary>
        private void MakeUserList()
        {
            int count = Mathf.Min(this._userListLimit, Sharing.currentRankingUser.Length);

            for (int i = 0; i < count; i++)
            {
                CurrentRankingUser currentRankingUser = Sharing.currentRankingUser[i];
                PlayerInfo playerInfo = Sharing.rankingPlayerInfo[i];

                GameObject go = (GameObject)Instantiate(_uiRankingUserPrefab);
                UIRankingUser rankingUser = go.GetComponent<UIRankingUser>();

                // An attackPower of -1 is shown as a dash placeholder instead of a number.
                string attackPowerTitle = Tables.Instance.GetString(610);
                string atkValue = currentRankingUser.attackPower != -1 ? currentRankingUser.attackPower.ToString() : "-----";
                // rank is 1-based, so rank - 1 selects the grade text. A rank outside the rank
                // table range yields null text.
                rankingUser.Initialize(currentRankingUser.num,
                                       GetRankIcon(i),
                                       GetPlayerFace(playerInfo),
                                       currentRankingUser.name,
                                       GetGradeNameText(currentRankingUser.rank - 1),
                                       GetOtherUserRankPoint(i),
                                       GetRankIconWithPvP2(currentRankingUser.rank),
                                       attackPowerTitle,
                                       atkValue);

                Transform uiRankingUserTransform = rankingUser.GetComponent<Transform>();
                uiRankingUserTransform.SetParent(_userTransform);
                // Reset(true) is called right after reparenting so the row's transform fits the
                // list container.
                uiRankingUserTransform.Reset(true);
            }
        }

        /// <summary>
        /// The bounds check is against Sharing.RankTableData.Length, not the array length, so
        /// _gradeNames must have at least as many entries as the rank table.
        /// </summary>
        private Sprite GetGradeName(int rank)
        {
            if (rank < 0 || rank >= Sharing.RankTableData.Length)
            {
                return null;
            }

            return this._gradeNames[rank];
        }

        /// <summary>
        /// Same range rule as GetGradeName. A 0-based index outside the rank table returns null
        /// instead of throwing.
        /// </summary>
        private string GetGradeNameText(int rank)
        {
            if (rank < 0 || rank >= Sharing.RankTableData.Length)
            {
                return null;
            }

            return this._gradeNamesText[rank];
        }

        private string GetRateSubjectText()
        {
            return this._seasonInfoNamesText[0];
        }

        private string GetMaxWinSubjectText()
        {
            return this._seasonInfoNamesText[2];
        }

        private string GetCurrentWinSubjectText()
        {
            return this._seasonInfoNamesText[3];
        }

        private string GetPeriodSubjectText()
        {
            return this._seasonInfoNamesText[1];
        }

        private string GetOtherUserRankPoint(int index)
        {
            CurrentRankingUser currentRankingUser = Sharing.currentRankingUser[index];
            return currentRankingUser.rankPoint.ToString();
        }

        /// <summary>
        /// Positions 0, 1 and 2 get the 1st, 2nd and 3rd frames, and every later position gets
        /// _rankIcons[3]. For example, index 5 yields the plain frame.
        /// </summary>
        private Sprite GetRankIcon(int index)
        {
            if (index < _maxTop)
            {
                return _rankIcons[index];
            }

            return _rankIcons[3];
        }

        /// <summary>
        /// Definition.Index is 1-based and the faces were loaded in Players order, so index 1 maps
        /// to _playerFaces[0].
        /// </summary>
        private Sprite GetPlayerFace(PlayerInfo playerInfo)
        {
            return this._playerFaces[playerInfo.Definition.Index - 1];
        }

        /// <summary>
        /// The rank image comes from the UIPvP reference, so _uiPvP must be assigned before any row
        /// or the season panel is built.
        /// </summary>
        private Sprite GetRankIconWithPvP2(int rank)
        {
            return _uiPvP.GetRankImage(rank);
        }

        private string GetSeasonName()
        {
            return Sharing.SeasonInfoData.season.name;
        }

        private string GetRecord1Subject()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            return string.Format("{0}", Tables.Instance.GetString(27078));
        }

        private string GetRecord1Value()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            return string.Format("{0}", userInfo.battleCount.ToString());
        }

        private string GetRecord2Subject()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            return string.Format("{0}", Tables.Instance.GetString(27079)); // 승리
        }

        private string GetRecord2Value()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            return string.Format("{0}", userInfo.battleWin.ToString());
        }

        private Sprite GetRateSubject()
        {
            return this._seasonInfoNames[0];
        }

        /// <summary>
        /// Returns "0%" when no battles were played, which avoids dividing by zero. Example: 7 wins
        /// out of 9 battles gives 77.777..., formatted with two decimals as "77.78%".
        /// </summary>
        private string GetRate()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            string winNumber = string.Empty;
            if (userInfo.battleCount == 0)
            {
                winNumber = "0";
            }
            else
            {
                winNumber = (((float)userInfo.battleWin / (float)userInfo.battleCount) * 100.0).ToString("f2");
            }

            return string.Format("{0}%", winNumber);
        }

        private Sprite GetRankSubject()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            string rankName = userInfo.rankInfo.Name;
            return GetGradeName(userInfo.rankInfo.Index - 1);
        }

        private string GetRankSubjectText()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            string rankName = userInfo.rankInfo.Name;
            return GetGradeNameText(userInfo.rankInfo.Index - 1);
        }

        private Sprite GetMaxWinSubject()
        {
            return this._seasonInfoNames[2];
        }

        /// <summary>
        /// The max-win count is followed by the localized word from string 27079, the same id used
        /// for the wins record label.
        /// </summary>
        private string GetMaxWin()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            string number = userInfo.maxWins.ToString();
            return string.Format("{0} {1}", number, Tables.Instance.GetString(27079));
        }

        private Sprite GetCurrentWinSubject()
        {
            return this._seasonInfoNames[3];
        }

        private string GetCurrentWin()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            string number = userInfo.currentWins.ToString();

            return string.Format("{0} {1}", number, Tables.Instance.GetString(29035));
        }

        private Sprite GetPeriodSubject()
        {
            return this._seasonInfoNames[1];
        }

        /// <summary>
        /// Returns the fraction of the season still remaining, not the elapsed part, and clamps it
        /// to 0 once the end has passed. Example: start on day 0, end on day 10 and now on day 4
        /// gives (10-4)/(10-0) = 0.6.
        /// </summary>
        private float GetPeriodRatio()
        {
            Season season = Sharing.SeasonInfoData.season;
            DateTime start = DateTime.Parse(season.start);
            DateTime end = DateTime.Parse(season.end);

            float ratio = (float)(end.Ticks - TimeHelper.Now.Ticks) / (float)(end.Ticks - start.Ticks);

            if (ratio < 0.0f)
            {
                return 0.0f;
            }

            return ratio;
        }

        /// <summary>
        /// Past the end it returns string 228, the same id LocalizingText puts on _UIText[0].
        /// Otherwise it shows days, hours and minutes down to the largest non-zero unit. For
        /// example, 1 day 3 h 5 min left gives "01{day}03{hour}05{minute}". Under one minute left
        /// it returns an empty string.
        /// </summary>
        private string GetPeriod()
        {
            Season season = Sharing.SeasonInfoData.season;
            DateTime start = DateTime.Parse(season.start);
            DateTime end = DateTime.Parse(season.end);

            TimeSpan remainingTime = end - TimeHelper.Now;

            if (TimeHelper.Now.Ticks > end.Ticks)
            {
                return Tables.Instance.GetString(228);
            }

            string day = Tables.Instance.GetString(28007);
            string hour = Tables.Instance.GetString(28008);
            string minute = Tables.Instance.GetString(28009);
            string strNone = string.Empty;

            if (remainingTime.Days > 0)
            {
                return string.Format("{0:D2}{1}{2:D2}{3}{4:D2}{5}", remainingTime.Days, day, remainingTime.Hours, hour, remainingTime.Minutes, minute);
            }
            if (remainingTime.Hours > 0)
            {
                return string.Format("{0:D2}{1}{2:D2}{3}", remainingTime.Hours, hour, remainingTime.Minutes, minute);
            }
            if (remainingTime.Minutes > 0)
            {
                return string.Format("{0:D2}{1}", remainingTime.Minutes, minute);
            }

            return string.Empty;
        }

        private string GetGradeInfoSubject()
        {
            return Tables.Instance.GetString(28005); // 등급 보기
        }

        private string GetMyRank()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            return userInfo.ranking.ToString();
        }

        // 순위 비율을 구한다.
        private string GetMyRankRatio()
        {
            UserInfo userInfo = Sharing.SeasonInfoData.userInfo;

            // The label from string 28018 comes right before the numeric ratio, and both are
            // wrapped in parentheses with a percent sign.
            return "(" + Tables.Instance.GetString(28018) + userInfo.rankingRatio.ToString() + "%)";
        }

        /// <summary>
        /// Grade sprites and grade texts both list six grades in the same order (string ids 221 to
        /// 226), so one 0-based grade index selects both.
        /// </summary>
        private void LoadResources()
        {
            this._rankIcons = new Sprite[4];

            string[] rankIconPaths =
            {
                                      "pvp_list_left_rank_list_numberframe_1st",
                                      "pvp_list_left_rank_list_numberframe_2nd",
                                      "pvp_list_left_rank_list_numberframe_3rd",
                                      "pvp_list_left_rank_list_numberframe"
                                  };

            string[] seasonInfoNames = { "text_win_rate", "text_season_end", "text_maximum_win", "text_current_win" };

            this._gradeNames = new[]
                       {
                            AssetBundleLoader.Instance.LoadSprite("pvp_rank_bronze"),
                            AssetBundleLoader.Instance.LoadSprite("pvp_rank_silver"),
                            AssetBundleLoader.Instance.LoadSprite("pvp_rank_gold"),
                            AssetBundleLoader.Instance.LoadSprite("pvp_rank_platinum"),
                            AssetBundleLoader.Instance.LoadSprite("pvp_rank_master"),
                            AssetBundleLoader.Instance.LoadSprite("pvp_rank_grandmaster")
                        };

            this._gradeNamesText = new[] { Tables.Instance.GetString(221), Tables.Instance.GetString(222), Tables.Instance.GetString(223), Tables.Instance.GetString(224), Tables.Instance.GetString(225), Tables.Instance.GetString(226) };
            this._seasonInfoNamesText = new[] { Tables.Instance.GetString(227), Tables.Instance.GetString(228), Tables.Instance.GetString(229), Tables.Instance.GetString(230) };

            // Faces are indexed by the Players order, which is why GetPlayerFace subtracts one
            // from the 1-based definition index.
            this._playerFaces = new Sprite[Players.Count];
            for (int i = 0; i < Players.Count; i++)
            {
                this._playerFaces[i] = AssetBundleLoader.Instance.LoadSprite("charimage_teambattle_img_" + Players.GetSelf(i).Definition.Path);
            }

            string bundle = Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.PvP;

            // If any of the four frame sprites fails to load, the app quits and the method returns
            // early, which also skips the tab sprite setup below.
            for (int i = 0; i < 4; i++)
            {
                this._rankIcons[i] = AssetBundleLoader.Instance.LoadSprite(rankIconPaths[i]);
                if (_rankIcons[i] == null)
                {
                    AppHelper.Quit(string.Format("invalid a rankIcon: {0}", i));
                    return;
                }
            }

            // Element 0 of each tab's _sprites is the unselected sprite and element 1 is the
            // selected one.
            foreach (var item in _rankingTabs)
            {
                item._sprites[0] = AssetBundleLoader.Instance.LoadSprite("pvp_list_left_btn_off");
                item._sprites[1] = AssetBundleLoader.Instance.LoadSprite("pvp_list_left_btn");
            }

            string shortName = LangSettings.GetShortName();
            string path = "Rank/" + shortName + "/";
        }

        public void OnClickHelpBtn()
        {
            LobbyManager.Instance.HelpMove(HelpType.PvP);
        }
    }

    /// <summary>
    /// A plain serializable class, not a MonoBehaviour, so its widget references are set in the
    /// inspector on the UIRankingMatch that holds it.
    /// </summary>
    [Serializable]
    public class UISeasonInfo
    {
        [SerializeField]
        private Image _rankIconWithPvP;

        [SerializeField]
        private Text _seasonName;

        [SerializeField]
        private Text _record1;

        [SerializeField]
        private Text _record1Value;

        [SerializeField]
        private Text _record2;
        
        [SerializeField]
        private Text _record2Value;

        [SerializeField]
        private Text _rankSubject;

        [SerializeField]
        private Text _rankPoint;

        [SerializeField]
        private Text _currentWin;

        [SerializeField]
        private Text _periodSubject;

        [SerializeField]
        private Text _gradeInfoSubject;

        [SerializeField]
        private Text _rank;
        
        [SerializeField]
        private Text _highRankRatio;

        [SerializeField]
        private Text _straightRPText;

        /// <summary>
        /// The arguments arrive already formatted from the UIRankingMatch getters and are copied
        /// onto labels. The streak bonus text is computed last, from the shared season data.
        /// </summary>
        public void Initialize(Sprite rankIconWithPvP,
                                string seasonName,
                                string record1Subject,
                                string record1Value,
                                string record2,
                                string record2Value,
                                string rate,
                                string rankSubjectText,
                                string rankPoint,
                                string maxWin,
                                string currentWin,
                                string periodSubjectText,
                                string gradeInfoSubject,
                                string myRank,
                                string myRankRatio)
        {
            this._rankIconWithPvP.sprite = rankIconWithPvP;
            this._seasonName.text = seasonName;
            this._record1.text = record1Subject;
            this._record1Value.text = record1Value;
            this._record2.text = record2;
            this._record2Value.text = record2Value;
            this._rankPoint.text = rankPoint;
            this._currentWin.text = currentWin;
            this._gradeInfoSubject.text = gradeInfoSubject;

            this._rankSubject.text = rankSubjectText;
            this._periodSubject.text = periodSubjectText;
            this._rank.text = myRank;
            this._highRankRatio.text = myRankRatio;

            StraightBonus(Sharing.SeasonInfoData.userInfo.currentWins);
        }

        /// <summary>
        /// The argument is the current win count, compared against the Winning thresholds in the
        /// rank-bonus table. Below the first row's threshold the text is cleared. Otherwise the
        /// scan keeps the last row it passes and stops at the first row above the count. For
        /// example, with thresholds 3, 5 and 10 and 7 wins it picks row 1, and the text shows that
        /// row's RankPoint as "(+N)".
        /// </summary>
        private void StraightBonus(int winningRate)
        {
            int rankBonusCount = Tables.Instance.GetTableLength(TableType.PvPRankBonus);

            if (Tables.Instance.GetPvPRankBonusRow(0).Winning > winningRate)
            {
                _straightRPText.text = string.Empty;
                return;
            }

            int index = 0;
            for (int i = 0; i < rankBonusCount; i++)
            {
                TRPvPRankBonus rankBonusTable = Tables.Instance.GetPvPRankBonusRow(i);
                if (winningRate >= rankBonusTable.Winning)
                {
                    index = i;
                }
                else
                {
                    break;
                }
            }

            _straightRPText.text = Tables.Instance.GetString(28037) + 
                                    "(+" + Tables.Instance.GetPvPRankBonusRow(index).RankPoint.ToString() + ")";
        }
    }

    /// <summary>
    /// One row in the ranking list, created from a prefab and filled once by MakeUserList.
    /// </summary>
    public class UIRankingUser : MonoBehaviour
    {
        [SerializeField]
        private Text _rank;

        [SerializeField]
        private Image _rankIcon;

        [SerializeField]
        private Image _playerFace;

        [SerializeField]
        private Text _playerName;

        [SerializeField]
        private Text _rankPoint;

        [SerializeField]
        private Image _rankIconWithPvP; // 이미지만

        [SerializeField]
        private Text _attackPowerTitle; // 공격력 

        [SerializeField]
        private Text _attackPowerValue; // 공격력 숫자

        /// <summary>
        /// rankDescription and rankPoint share one label, with the grade name on the first line and
        /// the points on the second.
        /// </summary>
        public void Initialize(int rank, Sprite rankIcon, Sprite playerFace, string playerName, string rankDescription, string rankPoint, Sprite rankIconWithPvP, string attackPowerTitle, string attackPowerValue)
        {
            this._rank.text = rank.ToString();
            this._rankIcon.sprite = rankIcon;
            this._playerFace.sprite = playerFace;
            this._playerName.text = playerName;
            this._rankPoint.text = rankDescription + "\n" + rankPoint;
            this._rankIconWithPvP.sprite = rankIconWithPvP;

            this._attackPowerTitle.text = attackPowerTitle;
            this._attackPowerValue.text = attackPowerValue;
        }

        private void Start()
        {
        }

        private void Update()
        {
        }
    }
}
