/*
 * Runs the lobby's PvP screen. It switches between a ranking panel and a matching panel, asks the
 * PvP server over TCP for a match, and then loads the battle scene. OnStartPvP checks battle
 * potions and the season end, picks a random wait limit, connects, and starts a countdown that
 * Update advances every frame. If the countdown reaches the limit first, the match falls back to
 * AI mode through CallReadyPvP(-1). If OnEvtPvPCountDown arrives first, it stops the countdown,
 * fills Sharing.MultiuserParty, records sides and the room session, and readies against the remote
 * session. StartGame then fades out and loads the PvP stage scene.
 */
using UnityEngine;

namespace JALRODEX
{
    public class UIPvP : MonoBehaviour
    {
        /// <summary>
        /// Matches the six sprites LoadResource builds, so ranks 1 to 6 map to array indices 0 to 5
        /// here and in UIPvPResult.SetRankImage.
        /// </summary>
        public const int MaxRank = 6;
        /// <summary>
        /// Seconds StartGame waits after showing the VS effect before it picks rewards and fades
        /// out.
        /// </summary>
        const float _matchingCountdown = 1.4f;
        [SerializeField] GameObject _rankingMatch = null;
        UIRankingMatch _uiRankingMatch = null;
        [SerializeField] GameObject _completedMatching = null;
        UIMatchingResult _uiMatchingResult = null;
        /// <summary>
        /// Assigned party slot 0 in ActivateForPvP; OnResPvPJoin gives it a network session and
        /// appends it to the multiuser party after any users from the join response.
        /// </summary>
        public PlayerInfo _myPlayerSelf;
        Sprite[] _rankImages;
        Sprite[] _heroImages;
        /// <summary>
        /// While true, CheckWaitCountdownTimer advances and checks the wait each frame.
        /// MatchingCancel, OnEvtPvPCountDown and the timeout itself clear it, and Activate resets
        /// it.
        /// </summary>
        bool _doesStartWaitCountdownTimer;
        /// <summary>
        /// The real per-attempt timeout in seconds, redrawn by SetWaitTimeoutLimit. It is separate
        /// from _waitTimeoutLimit below, which only feeds the displayed estimate and the
        /// cancel-button rule in UIPvPLoading.
        /// </summary>
        float _waitTimeOut;
        float _waitCountdownTimer;

        public readonly float _waitTimeoutLimit = 10.0f;

        void Awake()
        {
            // Both lookups happen in Awake so the cached components exist before OnEnable,
            // Activate or any network callback uses them.
            _uiRankingMatch = _rankingMatch.GetComponent<UIRankingMatch>();
            _uiMatchingResult = _completedMatching.GetComponent<UIMatchingResult>();
        }

        void OnEnable()
        {
            // Loaded on every enable and unloaded in OnDisable, so the atlas group stays paired
            // with the object's active state.
            AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.PvP);
            // The sprite arrays survive disabling, so each is built once per component;
            // GetRankImage also rebuilds the rank array if it is still null.
            if (_rankImages == null)
            {
                UIPvP.LoadResource(out _rankImages);
            }

            if (_heroImages == null)
            {
                UIPvP.LoadHeroResourc(out _heroImages);
            }
        }

        void OnDisable()
        {
            // Skips the unload when no loader instance exists at the time this object is disabled.
            if (AssetBundleLoader.Instance != null)
            {
                AssetBundleLoader.Instance.UnloadLocalAtlasWithGroup(AtlasGroup.PvP);
            }
        }

        void Update()
        {
            CheckWaitCountdownTimer();
        }

        /// <summary>
        /// True while the matching panel is showing, i.e. from ShowLoading or ShowCompletedMatching
        /// until the ranking panel reopens.
        /// </summary>
        public bool IsMatching { get { return _completedMatching.activeSelf; } }
        public UIMatchingResult MatchingResult { get { return _uiMatchingResult; } }
        public UIRankingMatch UIRankingMatch { get { return _uiRankingMatch; } }

