/*
 * Shows the details popup for one raid boss and starts or cancels the battle against it. Activate
 * stores the ServerRaidInfo as Target, fills the localized labels, spawns a single display-only
 * boss card, loads the illustration and description from the target stage, and builds reward
 * icons. StartBtnClicked checks the stage potion count and the time left, sets the shared raid
 * state, and runs the StartBattle coroutine. That coroutine sends the start request, waits for the
 * indicator and then the fade-out, and loads the stage scene. ExitBtnClicked destroys the card and
 * clears Target and BossInfo, so Activate must run again before another start.
 */
namespace JALRODEX
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class UIBossInfoPopup : MonoBehaviour
    {
        /// <summary>
        /// Monster index taken from the first slot of the target stage's Monsters, used to look up
        /// BossInfo.
        /// </summary>
        private int BossIndex;
        private TRBoss BossInfo;
        public Image BossIllust;
        public Text BossDesc;
        public Text Local_Title;
        public Text Local_RaidDesc;
        public Text Local_RaidReward;
        public Text Local_Start;
        /// <summary>
        /// Null means no card exists; CreateOngoingBoss spawns only when null and ExitBtnClicked
        /// destroys and nulls it, so at most one card lives under the info window.
        /// </summary>
        private UIRaidOngoingPrefab _boss;
        [SerializeField]
        private RectTransform _infoWindow;
        public GameObject ItemDesc;
        [SerializeField]
        private RectTransform _rewardRoot;
        private int currentSeconds;
        [SerializeField]
        private List<GameObject> _indemnityList = new List<GameObject>();
        [SerializeField]
        private List<Image> _indemnityItemList = new List<Image>();
        /// <summary>
        /// Reward icons filled by Items.CreateItem; a position in this list is the arrayNum passed
        /// to OnClickRewardItem.
        /// </summary>
        private List<GameObject> _rewards = new List<GameObject>();
        private ServerRaidInfo Target;
        /// <summary>
        /// Kept so CancleStartBattle can stop a start sequence that is still waiting.
        /// </summary>
        private Coroutine _startBattleRoutine;

        private void ActivateOngoingBossItem()
        {
            // Reads Monsters[0], so a stage whose Monsters collection is empty throws here.
            this.BossIndex = Tables.Instance.GetStage(this.Target.stageIndex).Monsters[0];
            this.BossInfo = Tables.Instance.GetBoss(this.BossIndex);
            this.CreateOngoingBoss();
        }

        public void Activate(ServerRaidInfo raidInformation)
        {
            this.ItemDesc.SetActive(false);
            // Must be set before ActivateOngoingBossItem and CreateOngoingBoss, which read its
            // stageIndex.
            this.Target = raidInformation;
            this.SetFont();
            this.Local_Title.text = Tables.Instance.GetString(29022);
            this.Local_RaidDesc.text = Tables.Instance.GetString(29023);
            this.Local_RaidReward.text = Tables.Instance.GetString(29024);
            this.Local_Start.text = Tables.Instance.GetString(26014);
            // Must run before the next line, which reads BossInfo.Path; a Path of "x" loads the
            // sprite "raid_popup_illust_x".
            this.ActivateOngoingBossItem();
            string path = "raid_popup_illust_" + this.BossInfo.Path;
            this.BossIllust.sprite = AssetBundleLoader.Instance.LoadSprite(path);
            this.BossDesc.text = Tables.Instance.GetString(Tables.Instance.GetStage(this.Target.stageIndex).DescIndex);
            base.gameObject.SetActive(true);
            // The reward icons come from the lobby's selected ongoing boss, not from Target.
            this.SetIndemnityIcon();
        }

        public void CancleStartBattle()
        {
            // The coroutine is stopped only if one is running; the popup closes in both cases.
            if (this._startBattleRoutine != null)
            {
                base.StopCoroutine(this._startBattleRoutine);
                this._startBattleRoutine = null;
            }
            this.ExitBtnClicked();
        }

        private void ClearRewards()
        {
            for (int i = 0; i < this._rewards.Count; i++)
            {
                // DestroyImmediate removes the old icons at once, so they are gone before
                // SetIndemnityIcon creates new ones under _rewardRoot in the same frame.
                UnityEngine.Object.DestroyImmediate(this._rewards[i]);
            }
            this._rewards.Clear();
        }

        private void CreateOngoingBoss()
        {
            if (this._boss == null)
            {
                GameObject obj2 = UnityEngine.Object.Instantiate(AppHelper.LoadResource(Bundles.LobbyRaid, "RaidOngoingBoss")) as GameObject;
                this._boss = obj2.GetComponent<UIRaidOngoingPrefab>();
                RectTransform component = this._boss.GetComponent<RectTransform>();
                // Passing false keeps the prefab's local layout; anchoredPosition then places the
                // card at (295, 400) inside the info window.
                component.SetParent(this._infoWindow, false);
                component.anchoredPosition = new Vector2(295f, 400f);
                // Configured only when the card is created; because ExitBtnClicked destroys it,
                // each Activate after an exit builds a fresh card for the new Target.
                this._boss.SetRaidInfo(this.Target);
                this._boss.SetBackground(RaidOngoingBoss.Popup);
                this._boss.DisableButton();
                this._boss.HideSelect();
                this._boss.HideClearMark();
            }
        }

        public void ExitBtnClicked()
        {
            SoundManager.Instance.PlaySound(ResourcesSoundType.SOUND_UI, 13);
            LobbyManager.Instance.TopInfo.TopBlockPanel.SetActive(false);
            if (this._boss != null)
            {
                UnityEngine.Object.DestroyImmediate(this._boss.gameObject);
            }
            this._boss = null;
            // StartBtnClicked and StartBattle read Target, so they work only between Activate and
            // this exit.
            this.Target = null;
            this.BossInfo = null;
            base.gameObject.SetActive(false);
        }

        public void OnClickRewardItem(int arrayNum)
        {
            // arrayNum indexes _rewards; the clicked icon's item table index is what the
            // description panel receives.
            this.ItemDesc.GetComponent<UIWorldMapRewardDesc>().Activate(this._rewards[arrayNum].GetComponent<UIItem>()._item.Index);
        }

        public void SetIndemnity(int index, TRItem indemnity)
        {
            // index must lie within _indemnityList; the slot gets the item image and a frame
            // chosen by grade, e.g. Grade 3 loads "itemdeco_frame_3".
            this._indemnityList[index].SetActive(true);
            this._indemnityList[index].transform.FindChild("ItemImg").GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite(indemnity.Path);
            this._indemnityList[index].transform.FindChild("Frame").GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("itemdeco_frame_" + indemnity.Grade.ToString());
        }

        private void SetIndemnityIcon()
        {
            ServerRaidInfo selectedOngoingBossInfo = LobbyManager.Instance.LobbyRaid.GetSelectedOngoingBossInfo();
            if (selectedOngoingBossInfo != null)
            {
                TRStage stage = Tables.Instance.GetStage(selectedOngoingBossInfo.stageIndex);
                // Icons are rebuilt only when both the selected boss and its stage exist;
                // otherwise the previous icons stay as they are.
                if (stage != null)
                {
                    this.ClearRewards();
                    Items.CreateItem(stage.Items, 78, 78, this._rewardRoot, this._rewards, 4, string.Empty, -3.11f, -35.7f);
                    for (int i = 0; i < this._rewards.Count; i++)
                    {
                        // A C# for loop shares one variable across iterations, so without this
                        // copy every listener would see the final i, which equals Count.
                        int arrayNum = i;
                        this._rewards[i].GetComponent<UIItem>().SetClassIconPosition(-25f, 25f);
                        // Listeners go only on freshly created icons; ClearRewards destroyed the
                        // old ones, so handlers do not pile up.
                        this._rewards[i].GetComponent<Button>().onClick.AddListener(delegate {
                            this.OnClickRewardItem(arrayNum);
                        });
                    }
                }
            }
        }

        private void SetFont()
        {
            this.BossDesc.font = ControlTower.Instance.GetFont(0);
            this.Local_Title.font = ControlTower.Instance.GetFont(0);
            this.Local_RaidDesc.font = ControlTower.Instance.GetFont(0);
            this.Local_RaidReward.font = ControlTower.Instance.GetFont(0);
            this.Local_Start.font = ControlTower.Instance.GetFont(0);
        }

        private IEnumerator StartBattle()
        {
            TRStage stage = Tables.Instance.GetStage(this.Target.stageIndex);
            if (stage == null)
            {
                // A missing stage quits the application with the stage index in the message.
                AppHelper.Quit("Could not find TRStage: " + this.Target.stageIndex);
                yield break;
            }
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallFriendRaidStart(this.Target.srl);
            // Waits frame by frame while the indicator is active, so nothing further happens until
            // it closes after the start request.
            while (UIIndicator.Instance.IsActivated)
            {
                yield return null;
            }
            UIFadeInOut.Instance.FadeOut(0.3f);
            // The scene loads only once the 0.3 second fade-out reports completion.
            while (!UIFadeInOut.Instance.IsFadeOut)
            {
                yield return null;
            }
            Sharing.RaidCrazyInfo.Set(60f, 30f);
            AssetBundleLoader.Instance.LoadLevel(stage.Scene);
        }

        public void StartBtnClicked()
        {
            // With 0 potions a notice is shown and the popup stays open.
            if (UserGoodsInfo.StagePotion < 1)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(29037));
            }
            else if (this.Target.timeLeft <= 0f)
            {
                // An expired raid (timeLeft of 0 or less) shows a notice and closes the popup.
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(29084), Tables.Instance.GetString(1000), string.Empty, string.Empty);
                this.ExitBtnClicked();
            }
            else
            {
                SoundManager.Instance.PlaySound(ResourcesSoundType.SOUND_UI, 16);
                // Raid mode, raid state, boss HP and stage are set before the coroutine begins, so
                // they are in place before StartBattle loads the scene.
                Sharing.IsRaidBattle = true;
                Sharing.IsFieldBattleMode = false;
                Raids.Instance.SetRaidState((RaidState) this.Target.state);
                Raids.Instance.OnRaidBattleStarted(this.Target.bossRemainHp);
                Raids.Instance.SetRaidStage(this.Target.stageIndex, this.Target.srl);
                this._startBattleRoutine = base.StartCoroutine(this.StartBattle());
            }
        }

        private void Update()
        {
        }

        public bool DidCancelStartingBattle { get; set; }
    }
}
