/*
 * Static callbacks for the partial HttpManager that each take a raw JSON response string,
 * deserialize it with Newtonsoft.Json into a typed response and branch on its `on` flag. On
 * success a handler first writes server values into shared client state such as UserGoodsInfo,
 * Players, Items, Sharing and Tables. It then refreshes lobby counters or UI singletons that read
 * that state, bumps play-record counters on the mission, quest and affinity managers, and often
 * hides UIIndicator. On failure most handlers only parse the string again as Failed, while a few
 * turn failed.data.type into a message or pass it to a popup. CompareVersions is the one helper
 * and serves the server-status check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace JALRODEX
{
    public partial class HttpManager : MonoBehaviour
    {
        /// <summary>
        /// 캐릭터스킬 전체 초기화 처리
        /// </summary>
        /// <param name="result"></param>
        static void OnResetPlayerSkill(string result)
        {
            // Parses the skill-reset response; every handler below follows the same pattern of one
            // typed parse and a branch on `on`.
            PlayerInit playerInit = JsonConvert.DeserializeObject<PlayerInit>(result);

            if (playerInit.on)
            {
                // Finds the player by the index the server echoes back and overwrites
                // SkillOptionLevel with the server value, so the reset levels come from the server
                // rather than being computed on the client.
                Players.FindSelf(playerInit.data.player.index).SkillOptionLevel = playerInit.data.player.skillOptionLevel;                

                // Gold and crystal are replaced with absolute balances from the server rather than
                // adjusted by a cost, so the counters show the server totals even if the client's
                // values had drifted.
                UserGoodsInfo.Gold = playerInit.data.userGold;
                UserGoodsInfo.Crystal = playerInit.data.userCrystal;                

                // The lobby may not exist in the current scene, so the top counters are refreshed
                // only when LobbyManager.Instance is present.
                if (LobbyManager.Instance != null)
                {                    
                    LobbyManager.Instance.TopInfo.SetCounters();
                }

                // Reactivates the hero skill panel with its current player info after
                // SkillOptionLevel has been written, so the panel redraws with the reset levels.
                UIHero.Instance.GetUIHeroSkill.Activate(UIHero.Instance.GetUIHeroSkill.GetCurrentPlayerInfo);
                // The loading indicator is hidden in the success branch; the failure branch below
                // does not hide it here.
                UIIndicator.Instance.Hide();
            }
            else
            {
                // On failure the same string is parsed again with the shared Failed shape, which
                // carries the error type.
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// Handles a crafting result: it sets the new balances, removes the consumed materials,
        /// adds the crafted costume or item, notifies the blacksmith UI and counts one CreatingItem
        /// record.
        /// </summary>
        static void OnBlacksmithItem(string result)
        {
            BlacksmithItem blacksmithItem = JsonConvert.DeserializeObject<BlacksmithItem>(result);

            if (blacksmithItem.on)
            {
                UserGoodsInfo.Gold = blacksmithItem.data.gold;
                UserGoodsInfo.Crystal = blacksmithItem.data.crystal;
                // Refreshes the top counters after both balances are set; LobbyManager.Instance is
                // used here without a null check.
                LobbyManager.Instance.TopInfo.SetCounters();

                // Collects the client Index of each consumed material once, by linear search.
                // Example: materials that map to client indexes 7, 7 and 9 give the list [7, 9].
                List<int> distinctMaterials = new List<int>();
                for (int i = 0; i < blacksmithItem.data.materials.Length; i++)
                {
                    // Material entries are server indexes cast to int, and FindByServerIndex
                    // converts each to the client item's Index.
                    int _index = Items.Instance.FindByServerIndex((int)blacksmithItem.data.materials[i]).Index;
                    // _isDistinct becomes true when the index is already in the list, and the
                    // index is added only while it stays false.
                    bool _isDistinct = false;

                    for (int j = 0; j < distinctMaterials.Count; j++)
                    {
                        if (_index == distinctMaterials[j])
                        {
                            _isDistinct = true;
                            break;
                        }
                    }

                    if (!_isDistinct)
                    {
                        distinctMaterials.Add(_index);
                    }

                    // Every material entry removes one item, looked up again by its server index,
                    // so an index listed twice is looked up and removed twice.
                    Items.Instance.RemoveItem(Items.Instance.FindByServerIndex((int)blacksmithItem.data.materials[i]));
                }

                if (blacksmithItem.data.resultType == 5) // ResultType 1 : Item, 5 : Costume
                {
                    // Copies srl, index, level and exp from the generic result into a
                    // ServerCostume so it can be registered with Sharing.AddCostumes.
                    ServerCostume _costume = new ServerCostume();
                    _costume.srl = blacksmithItem.data.result.srl;
                    _costume.index = blacksmithItem.data.result.index;
                    _costume.level = blacksmithItem.data.result.level;
                    _costume.exp = blacksmithItem.data.result.exp;

                    Sharing.AddCostumes(_costume);

                    // Signals the blacksmith list to re-check before the UI is told which costume
                    // was created, passing the server srl, the costume index and resultType.
                    ListController.Instance.OnCheckDelegate(ListType.BlackSmith);
                    UIBlacksmith.Instance.ReceiveCreateItem(_costume.srl, _costume.index, blacksmithItem.data.resultType);

                    // Sends an analytics event for the crafted costume, keyed by its index as a
                    // string.
                    AdbrixLog(AdbrixCategory.CraftCostume, _costume.index.ToString());
                }
                else
                {
                    // Any resultType other than 5 is added to the inventory; AddItem returns the
                    // client ItemFoundation, whose Index goes to the UI instead of the server
                    // result index used in the costume branch.
                    ItemFoundation _serverItem = Items.Instance.AddItem(blacksmithItem.data.result.srl, blacksmithItem.data.result.index, blacksmithItem.data.result.level, blacksmithItem.data.result.exp, blacksmithItem.data.result.option);

                    ListController.Instance.OnCheckDelegate(ListType.BlackSmith);
                    UIBlacksmith.Instance.ReceiveCreateItem(blacksmithItem.data.result.srl, _serverItem.Index, blacksmithItem.data.resultType);
                }

                ListController.Instance.OnCheckDelegate(ListType.BlackSmith);

                // The mission counter uses the all-period variant, while the quest and affinity
                // counters use the plain increment; each adds 1 CreatingItem.
                MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.CreatingItem, 1);
                QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.CreatingItem, 1);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.CreatingItem, 1);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// Handles a free costume craft: no materials are removed and no balances are updated, and
        /// only a costume result is applied.
        /// </summary>
        static void OnBlacksmithFreeCostume(string result)
        {
            BlacksmithItem blacksmithItem = JsonConvert.DeserializeObject<BlacksmithItem>(result);

            if (blacksmithItem.on)
            {
                // Only resultType 5 is applied; any other value just hides the indicator.
                if (blacksmithItem.data.resultType == 5)
                {
                    ServerCostume _costume = new ServerCostume();
                    _costume.srl = blacksmithItem.data.result.srl;
                    _costume.index = blacksmithItem.data.result.index;
                    _costume.level = blacksmithItem.data.result.level;
                    _costume.exp = blacksmithItem.data.result.exp;

                    Sharing.AddCostumes(_costume);

                    // Clears the free-costume allowance once a free costume has been granted; zero
                    // or negative counts are left unchanged.
                    if (UserGoodsInfo.FreeCostumeCount > 0)
                    {
                        UserGoodsInfo.FreeCostumeCount = 0;
                    }

                    ListController.Instance.OnCheckDelegate(ListType.BlackSmith);
                    UIBlacksmith.Instance.ReceiveCreateItem(_costume.srl, _costume.index, blacksmithItem.data.resultType);

                    AdbrixLog(AdbrixCategory.CraftCostume, _costume.index.ToString());

                    ListController.Instance.OnCheckDelegate(ListType.BlackSmith);

                    // The same three CreatingItem records as a paid craft are counted, but only in
                    // the costume branch.
                    MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.CreatingItem, 1);
                    QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.CreatingItem, 1);
                    AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.CreatingItem, 1);
                }
                else
                {                    
                    // A non-costume result adds nothing, and this branch only hides the indicator.
                    UIIndicator.Instance.Hide();
                }
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// Applies a hero reinforcement result, or turns a failure type into a localized message in
        /// a single-button common popup.
        /// </summary>
        static void OnReinforcePlayer(string result)
        {            
            ReinforcePlayer reinforcePlayer = JsonConvert.DeserializeObject<ReinforcePlayer>(result);

            if (reinforcePlayer.on)
            {
                // The popup receives the player index and new reinforce value before the balances
                // are updated.
                HeroReinforcePopup.Instance.ReceiveCharReinforce(reinforcePlayer.data.playerIndex, reinforcePlayer.data.reinforceValue);

                UserGoodsInfo.Crystal = reinforcePlayer.data.userCrystal;
                UserGoodsInfo.Gold = reinforcePlayer.data.userGold;

                if (LobbyManager.Instance != null)
                {
                    LobbyManager.Instance.TopInfo.SetCounters();
                }

                UIIndicator.Instance.Hide();
            }
            else
            {                
                // On failure the indicator is hidden before the error popup is built.
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
                UIIndicator.Instance.Hide();

                string _message = string.Empty;

                // Maps the server failure type to a string-table id, and any unlisted type falls
                // to the default message. Example: type 54 looks up string 26102.
                switch (failed.data.type)
                {
                    case 2:
                        _message = Tables.Instance.GetString(31021);
                        break;

                    case 54:
                        _message = Tables.Instance.GetString(26102);
                        break;

                    case 90:
                        _message = Tables.Instance.GetString(26107);
                        break;

                    case 91:
                        _message = Tables.Instance.GetString(26103);
                        break;

                    case 92:
                        _message = Tables.Instance.GetString(26016);
                        break;

                    default:
                        _message = Tables.Instance.GetString(31019);
                        break;
                }

                // Creates the common popup in SINGLE state when none exists, or switches an
                // existing one to SINGLE, so the text call below has a single-button popup to
                // fill.
                if (CommonPopup.Instance == null)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                }
                else
                {
                    CommonPopup.Instance.SetMethod(CommonPopup.CommonPopupState.SINGLE);
                }
                
                // Fills the popup with a title string, the chosen message and a button-label
                // string, all looked up from Tables.
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), _message, Tables.Instance.GetString(1008));
            }
        }

        static void OnSellReinforceItems(string result)
        {
            SellReinforceItems sellReinforceItems = JsonConvert.DeserializeObject<SellReinforceItems>(result);

            if (sellReinforceItems.on)
            {
                // The old gold is read before it is overwritten so the gold gained from the sale
                // can be computed. Example: 1000 before and 1450 from the server passes 450 to
                // SetReinforceSell.
                long _beforeGold = UserGoodsInfo.Gold;

                Items.Instance.SetReinforceSell(sellReinforceItems.data.playerIndex, sellReinforceItems.data.userGold - _beforeGold);

                // The server's total gold is stored only after the difference has been taken;
                // swapping these steps would always pass 0.
                UserGoodsInfo.Gold = sellReinforceItems.data.userGold;

                if (LobbyManager.Instance != null)
                {
                    LobbyManager.Instance.TopInfo.SetCounters();
                }
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 내 친구 리스트 공통
        /// </summary>
        /// <param name="result"></param>
        static void OnMyFriendList(string result)
        {
            // Parses the player's own friend list into MyFriendList; the request and wait lists
            // below use FriendList but feed the same CreateFriendList call.
            MyFriendList myFriendList = JsonConvert.DeserializeObject<MyFriendList>(result);

            if (myFriendList.on)
            {
                // UIFriends builds the list view from the array, and the same call draws requests,
                // waiting requests and random suggestions.
                UIFriends.Instance.CreateFriendList(myFriendList.data.friendList);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 친구요청 리스트
        /// </summary>
        /// <param name="result"></param>
        static void OnFriendRequestList(string result)
        {
            FriendList friendList = JsonConvert.DeserializeObject<FriendList>(result);

            if (friendList.on)
            {
                UIFriends.Instance.CreateFriendList(friendList.data.friendList);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 내가 요청한 리스트
        /// </summary>
        /// <param name="result"></param>
        static void OnFriendWaitList(string result)
        {
            FriendList friendList = JsonConvert.DeserializeObject<FriendList>(result);

            if (friendList.on)
            {
                UIFriends.Instance.CreateFriendList(friendList.data.friendList);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 친구요청
        /// </summary>
        /// <param name="result"></param>
        static void OnFriendRequest(string result)
        {
            // After a friend request the indicator is hidden whether it succeeded or failed,
            // because the Hide call sits after the branch.
            FriendMsg friendMsg = JsonConvert.DeserializeObject<FriendMsg>(result);

            if (friendMsg.on)
            {                
                // A successful request counts one FriendRequest record for quests and for affinity
                // quests.
                QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.FriendRequest, 1);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.FriendRequest, 1);
            }
            else
            {
                // A failed request creates a single-button common popup and shows string 26202
                // instead of reading the failure type.
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(26202));
            }

            UIIndicator.Instance.Hide();
        }

        /// <summary>
        /// 친구요청 수락
        /// </summary>
        /// <param name="result"></param>
        static void OnFriendAccept(string result)
        {
            FriendMsg friendMsg = JsonConvert.DeserializeObject<FriendMsg>(result);

            if (friendMsg.on)
            {
                // Accepting a request updates UIFriends through AddWaitFriend and uses no data
                // from the response.
                UIFriends.Instance.AddWaitFriend();
            }
            else
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(26202));
            }

            UIIndicator.Instance.Hide();
        }

        /// <summary>
        /// 친구요청 거절
        /// </summary>
        /// <param name="result"></param>
        static void OnFriendDenied(string result)
        {
            FriendMsg friendMsg = JsonConvert.DeserializeObject<FriendMsg>(result);

            // A successful denial needs no client change here; only the indicator is hidden
            // afterwards.
            if (friendMsg.on)
            {
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }

            UIIndicator.Instance.Hide();
        }

        /// <summary>
        /// 친구 삭제
        /// </summary>
        /// <param name="result"></param>
        static void OnFriendRemove(string result)
        {
            FriendMsg friendMsg = JsonConvert.DeserializeObject<FriendMsg>(result);

            if (friendMsg.on)
            {
                // Removing a friend updates UIFriends through DeleteWaitFriend and uses no data
                // from the response.
                UIFriends.Instance.DeleteWaitFriend();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }

            UIIndicator.Instance.Hide();
        }

        static void OnFriendCancel(string result)
        {
            FriendMsg friendMsg = JsonConvert.DeserializeObject<FriendMsg>(result);

            if (friendMsg.on)
            {                
                // Cancelling a request subtracts 1 from the affinity FriendRequest count that
                // OnFriendRequest added.
                AffinityQuestManager.Instance.DecreasePlayRecordCount(PlayRecordType.FriendRequest, 1);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }

            UIIndicator.Instance.Hide();
        }

        /// <summary>
        /// 랜덤추천 친구리스트
        /// </summary>
        /// <param name="result"></param>
        static void OnFriendRandomList(string result)
        {
            // Random recommendations reuse the FriendList shape and the same list builder.
            FriendList friendList = JsonConvert.DeserializeObject<FriendList>(result);

            if (friendList.on)
            {
                UIFriends.Instance.CreateFriendList(friendList.data.friendList);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 친구에게 명예 보내기
        /// </summary>
        /// <param name="result"></param>
        static void OnFriendSendHonor(string result)
        {
            FriendMsg friendMsg = JsonConvert.DeserializeObject<FriendMsg>(result);

            if (friendMsg.on)
            {                                                
                // Sending honor counts one FriendPresent record on the mission counter (all
                // periods), the quest counter and the affinity counter.
                MissionManager.Instance.IncreasePlayRecordCountAllPeriod(PlayRecordType.FriendPresent, 1);
                QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.FriendPresent, 1);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.FriendPresent, 1);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }

            UIIndicator.Instance.Hide();
        }

        /// <summary>
        /// 친구 검색
        /// </summary>
        /// <param name="result"></param>
        static void OnFriendFind(string result)
        {
            FindFriend findFriend = JsonConvert.DeserializeObject<FindFriend>(result);

            if (findFriend.on)
            {
                // The search result object is passed to UIFriends whole, not as a list.
                UIFriends.Instance.CreateFindFriend(findFriend.data);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 파티마크 강화
        /// </summary>
        /// <param name="result"></param>
        static void OnReinforceTeamMark(string result)
        {
            // Applies a team mark upgrade: it stores the mark's type and level, then the balances,
            // then refreshes the lobby views that read them.
            ReinforceTeamMark reinforceTeamMark = JsonConvert.DeserializeObject<ReinforceTeamMark>(result);

            if (reinforceTeamMark.on)
            {
                // SetTeamMark receives the mark index, type and level before the lobby is
                // refreshed, so the views read the upgraded values.
                UserGoodsInfo.SetTeamMark(reinforceTeamMark.data.teamMarkIndex, reinforceTeamMark.data.type, reinforceTeamMark.data.level);
                UserGoodsInfo.Gold = reinforceTeamMark.data.userGold;
                UserGoodsInfo.Crystal = reinforceTeamMark.data.userCrystal;

                if (LobbyManager.Instance != null)
                {
                    // Inside the lobby the counters are refreshed, the mark view gets the upgraded
                    // index, and attack power is recomputed after the new level is stored.
                    LobbyManager.Instance.TopInfo.SetCounters();
                    LobbyManager.Instance.TeamMark.OnReceiveUpgradeResult(reinforceTeamMark.data.teamMarkIndex);
                    LobbyManager.Instance.OnRefreshAttackPower();
                }

                // The lobby list is re-checked even when LobbyManager is absent.
                ListController.Instance.OnCheckDelegate(ListType.Lobby);

                QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.ReinforceTeamMark, 1);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.ReinforceTeamMark, 1);

                // The indicator is hidden only on success; the failure branch leaves it as is.
                UIIndicator.Instance.Hide();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 파티마크 장착
        /// </summary>
        /// <param name="result"></param>
        static void OnMntTeamMark(string result)
        {
            // Equipping a team mark stores nothing on the client here; the lobby's mark view gets
            // the mounted index and attack power is recomputed, with no null check on
            // LobbyManager.
            MntTeamMark mntTeamMark = JsonConvert.DeserializeObject<MntTeamMark>(result);

            if (mntTeamMark.on)
            {
                LobbyManager.Instance.TeamMark.OnReceiveMountResult(mntTeamMark.data.teamMarkIndex);
                LobbyManager.Instance.OnRefreshAttackPower();

                UIIndicator.Instance.Hide();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 파티품질 변경요청
        /// </summary>
        /// <param name="result"></param>
        static void OnMntTitle(string result)
        {
            MntTitle mntTitle = JsonConvert.DeserializeObject<MntTitle>(result);

            if (mntTitle.on)
            {
                // The equipped title index is stored first, and the hero list, when open, then
                // reads it through SetMntTeamTitle.
                UserGoodsInfo.SetMntTeamTitle(mntTitle.data.titleIndex);

                if (UIHeroList.Instance != null)
                {
                    UIHeroList.Instance.SetMntTeamTitle();
                }
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 파티변경 요청
        /// </summary>
        /// <param name="result"></param>
        static void OnMntTeam(string result)
        {
            MntTeam mntTeam = JsonConvert.DeserializeObject<MntTeam>(result);

            if (mntTeam.on)
            {
                // The chosen team index is given to Players to set party info and to UserGoodsInfo
                // as the equipped team, both before the hero view is reactivated.
                Players.SetPartyInfo(mntTeam.data.mntTeamIndex);
                UserGoodsInfo.SetMntTeam(mntTeam.data.mntTeamIndex);

                if (UIHero.Instance != null)
                {
                    // The hero view is redrawn only when UIHero exists, but the indicator is
                    // hidden either way on success.
                    UIHero.Instance.GetUIHeros.Activate();
                }
                UIIndicator.Instance.Hide();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 파티품질 목록
        /// </summary>
        /// <param name="result"></param>
        static void OnTitleList(string result)
        {
            TitleList titleList = JsonConvert.DeserializeObject<TitleList>(result);

            if (titleList.on)
            {
                // Replaces the stored titles, then sets _bUpdateTeamTitle on an open hero list
                // instead of calling SetMntTeamTitle directly.
                UserGoodsInfo.SetTitles(titleList.data.titles);

                if (UIHeroList.Instance != null)
                {
                    UIHeroList.Instance._bUpdateTeamTitle = true;
                }
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 캐릭터 매각
        /// </summary>
        /// <param name="result"></param>
        static void OnReleasePlayer(string result)
        {
            ReleasePlayer releasePlayer = JsonConvert.DeserializeObject<ReleasePlayer>(result);

            if (releasePlayer.on)
            {
                // Releasing a hero updates that player's server status and may add a profile icon,
                // whose index comes back in the same response.
                Players.SetPlayerServerStatus(releasePlayer.data.playerIndex);
                UserGoodsInfo.CheckAddProfileIcon(releasePlayer.data.profileIconIndex);

                // The contract popup receives the released player index after the state has
                // changed, followed by an analytics event keyed by that index.
                HeroContractPopup.Instance.ReceiveCharContract(releasePlayer.data.playerIndex);

                AdbrixLog(AdbrixCategory.HeroRelease, releasePlayer.data.playerIndex.ToString());
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 푸쉬설정 변경
        /// </summary>
        /// <param name="result"></param>
        static void OnSwitchPushEnable(string result)
        {
        }

        /// <summary>
        /// 튜토리얼 저장
        /// </summary>
        /// <param name="result"></param>
        static void OnTutorialSave(string result)
        {
            // Stores a tutorial checkpoint and clears the input controller's connecting flag so
            // tutorial input can go on.
            TutorialSave tutorialSave = JsonConvert.DeserializeObject<TutorialSave>(result);

            if (tutorialSave.on)
            {
                // The response's order value is used as the position in Sharing.Tutorial, and
                // saveIndex is written there.
                Sharing.Tutorial[tutorialSave.data.order] = tutorialSave.data.saveIndex;

                if (TutorialInputController.Instance != null)
                {
                    // isServerConnecting is cleared only when a TutorialInputController exists.
                    TutorialInputController.Instance.isServerConnecting = false;
                }

                UIIndicator.Instance.Hide();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        /// <summary>
        /// 닉네임 설정
        /// </summary>
        /// <param name="result"></param>
        static void OnSetNickName(string result)
        {
            NickNameData nickNameData = JsonConvert.DeserializeObject<NickNameData>(result);

            if(nickNameData.on)
            {
                // The new nickname is stored in UserGoodsInfo first, and the lobby's team label is
                // set from that stored value, with no null check on LobbyManager.
                UserGoodsInfo.Nickname = nickNameData.data.name;
                LobbyManager.Instance.TopInfo.Team.SetNickName(UserGoodsInfo.Nickname);

                UINickNameInputPopup.Instance.CompleteSetNickName(nickNameData.data.name);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
                // On failure the server's error type goes straight to the nickname popup, which
                // decides what to show.
                UINickNameInputPopup.Instance.FailedSetNickName(failed.data.type);
            }
        }

        /// <summary>
        /// 서버체크
        /// </summary>
        /// <param name="result"></param>
        static void OnCheckServerStatus(string result)
        {
            // Decides whether the client may proceed: an outdated client gets the new-version
            // popup, and otherwise the server status picks success or denial.
            ServerStatus severStatus = JsonConvert.DeserializeObject<ServerStatus>(result);

            if (severStatus.on)
            {
                // Versions are compared component by component as integers. For example, a client
                // at "1.2.2" against a server at "1.2.3" gets the new version popup.
                // An outdated client is stopped at the version popup, and the server status is not
                // checked at all.
                if (CompareVersions(GameSettings.Version, severStatus.data.version) < 0)
                {
                    UITitle.Instance.CreateNewVersionPopup();
                }
                else
                {
                    // A status of 1 lets the client in; any other value sends the maintenance
                    // start and end values to DeniedServer.
                    if(severStatus.data.status == 1)
                    {
                        ServerChecker.Instance.SuccessServer();
                    }
                    else
                    {
                        ServerChecker.Instance.DeniedServer(severStatus.data.start, severStatus.data.end);
                    }
                }
            }
            else
            {
                // A failed response is also treated as denial and reads start and end from the
                // same parsed object.
                ServerChecker.Instance.DeniedServer(severStatus.data.start, severStatus.data.end);
            }
        }

        /// <summary>
        /// Returns a negative, zero or positive int like CompareTo. A missing component counts as
        /// 0, so "1.2" equals "1.2.0", and "1.10" is newer than "1.9" because 10 and 9 are compared
        /// as numbers. int.Parse throws FormatException on a non-numeric component.
        /// </summary>
        private static int CompareVersions(string a, string b)
        {
            string[] x = a.Split('.');
            string[] y = b.Split('.');
            // The loop runs to the longer array's length so that the shorter version is padded
            // with zeros.
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int p = i < x.Length ? int.Parse(x[i]) : 0;
                int q = i < y.Length ? int.Parse(y[i]) : 0;
                if (p != q)
                {
                    // The first differing component decides the result, and later components are
                    // not read.
                    return p.CompareTo(q);
                }
            }
            return 0;
        }

        static void OnStartAdventure(string result)
        {
            AdventureData adventure = JsonConvert.DeserializeObject<AdventureData>(result);

            if (adventure.on)
            {
                // Starting an adventure passes the server's remaining time to the lobby adventure
                // view and counts one AdventureAchievement record.
                LobbyManager.Instance.Adventure.ReceiveStartingAdventure(adventure.data.leftTime);

                QuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.AdventureAchievement, 1);
                AffinityQuestManager.Instance.IncreasePlayRecordCount(PlayRecordType.AdventureAchievement, 1);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        static void OnAdventureList(string result)
        {
            AdventureList _adventureList = JsonConvert.DeserializeObject<AdventureList>(result);

            if (_adventureList.on)
            {
                // The local list is cleared before rebuilding, so it holds exactly the server's
                // entries in server order.
                AdventureManager.Instance.ClearAdVentureList();
                for (int i = 0; i < _adventureList.data.adventure.Length; i++)
                {
                    int adventureIndex = _adventureList.data.adventure[i].adventureIndex;
                    int leftTime = _adventureList.data.adventure[i].leftTime;
                    // The server's int status is cast to AdventureItemStatus for the check, then
                    // cast back to int for the AdventureItem constructor.
                    AdventureItemStatus status = (AdventureItemStatus)_adventureList.data.adventure[i].status;
                    // For completed adventures the server leftTime is replaced with the
                    // adventure's time limit from AdventureManager.
                    if (status == AdventureItemStatus.Completion)
                        leftTime = AdventureManager.Instance.GetAdventureTimeLimit(adventureIndex);

                    AdventureItem item = new AdventureItem(adventureIndex, leftTime, (int)status);
                    AdventureManager.Instance.AddAdventureListData(item);
                }
                // The list is shown only when the lobby's Adventure view exists, although
                // LobbyManager.Instance itself is not null-checked.
                if (LobbyManager.Instance.Adventure != null)
                    LobbyManager.Instance.Adventure.ShowAdventureList();
                UIIndicator.Instance.Hide();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        static void OnQuickCompletionAdventure(string result)
        {
            QuickAdventure quickAdventure = JsonConvert.DeserializeObject<QuickAdventure>(result);
            if (quickAdventure.on)
            {
                // Instant completion costs crystal, so the new balance is stored and the counters
                // refreshed before the adventure view is told it completed.
                UserGoodsInfo.Crystal = quickAdventure.data.userCrystal;
                LobbyManager.Instance.TopInfo.SetCounters();
                LobbyManager.Instance.Adventure.ReceiveQuickCompletion();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
                // A failure's type goes to the adventure view so it can choose its own message.
                LobbyManager.Instance.Adventure.FailedQuickCompletion(failed.data.type);
            }
        }

        static void OnRequestAdventureReward(string result)
        {
            AdventureReward _reward = JsonConvert.DeserializeObject<AdventureReward>(result);
            if (_reward.on)
            {
                // The reward list from the server is passed as is to the adventure view.
                LobbyManager.Instance.Adventure.ReceiveReward(_reward.data.rewardList);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        static void OnDailyRewardCheck(string result)
        {
            DailyCheck dailyCheck = JsonConvert.DeserializeObject<DailyCheck>(result);

            if (dailyCheck.on)
            {
                // isFirstLogin equal to 1 sets isDailyCheck to true, and any other value sets it
                // to false.
                if (dailyCheck.data.isFirstLogin == 1)
                {
                    Sharing.isDailyCheck = true;
                }
                else
                {
                    Sharing.isDailyCheck = false;
                }

                Sharing.DailyCheckCount = dailyCheck.data.userCount;
                // The daily reward popup is created after isDailyCheck and DailyCheckCount are
                // stored, so the values are set before it opens.
                PopupControl.Instance.PopupCreation("DailyRewardPopup");

                UIIndicator.Instance.Hide();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        static void OnExpandInventory(string result)
        {
            ExpandInventory expandInventory = JsonConvert.DeserializeObject<ExpandInventory>(result);
            if (expandInventory.on)
            {
                // The new capacity is stored before the analytics call so the log carries it.
                // Example: a server maxItemCnt of 150 logs "150".
                Items.Instance.MaxItemCnt = expandInventory.data.maxItemCnt;
                UserGoodsInfo.Crystal = expandInventory.data.userCrystal;

                AdbrixLog(AdbrixCategory.InventoryExpand, Items.Instance.MaxItemCnt.ToString());

                if (LobbyManager.Instance != null)
                    LobbyManager.Instance.TopInfo.SetCounters();
                // The inventory size label is refreshed through UIHero, which is not null-checked.
                UIHero.Instance.GetUIHeroInventory.ShowInventorySize();
                UIIndicator.Instance.Hide();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        static void OnGetDate(string result)
        {
            GetDate getData = JsonConvert.DeserializeObject<GetDate>(result);   
            
            if(getData.on)
            {                
                // The server date is stored in Sharing and also used to sync TimeHelper, and
                // isSuccessSetDate is set only after both.
                Sharing.currentDate = getData.data.date;
                TimeHelper.SetSyncTime(getData.data.date);
                Sharing.isSuccessSetDate = true;
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        static void OnCheckBanner(string result)
        {
            BannerStatus banner = JsonConvert.DeserializeObject<BannerStatus>(result);
            if(banner.on)
            {
                // The banner data is stored through the static UpdateBannerStatus before the popup
                // is chosen.
                BannerManager.UpdateBannerStatus(banner.data.banner);

                //결과에 따라 다르게 팝업을 뛰워주자 
                bool isEnd = false;
                bool isDuplication = false;
                // Even a successful response carries a result code: ResultReceivedEventItem marks
                // a duplicate, ResultInvalidEvent marks an ended event, and any other value leaves
                // both flags false.
                switch(banner.data.result)
                {
                    case (int)BannerFailType.ResultReceivedEventItem:
                        isDuplication = true;
                        break;
                    case (int)BannerFailType.ResultInvalidEvent:
                        isEnd = true;
                        break;
                }
                // The banner path and the two flags go to the banner manager instance, which shows
                // the matching popup.
                BannerManager.Instance.ReceivedBannerStatus(banner.data.banner.path, isEnd, isDuplication);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        static void OnGetBannerReward(string result)
        {
            GettingEventItem getEventItem = JsonConvert.DeserializeObject<GettingEventItem>(result);
            if(getEventItem.on)
            {
                // data.status picks which enum type is matched: BannerSuccessType on success,
                // BannerFailType otherwise. Type values that match no case do nothing.
                if(getEventItem.data.status)
                {
                    switch(getEventItem.data.type)
                    {
                        case (int)BannerSuccessType.Mail:
                            // A mail reward confirms receipt, then refreshes and re-checks the
                            // mail list so it appears there.
                            BannerManager.ConfirmReceivedEventItem();
                            ListController.Instance.OnRefrashDelegate(ListType.Mail);
                            ListController.Instance.OnCheckDelegate(ListType.Mail);
                            break;
                        case (int)BannerSuccessType.Character:
                            // A character reward carries two ';'-separated integers. Example:
                            // "12;3" gives characterIndex 12 and characterDuplicationBakIndex 3.
                            // Fewer than two parts throw IndexOutOfRangeException, and non-numeric
                            // parts throw FormatException.
                            string[] params_value = getEventItem.data.value.Split(';');
                            int characterIndex = int.Parse(params_value[0]);
                            int characterDuplicationBakIndex = int.Parse(params_value[1]);
                            BannerManager.ConfirmReceivedEventCharacter(characterIndex, characterDuplicationBakIndex);
                            break;
                    }
                }
                else
                {
                    switch(getEventItem.data.type)
                    {
                        case (int)BannerFailType.ResultReceivedEventItem:
                            BannerManager.ConfirmReceivedItemBefore();
                            break ;
                        case (int)BannerFailType.ResultInvalidEvent:
                            BannerManager.ConfirmEventTimeOver();
                            break;
                    }
                }
                // The indicator is hidden after either status path, but not when `on` is false.
                UIIndicator.Instance.Hide();
            }
            else
            {

            }
        }

        static void OnGetAttendanceEvent(string result)
        {
            AttendanceEvent attendanceEvent = JsonConvert.DeserializeObject<AttendanceEvent>(result);
            if(attendanceEvent.on)
            {
                // The attendance data is stored before the controller is reinitialized, then a
                // single-button popup shows string 31010.
                Sharing.AttendanceEventData = attendanceEvent.data;
                LobbyManager.Instance.AttendanceController.Reinitialize();
                UIIndicator.Instance.Hide();
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(31010));
            }
            else
            {
            }
        }

        static void OnGetPvPSeasonReward(string result)
        {
            // The response is parsed first as Common just to read `on`, then again as SeasonReward
            // only on success.
            Common common = JsonConvert.DeserializeObject<Common>(result);
            if(common.on)
            {
                SeasonReward seasonRewardInfo = JsonConvert.DeserializeObject<SeasonReward>(result);

                // One CommonItem is built per reward entry, its int resType cast to
                // CommonRewardType with resValue as the amount; an empty reward list gives an
                // empty array.
                CommonItem[] items = new CommonItem[seasonRewardInfo.data.rewardList.Length];
                for(int i = 0; i < items.Length; ++i)
                {
                    items[i] = new CommonItem();
                    items[i].SetItem((CommonRewardType)seasonRewardInfo.data.rewardList[i].resType, seasonRewardInfo.data.rewardList[i].resValue);
                }

                // The mail-style popup is created first, then activated with the items and a title
                // string from Tables.
                PopupControl.Instance.PopupCreation("TogoMailPopup");
                TogoMailPopup.Instance.Activate(items, Tables.Instance.GetString(26040));

                // Hides the new-season-reward mark, sets pvpStatus to 0 and raises the new-mail
                // flag so the mail UI knows about the delivered reward.
                LobbyManager.Instance.PvP.UIRankingMatch.SeasonNewRewardMark.SetActive(false);
                Sharing.SeasonInfoData.userInfo.pvpStatus = 0;

                UserMailList.m_NewFlag = true;
                UIIndicator.Instance.Hide();
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
                // Failure type 93 shows string 28036 and hides the indicator; other failure types
                // change nothing here.
                if(failed.data.type == 93)
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                    CommonPopup.Instance.SetText(Tables.Instance.GetString(28036));
                    UIIndicator.Instance.Hide();
                }
                else
                {

                }
            }
        }

        static void OnMountProfileIcon(string result)
        {
            ProfileIcon profileIcon = JsonConvert.DeserializeObject<ProfileIcon>(result);
            if(profileIcon.on)
            {
                // The equipped icon index is stored first, and the lobby's team info is rebuilt
                // from the icon's path in Tables with the stored nickname and team level.
                UserGoodsInfo.MntProfileIcon = profileIcon.data.mntProfileIconIndex;
                LobbyManager.Instance.TopInfo.ActivateTeamInfo(Tables.Instance.GetProfileIcon(UserGoodsInfo.MntProfileIcon).Path, UserGoodsInfo.Nickname, UserGoodsInfo.TeamLevel);
                // The profile popup is closed through its cancel handler once the new icon is
                // shown.
                ProfilePopup.Instance.OnClickCancel();
                UIIndicator.Instance.Hide();
            }
            else
            {

            }
        }

        static void OnChangeNickName(string result)
        {
            NickNameChange nickNameChange = JsonConvert.DeserializeObject<NickNameChange>(result);
            if(nickNameChange.on)
            {
                // Both the new name and the crystal value from the server go to the change popup.
                UINickNameChangePopup.Instance.SuccessChangeNickName(nickNameChange.data.name, nickNameChange.data.crystal);
            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
                // On failure the server's error type is passed to the change popup.
                UINickNameChangePopup.Instance.FailedSetNickName(failed.data.type);
            }
        }

        /// <summary>
        /// Accepts the error-log response and does nothing with it.
        /// </summary>
        static void OnErrorLog(string result)
        {
        }

        static void OnShopData(string result)
        {
            // The shop payload is nested in data.data. The table is replaced before its version,
            // history and free-gacha data are set, and ShopDataSync is set last, after everything
            // it covers is in place.
            ServerShopInfo data = JsonConvert.DeserializeObject<ServerShopInfo>(result);
            if(data.on)
            {                
                //Set Shop Table
                Tables.Instance.SetServerTable(TableType.Shop, new ServerTableShop(data.data.data));

                //Set Shop Version
                Tables.Instance.SetTableVersion(TableType.Shop, data.data.version);

                //Set Shop History
                Tables.Instance.GetShopTable().SetShopHistory(data.data.history);

                //Set Shop FreeGacha
                Tables.Instance.GetShopTable().SetFreeGacha(data.data.free);

                //Set Shop Data Sync Flag true
                Tables.Instance.GetShopTable().ShopDataSync = true;

            }
            else
            {
                Failed failed = JsonConvert.DeserializeObject<Failed>(result);
            }
        }

        static void OnGetItemList(string result)
        {
            // The item list is applied without checking `on`; the inventory and the players'
            // mounted items are set before the lobby bodies are reset.
            ItemList data = JsonConvert.DeserializeObject<ItemList>(result);
            Items.Instance.SetServerInfo(data.data.items);
            Items.Instance.SetMountedItems(data.data.players);
            
            Players.ResetLobbyBodies();
        }

        static void OnDownloadTable(string result)
        {
            // Applies the shop part of a full table download in the same order as OnShopData but
            // from data.shop, without checking `on`, and sets isSuccessSetTables only after the
            // shop table is in place.
            ServerTables serverTable = JsonConvert.DeserializeObject<ServerTables>(result);
            Tables.Instance.SetServerTable(TableType.Shop, new ServerTableShop(serverTable.data.shop.data));
            Tables.Instance.SetTableVersion(TableType.Shop, serverTable.data.shop.version);
            Tables.Instance.GetShopTable().SetShopHistory(serverTable.data.shop.history);
            Tables.Instance.GetShopTable().SetFreeGacha(serverTable.data.shop.free);

            Sharing.isSuccessSetTables = true;
        }
    }
}