        public void Activate()
        {
            gameObject.SetActive(true);
            // Both panels start hidden; the ranking panel only appears once the season-info
            // response reaches ReceivedSeasonInfo.
            _rankingMatch.SetActive(false);
            _completedMatching.SetActive(false);

            // Drops any countdown left over from an earlier attempt before the screen reopens.
            _doesStartWaitCountdownTimer = false;

            RequestSeasonInfo();

            ActivateForPvP();

            if (Sharing.Tutorial[12] != 10000)
            {
                // If the team level is below the unlock level, the tutorial is skipped on this
                // Activate and checked again on the next one.
                if (UserGoodsInfo.TeamLevel >= Tables.Instance.GetUnlock(6).UnlockLevel)
                {
                    // UnlockLevel체크
                    TutorialManager.Instance.SetTutorialInputCommand(TutorialType.PvPTutorial);
                }
            }
        }

        void RequestSeasonInfo()
        {
            // The indicator stays in the receiving state until ReceivedSeasonInfo switches it to
            // IndicatorState.Length.
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallSeasonInfo();
        }

        public void ActivateForPvP()
        {
            OffsetFollowCamera.Instance.gameObject.SetActive(true);

            // Starts at 1 so only party slot 0 keeps its lobby body; that slot becomes
            // _myPlayerSelf and later joins the multiuser party.
            for (int i = 1; i < Sharing.Party.Length; i++)
            {
                Sharing.Party[i].DestroyLobbyBody();
            }

            _myPlayerSelf = Sharing.Party[0];

            // Cleared on every entry; StartGame later calls Sharing.SetRandomRewards for the PvP
            // stage.
            Sharing.Rewards = null;
        }

