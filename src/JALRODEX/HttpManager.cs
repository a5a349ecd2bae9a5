/*
 * Sends the game's REST calls to the web server and routes each JSON reply to a per-endpoint
 * handler. Awake fills two static tables, indexed by REST_API, with a relative path and a result
 * callback. Public Call methods build a full URL from the base address, the path and path
 * segments, then start the CallAPI coroutine. CallAPI lets one request run at a time, signs it
 * with hash, ticket and timestamp headers, and sends a successful reply to the registered callback
 * or to a shared handler for known failure codes. On a network error it waits for RetryConnect,
 * then hands off to an error callback or sends the request again.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JALRODEX
{
    public partial class HttpManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so Instance returns null before this component
        /// wakes and after it is destroyed.
        /// </summary>
        private static HttpManager _instance;

        /// <summary>
        /// Base address. Every request URL starts with it, followed by the path from APINames and
        /// any call-specific segments.
        /// </summary>
        private string URL = String.Empty;
        /// <summary>
        /// Stays empty until set outside the code shown here. IsLogin reads it, CallAPI sends it as
        /// a header and masks it in the log, and CallConnectForSocial puts it in the path.
        /// </summary>
        private string _ticket = string.Empty;

        /// <summary>
        /// Holds one relative path per REST_API value, indexed by the enum cast to int and sized by
        /// REST_API.Length. It is static, so every instance shares it, and any enum value never
        /// passed to RegisterAPI keeps a null path.
        /// </summary>
        private static readonly string[] APINames = new string[(int)REST_API.Length];

        /// <summary>
        /// Lets a failed request and the retry UI signal each other: CallAPI sets this to false
        /// after a network error and waits each frame until RetryConnect sets it to true.
        /// </summary>
        public bool _retryConnect = false;
        /// <summary>
        /// While true, a newly started CallAPI waits frame by frame before sending. CallAPI clears
        /// it after a successful response or once a retry is confirmed.
        /// </summary>
        public bool IsRequest = false;

        /// <summary>
        /// Runs parallel to APINames with the same index. CallAPI passes the raw response text to
        /// the entry for the request's REST_API value.
        /// </summary>
        private static readonly OnAPIResultDelegate[] OnAPIResult = new OnAPIResultDelegate[(int)REST_API.Length];

        public static HttpManager Instance
        {
            get { return _instance; }
        }

        public bool IsLogin
        {
            // True once a non-empty ticket is held. Null and empty both count as logged out.
            get { return !(string.IsNullOrEmpty(_ticket)); }
        }

        public string HeadURL
        {
            get { return URL; }
        }

        public string Ticket
        {
            get { return _ticket; }
        }

        private void Awake()
        {
            // Turns off Unity's OnGUI layout pass for this component.
            useGUILayout = false;

            // Keeps the manager alive across scene loads, so the registered tables and the ticket
            // persist.
            DontDestroyOnLoad(gameObject);
            // Fills the tables before _instance is published, so any caller that finds Instance
            // can look up every registered path.
            RegisterAPIs();
            _instance = this;

            // The base URL is read once here, so a later change to WebServerURL does not affect
            // this instance.
            URL = NetworkURLHolder.WebServerURL;
        }

        private void OnDestroy()
        {
            _instance = null;
        }

        /// <summary>
        /// Passed as the popup callback in DefaultAPIFailedResultHandler, so dismissing those
        /// failure popups quits the application.
        /// </summary>
        private void ClosePopup()
        {
            AppHelper.Quit();
        }

        /// <summary>
        /// Plays an ambient sound, resets the shared scene parameter to 0, then asks BattleManager
        /// to return to the lobby.
        /// </summary>
        private static void GotoLobby()
        {
            SoundManager.Instance.PlaySound(SoundManager.PartType.AMBIENT, 16, 0f);
            Sharing.SceneParameter = 0;
            BattleManager.Instance.GoToLobby();
        }
        /// <summary>
        /// Removes the current common popup first, then asks ControlTower to restart the
        /// application.
        /// </summary>
        private static void ResetApplication()
        {
            CommonPopup.Instance.DestroyPopup();
            ControlTower.Instance.OnApplicationReStart();
        }

        private static void ResetGame()
        {
            ControlTower.Instance.OnGameRestart();
        }

        /// <summary>
        /// Writes the path and the callback at the same index, so both tables stay in step.
        /// Registering one enum value again overwrites both of its entries.
        /// </summary>
        private void RegisterAPI(REST_API restAPI, string url, OnAPIResultDelegate resultCallback)
        {
            APINames[(int)restAPI] = url;
            OnAPIResult[(int)restAPI] = resultCallback;
        }

        private void RegisterAPIs()
        {
            // Callers append segments straight after these paths. For example, CallLogin puts the
            // device identifier right after "pub/login/", so the trailing slash in a path forms
            // the separator.
            RegisterAPI(REST_API.Login, "pub/login/", OnLogin);
            RegisterAPI(REST_API.Online, "pub/online/", OnOnline);
            RegisterAPI(REST_API.Offline, "pub/offline/", OnOffline);
            RegisterAPI(REST_API.Push, "pub/registPush/", OnPush);
            RegisterAPI(REST_API.DailyDungeonStart, "ingame/dailyDungeon/start/", OnDailyDungeonStart);
            RegisterAPI(REST_API.DailyDungeonVictory, "ingame/dailyDungeon/victory/", OnDailyDungeonVictory);
            RegisterAPI(REST_API.StageStart, "ingame/stage/startNew/", OnStageStart);
            RegisterAPI(REST_API.StageVictory, "ingame/stage/victoryNew/", OnStageVictory);
            RegisterAPI(REST_API.ContinueStage, "ingame/stage/continue/", OnContinueStage);
            RegisterAPI(REST_API.ContinueTeamBattle, "teamBattle/continue/", OnContinueTeamBattle);
            RegisterAPI(REST_API.RestartStage, "stages/restart/", OnRestartStage);
            RegisterAPI(REST_API.MntPlayers, "outgame/hero/mntPlayers/t/", OnMntPlayers);
            RegisterAPI(REST_API.FocusScenario, "ingame/lobby/focusScenario/", OnFocusScenario);
            RegisterAPI(REST_API.Gotcha, "ingame/lobby/gacha/", OnGotcha);
            RegisterAPI(REST_API.Purchase, "ingame/lobby/shop/", OnPurchase);
            RegisterAPI(REST_API.MntItem, "ingame/inventory/mntItem/", OnMntItem);
            RegisterAPI(REST_API.MntCostume, "ingame/inventory/mntCostume/", OnMntCostume);
            RegisterAPI(REST_API.PurchaseCostume, "ingame/lobby/purchaseCostume/", OnPurchaseCostume);
            RegisterAPI(REST_API.SellItems, "ingame/inventory/sellItems/", OnSellItems);
            RegisterAPI(REST_API.LevelupItem, "ingame/inventory/levelupItem/", OnLevelupItem);
            RegisterAPI(REST_API.EvolveItem, "ingame/inventory/evolveItem/", OnEvolveItem);
            RegisterAPI(REST_API.FriendRaidGetOns, "ingame/friendRaid/getOns/", OnFriendRaidGetOns);
            RegisterAPI(REST_API.FriendRaidGetOffs, "ingame/friendRaid/getOffs/", OnFriendRaidGetOffs);
            RegisterAPI(REST_API.FriendRaidGet, "ingame/friendRaid/get/", OnFriendRaidGet);
            RegisterAPI(REST_API.FriendRaidStart, "ingame/friendRaid/start/", OnFriendRaidStart);
            RegisterAPI(REST_API.FriendRaidEnd, "ingame/friendRaid/end/", OnFriendRaidEnd);
            RegisterAPI(REST_API.FriendRaidReward, "ingame/friendRaid/reward/", OnFriendRaidReward);
            RegisterAPI(REST_API.SeasonInfo, "rank/getInfo/", OnSeasonInfo);
            RegisterAPI(REST_API.RankTable, "rank/getType", OnRankTable);
            RegisterAPI(REST_API.CurrentRanking, "rank/similarList/", OnCurrentRanking);
            RegisterAPI(REST_API.FriendRanking, "rank/friendList/", OnFriendRanking);
            RegisterAPI(REST_API.TopRanking, "rank/topList/", OnTopRanking);
            RegisterAPI(REST_API.PreparePvP, "pvp/preparePvP/", OnPreparePvP);
            RegisterAPI(REST_API.ReadyPvP, "pvp/readyPvP/", OnReadyPvP);
            RegisterAPI(REST_API.FinishPvP, "pvp/finishPvP/", OnFinishPvP);
            RegisterAPI(REST_API.AffinityTalkStart, "affinity/startTalk/t/", OnAffinityTalkStart);
            RegisterAPI(REST_API.AffinityTalkEnd, "affinity/endTalk/t/", OnAffinityTalkEnd);
            RegisterAPI(REST_API.CheckPotion, "user/checkPotion/t/", OnCheckPotion);
            RegisterAPI(REST_API.IncAffinityPotion, "potion/incAffinityPotion/t/", OnIncAffinityPotion);
            RegisterAPI(REST_API.IncStagePotion, "potion/incStagePotion/t/", OnIncStagePotion);
            RegisterAPI(REST_API.IncBattlePotion, "potion/incBattlePotion/t/", OnIncBattlePotion);
            RegisterAPI(REST_API.IncreaseAffinityExp, "affinity/increaseExp/t/", OnIncreaseAffinityExp);
            RegisterAPI(REST_API.GetRoomList, "teamBattle/getRoomList/", OnGetRoomList);
            RegisterAPI(REST_API.GetRoomInfo, "teamBattle/getRoomInfo/", OnGetRoomInfo);
            RegisterAPI(REST_API.FindFriendRoom, "teamBattle/getRoomByNickName/", OnFindFriendRoom);
            RegisterAPI(REST_API.FindRoomNumber, "teamBattle/findRoomById/", OnFindRoomById);
            RegisterAPI(REST_API.GetReward, "mission/getReward/", OnGetReward);
            RegisterAPI(REST_API.RefreshMissionList, "mission/midNight/", OnRefreshMissionList);
            RegisterAPI(REST_API.GetQuestReward, "quest/getReward/", OnGetQuestReward);
            RegisterAPI(REST_API.MailList, "mailBox/GetMailList/t/", OnMailList);
            RegisterAPI(REST_API.MailContent, "mailBox/GetMailContent/t/", OnMailContent);
            RegisterAPI(REST_API.MailDelete, "mailBox/DeleteMail/t/", OnMailDelete);
            RegisterAPI(REST_API.MailGets, "mailBox/GetAllMailContent/t/", OnMailGets);
            RegisterAPI(REST_API.MailDeletes, "mailBox/DeleteAllMail/t/", OnMailDeletes);
            RegisterAPI(REST_API.FinishTeamBattle, "teamBattle/finishTeamBattle/", OnFinishTeamBattle);
            RegisterAPI(REST_API.PlayerSkillUp, "ingame/lobby/playerSkillUp/t/", OnPlayerSkillUp);
            RegisterAPI(REST_API.ResetPlayerSkill, "ingame/lobby/resetPlayerSkill/t/", OnResetPlayerSkill);
            RegisterAPI(REST_API.AffinityGift, "affinity/giftAffinityItem/t/", OnAffinityGift);
            RegisterAPI(REST_API.BlacksmithItem, "outgame/lobby/produceItem/t/", OnBlacksmithItem);
            RegisterAPI(REST_API.BlacksmithFreeCostume, "outgame/lobby/freeProduceItem/t/", OnBlacksmithFreeCostume);
            RegisterAPI(REST_API.MyFriendList, "outgame/friendList/t/", OnMyFriendList);
            RegisterAPI(REST_API.FriendRequestList, "outgame/friendRequestList/t/", OnFriendRequestList);
            RegisterAPI(REST_API.FriendWaitList, "outgame/friendWaitList/t/", OnFriendWaitList);
            RegisterAPI(REST_API.FriendRequest, "outgame/friendApply/t/", OnFriendRequest);
            RegisterAPI(REST_API.FriendAccept, "outgame/friendAccept/t/", OnFriendAccept);
            RegisterAPI(REST_API.FriendDenied, "outgame/friendDenied/t/", OnFriendDenied);
            RegisterAPI(REST_API.FriendRemove, "outgame/friendRemove/t/", OnFriendRemove);
            RegisterAPI(REST_API.FriendCancel, "outgame/friendCancel/t/", OnFriendCancel);

            // Uses the same path as Login but its own enum slot, so the handler that runs,
            // OnLoginForSocial or OnLogin, depends only on which REST_API value the caller passes
            // to CallAPI.
            RegisterAPI(REST_API.LoginForSocial, "pub/login/", OnLoginForSocial);
            RegisterAPI(REST_API.ConnectForSocial, "pub/connectSocial/", OnConnectForSocial);
            RegisterAPI(REST_API.ReinforcePlayer, "outgame/lobby/reinforcePlayer/t/", OnReinforcePlayer);
            RegisterAPI(REST_API.SellReinforceItems, "outgame/inventory/sellReinforceItems/t/", OnSellReinforceItems);
            RegisterAPI(REST_API.FriendRandomList, "outgame/friendRandomList/t/", OnFriendRandomList);
            RegisterAPI(REST_API.FriendSendHonor, "outgame/friendSendHonor/t/", OnFriendSendHonor);
            RegisterAPI(REST_API.FriendFind, "outgame/findFriend/t/", OnFriendFind);
            RegisterAPI(REST_API.ReinforceTeamMark, "outgame/hero/reinforceTeamMark/t/", OnReinforceTeamMark);
            RegisterAPI(REST_API.MntTeamMark, "outgame/hero/mntTeamMark/t/", OnMntTeamMark);
            RegisterAPI(REST_API.MntTitle, "outgame/title/mount/t/", OnMntTitle);
            RegisterAPI(REST_API.MntTeam, "outgame/hero/mntTeam/t/", OnMntTeam);
            RegisterAPI(REST_API.TitleList, "outgame/title/list/t/", OnTitleList);
            RegisterAPI(REST_API.ReleasePlayer, "outgame/hero/releasePlayer/t/", OnReleasePlayer);
            RegisterAPI(REST_API.SwitchPushEnable, "pub/switchPushEnable/t/", OnSwitchPushEnable);
            RegisterAPI(REST_API.TutorialSave, "outgame/tutorial/save/t/", OnTutorialSave);
            RegisterAPI(REST_API.SetNickName, "pub/setNickName/t/", OnSetNickName);
            RegisterAPI(REST_API.CheckServerStatus, "server/status", OnCheckServerStatus);
            RegisterAPI(REST_API.AdventrueList, "adventure/list/t/", OnAdventureList);
            RegisterAPI(REST_API.StartAdventure, "adventure/start/t/", OnStartAdventure);
            RegisterAPI(REST_API.QuickAdventure, "adventure/cost/t/", OnQuickCompletionAdventure);
            RegisterAPI(REST_API.RequestAdventureReward, "adventure/reward/t/", OnRequestAdventureReward);
            RegisterAPI(REST_API.ValidateIAP, "iap/validation/ios/t/", OnValidateIAP);
            RegisterAPI(REST_API.ValidateIAB, "iap/validation/aos/t/", OnValidateIAB);
            RegisterAPI(REST_API.ValidateIAPOneStore, "iap/validation/oneStore/t/", OnValidateIAPOneStore);
            RegisterAPI(REST_API.DailyRewardCheck, "events/dailyLogin/t/", OnDailyRewardCheck);
            RegisterAPI(REST_API.ExpandInventory, "inventory/expand/t/", OnExpandInventory);
            RegisterAPI(REST_API.GetDate, "share/getDate", OnGetDate);
            RegisterAPI(REST_API.CheckBanner, "banner/checkEvent/t/", OnCheckBanner);
            RegisterAPI(REST_API.GetBannerReward, "banner/getReward/t/", OnGetBannerReward);
            RegisterAPI(REST_API.GetAttendanceEvent, "events/getDayEvent/t/", OnGetAttendanceEvent);
            RegisterAPI(REST_API.GetPvPSeasonReward, "rank/getReward/t/", OnGetPvPSeasonReward);
            RegisterAPI(REST_API.MountProfileIcon, "pub/mntProfileIcon/t/", OnMountProfileIcon);
            RegisterAPI(REST_API.ChangeNickName, "pub/changeNickName/t/", OnChangeNickName);
            RegisterAPI(REST_API.ErrorLog, "log/insert/", OnErrorLog);
            RegisterAPI(REST_API.GetShopData, "outgame/lobby/shop/", OnShopData);
            RegisterAPI(REST_API.GetItemList, "ingame/inventory/getItemList", OnGetItemList);
            RegisterAPI(REST_API.DownloadTables, "table/download/", OnDownloadTable);
            RegisterAPI(REST_API.FreeGacha, "ingame/lobby/freeGacha/", OnFreeGacha);
            RegisterAPI(REST_API.Sweep, "ingame/stage/sweep/", OnSweep);
            RegisterAPI(REST_API.GetQuestAlarmReward, "quest/getAlarmReward/", OnGetAlarmReward);
            RegisterAPI(REST_API.AchievementReward, "ingame/stage/chapterStarReward/", OnGetAchievementReward);
            RegisterAPI(REST_API.AchievementRewardHistory, "ingame/stage/Achievement/t/", OnGetAchievementRewardHistory);
            RegisterAPI(REST_API.TutorialGiveItem, "outgame/tutorial/giveItem/t/", OnTutorialGiveItem);
            RegisterAPI(REST_API.TutorialRaid, "outgame/tutorial/raidTutorial/t/", OnTutorialRaid);
            RegisterAPI(REST_API.AffinityQuestReward, "affinityQuest/getReward/", OnAffinityQuestReward);
            RegisterAPI(REST_API.AttackPower, "ingame/lobby/setPlayerPower/t/", OnAttackPower);
            RegisterAPI(REST_API.UnlinkKakao, "pub/unlink/", OnKakaoUnlink);
            RegisterAPI(REST_API.RequestCoupon, "coupon/consume/t/", OnRequestCoupon);
            RegisterAPI(REST_API.CheckTeamBattle, "teamBattle/checkTeamBattle/", OnCheckTeamBattle);
            RegisterAPI(REST_API.InfinityDungeonInfo, "infinityDungeon/getMyRank/", OnInfinityDungeonInfo);
            RegisterAPI(REST_API.InfinityDungeonAllRank, "infinityDungeon/getAllRank/", OnInfinityDungeonAllRank);
            RegisterAPI(REST_API.InfinityDungeonFriendRank, "infinityDungeon/getFriendRank/", OnInfinityDungeonFriendRank);
            RegisterAPI(REST_API.BuyFatigability, "infinityDungeon/restore/", OnBuyFatigability);
            RegisterAPI(REST_API.StartInfinityDungeon, "infinityDungeon/start/", OnStartInfinityDungeon);
            RegisterAPI(REST_API.FinishInfinityDungeon, "infinityDungeon/finish/", OnFinishInfinityDungeon);
        }

        /// <summary>
        /// Runs as a coroutine on this component. The request goes out as a GET because no post
        /// data is given to WWW, so form is used only when it is handed to the error callback or to
        /// the retry.
        /// </summary>
        private IEnumerator CallAPI(REST_API api, string url, WWWForm form = null, OnNetworkErrorDelegate onNetworkErrorCallback = null)
        {
            // Serialises requests: a call that starts while another is in flight waits here until
            // IsRequest is cleared.
            while (IsRequest == true)
            {
                yield return null;
            }
            // Replaces the ticket in the logged URL with "****" whenever a ticket is held.
            Debug.Log("url ! :" + (string.IsNullOrEmpty(_ticket) ? url : url.Replace(_ticket, "****")));
            // One timestamp string is used for both the hash input and the X-JALRODEX-TimeStamp
            // header, so the two always match.
            string timestamp = RequestHash.GetNowTimestamp().ToString();

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Cache-Control", "no-cache");

            // The hash covers the URL and this timestamp, with null passed for the body, which
            // matches a request that has no form data.
            string hashKey = RequestHash.Generate(url, null, timestamp);

            // An empty X-JALRODEX-RequestId header is still sent when no id is stored, so the header
            // set is the same on every request.
            if (NetManager.RequestHash != string.Empty)
            {
                // NetManager.RequestHash is set from a failed request's hash further down, so a
                // resent request carries the hash of the first failed attempt as its id.
                headers.Add("X-JALRODEX-RequestId", NetManager.RequestHash);
            }
            else
            {
                headers.Add("X-JALRODEX-RequestId", string.Empty);
            }

            headers.Add("X-JALRODEX-RequestHash", hashKey);
            // Sends the ticket header even when the ticket is empty, for example before login.
            if (_ticket != null)
            {
                headers.Add("X-JALRODEX-RequestTicket", _ticket);
            }
            headers.Add("X-JALRODEX-TimeStamp", timestamp);

            // Registers the request with NetManager under its hash before sending. The success
            // branch reports completion with CompleteReq.
            NetManager.Add(NetManager.NetRequestType.Web, url, NetManager.NetRequestSubType.Unknown, hashKey);
            WWW www = new WWW(url, null, headers);
            yield return www;
            Debug.Log(www.error);
            // An empty error string means the transport succeeded. The server may still report
            // failure inside the JSON body.
            if (string.IsNullOrEmpty(www.error) == true)
            {
                NetManager.CompleteReq(www.url, NetManager.NetRequestSubType.Unknown);
                IsRequest = false;
                // Parses only the common envelope to read the on flag. Each registered callback
                // receives the full text and parses its own fields.
                Common result = JsonConvert.DeserializeObject<Common>(www.text);

                if (result == null)
                {
                    AppHelper.Quit(MyDebugHelper.Colored(string.Format("server REST response invalid: url: {0} response: {1}", url, www.text), DebugLogColorType.red));
                }

                // A true on flag sends the reply straight to the endpoint's registered callback.
                if (result.on == true)
                {
                    OnAPIResult[(int)api](www.text);
                }
                else
                {
                    // If the shared handler does not recognise the failure type, the endpoint
                    // callback still gets the text and must handle the failure itself. Type 404
                    // takes this path.
                    if (DefaultAPIFailedResultHandler(www) == false)
                    {
                        OnAPIResult[(int)api](www.text);
                    }
                }
            }
            else
            {
                // Stores the hash only when none is held, so after repeated failures the id is
                // still the first failed request's hash.
                if (NetManager.RequestHash == string.Empty)
                {
                    NetManager.RequestHash = hashKey;
                }
                // Reset before waiting, so a RetryConnect call from an earlier failure cannot let
                // this wait pass at once.
                _retryConnect = false;
                // Shows the indicator in its failure state in both branches, switching its
                // GameObject on first if it is inactive.
                if (UIIndicator.Instance.gameObject.activeSelf)
                {
                    UIIndicator.Instance.Show(IndicatorState.Fail);
                }
                else
                {
                    UIIndicator.Instance.gameObject.SetActive(true);
                    UIIndicator.Instance.Show(IndicatorState.Fail);
                }
                // Blocks this coroutine until RetryConnect is called. No timeout is applied.
                while (_retryConnect == false)
                {
                    yield return null;
                }
                IsRequest = false;

                // With an error callback, the caller decides what to do and gets the URL and form.
                // Without one, the same request is sent again with the same URL, so a new
                // timestamp and hash are generated.
                if (onNetworkErrorCallback != null)
                {
                    onNetworkErrorCallback(url, form);
                }
                else
                {
                    if (UIIndicator.Instance.IsActivated == true)
                    {
                        UIIndicator.Instance.HideImmediately();
                    }
                    // Stops every coroutine on this component, including other CallAPI calls
                    // waiting on IsRequest, before the resent request is started.
                    StopAllCoroutines();
                    StartCoroutine(CallAPI(api, url, form, null));
                }
            }

            // Releases the WWW object and forces a garbage collection after the request completes.
            www.Dispose();
            www = null;
            yield return null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Returns true when the failure type is handled here, which stops CallAPI from calling the
        /// endpoint callback, and false otherwise. Most handled types show a single-button popup
        /// with text from the string table, and closing it quits the application.
        /// </summary>
        private bool DefaultAPIFailedResultHandler(WWW www)
        {
            Failed fd = JsonConvert.DeserializeObject<Failed>(www.text);
            // Type 404 does nothing here and reaches the final return false, so the endpoint
            // callback handles it.
            if (fd.data.type == 404)
            {
            }
            else if (fd.data.type == -7)
            {
                UIIndicator.Instance.Hide();
                // Creates a common popup when none exists, or else switches the existing one to
                // single-button mode. In both cases CommonPopup.Instance then receives the text
                // and the quit callback.
                if (CommonPopup.Instance == null)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup",
                                                              CommonPopup.CommonPopupState.SINGLE);
                }
                else
                {
                    CommonPopup.Instance.SetMethod(CommonPopup.CommonPopupState.SINGLE);
                }
                CommonPopup.Instance.SetTextWithCallBack(Tables.Instance.GetString(92001), ClosePopup);
                return true;
            }
            else if (fd.data.type == -3)
            {
                UIIndicator.Instance.Hide();
                if (CommonPopup.Instance == null)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup",
                                                              CommonPopup.CommonPopupState.SINGLE);
                }
                else
                {
                    CommonPopup.Instance.SetMethod(CommonPopup.CommonPopupState.SINGLE);
                }
                CommonPopup.Instance.SetTextWithCallBack(Tables.Instance.GetString(19997), ClosePopup);
                return true;
            }
            else if (fd.data.type == 83)
            {
                // Type 83 only hides the indicator. No popup appears, but because it returns true
                // the endpoint callback is still skipped.
                UIIndicator.Instance.Hide();
                return true;
            }
            else if (fd.data.type == 88)
            {
                // Types 88, -8 and -2 also stop every coroutine on this component first, which
                // drops any other pending requests. Types -7 and -3 leave them running.
                StopAllCoroutines();
                UIIndicator.Instance.Hide();
                if (CommonPopup.Instance == null)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup",
                                                              CommonPopup.CommonPopupState.SINGLE);
                }
                else
                {
                    CommonPopup.Instance.SetMethod(CommonPopup.CommonPopupState.SINGLE);
                }
                CommonPopup.Instance.SetTextWithCallBack(Tables.Instance.GetString(19997), ClosePopup);
                return true;
            }
            else if (fd.data.type == -8)
            {
                StopAllCoroutines();
                UIIndicator.Instance.Hide();
                if (CommonPopup.Instance == null)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup",
                                                              CommonPopup.CommonPopupState.SINGLE);
                }
                else
                {
                    CommonPopup.Instance.SetMethod(CommonPopup.CommonPopupState.SINGLE);
                }
                CommonPopup.Instance.SetTextWithCallBack(Tables.Instance.GetString(92002), ClosePopup);
                return true;
            }
            else if (fd.data.type == -2)
            {
                StopAllCoroutines();
                UIIndicator.Instance.Hide();
                if (CommonPopup.Instance == null)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup",
                                                              CommonPopup.CommonPopupState.SINGLE);
                }
                else
                {
                    CommonPopup.Instance.SetMethod(CommonPopup.CommonPopupState.SINGLE);
                }
                CommonPopup.Instance.SetTextWithCallBack(Tables.Instance.GetString(92001), ClosePopup);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called from the failure UI. It removes the popup and sets the flag that releases the
        /// waiting CallAPI loop.
        /// </summary>
        public void RetryConnect()
        {
            CommonPopup.Instance.DestroyPopup();
            _retryConnect = true;
        }

        public void CallLogin(int version)
        {
            // The URL is built from the base address, "pub/login/", the device unique identifier
            // followed directly by the version, then the version again, the model string and the
            // locale, all separated by "/". For example, device "abc" with version 5 gives
            // ".../pub/login/abc5/5/1<escapedOS>/<locale>".
            string url = URL + APINames[(int)REST_API.Login];
            string os_string = SystemInfo.operatingSystem;
            // Slashes are removed from the OS name and it is prefixed with "||". The escape on the
            // next lines then URL-encodes characters such as "|" and spaces, so the OS text stays
            // a single path segment.
            os_string = "||" + os_string.Replace("/", string.Empty);

            string model_string = "-1";
            model_string = "1";
            // The model segment ends up as "1" followed by the escaped OS text.
            model_string = model_string + WWW.EscapeURL(os_string, new UTF8Encoding());

            url = url + SystemInfo.deviceUniqueIdentifier + version + "/" + version + "/" + model_string + "/" + Sharing.Locale.ToString();

            // Passes no form and no error callback, so a network failure resends this same login
            // URL after RetryConnect.
            StartCoroutine(CallAPI(REST_API.Login, url, null, null));
        }

        /// <summary>
        /// Builds the same prefix as CallLogin, but takes the locale as an argument and adds the
        /// login id, email and login type value as three more path segments.
        /// </summary>
        public void CallLoginForSocial(int version, string locale, int loginTypeValue, string userEmail, string loginId)
        {
            string url = URL + APINames[(int)REST_API.LoginForSocial];
            string os_string = SystemInfo.operatingSystem;
            os_string = "||" + os_string.Replace("/", string.Empty);

            string model_string = "-1";
            model_string = "1";
            model_string = model_string + WWW.EscapeURL(os_string, new UTF8Encoding());

            string facebookId = loginId;
            string email = userEmail;

            // The login id and email are added to the path as given. Only the OS text is
            // URL-escaped.
            url = url + SystemInfo.deviceUniqueIdentifier + version + "/" + version + "/" + model_string + "/" + locale + "/" + facebookId + "/" + email + "/" + loginTypeValue;
            StartCoroutine(CallAPI(REST_API.LoginForSocial, url, null, null));
        }

        /// <summary>
        /// Links a social login to the current session. The path is the base address,
        /// "pub/connectSocial/", then "t/" and the ticket, the login id and the type, separated by
        /// "/".
        /// </summary>
        public void CallConnectForSocial(int type, string loginId)
        {
            string url = URL + APINames[(int)REST_API.ConnectForSocial];
            string os_string = SystemInfo.operatingSystem;
            os_string = "||" + os_string.Replace("/", string.Empty);

            string model_string = "-1";
            model_string = "1";
            model_string = model_string + WWW.EscapeURL(os_string, new UTF8Encoding());
            

            // The ticket is inserted as is. With no ticket held, this segment is empty, giving
            // ".../t//<loginId>/<type>".
            url = url + "t/" + _ticket;
            url = url + "/" + loginId;
            url = url + "/" + type;
            // Uses the ConnectForSocial slot, so OnConnectForSocial receives the reply.
            StartCoroutine(CallAPI(REST_API.ConnectForSocial, url, null, null));
        }
    }
}
