/*
 * Runs the affinity gift panel. It builds one selectable entry per distinct gift item, sends the
 * chosen gift to the server, and plays a three-reel roulette for the returned result.
 * InitGiftWindow rebuilds the whole panel and is called by both Activate and AnimatingActive.
 * GiftButtonClicked blocks input and speeds up the slot animation before its server call, and
 * ReceiveGiftInfo then turns the result number into reel values. The
 * UIAffinityTalk.WindowSwitching flag is shared with the talk window and is set and cleared around
 * the flip animations.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JALRODEX
{
    public class UIAffinityGiftWindow : MonoBehaviour
    {
        public GameObject GiftWindowObj;
        public GameObject GiftGrid;
        /// <summary>
        /// GiftObjList holds one entry per distinct item Index, while GiftItemList holds every
        /// owned affinity item, so several items can share one entry.
        /// </summary>
        public List<UIGiftPrefab> GiftObjList = new List<UIGiftPrefab>();
        public List<Item> GiftItemList = new List<Item>();
        public UIGiftPrefab SelectedGift;

        public Text Probability;

        public Image GlowImage;

        public List<UIRoulette> RouletteList = new List<UIRoulette>();

        public GameObject SlotAni;
        public GameObject JackpotAni;
        public GameObject JackpotAni2;
        public GameObject NormalAni;

        /// <summary>
        /// This stores the last result passed to ReceiveGiftInfo.
        /// </summary>
        public int AdvantageNum;

        public Image GiftBigLight;

        public ScrollRect GiftScroll;

        public Button GiveGiftBtn;

        public Text[] _btnText;

        [SerializeField] private RectTransform _noPresentBoard;
        [SerializeField] private Text _noPresentDesc1;
        [SerializeField] private Text _noPresentDesc2;
        public Text _probabilityText;

        public void Activate()
        {
            GiftWindowObj.gameObject.SetActive(true);
            InitGiftWindow();
            UIAffinityTalk.Instance.WindowSwitching = false;

            LocalizingText();
        }

        public void LocalizingText()
        {
            SetFont();
            _btnText[0].text = GetStringFromTable(235);
            _probabilityText.text = GetStringFromTable(238);
			_noPresentDesc1.text = GetStringFromTable(21001);
			_noPresentDesc2.text = GetStringFromTable(21002);
        }

        private void SetFont()
        {
            var _font = ControlTower.Instance.GetFont(LangSettings.Current);
            Probability.font = _font;
            _btnText[0].font = _font;
            _probabilityText.font = _font;
			_noPresentDesc1.font = _font;
			_noPresentDesc2.font = _font;
        }

		public void ShowNoPresentBoard()
		{
			_noPresentBoard.gameObject.SetActive (true);
		}

		public void HideNoPresentBoard()
		{
			_noPresentBoard.gameObject.SetActive (false);
		}

		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}

        public void Deactive()
        {
            GiftWindowObj.gameObject.SetActive(false);
        }


        /// <summary>
        /// The window starts turned 90 degrees on Y, which is edge-on, and rotates to face the
        /// viewer in 0.4 seconds. iTween then calls ActiveEnd by name, so renaming that private
        /// method would silently stop the flags being cleared.
        /// </summary>
        public void AnimatingActive()
        {
            GiftWindowObj.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
            GiftWindowObj.SetActive(true);
            InitGiftWindow();

            Hashtable ht = new Hashtable();
            ht.Add("rotation", new Vector3(0f, 0f, 0f));
            ht.Add("islocal", true);
            ht.Add("onCompleteTarget", gameObject);
            ht.Add("onComplete", "ActiveEnd");
            ht.Add("time", .4f);
            ht.Add("easetype", iTween.EaseType.easeOutExpo);

            iTween.RotateTo(GiftWindowObj, ht);
        }

        public void AnimatingDeactive()
        {
            // WindowSwitching stays true until the talk window takes over in DeactiveEnd, which
            // blocks character clicks during the turn.
            UIAffinityTalk.Instance.WindowSwitching = true;

            GiftWindowObj.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

            Hashtable ht = new Hashtable();
            ht.Add("rotation", new Vector3(0f, 90f, 0f));
            ht.Add("islocal", true);
            ht.Add("onCompleteTarget", gameObject);
            ht.Add("onComplete", "DeactiveEnd");
			ht.Add("time", .4f);
            ht.Add("easetype", iTween.EaseType.easeInExpo);

            iTween.RotateTo(GiftWindowObj, ht);
        }

        private void ActiveEnd()
        {
            UIAffinityTalk.Instance.WindowSwitching = false;
            LobbyManager.Instance.IsFrameAnimating = false;
        }

        /// <summary>
        /// The gift window is hidden only after it has turned edge-on, and then the talk window
        /// runs its own flip-in.
        /// </summary>
        private void DeactiveEnd()
        {
            GiftWindowObj.SetActive(false);
            UIAffinityTalk.Instance.AffinityTalkWindow.AnimatingActive();
        }

        /// <summary>
        /// Destroys the old entries and reloads all affinity items. Items with the same Index are
        /// merged into one entry through AddSameIndexItem. The first entry is auto-selected, and
        /// the empty board is shown when there are no items.
        /// </summary>
        public void CreateGifts()
        {
            for (int i = 0; i < GiftObjList.Count; i++)
            {
                Destroy(GiftObjList[i].gameObject);
            }

            GiftObjList.Clear();
            GiftItemList.Clear();

            Probability.text = "+0%";

            GiftItemList = Items.Instance.GetItemList(ItemType.Affinity, 0);

            if (TutorialInputController.Instance != null && TutorialInputController.Instance.CheckTutorialing())
            {
                // LINQ ordering is stable, so walking sortItemSrls backwards leaves them in array
                // order. For serials [A, B], the pass for B moves B items to the front, then the
                // pass for A puts A items before them, giving A, B, then the rest.
                for (int i = TutorialManager.Instance.sortItemSrls.Length - 1; i >= 0; i-- )
                {
                    GiftItemList = GiftItemList.OrderByDescending(x => x.ServerIndex == TutorialManager.Instance.sortItemSrls[i]).ToList();
                }
            }

            for (int i = 0; i < GiftItemList.Count; i++)
            {
                bool isCreate = false;
                for (int j = 0; j < GiftObjList.Count; j++)
                {
                    // Existing entries have unique Index values, so at most one entry matches and
                    // receives the item.
                    if (GiftObjList[j].GiftItem.Index == GiftItemList[i].Index)
                    {
                        isCreate = true;

                        GiftObjList[j].AddSameIndexItem(GiftItemList[i]);
                    }
                }
                if (isCreate)
                {
                    continue;
                }

                GameObject giftObj = AppHelper.AddChild(GiftGrid, AppHelper.LoadResource(Bundles.AffinityHero, "AffinityGiftElement") as GameObject);
                giftObj.GetComponent<UIGiftPrefab>().SetGiftItem(GiftItemList[i]);
                // giftObj is captured by the lambda, so each button selects its own entry.
                giftObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    GiftClicked(giftObj.GetComponent<UIGiftPrefab>());
                });

                GiftObjList.Add(giftObj.GetComponent<UIGiftPrefab>());
            }

            if (GiftObjList.Count >= 1)
            {
                GiftClicked(GiftObjList[0]);
            }

            if (GiftItemList.Count == 0)
            {
                ShowNoPresentBoard();
            }
            else
            {
                HideNoPresentBoard();
            }
        }

        /// <summary>
        /// Clears the selection and any leftover result animations, and returns the slot animation
        /// to its idle interval of 0.5 before the gifts are rebuilt.
        /// </summary>
        public void InitGiftWindow()
        {
            SelectedGift = null;
            GiftBigLight.enabled = false;
            SlotAni.GetComponent<SpriteSwitcher>().Interval = 0.5f;
            JackpotAni.SetActive(false);
            JackpotAni2.SetActive(false);
            NormalAni.SetActive(false);
            GlowImage.gameObject.SetActive(false);
            CreateGifts();
            LocalizingText();
            for (int i = 0; i < RouletteList.Count; i++)
            {
                RouletteList[i].InitRoulette();
            }
        }

        public void GiftButtonClicked()
        {
            SoundManager.Instance.PlaySound(1, 16);
            if (SelectedGift == null)
                return;

            // set of max affinity
            if (UIAffinityTalk.Instance.NowCharInfo.Affinity >= 99)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(26019));
                return;
            }

            // IsActiveMaxThdam is set before the popup, so this warning appears once; a later
            // click goes on to send the gift.
            if (UIAffinityTalk.Instance.IsMaxAffinity && !UIAffinityTalk.Instance.IsActiveMaxThdam)
            {
                UIAffinityTalk.Instance.IsActiveMaxThdam = true;
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, UIAffinityTalk.Instance.OnClickGiftMaxAffinity, null, null);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(20208), Tables.Instance.GetString(1000));
                return;
            }

            // From here input is blocked and the slot sprite interval drops from 0.5 to 0.08 to
            // spin faster while the request is pending.
            LobbyManager.Instance.IsFrameAnimating = true;
            PopupControl.Instance.PopupCreation("AffinityBlockLevelPopup");
            UIAffinityTalk.Instance.RouletteBlock.SetActive(true);
            UIAffinityTalk.Instance.isBlockCharacter = true;

            GiftBigLight.enabled = true;
            SlotAni.GetComponent<SpriteSwitcher>().Interval = 0.08f;

            UIIndicator.Instance.Show(IndicatorState.Receiving);

            // A merged entry is sent as the ServerIndex of its last stacked item.
            HttpManager.Instance.CallAffinityGift(UIAffinityTalk.Instance.NowCharInfo.Definition.Index, SelectedGift.GiftItems[SelectedGift.GiftItems.Count - 1].ServerIndex);
        }

        public void ReceiveGiftInfo(int advantageNumber)
        {
            AdvantageNum = advantageNumber;

            // Unity's integer Random.Range excludes its maximum, so reel values here are 2, 3 or
            // 4.
            int[] numbers = new int[3];
            switch (advantageNumber)
            {
                // Result 1 gives two equal reels and a third that differs, for example 3, 3, 2.
                // The loop redraws until it gets a different value, which takes only a few tries
                // among three values.
                case 1:
                    int temp1 = UnityEngine.Random.Range(2, 5);
                    for (int i = 0; i < 2; i++)
                    {
                        numbers[i] = temp1;
                    }
                    while (true)
                    {
                        int temp2 = UnityEngine.Random.Range(2, 5);
                        if (temp2 != temp1)
                        {
                            numbers[2] = temp2;
                            break;
                        }
                    }
                    break;
                // Results 2 to 4 put the same value on all three reels. Any other value leaves
                // every reel at 0.
                case 2:
                case 3:
                case 4:
                    for (int i = 0; i < 3; i++)
                    {
                        numbers[i] = advantageNumber;
                    }
                    break;
            }

            for (int i = 0; i < RouletteList.Count; i++)
            {
                // Only the third reel gets true, and each reel receives its 1-based position.
                if (i == 2)
                {
                    RouletteList[i].PlayRouletteAni(numbers[i], i + 1, true);
                }
                else
                {
                    RouletteList[i].PlayRouletteAni(numbers[i], i + 1, false);
                }
            }
        }

        /// <summary>
        /// Each entry's highlight is updated by comparing it with the clicked entry, so exactly
        /// that entry is marked.
        /// </summary>
        public void GiftClicked(UIGiftPrefab selectGift)
        {
            SoundManager.Instance.PlaySound(1, 16);
            SelectedGift = selectGift;
            for (int i = 0; i < GiftObjList.Count; i++)
            {
                GiftObjList[i].SetSelectGift(GiftObjList[i] == selectGift);
            }

            // A bonus is shown only when the item's PlayerAdvantage equals the current character's
            // definition Index or is 1000. A JackpotPoint of 1 shows +100%; otherwise LuckyChance
            // is shown, so a LuckyChance of 30 gives "+30%".
            if (Tables.Instance.GetAffinityItem(SelectedGift.GiftItem.Index).PlayerAdvantage == UIAffinityTalk.Instance.NowCharInfo.Definition.Index || Tables.Instance.GetAffinityItem(SelectedGift.GiftItem.Index).PlayerAdvantage == 1000)
            {
                if (Tables.Instance.GetAffinityItem(SelectedGift.GiftItem.Index).JackpotPoint == 1)
                {
                    Probability.text = "+100%";
                }
                else
                {
                    Probability.text = "+" + Tables.Instance.GetAffinityItem(SelectedGift.GiftItem.Index).LuckyChance.ToString() + "%";
                }
            }
            else
            {
                Probability.text = "+0%";
            }
        }
    }
}
