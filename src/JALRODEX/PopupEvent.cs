/*
 * Shows a shop event popup from server data and, when it is closed, opens the next eligible event
 * popup. Activate fills prices and purchase ids for one- or two-product pages, or a progress gauge
 * and claim button for supply pages. The buttons then hand off to IAPManager or to an HTTP reward
 * request. PlayerPrefs entries keyed by the event index record whether the player hid an event,
 * and both next-event searches skip hidden ones. Closing destroys this popup and, unless relaying
 * is disabled, shows the next event or the other event popups.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    /// <summary>
    /// Numbered from 1 so that DisplayType values 1, 2 and 3 map to these. Any other value makes
    /// Activate fill nothing but still show the popup.
    /// </summary>
    public enum PopupEventDisplayType { SingleProduct = 1, DoubleProduct, SupplyProduct }

    public class PopupEvent : MonoBehaviour
    {
        /// <summary>
        /// An event's key is this prefix plus its index, for example popupEvent12. The stored int
        /// is PrefVisible or PrefInvisible.
        /// </summary>
        public const string PrefKey = "popupEvent";
        public const int PrefVisible = 1;
        public const int PrefInvisible = 0;

        [SerializeField] Image bgPopup;
        [SerializeField] Image eventPage;
        [SerializeField] Text[] price;
        [SerializeField] Button closeBtn;
        [SerializeField] Button purchaseBtn;

        [SerializeField] RectTransform invisibleToggleRoot;
        [SerializeField] Toggle invisibleToggle;
        [SerializeField] Text _invisibleToggleText;

        [SerializeField] Text _supplyButtonText;
        [SerializeField] Button _supplyButton;
        [SerializeField] Text _gaugeText;
        [SerializeField] Image _gaugeBar;

        private const int MaxPurchaseIdCount = 2;

        /// <summary>
        /// Index of the event on screen. Both searches return only events with a larger index. It
        /// stays 0 until Activate sets it.
        /// </summary>
        private int popupEventIndex;
        private int bannerSrl;

        bool[] didPurchaseButtonPush = new bool[MaxPurchaseIdCount];

        /// <summary>
        /// Defaults to true, so closing chains to the next popup unless DisableRelayPopup was
        /// called.
        /// </summary>
        private bool isRelayPopup = true;
        string[] purchaseId = new string[MaxPurchaseIdCount];


        void Awake()
        {
            // Starts hidden, and Activate shows it. Start runs only once the object is active, so
            // SetText runs after the first Activate rather than at load.
            gameObject.SetActive(false);

            if (bgPopup != null)
            {
                bgPopup.sprite = AssetBundleLoader.Instance.LoadSprite("iap_panel_popup");
                bgPopup.SetNativeSize();
            }
        }

        private void Start()
        {
            SetText();
        }

        public void Activate(ServerPopupEvent info)
        {
            switch ((PopupEventDisplayType)info.DisplayType)
            {
                case PopupEventDisplayType.SingleProduct:
                    price[0].text = Sharing.GetKindOfMoney() + string.Format("{0}", info.PurchasePrice[0]);
                    purchaseId[0] = info.PurchaseId[0];    
                    eventPage.sprite = AssetBundleLoader.Instance.LoadSprite(info.Path);
                    popupEventIndex = info.Index;
                    break;

                case PopupEventDisplayType.DoubleProduct:
                    // Reads indexes 0 and 1, so price, PurchasePrice and PurchaseId each need at
                    // least two entries. SingleProduct reads only index 0.
                    for (int i = 0; i < MaxPurchaseIdCount; ++i)
                    {
                        price[i].text = Sharing.GetKindOfMoney() + string.Format("{0}", info.PurchasePrice[i]);
                        purchaseId[i] = info.PurchaseId[i];                        
                    }
                    eventPage.sprite = AssetBundleLoader.Instance.LoadSprite(info.Path);
                    popupEventIndex = info.Index;
                    break;
                case PopupEventDisplayType.SupplyProduct:
                    eventPage.sprite = AssetBundleLoader.Instance.LoadSprite(info.Path);
                    popupEventIndex = info.Index;
                    bannerSrl = info.Desc;

                    var curCount = 0;
                    var maxCount = 0;
                    BannerManager.GetBannerValue(bannerSrl, out curCount, out maxCount);
                    SetGaugeBar(curCount, maxCount);
                    SetGaugeText(BannerManager.GetBannerGaugeText(bannerSrl));

                    // Claiming is possible only when the gauge is full and the item was not yet
                    // received. For 3 of 5, the button is disabled and the bar shows 0.6. For 5 of
                    // 5, it is enabled unless WasEventItemReceived is true, which disables it
                    // again.
                    if(curCount == maxCount)
                    {
                        EnableSupplyButton();
                    }
                    else
                    {
                        DisableSupplyButton();
                    }

                    if (BannerManager.WasEventItemReceived(bannerSrl) == true)
                    {
                        DisableSupplyButton();
                    }

                    break;
            }

            gameObject.SetActive(true);
        }

        public void pushedPurchase(int num)
        {
            // num selects the purchase slot, 0 or 1, that Activate filled.
            IAPManager.Instance.Purchase(purchaseId[num]);
        }

        public void OnSupplyClicked()
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);

            BannerManager.SetCurrentConfirmingPopupEvent(this);
            HttpManager.Instance.CallGetBannerReward(bannerSrl);
        }

        /// <summary>
        /// Scans Sharing.eventPopups in array order. It returns the first event that has display
        /// type 1 to 3, an index above the current one, and a pref that is missing or set to
        /// PrefVisible; otherwise it returns null. It takes the first match, not the smallest
        /// larger index. Example: with current index 3 and events 1, 5, 4 where 5 is hidden, 1
        /// fails the index test, 5 is skipped and 4 is returned.
        /// </summary>
        private ServerPopupEvent GetNextEvent()
        {
            ServerPopupEvent[] serverPopupEvents = Sharing.eventPopups;
            int eventPopupsCount = serverPopupEvents.Length;

            ServerPopupEvent resultEvent = null;
            ServerPopupEvent serverPopupEvent = null;
            string prefKey = string.Empty;
            for (int i = 0; i < eventPopupsCount; ++i)
            {
                serverPopupEvent = serverPopupEvents[i];
                prefKey = PrefKey + serverPopupEvent.Index.ToString();

                // 1 = SingleProduct: 단일상품(평소), 2 = DoubleProduct: 이중상품(평소), 3 = SupplyProduct: 지급상품(캠페인)
                bool isSingleProduct = (serverPopupEvent.DisplayType == (int)PopupEventDisplayType.SingleProduct);
                bool isDoubleProduct = (serverPopupEvent.DisplayType == (int)PopupEventDisplayType.DoubleProduct);
                bool isSupplyProduct = (serverPopupEvent.DisplayType == (int)PopupEventDisplayType.SupplyProduct);

                bool meetConditions = isSingleProduct || isDoubleProduct || isSupplyProduct;
                bool isNextPopup = meetConditions && (serverPopupEvent.Index > popupEventIndex);
                // A missing key counts as visible, so events the player never hid still qualify.
                if (PlayerPrefs.HasKey(prefKey))
                {
                    if (PlayerPrefs.GetInt(prefKey) == PopupEvent.PrefVisible && isNextPopup)
                    {
                        resultEvent = serverPopupEvent;
                        break;
                    }
                }
                else if (isNextPopup)
                {
                    resultEvent = serverPopupEvent;
                    break;
                }
            }

            return resultEvent;
        }

        public void DestroyPopup()
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.CloseWindow);

            // The next event is chosen from popupEventIndex before this object is destroyed. Both
            // branches below destroy it.
            ServerPopupEvent nextEvent = GetNextEvent();
            if (isRelayPopup == true)
            {
                if (nextEvent != null)
                {
                    Sharing.ShopPopupEventWithEvent(nextEvent, true, true);
                }
                else
                {
                    Sharing.ShowOtherEventPopup();
                }

                Destroy(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        public void DestroyPopupForSupply()
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.CloseWindow);

            // Same flow as DestroyPopup, but only a supply event can follow.
            ServerPopupEvent nextEvent = GetNextSupplyEvent();
            if (isRelayPopup == true)
            {
                if (nextEvent != null)
                {
                    Sharing.ShopPopupEventWithEvent(nextEvent, true, true);
                }
                else
                {
                    Sharing.ShowOtherEventPopup();
                }

                Destroy(this.gameObject);
            }
            else
            {
                Destroy(this.gameObject);
            }
        }

        private ServerPopupEvent GetNextSupplyEvent()
        {
            ServerPopupEvent[] serverPopupEvents = Sharing.eventPopups;
            int eventPopupsCount = serverPopupEvents.Length;

            ServerPopupEvent resultEvent = null;
            ServerPopupEvent serverPopupEvent = null;
            string prefKey = string.Empty;
            for (int i = 0; i < eventPopupsCount; ++i)
            {
                serverPopupEvent = serverPopupEvents[i];
                prefKey = PrefKey + serverPopupEvent.Index.ToString();

                // Only SupplyProduct events with a larger index qualify. The pref test is the same
                // as in GetNextEvent.
                bool isNextPopup = (serverPopupEvent.Index > popupEventIndex)
                    && (serverPopupEvent.DisplayType == (int)PopupEventDisplayType.SupplyProduct);
                if (PlayerPrefs.HasKey(prefKey))
                {
                    if (PlayerPrefs.GetInt(prefKey) == PopupEvent.PrefVisible && isNextPopup)
                    {
                        resultEvent = serverPopupEvent;
                        break;
                    }
                }
                else if (isNextPopup)
                {
                    resultEvent = serverPopupEvent;
                    break;
                }
            }

            return resultEvent;
        }

        public void ToggledCheck()
        {
            // Unchecking does nothing, so a hide already written stays in PlayerPrefs.
            if (invisibleToggle.isOn)
            {
                NeverShowAgain();
            }
        }

        public void NeverShowAgain()
        {
            invisibleToggle.isOn = true;
            // After this write, both searches skip this event.
            PlayerPrefs.SetInt(PrefKey + popupEventIndex.ToString(), PrefInvisible);
            // Invoke looks the method up by name, so renaming DestroyPopup would stop this delayed
            // close.
            Invoke("DestroyPopup", 0.3f);
        }

        public void ShowInvisibleButton()
        {
            if (null != invisibleToggleRoot)
            {
                invisibleToggleRoot.gameObject.SetActive(true);
            }
        }

        public void HideInvisibleButton()
        {
            if (null != invisibleToggleRoot)
            {
                invisibleToggleRoot.gameObject.SetActive(false);
            }
        }

        public void EnableRelayPopup()
        {
            isRelayPopup = true;
        }

        public void DisableRelayPopup()
        {
            isRelayPopup = false;
        }

        public void SetGaugeText(string text)
        {
            _gaugeText.text = text;
        }

        public void SetGaugeBar(int cur, int max)
        {
            // Uses float division: 3 of 4 gives 0.75, and values above max clamp to 1. A max of 0
            // does not throw.
            _gaugeBar.fillAmount = Mathf.Clamp01((float)cur / max);
        }

        public void EnableSupplyButton()
        {
            _supplyButton.interactable = true;
        }

        public void DisableSupplyButton()
        {
            _supplyButton.interactable = false;
        }

        public void SetFont()
        {
            var font = ControlTower.Instance.GetFont(LangSettings.Current);

            if (null != _supplyButtonText)
            {
                _supplyButtonText.font = font;
            }

            if (null != _gaugeText)
            {
                _gaugeText.font = font;
            }
        }

        public void SetText()
        {
            // _supplyButtonText is checked for null here, while _invisibleToggleText must be
            // assigned.
            SetFont();

            if (null != _supplyButtonText)
            {
                _supplyButtonText.text = Tables.Instance.GetString(29069);
            }
            _invisibleToggleText.text = Tables.Instance.GetString(29996);
        }
    }
}
