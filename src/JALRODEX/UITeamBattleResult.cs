/*
 * Runs the team-battle result screen and its exit buttons. Activate is the entry point. It shows
 * the panel, fills the labels from the string table, switches between success and failure
 * sections, fills one row per party member, shows the local player's contribution figures, and
 * swaps the reward slot placeholders for created item icons. It then starts the iTween wing and
 * sword tweens. The second sword tween calls SwordAniEnd by name, and that call scales in the
 * result image. The lobby and wait-room buttons set Sharing.SceneParameter and then run GoBack,
 * which waits for the fade-out before disconnecting and calling GoToLobby.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace JALRODEX
{
    public class UITeamBattleResult : MonoBehaviour
    {
        /// <summary>
        /// Parent transform for every reward icon that Activate creates with Items.CreateItem.
        /// </summary>
        [SerializeField] private RectTransform  _rewardItemRoot;
        [SerializeField] private GameObject     _topDeco;
        [SerializeField] private GameObject     _topDecoFail;
        [SerializeField] private GameObject     _rewardInfo;      
        [SerializeField] private GameObject     _partyRankInfo;
        [SerializeField] private GameObject     _revivalInfo;
        [SerializeField] private GameObject     _revivalButton;
        [SerializeField] private Text           _revivalButtonText;
        [SerializeField] private Text           _revivialDesc;
        [SerializeField] private GameObject     _victoryInfo;
        [SerializeField] private Text           _victoryConditionText;
        [SerializeField] private GameObject     _contributionInfo;
        [SerializeField] private Text         _informationTitle;        
        [SerializeField] private GameObject     _childBattleResult;
        [SerializeField] private GameObject     _ratioFixer;

        /// <summary>
        /// Width and height given to Items.CreateItem for each reward icon.
        /// </summary>
        private const int                       RewardItemWidth = 77;
        private const int                       RewardItemHeight = 77;
        /// <summary>
        /// Filled from the RewardItem entries on every Activate, so each created icon takes the
        /// local position of the slot it replaces.
        /// </summary>
        private Vector2[]                       _rewardItemPosition;
        /// <summary>
        /// Reward slots laid out in the scene. Activate overwrites an entry with the icon it
        /// creates, so on a later Activate some entries are icons, not the first placeholders.
        /// </summary>
        public GameObject[]                     RewardItem;
        public Text                             GoldValue;
        public Text                             PlayTime;
        public Text                             ContributionValue;
        public Text                             PartyRankValue;
        public GameObject                       _leftWing;
        public GameObject                       _rightWing;
        public GameObject                       _leftSword;
        public GameObject                       _rightSword;
        public GameObject                       _result;

        /// <summary>
        /// Local offset of the count label on every reward icon.
        /// </summary>
        readonly Vector3                        IconCountPosition = new Vector3(-15.0f, -26.0f);
        /// <summary>
        /// Indexed by (int)difficulty, so only difficulty values 0 to 2 resolve; any other value
        /// throws IndexOutOfRangeException.
        /// </summary>
        readonly int[]                          DifficultyStringIndex = new int[] { 27058, 27059, 27060};


        public Text                             Local_PlayTime; // 플레이 시간
        public Text                             Local_EarnGold; // 획득 골드
        public Text                             Local_Reward; // 리워드
        public Text                             Local_Lobby; // 로비로
        public Text                             Local_GoToWaitRoom; // 대기실로
        public Text                             Local_Contribution; // 기여도
        public Text                             Local_PartyRank; // 파티 랭크
        /// <summary>
        /// One row per party slot; rows past the party size are hidden in Activate.
        /// </summary>
        public UIResultPlayer[]                 ResultPlayer;



        void Awake()
        {
            // Turns off Unity's IMGUI layout pass for this behaviour.
            useGUILayout = false;
        }

        void OnDestroy()
        {
        }

        public void Activate(ResultMails resultData, BattleMode battleMode, TeamBattleDifficulty difficulty, string playTime, string victoryCondition, bool doesPartyRankInfoShow, bool doesContributionInfoShow, bool canRevivalButtonUse, bool isFail)
        {
            gameObject.SetActive(true);

            // The child panel is re-enabled and reset to a zero anchored position and unit scale,
            // so it always opens centred at full size whatever state it was left in.
            _childBattleResult.SetActive(true);
            _ratioFixer.SetActive(true);
            _childBattleResult.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            _childBattleResult.GetComponent<RectTransform>().localScale = Vector3.one;
            
            // Fonts are set first, so the texts assigned below draw with the font for the current
            // language.
            SetFont();
            Local_PlayTime.text = GetStringFromTable(110004);
            Local_EarnGold.text = GetStringFromTable(29030);
            Local_Reward.text = GetStringFromTable(27071);
            Local_Lobby.text = GetStringFromTable(29026);
            Local_GoToWaitRoom.text = GetStringFromTable(29031);
            Local_Contribution.text = GetStringFromTable(31007);
            Local_PartyRank.text = GetStringFromTable(27077);
            _revivialDesc.text = GetStringFromTable(29081);
            SetInfomationTitle(battleMode, difficulty);

            // On failure the revival section replaces the reward, party rank and victory sections.
            // The decoration also switches to its fail variant.
            if (isFail)
            {
                _topDeco.SetActive(false);
                _topDecoFail.SetActive(true);
                HideRewardInfo();
                HidePartyRankInfo();
                ShowRevivalInfo();
                HideVictoryInfo();
            }
            else
            {
                _topDeco.SetActive(true);
                _topDecoFail.SetActive(false);
                HideRevivalInfo();
                _rewardInfo.SetActive(true);
                // The party rank box appears only on success and only when the caller asks for it.
                if (doesPartyRankInfoShow)
                {
                    ShowPartyRankInfo();
                }
                else
                {
                    HidePartyRankInfo();
                }

                // Only Boss and Survival are handled. For any other mode the victory box keeps
                // whatever active state it already had.
                switch (battleMode)
                {
                    case BattleMode.Boss:
                        HideVictoryInfo();
                        break;
                    case BattleMode.Survival:
                        // The caller's condition text comes first, with table string 29304
                        // appended to it.
                        _victoryConditionText.text = victoryCondition + GetStringFromTable(29304);
                        ShowVictoryInfo();
                        break;
                }
            }



            // Contribution info is toggled on both the success and failure paths.
            if(doesContributionInfoShow)
            {
                ShowContributionInfo();
            }
            else
            {
                HideContributionInfo();
            }

            // Stays 0 when no party member is the local player. If more than one is flagged, the
            // last one wins.
            int localPlayerIndex = 0;
            for(int i = 0; i < ResultPlayer.Length; ++i)
            {
                // Hides any row at or past the party count. For example, 4 rows and 2 members
                // leaves rows 2 and 3 hidden.
                if(i > Sharing.MultiuserParty.Count - 1)
                {
                    ResultPlayer[i].gameObject.SetActive(false);
                    continue;
                }

                ResultPlayer[i].Load(Sharing.MultiuserParty[i]);
                ResultPlayer[i].Initialize();

                // 나의 정보
                if(Sharing.MultiuserParty[i].Body.IsLocalPlayer)
                {
                    localPlayerIndex = i;
                }
            }









            // Needs at least one party member; an empty party makes this index throw.
            PlayerInfo playerInfo = Sharing.MultiuserParty[localPlayerIndex];
            // 기여도 점수 및 랭킹 계산
            BattleStatistics.Instance.CalculateContributionPoint();
            BattleStatistics.Instance.CalculateContributionRank();
            ContributionValue.text = BattleStatistics.Instance.GetContributionPointfromContributionRank(playerInfo.NetworkInfo.SessId).ToString();
            PartyRankValue.text = BattleStatistics.Instance.GetRankFromContributionRank(playerInfo.NetworkInfo.SessId).ToString();
            PlayTime.text = playTime;

            // Positions are captured before any slot is replaced, so every slot index keeps its
            // layout spot.
            _rewardItemPosition = new Vector2[RewardItem.Length];
            for (int i = 0; i < RewardItem.Length; ++i)
            {
                var rt = RewardItem[i].GetComponent<RectTransform>();
                _rewardItemPosition[i] = rt.localPosition;
            }

            // A zero result means no rewards are shown, and every slot is hidden.
            if (resultData.result == 0)
            {
                for (int i = 0; i < RewardItem.Length; ++i)
                {
                    RewardItem[i].SetActive(false);
                }
            }
            else
            {
                // counter is the next free slot. Mails that arrive after all slots are used are
                // ignored.
                int counter = 0;
                var itemlist = new System.Collections.Generic.List<int>();
                for (int i = 0; i < resultData.mailLists.Length; ++i)
                {
                    if (counter >= RewardItem.Length)
                    {
                        break;
                    }

                    // resValue means the amount for Gold and Crystal, but the item id for Item.
                    var resType = (CommonRewardType)resultData.mailLists[i].resType;
                    var resValue = resultData.mailLists[i].resValue;

                    switch (resType)
                    {
                        // Each Gold or Crystal mail takes its own slot. It uses item id 0, the
                        // resource's icon sprite, and resValue as the shown count.
                        case CommonRewardType.Gold:
                        case CommonRewardType.Crystal:
                            {
                                RewardItem[counter].SetActive(false);
                                var itemInstance = Items.CreateItem(0, RewardItemWidth, RewardItemHeight, _rewardItemRoot, true, true, Items.GetIconSpriteName(resType));
                                itemInstance.RectTransform.localPosition = _rewardItemPosition[counter];
                                itemInstance.SetCount(resValue);
                                itemInstance.SetCountPosition(IconCountPosition);
                                RewardItem[counter] = itemInstance.gameObject;

                                ++counter;
                            }
                            break;
                        // Item mails are grouped by item id, and only the first mail with a given
                        // id makes an icon. For example, ids 5, 7, 5 give two icons: id 5 with
                        // count 2 and id 7 with count 1.
                        case CommonRewardType.Item:
                            {
                                var exsited = false;
                                for (int j = 0; j < itemlist.Count; ++j)
                                {
                                    if (resultData.mailLists[i].resValue == itemlist[j])
                                    {
                                        exsited = true;
                                        break;
                                    }
                                }

                                if (exsited == false)
                                {
                                    itemlist.Add(resultData.mailLists[i].resValue);
                                    // Counts every mail in the whole list with this resValue. For
                                    // items that is the number of copies of this item.
                                    var itemCount = ArrayHelper2<ServerMailItem>.CountAll(resultData.mailLists, mail => mail.resValue == resultData.mailLists[i].resValue);
                                    int itemId = resultData.mailLists[i].resValue;
                                    // The placeholder is turned off and its array entry now points
                                    // to the new icon.
                                    RewardItem[counter].SetActive(false);
                                    var itemInstance = Items.CreateItem(itemId, RewardItemWidth, RewardItemHeight, _rewardItemRoot, true, true, Items.GetIconSpriteName(resType));
                                    RewardItem[counter] = itemInstance.gameObject;
                                    itemInstance.RectTransform.localPosition = _rewardItemPosition[counter];
                                    itemInstance.SetCount(itemCount);
                                    itemInstance.ShowItemClass();
                                    // Item icons also show a class badge, placed in the top-left
                                    // corner at 70% scale.
                                    itemInstance.SetClassIconPosition(-27.0f, 27.0f);
                                    itemInstance.SetClassIconScale(0.7f);
                                    itemInstance.SetCountPosition(IconCountPosition);

                                    ++counter;
                                }
                            }
                            break;
                    }
                }

                // Slots past the last one filled are hidden. Mails of other reward types fall
                // through the switch without using a slot.
                for (int i = counter; i < RewardItem.Length; ++i)
                {
                    RewardItem[i].SetActive(false);
                }
            }

            // Tweens start only after the content is set, and the battle HUD is hidden behind the
            // result screen.
            WingAni();
            SwordAni();
            UIBattle.Instance.Hide();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void HideRewardInfo()
        {
            _rewardInfo.SetActive(false);
        }

        /// <summary>
        /// The title is the mode label, a space, then the difficulty label. For any mode other than
        /// Boss or Survival the title is empty.
        /// </summary>
        private void SetInfomationTitle(BattleMode battleMode, TeamBattleDifficulty difficulty)
        {
            string retVal = string.Empty;
            switch(battleMode)
            {
                case BattleMode.Boss:
                    retVal = GetStringFromTable(27051) + " " + GetStringFromTable(DifficultyStringIndex[(int)difficulty]);
                    break;
                case BattleMode.Survival:
                    retVal = GetStringFromTable(27052) + " " + GetStringFromTable(DifficultyStringIndex[(int)difficulty]);
                    break;
            }

            _informationTitle.text = retVal;
        }
        private void ShowPartyRankInfo()
        {
            _partyRankInfo.SetActive(true);
        }

        private void HidePartyRankInfo()
        {
            _partyRankInfo.SetActive(false);
        }

        /// <summary>
        /// Also shows the revival button and sets its caption from the string table.
        /// </summary>
        private void ShowRevivalInfo()
        {
            Debug.Log("??");
            _revivalInfo.SetActive(true);
            _revivalButton.SetActive(true);
            _revivalButtonText.text = GetStringFromTable(29303);
        }

        private void HideRevivalInfo()
        {
            _revivalInfo.SetActive(false);
            _revivalButton.SetActive(false);
        }

         private void ShowContributionInfo()
        {
            _contributionInfo.SetActive(true);
        }

        private void HideContributionInfo()
        {
            _contributionInfo.SetActive(false);
        }

        private void ShowVictoryInfo()
        {
            _victoryInfo.SetActive(true);
        }

        private void HideVictoryInfo()
        {
            _victoryInfo.SetActive(false);
        }

        /// <summary>
        /// Plays the click sound and sets the shared scene parameter to 0 before leaving through
        /// GoBack.
        /// </summary>
        public void LobbyBtnClicked()
        {
            SoundManager.Instance.PlaySound(1, 16);
            Sharing.SceneParameter = 0;
            StartCoroutine(GoBack());
        }

        /// <summary>
        /// Same as the lobby button, but it sets the scene parameter to 5.
        /// </summary>
        public void WaitRoomBtnClicked()
        {
            SoundManager.Instance.PlaySound(1, 16); 
            Sharing.SceneParameter = 5;
            StartCoroutine(GoBack());
        }

        /// <summary>
        /// The revival request goes to BattleManager; this screen does not change itself here.
        /// </summary>
        public void RevivalClicked()
        {
            BattleManager.Instance.RequestRevivalInTeamBattle();
        }

        /// <summary>
        /// Both wings share one parameter table and rotate back to zero local rotation over 0.5 s
        /// with an overshoot ease.
        /// </summary>
        void WingAni()
        {
            Hashtable hash1 = new Hashtable();
            hash1.Add("rotation", new Vector3(0, 0, 0));
            hash1.Add("islocal", true);
            hash1.Add("time", 0.5f);
            hash1.Add("easetype", iTween.EaseType.easeOutBack);
            iTween.RotateTo(_leftWing, hash1);
            iTween.RotateTo(_rightWing, hash1);
        }

        /// <summary>
        /// The swords move to mirrored local positions. The left one runs from 0.45 s to 0.6 s and
        /// the right one from 0.65 s to 0.8 s. Only the right tween has a completion callback, so
        /// SwordAniEnd runs once, after both swords have landed.
        /// </summary>
        void SwordAni()
        {
            Hashtable values = new Hashtable();
            values.Add("position", new Vector3(-50.7f, 45.5f, 0));
            values.Add("islocal", true);
            values.Add("time", 0.15f);
            values.Add("delay", 0.45f);
            values.Add("easetype", iTween.EaseType.easeInOutBack);
            iTween.MoveTo(_leftSword, values);

            Hashtable values2 = new Hashtable();
            values2.Add("position", new Vector3(50.7f, 45.5f, 0));
            values2.Add("islocal", true);
            values2.Add("time", 0.15f);
            values2.Add("delay", 0.65f);
            // iTween calls the method named below on this object when the right sword's tween
            // finishes.
            values2.Add("onCompleteTarget", gameObject);
            values2.Add("onComplete", "SwordAniEnd");
            values2.Add("easetype", iTween.EaseType.easeInOutBack);
            iTween.MoveTo(_rightSword, values2);
        }

        /// <summary>
        /// Makes the result image fully opaque white, then scales it to unit size over 0.2 s.
        /// </summary>
        void SwordAniEnd()
        {
            _result.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            Hashtable values = new Hashtable();
            values.Add("scale", new Vector3(1, 1, 1));
            values.Add("islocal", true);
            values.Add("time", 0.2f);
            values.Add("easetype", iTween.EaseType.easeInOutBack);
            iTween.ScaleTo(_result, values);
        }

        /// <summary>
        /// Starts a 0.3 s fade-out and polls once per frame until the fade reports done. Only then
        /// does it send the disconnect and call GoToLobby, so the scene changes behind a fully
        /// faded screen.
        /// </summary>
        IEnumerator GoBack()
        {
            UIFadeInOut.Instance.FadeOut(0.3f);

            while (UIFadeInOut.Instance.IsFadeOut == false)
            {
                yield return null;
            }
            SocketP2PProtocol.SendDisconnectToTimeOut();
            BattleManager.Instance.GoToLobby();
        }

        /// <summary>
        /// Applies the current language's font to every value and label text on this screen.
        /// </summary>
        private void SetFont()
        {
            Font font = ControlTower.Instance.GetFont(LangSettings.Current);
            _revivialDesc.font = font;            
            _victoryConditionText.font = font;
            GoldValue.font = font;
            PlayTime.font = font;
            ContributionValue.font = font;
            PartyRankValue.font = font;
            _informationTitle.font = font;

            Local_PlayTime.font = font;
            Local_EarnGold.font = font;
            Local_Reward.font = font;
            Local_Lobby.font = font;
            Local_GoToWaitRoom.font = font;
            Local_Contribution.font = font;
            Local_PartyRank.font = font;
        }

        /// <summary>
        /// Looks up a string in the shared string table by its index.
        /// </summary>
        private string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }
    }
}