        public void OnPvPButtonClicked()
        {
            // The PvP frame is pushed before the ranking panel opens, so the frame stack reflects
            // this screen.
            Sharing.FramePush(FrameType.PvP);
            OnEnterRankingMatch();
        }
        public void OnEnterRankingMatch()
        {
            _rankingMatch.GetComponent<UIRankingMatch>().Activate();
            _completedMatching.SetActive(false);
        }
        public void OnEnterTop()
        {
        }
        public void OnEnterForce()
        {
        }
        /// <summary>
        /// Entry point for a match request. It has two early exits that show a single-button popup:
        /// no battle potions, or a season whose end time has already passed.
        /// </summary>
        public void OnStartPvP()
        {
			SoundManager.Instance.PlaySound(1, 16);

            // Zero or negative potion counts both block the match.
            if (UserGoodsInfo.BattlePotion <= 0)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(29038));
                return;
            }
            
            Season season = Sharing.SeasonInfoData.season;
            // DateTime.Parse uses the current culture and throws a FormatException if a season
            // string cannot be parsed.
            System.DateTime startDate = System.DateTime.Parse(season.start);
            System.DateTime endDate = System.DateTime.Parse(season.end);

            // Compares raw ticks with TimeHelper.Now. The popup prints hours and minutes as plain
            // ints, so an end at 23:00 and a start at 0:05 show as "23:0 ~ 0:5".
            if (endDate.Ticks < TimeHelper.Now.Ticks)/* SeasonInfo 요청한 시간이 종료시간을 넘길 경우*/
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(28034) + "\n" + Tables.Instance.GetString(28034) + " " + endDate.Hour + ":" + endDate.Minute + " ~ " + startDate.Hour + ":" + startDate.Minute);
                return;
            }
            
            // The limit is drawn before the countdown starts, so CheckWaitCountdownTimer compares
            // against this attempt's value. ConnectingPvPServer also opens the matching panel
            // through ShowLoading.
            SetWaitTimeoutLimit();
            ConnectingPvPServer();
            StartWaitCountdownTimer();
        }
        /// <summary>
        /// Hides the top info and the ranking panel, then shows the matching panel. It displays the
        /// fixed estimate, starts the card rotation, and fills the player's own slot through
        /// StartMatching.
        /// </summary>
        public void ShowLoading()
        {
            LobbyManager.Instance.TopInfo.gameObject.SetActive(false);
            _rankingMatch.SetActive(false);
            _completedMatching.SetActive(true);

            // The cast truncates the float, so 10.0f shows as 10.
            _uiMatchingResult.SetEstimateTime((int)_waitTimeoutLimit);
            _uiMatchingResult.StartCardRotation();
            StartMatching();
        }

        System.Collections.IEnumerator TempDealy()
        {
            yield return new WaitForSeconds(2.0f);
        }

        public void ShowCompletedMatching()
        {
            _rankingMatch.SetActive(false);
            _completedMatching.SetActive(true);

            LobbyManager.Instance.TopInfo.Show(false);
        }
        public void ShowCurrentRanking()
        {
            // Unity's bool conversion of an object is false both when the reference is null and
            // when the component has been destroyed, so a warning is logged instead of a call.
            if (_uiRankingMatch)
            {
                _uiRankingMatch.ShowCurrentRanking();
            }
            else
            {
                Debug.LogWarning("ShowCurrentRanking()");
            }
        }
        public void ShowFriendRanking()
        {
            if (_uiRankingMatch)
            {
                _uiRankingMatch.ShowFriendRanking();
            }
            else
            {
                Debug.LogWarning("ShowCurrentRanking()");
            }
        }
        public void ShowTopRanking()
        {
            if (_uiRankingMatch)
            {
                _uiRankingMatch.ShowTopRanking();
            }
            else
            {
                Debug.LogWarning("ShowCurrentRanking()");
            }
        }
        public void ReceivedRankTable()
        {
            _uiRankingMatch.ReceivedRankTable();
        }
        /// <summary>
        /// Handles the season-info response started by RequestSeasonInfo: it changes the indicator
        /// state and opens the ranking panel.
        /// </summary>
        public void ReceivedSeasonInfo()
        {
            UIIndicator.Instance.Show(IndicatorState.Length);
            OnEnterRankingMatch();
        }

        // process

        public void ConnectingPvPServer()
        {
            // The matching panel is shown before the socket is touched, so the wait UI is visible
            // while the connection is made.
            LobbyManager.Instance.PvP.ShowLoading();

            // A fresh connection each time, so OnConnectingPvPCompleted sends the join.
            if (TCPNetwork.Instance == null)
                new GameObject("TCPNetwork").AddComponent<TCPNetwork>();
            // Any earlier connection is dropped first, then the port and callback are set before
            // Connect, so the callback is in place when the connection completes.
            TCPNetwork.Instance.Disconnect(false);
            TCPNetwork.Instance.Port = TCPNetwork.PvPPort;
            TCPNetwork.Instance.OnConnectingCompletedCallback = OnConnectingPvPCompleted;
            TCPNetwork.Instance.Connect();
        }
        string GetConnectServerMessage()
        {
            return Tables.Instance.GetString(28013);
        }
        /// <summary>
        /// Runs when the TCP connection completes. It refreshes the player's network info and sends
        /// the join request with server index, rank, rank point, a false flag and that info.
        /// </summary>
        void OnConnectingPvPCompleted()
        {
            PlayerInfo selfPlayer = Sharing.MyPlayerSelf;
            selfPlayer.SetNetworkInfo();
            TCPLobbyProtocol.SendReqPvPJoin(UserGoodsInfo.ServerIndex, UserGoodsInfo.Rank, UserGoodsInfo.RankPoint,
                false, selfPlayer.NetworkInfo);
        }

        string GetFindUserMessage()
        {
            return Tables.Instance.GetString(28014);
        }

        /// <summary>
        /// Builds a PlayerInfo with a lobby body for each non-null user in the join response. Each
        /// is marked with its ready state, appended to MultiuserParty, and placed at
        /// PlayerPositions[1] and then [2]. Any build failure quits the app, and _myPlayerSelf is
        /// appended last.
        /// </summary>
        public void OnResPvPJoin(TCPLobbyProtocol.ResPvPJoin.Data join)
        {
            int multiUserCount = 0;
            if (join.user1 != null)
            {
                PlayerInfo player = NewPlayer(join.user1.brief, join.user1.sessId);
                if (player == null)
                {
                    AppHelper.Quit("Failed: self = NewPlayer(join.user1.brief, " + join.user1.sessId + ")");
                    return;
                }
                player.IsReady = join.user1.isReady;
                Sharing.MultiuserParty.Add(player);
                // multiUserCount + 1 gives position 1 for the first user placed and 2 for the
                // second; position 0 is never used here.
                player.LobbyBody.Transform.position = LobbyManager.PlayerPositions[multiUserCount + 1];
                multiUserCount++;
            }
            if (join.user2 != null)
            {
                PlayerInfo player = NewPlayer(join.user2.brief, join.user2.sessId);
                if (player == null)
                {
                    AppHelper.Quit("Failed: self = NewPlayer(join.user2.brief, " + join.user2.sessId + ")");
                    return;
                }
                player.IsReady = join.user2.isReady;
                Sharing.MultiuserParty.Add(player);
                player.LobbyBody.Transform.position = LobbyManager.PlayerPositions[multiUserCount + 1];
                multiUserCount++;
            }
            // The nickname comes from GetNickname, so session 42 becomes "PLAYER42".
            _myPlayerSelf.SetNetworkInfo(join.mySessId, GetNickname(join.mySessId));
            Sharing.MultiuserParty.Add(_myPlayerSelf);
            // Restarts the countdown from zero, so the wait is measured again from the join
            // response.
            StartWaitCountdownTimer();
        }

        void StartWaitCountdownTimer()
        {
            _doesStartWaitCountdownTimer = true;
            _waitCountdownTimer = 0;
        }

        void SetWaitTimeoutLimit()
        {
            // Unity's float Random.Range includes both ends, so each attempt waits between 2 and 5
            // seconds before falling back to AI.
            _waitTimeOut = UnityEngine.Random.Range(2f, 5f);
        }

        /// <summary>
        /// Each frame shows the whole seconds already waited, then adds real-time delta, so
        /// timeScale does not slow it. With _waitTimeOut 3.2 the text shows 0 to 3, and on the
        /// first frame the total reaches 3.2 the countdown stops, cancel hides, AI mode is set and
        /// CallReadyPvP(-1) is sent.
        /// </summary>
        void CheckWaitCountdownTimer()
        {
            if (_doesStartWaitCountdownTimer)
            {
                _uiMatchingResult.SetWaitTime((int)_waitCountdownTimer);
                _waitCountdownTimer += TimeHelper.DeltaRealTime;

                if (_waitCountdownTimer >= _waitTimeOut)
                {
                    _doesStartWaitCountdownTimer = false;
                    _uiMatchingResult.CancelObject.SetActive(false);
                    LobbyManager.Instance.IsFrameAnimating = true;

                    Sharing.IsPvPAIMode = true;

                    HttpManager.Instance.CallReadyPvP(-1);
                }
            }
        }

        /// <summary>
        /// A real opponent was found, which cancels the AI fallback. When MultiuserParty holds only
        /// one entry, the opponent is built from whichever player is not this user. Sides and the
        /// remote session follow from whether ServerIndex equals player1SessId.
        /// </summary>
        public void OnEvtPvPCountDown(int sessId,
            NetworkPlayerInfo player1, int player1SessId,
            NetworkPlayerInfo player2, int player2SessId)
        {
            Sharing.IsPvPAIMode = false;
            _doesStartWaitCountdownTimer = false;
            _uiMatchingResult.CancelObject.SetActive(false);

            long remoteSessId = 0;

            // A count of 1 means the join response held no other users, so only the player's own
            // entry exists and the opponent must be added here.
            if (Sharing.MultiuserParty.Count == 1)
            {
                if (UserGoodsInfo.ServerIndex == player1SessId)
                {
                    AddNewMultiPlayer(player2, sessId);
                }
                else
                {
                    AddNewMultiPlayer(player1, sessId);
                }
            }

            // Example: ServerIndex 7, player1SessId 7, player2SessId 9 gives remote 9 and places
            // this user on the right side.
            if (UserGoodsInfo.ServerIndex == player1SessId)
            {
                remoteSessId = player2SessId;

                UserGoodsInfo.IsPvPPositionAtLeft = false;
                UserGoodsInfo.IsPvPPositionAtRight = true;
            }
            else
            {
                remoteSessId = player1SessId;

                UserGoodsInfo.IsPvPPositionAtLeft = true;
                UserGoodsInfo.IsPvPPositionAtRight = false;
            }

            Sharing.roomSessId = sessId;
            // The battle's packets go over the socket under the match's room.
            SocketNetwork.SetRoomId(sessId);
            // Both entries 0 and 1 must exist by now; their per-user session ids are overwritten
            // with the room id.
            Sharing.MultiuserParty[0].NetworkInfo.SessId = Sharing.roomSessId;
            Sharing.MultiuserParty[1].NetworkInfo.SessId = Sharing.roomSessId;
            Sharing.remoteSessId = remoteSessId;

            HttpManager.Instance.CallReadyPvP(remoteSessId);
        }

        /// <summary>
        /// Called with the room session id, so NewPlayer stamps the opponent's brief with that id
        /// and names it "PLAYER" plus the room id. The opponent is marked ready and placed at
        /// position 1.
        /// </summary>
        void AddNewMultiPlayer(NetworkPlayerInfo player, int sessId)
        {
            PlayerInfo multiUser1 = NewPlayer(player, sessId);
            if (multiUser1 == null)
            {
                AppHelper.Quit("Failed: self = NewPlayer()");
                return;
            }
            multiUser1.IsReady = true;
            Sharing.MultiuserParty.Add(multiUser1);
            multiUser1.LobbyBody.Transform.position = LobbyManager.PlayerPositions[1];
        }

        public void OnEvtPvPStart()
        {
        }

        /// <summary>
        /// Re-enables input and resets the ready flag of every multiuser player.
        /// </summary>
        public void StartPvPBattle()
        {
            UISystem.Instance.InterruptInput(false);
            for (int i = 0; i < Sharing.MultiuserParty.Count; ++i)
            {
                Sharing.MultiuserParty[i].IsReady = false;
            }
        }

        /// <summary>
        /// Converts a 1-based rank to an index: rank 3 gives index 2, the "pvp_rank_gold" sprite.
        /// Ranks outside 1 to 6 quit the app, and the sprite array is loaded on demand.
        /// </summary>
        public Sprite GetRankImage(int rank)
        {
            int index = rank - 1;
            if (index < 0 || index >= MaxRank)
            {
                AppHelper.Quit("invalid rank index: " + index);
                return null;
            }
            if (_rankImages == null)
            {
                LoadResource(out _rankImages);
            }
            return _rankImages[index];
        }

        void ShowMatchingPeople()
        {
            ShowCompletedMatching();
        }

        /// <summary>
        /// Writes sessId and the generated nickname into the given brief, then creates the player,
        /// loads its lobby resources and builds its lobby body. It returns null at the first step
        /// that fails, and every caller quits on null.
        /// </summary>
        PlayerInfo NewPlayer(NetworkPlayerInfo brief, int sessId)
        {
            brief.Set(sessId, GetNickname(sessId));

            PlayerInfo multiUser = PlayerInfo.CreateFromNetworkInfo(brief);
            if (multiUser == null)
            {
                return null;
            }
            if (!multiUser.LoadLobbyResources())
            {
                return null;
            }
            if (!multiUser.CreateLobbyBody())
            {
                return null;
            }
            return multiUser;
        }

        /// <summary>
        /// Fills matching slot 0 with the player's own data. The hero sprite index is party slot
        /// 0's definition index minus one, and the power sums CalculatePower(false) over every
        /// party member.
        /// </summary>
        public void StartMatching()
        {
            int index = 0;
            int playerIndex = Sharing.GetPartyPlayerDefinitionIndex(0) - 1;
            string name = UserGoodsInfo.Nickname;
            int rankPoint = UserGoodsInfo.RankPoint;
            int rank = UserGoodsInfo.Rank;

            int attackPower = 0;
            for (int i = 0; i < Sharing.Party.Length; i++)
            {
                attackPower += Sharing.Party[i].CalculatePower(false);
            }

            SetMatchingPlayerImage(index, playerIndex, name, rankPoint, rank, attackPower);
        }

        /// <summary>
        /// Fills matching slot 1 with the opponent's name, rank point and rank, plus the summed
        /// CalculatePower(true) of all PvP enemies. It goes through SearchingEnd rather than
        /// SetMatchingPlayerImage.
        /// </summary>
        public void SetMatchingPlayersImage(ServerUser pvpUser, ServerPlayer pvpPlayer)
        {
            int index = 1;
            int playerIndex = Sharing.GetPvPPlayerDefinitionIndex(0) - 1;
            string name = pvpUser.name;
            int rankPoint = pvpUser.rankPoint;
            int rank = pvpUser.rank;

            int attackPower = 0;
            for (int i = 0; i < Sharing.PvPEnemies.Length; i++)
            {
                attackPower += Sharing.PvPEnemies[i].CalculatePower(true);
            }

            _uiMatchingResult.SearchingEnd(index, playerIndex, name, rankPoint, rank, attackPower);
        }


        /// <summary>
        /// Quits if playerIndex is not below Players.Count. Index 0 fills the player-1 side, 1
        /// fills the player-2 side, and other values change nothing.
        /// </summary>
        void SetMatchingPlayerImage(int index, int playerIndex, string nickName, int rankPoint, int rank, int teamAttackPower)
        {
            if (playerIndex >= Players.Count)
            {
                AppHelper.Quit("invalid Player Image (MatchingPvP)");
                return;
            }
            if (index == 0)
            {
                _uiMatchingResult.SetPlayer1(_heroImages[playerIndex]);
                _uiMatchingResult.SetPlayerInfo(0, nickName, rankPoint.ToString(), GetRankImage(rank), teamAttackPower);
            }
            else if (index == 1)
            {
                _uiMatchingResult.SetPlayer2(_heroImages[playerIndex]);
                _uiMatchingResult.SetPlayerInfo(1, nickName, rankPoint.ToString(), GetRankImage(rank), teamAttackPower);
            }
        }

        string GetNickname(int sessId)
        {
            return "PLAYER" + sessId;
        }

        int GetPvPStageIndex()
        {
            return StageHelper.GetPvPStageIndex();
        }

        /// <summary>
        /// Timeline: wait 0.6 s, show the VS effect, wait 1.4 s, pick rewards for the stage, and
        /// start a 0.3 s fade, checking each frame until it finishes. If the stage is missing from
        /// the table the app quits; otherwise field battle mode is set and the scene loads.
        /// </summary>
        public System.Collections.IEnumerator StartGame()
        {
            yield return new WaitForSeconds(0.6f);
            _uiMatchingResult.Effect_VS.SetActive(true);
            yield return new WaitForSeconds(_matchingCountdown);

            int stageIndex = GetPvPStageIndex();
            Sharing.SetRandomRewards(stageIndex);

            UIFadeInOut.Instance.FadeOut(0.3f);

            while (!UIFadeInOut.Instance.IsFadeOut)
            {
                yield return null;
            }

            TRStage stage = Tables.Instance.GetStage(stageIndex);
            if (stage == null)
            {
                AppHelper.Quit("Could not find PvP TRStage: " + stageIndex);
                yield break;
            }

            Sharing.IsFieldBattleMode = true;
            // All bundles are released before LoadLevel starts loading the stage scene.
            AssetBundleLoader.Instance.ReleaseAll();
            AssetBundleLoader.Instance.LoadLevel(stage.Scene);
        }

        /// <summary>
        /// Array order is the rank order, bronze to grandmaster, so index = rank - 1 and the length
        /// equals MaxRank.
        /// </summary>
        public static void LoadResource(out Sprite[] rankImages)
        {
            rankImages = new Sprite[]
            {
                AssetBundleLoader.Instance.LoadSprite("pvp_rank_bronze"),
                AssetBundleLoader.Instance.LoadSprite("pvp_rank_silver"),
                AssetBundleLoader.Instance.LoadSprite("pvp_rank_gold"),
                AssetBundleLoader.Instance.LoadSprite("pvp_rank_platinum"),
                AssetBundleLoader.Instance.LoadSprite("pvp_rank_master"),
                AssetBundleLoader.Instance.LoadSprite("pvp_rank_grandmaster")
            };
        }

        /// <summary>
        /// Builds one card sprite per entry in Players, named from each definition's Path, in the
        /// same order as Players.
        /// </summary>
        public static void LoadHeroResourc(out Sprite[] heroImages)
        {
            heroImages = new Sprite[Players.Count];
            for (int i = 0; i < Players.Count; i++)
            {
                heroImages[i] = AssetBundleLoader.Instance.LoadSprite("pvpchar_card_" + Players.GetSelf(i).Definition.Path);
            }
        }

        /// <summary>
        /// 매칭취소
        /// </summary>
        public void MatchingCancel()
        {
			// Stops the countdown, hides the fire effect, restores the top info and returns to the
			// ranking panel.
			SoundManager.Instance.PlaySound(1, 16);
            _uiMatchingResult.Effect_Fire.SetActive(false);
            _doesStartWaitCountdownTimer = false;
            LobbyManager.Instance.TopInfo.gameObject.SetActive(true);
            OnEnterRankingMatch();
        }
    }
}
