/*
 * Shows a popup for one achievement reward, with an icon, a name, a count and a button that either
 * claims the reward or dismisses the popup. Init relies on Awake having already cached the popup's
 * RectTransform. It casts the raw reward type to CommonRewardType and uses per-type helpers to
 * pick the icon's item index, sprite name, displayed name and whether class and grade badges
 * appear. It then positions the popup and styles the button. The receive flag and collection index
 * stored by Init, together with the callback from SetReceiveReward, decide what a button click
 * does.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class StageAchievementRewardPopup : MonoBehaviour
    {
        /// <summary>
        /// Pixel size handed to Items.CreateItem for the reward icon.
        /// </summary>
        const int ItemSizeWidth = 48;
        const int ItemSizeHeight = 48;

        //------------------------------------------------------------------------------------------
        // Inspector
        //------------------------------------------------------------------------------------------

        [SerializeField]
        Button _rewardButton;

        [SerializeField]
        Text _rewardButtonTitle;

        [SerializeField]
        Text _itemName;

        [SerializeField]
        Text _itemCount;

        [SerializeField]
        RectTransform _itemPosition;

        [SerializeField]
        RectTransform _positionOffset;

        /// <summary>
        /// Class icon and grade badge placement and scale are applied to every created icon, even
        /// for reward types whose badges are hidden.
        /// </summary>
        [SerializeField]
        Vector2 _classIconPosition;

        [SerializeField]
        float _classIconScale;

        [SerializeField]
        Vector2 _itemGradePosition;

        [SerializeField]
        float _itemGradeScale;

        /// <summary>
        /// Cached in Awake; Init writes anchoredPosition through it, so Init must not run before
        /// Awake.
        /// </summary>
        RectTransform _rectTransform = null;

        /// <summary>
        /// Set by Init; chooses the button title, the button sprite and the branch taken on click.
        /// </summary>
        bool _canRewardReceive = false;

        /// <summary>
        /// Passed back unchanged to the receive callback, so the caller can tell which reward was
        /// claimed.
        /// </summary>
        int _collectionIndex = 0;

        /// <summary>
        /// Null until SetReceiveReward is called.
        /// </summary>
        System.Action<int> _callReceiveReward = null;

        /// <summary>
        /// Used only on the dismiss path of a click, to close the popup through its owner.
        /// </summary>
        UIAchievementProgress _uiAchievementProgress = null;

        //------------------------------------------------------------------------------------------
        // External APIs
        //------------------------------------------------------------------------------------------

        public RectTransform RectTransform
        {
            get
            {
                return _rectTransform;
            }
        }

        /// <summary>
        /// resType is cast to CommonRewardType for every lookup; itemIndex means an item, shop or
        /// profile icon row depending on that type, and is ignored for the currency and potion
        /// types.
        /// </summary>
        public void Init(Vector2 showPosition, int collectionIndex, int resType, int itemIndex, int itemCount,
            bool canRewardReceive, UIAchievementProgress uiAchievementProgress)
        {
            _uiAchievementProgress = uiAchievementProgress;

            // The icon is created under _itemPosition; non-Item rewards pass item index 0 together
            // with a sprite name, while Item passes its own index with an empty sprite name.
            var uiItem = Items.CreateItem(GetItemIndex((CommonRewardType)resType, itemIndex),
                ItemSizeWidth, ItemSizeHeight, _itemPosition, true, true,
                GetIconSpriteName((CommonRewardType)resType, itemIndex));

            var rectTransform = uiItem.GetComponent<RectTransform>();
            MyDebugHelper.Reset(rectTransform, true);

            // Class and grade badges are shown only for CommonRewardType.Item and hidden for the
            // other listed types.
            ShowOrHideItemClass(uiItem, (CommonRewardType)resType);
            ShowOrHideItemGrade(uiItem, (CommonRewardType)resType);

            uiItem.SetClassIconPosition(_classIconPosition.x, _classIconPosition.y);
            uiItem.SetClassIconScale(_classIconScale);

            uiItem.SetItemGradePosition(_itemGradePosition.x, _itemGradePosition.y);
            uiItem.SetItemGradeScale(_itemGradeScale);

            // The new position is showPosition minus the offset's anchoredPosition: showPosition
            // (200, 100) with an offset at (30, -20) gives (170, 120).
            Vector2 position = -1 * _positionOffset.anchoredPosition + showPosition;
            _rectTransform.anchoredPosition = position;

            _itemName.text = GetItemName((CommonRewardType)resType, itemIndex);
            // The count gets an x prefix, so 5 becomes x5.
            _itemCount.text = "x" + itemCount;

            _collectionIndex = collectionIndex;

            _canRewardReceive = canRewardReceive;

            // Both the title text and the button sprite follow the receive flag.
            SetButtonTitle(_canRewardReceive);

            SetButtonSprite(_canRewardReceive);
        }

        /// <summary>
        /// Reads the title from the string table by one of two fixed ids, chosen by the flag.
        /// </summary>
        void SetButtonTitle(bool canRewardReceive)
        {
            if (canRewardReceive == true)
            {
                _rewardButtonTitle.text = Tables.Instance.GetString(29069);
            }
            else
            {
                _rewardButtonTitle.text = Tables.Instance.GetString(1016);
            }
        }

        /// <summary>
        /// Loads one of two button sprites through AssetBundleLoader, chosen by the same flag.
        /// </summary>
        void SetButtonSprite(bool canRewardReceive)
        {
            if (canRewardReceive == true)
            {
                _rewardButton.image.sprite = AssetBundleLoader.Instance.LoadSprite("common_btn1");
            }
            else
            {
                _rewardButton.image.sprite = AssetBundleLoader.Instance.LoadSprite("common_btn4");
            }
        }

        /// <summary>
        /// Only Item rewards pass a real item index into Items.CreateItem; every other type,
        /// including unlisted values, yields 0.
        /// </summary>
        int GetItemIndex(CommonRewardType rewardType, int itemIndex)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold:
                case CommonRewardType.Crystal:
                case CommonRewardType.HonorPoint:
                case CommonRewardType.StagePotion:
                case CommonRewardType.PvpPotion:
                case CommonRewardType.AffinityPotion:
                    return 0;
                case CommonRewardType.Item:
                    return itemIndex;
                case CommonRewardType.Gacha:
                    return 0;
                case CommonRewardType.CharacterIcon:
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Values outside the listed cases call neither method, leaving the icon's class badge as
        /// it was created.
        /// </summary>
        void ShowOrHideItemClass(UIItem uiItem, CommonRewardType rewardType)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold:
                case CommonRewardType.Crystal:
                case CommonRewardType.HonorPoint:
                case CommonRewardType.StagePotion:
                case CommonRewardType.PvpPotion:
                case CommonRewardType.AffinityPotion:
                case CommonRewardType.Gacha:
                case CommonRewardType.CharacterIcon:
                    uiItem.HideItemClass();
                    break;
                case CommonRewardType.Item:
                    uiItem.ShowItemClass();
                    break;
            }
        }

        /// <summary>
        /// Same split as for the class badge: only Item shows the grade, and unlisted values call
        /// neither method.
        /// </summary>
        void ShowOrHideItemGrade(UIItem uiItem, CommonRewardType rewardType)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold:
                case CommonRewardType.Crystal:
                case CommonRewardType.HonorPoint:
                case CommonRewardType.StagePotion:
                case CommonRewardType.PvpPotion:
                case CommonRewardType.AffinityPotion:
                case CommonRewardType.Gacha:
                case CommonRewardType.CharacterIcon:
                    uiItem.HideItemGrade();
                    break;
                case CommonRewardType.Item:
                    uiItem.ShowItemGrade();
                    break;
            }
        }

        /// <summary>
        /// Currency and potion types map to fixed sprite names, with PvpPotion and AffinityPotion
        /// sharing one. Gacha and CharacterIcon read a path from the shop or profile icon table row
        /// for itemIndex. Item and unlisted values return an empty string.
        /// </summary>
        string GetIconSpriteName(CommonRewardType rewardType, int itemIndex)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold:
                    return "shop_icon_gold1";
                case CommonRewardType.Crystal:
                    return "shop_icon_crystal1";
                case CommonRewardType.HonorPoint:
                    return "topmenu_goods_honor_size100";
                case CommonRewardType.StagePotion:
                    return "shop_icon_bp1";
                case CommonRewardType.PvpPotion:
                    return "quest_pvp_potion";
                case CommonRewardType.AffinityPotion:
                    return "quest_pvp_potion";
                case CommonRewardType.Item:
                    return string.Empty;
                case CommonRewardType.Gacha:
                    {
                        TRShop table = Tables.Instance.GetShop(itemIndex);
                        return table.ItemPath;
                    }
                case CommonRewardType.CharacterIcon:
                    {
                        TRProfileIcon table = Tables.Instance.GetProfileIcon(itemIndex);
                        return table.Path;
                    }
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The six currency and potion types ask Items.GetRewardName with index 0. Item and Gacha
        /// read names from the item or shop table row for itemIndex, and CharacterIcon uses a fixed
        /// string id. Unlisted values return an empty string.
        /// </summary>
        string GetItemName(CommonRewardType rewardType, int itemIndex)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold:
                    return Items.GetRewardName(rewardType, 0);
                case CommonRewardType.Crystal:
                    return Items.GetRewardName(rewardType, 0);
                case CommonRewardType.HonorPoint:
                    return Items.GetRewardName(rewardType, 0);
                case CommonRewardType.StagePotion:
                    return Items.GetRewardName(rewardType, 0);
                case CommonRewardType.PvpPotion:
                    return Items.GetRewardName(rewardType, 0);
                case CommonRewardType.AffinityPotion:
                    return Items.GetRewardName(rewardType, 0);
                case CommonRewardType.Item:
                    {
                        TRItemFoundation table = Tables.Instance.GetItem(itemIndex);
                        return table.Name;
                    }
                case CommonRewardType.Gacha:
                    {
                        TRShop table = Tables.Instance.GetShop(itemIndex);
                        return table.ItemName;
                    }
                case CommonRewardType.CharacterIcon:
                    return GetStringFromTable(360);
                default:
                    return string.Empty;
            }
        }

        string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }

        /// <summary>
        /// Replaces any earlier callback; the int it receives is the collection index stored by
        /// Init.
        /// </summary>
        public void SetReceiveReward(System.Action<int> action)
        {
            _callReceiveReward = action;
        }

        /// <summary>
        /// When the reward is claimable, the click invokes the callback with the stored collection
        /// index and leaves the popup open; if no callback has been set, the click does nothing.
        /// Otherwise it asks the owning UIAchievementProgress to close its reward popup, then
        /// destroys this object.
        /// </summary>
        public void OnRewardButtonClicked()
        {
            if (_canRewardReceive == true)
            {
                if (_callReceiveReward != null)
                {
                    _callReceiveReward(_collectionIndex);
                }
            }
            else
            {
                _uiAchievementProgress.CloseRewwardPopup();
                Destroy(gameObject);
            }
        }


        //------------------------------------------------------------------------------------------
        // MonoBehaviour
        //------------------------------------------------------------------------------------------
        void Awake()
        {
            // Cached here so that Init can position the popup through it.
            _rectTransform = GetComponent<RectTransform>();
        }

        void Start()
        {

        }

        void Update()
        {

        }
    }
}
