/*
 * Fills and runs a crafting popup for one TRBlacksmith recipe. SetBlacksmithPopup must run first.
 * It stores the recipe, fills the name, icon, description and stat rows by result type, and works
 * out material amounts: scaled by the material event ratio for items, never for costumes. It then
 * picks the layout that matches the material count, sets the create button and shows the popup.
 * CheckBlacksmithBonusEvent shares _materialUsageRatio and the cost text with it. CreateBtnClicked
 * later reads TargetBlacksmith and isAbleToBlacksmith, checks currency and materials, then either
 * asks to confirm a free costume or sends the craft request. Disabling the popup destroys the
 * result icon objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace JALRODEX {
    public class UIBlacksmithPopup : MonoBehaviour {
        /// <summary>
        /// Width and height, 120 by 120, handed to UIBlacksmith.SetItemIconAndGrade when it builds
        /// the result icon under _resultItemRoot.
        /// </summary>
        private const int ResultItemWidth = 120;
        private const int ResultItemHeight = 120;

        /// <summary>
        /// Recipe shown by the popup, set in SetBlacksmithPopup and read again by ShowItemOptions,
        /// CheckBlacksmithBonusEvent, CreateBtnClicked and OnCreateFreeCostume, so none of those
        /// may run before it.
        /// </summary>
        private TRBlacksmith TargetBlacksmith;
        /// <summary>
        /// Set only for weapon, armor, accessory and jewel results; costume results fill
        /// TargetCostume instead, and neither field is cleared when the other kind is shown.
        /// </summary>
        private TRItemFoundation TargetItem;
        private TRCostume TargetCostume;

        public Text ResultItemName;
        public Image ResultItemIcon;
        public Image ResultItemGrade;
        public Text ResultDescTitleText;
        public Text ResultDesc;

        public Image CostIcon;
        public Text CostValue;
        public Text AlreadyText;

        public Text Status1Text;
        public Text Status1Value;
        public Text Status2Text;
        public Text Status2Value;

        /// <summary>
        /// Three alternative material layouts for one, three or four materials; SetBlacksmithPopup
        /// activates one and hides the other two when the count is one of those.
        /// </summary>
        public GameObject MaterialType1;
        public GameObject MaterialType3;
        public GameObject MaterialType4;

        public GameObject Status1BG;
        public GameObject Status2BG;

        public Button CreateBtn;
        public Button CloseBtn;

        /// <summary>
        /// Rebuilt from the recipe on every SetBlacksmithPopup call and cleared at its start, so
        /// materials of the previous recipe never carry over.
        /// </summary>
        private List<BlacksmithMaterial> MaterialList = new List<BlacksmithMaterial>();
        private Item _blacksmithItem;
        /// <summary>
        /// Result of the active layout's SetMaterials; CreateBtnClicked refuses a paid craft while
        /// it is false. It keeps its previous value when the material count is not 1, 3 or 4.
        /// </summary>
        private bool isAbleToBlacksmith;

        /// <summary>
        /// Kept so OnCreateFreeCostume and OnCancelFreeCostume can destroy the confirmation popup
        /// they answer.
        /// </summary>
        private CommonPopup _freeCostumePopup;

        //For localizing
        [SerializeField]
        private UIBlacksmithDesc _descWindow;
        [SerializeField]
        private Text _buttonName;
        [SerializeField]
        private Text _optionText;
        [SerializeField]
        private Text _optionDesc;
        [SerializeField]
        private Image[] _optionGradeIcon;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private RectTransform _resultItemRoot;

        // For costume event
        [SerializeField]
        private Text _originalCostValue;
        [SerializeField]
        private Image _strikethrough;
        /// <summary>
        /// Multiplier applied to every material amount. 1 means no discount. It is set by a
        /// material bonus event and reset to 1 when no such event is active.
        /// </summary>
        private float _materialUsageRatio = 1;
        [SerializeField]
        private Image _materialEventIcon;
        [SerializeField]
        private Text _materialEventValueText;
        [SerializeField]
        private Image _costEventIcon;
        [SerializeField]
        private GameObject _eventFlag;
        [SerializeField]
        private Text _eventText;

        private void Awake() {
        }

        /// <summary>
        /// Runs whenever the popup is hidden, for example by ExitBtnClicked, so the next
        /// SetBlacksmithPopup starts with an empty _resultItemRoot.
        /// </summary>
        private void OnDisable() {
            ClearResultItem();
        }

        public void SetBlacksmithPopup(TRBlacksmith target) {
            // Both buttons are enabled again here because CreateBtnClicked disables them while a
            // request or confirmation is pending; any open material description is hidden as well.
            CreateBtn.enabled = true;
            CloseBtn.enabled = true;
            _descWindow.gameObject.SetActive(false);
            MaterialList.Clear();

            LocalizingText();
            TargetBlacksmith = target;
            // The as-cast gives null if the found object is not an Item.
            _blacksmithItem = Items.Instance.Find(TargetBlacksmith.Index) as Item;

            // Becomes false only for a costume the player already owns, which later locks the
            // create button and shows AlreadyText in place of the price.
            bool isItAbleToMake = true;
            switch ((UIBlacksmith.FactorState)TargetBlacksmith.ResultType) {
                case UIBlacksmith.FactorState.Weapon:
                case UIBlacksmith.FactorState.Armor:
                case UIBlacksmith.FactorState.Accessory:
                    // The cast to TRItem is what exposes MainEffects for the stat rows.
                    TargetItem = Tables.Instance.GetItem(TargetBlacksmith.ResultIndex);
                    var item = TargetItem as TRItem;

                    UIBlacksmith.SetItemIconAndGrade((UIBlacksmith.FactorState)TargetBlacksmith.ResultType, _resultItemRoot, ResultItemWidth, ResultItemHeight, TargetBlacksmith.ResultIndex, string.Empty);

                    ResultItemName.text = item.Name;
                    ResultDesc.text = item.Desc;

                    // The effect count decides whether the second stat row is visible before the
                    // rows are filled.
                    AdjustStatusValues((UIBlacksmith.FactorState)TargetBlacksmith.ResultType, item.MainEffects.Length);
                    SetStatusValues(item.MainEffects);

                    break;

                case UIBlacksmith.FactorState.Costume:
                    // An owned costume is still fully displayed; only the create button is locked
                    // further down.
                    if (Sharing.IsExistCostume(TargetBlacksmith.ResultIndex)) {
                        isItAbleToMake = false;
                    }

                    TargetCostume = Tables.Instance.GetCostume(TargetBlacksmith.ResultIndex);

                    // Costumes pass index 0 and their icon name, while items pass their result
                    // index and an empty icon name.
                    UIBlacksmith.SetItemIconAndGrade((UIBlacksmith.FactorState)TargetBlacksmith.ResultType, _resultItemRoot, ResultItemWidth, ResultItemHeight, 0, TargetCostume.Icon);

                    // Costume name and description come from the string table by index, while
                    // items carry their text directly.
                    ResultItemName.text = GetStringFromTable(TargetCostume.NameIndex);
                    ResultDesc.text = GetStringFromTable(TargetCostume.DescIndex);

                    AdjustStatusValues((UIBlacksmith.FactorState)TargetBlacksmith.ResultType, TargetCostume.MainEffects.Length);
                    SetStatusValues(TargetCostume.MainEffects);

                    break;

                case UIBlacksmith.FactorState.Jewel:
                    TargetItem = Tables.Instance.GetItem(TargetBlacksmith.ResultIndex);

                    UIBlacksmith.SetItemIconAndGrade((UIBlacksmith.FactorState)TargetBlacksmith.ResultType, _resultItemRoot, ResultItemWidth, ResultItemHeight, TargetBlacksmith.ResultIndex, string.Empty);

                    ResultItemName.text = TargetItem.Name;
                    ResultDesc.text = TargetItem.Desc;

                    // Jewels pass zero effects, which hides both stat rows; SetStatusValues is not
                    // called, so the hidden rows keep their previous text.
                    AdjustStatusValues((UIBlacksmith.FactorState)TargetBlacksmith.ResultType, 0);
                    break;
            }

            // Cost type 0 shows the gold icon and 1 the crystal icon; any other type leaves the
            // previous sprite in place.
            if (TargetBlacksmith.BlacksmithCostType == 0) {
                CostIcon.sprite = AssetBundleLoader.Instance.LoadSprite("common_gold");
            } else if (TargetBlacksmith.BlacksmithCostType == 1) {
                CostIcon.sprite = AssetBundleLoader.Instance.LoadSprite("common_crystal");
            }

            // N0 adds group separators in the current culture, e.g. 12500 becomes "12,500" in
            // English; a cost event or a free costume may overwrite this text below.
            CostValue.text = TargetBlacksmith.BlacksmithCost.ToString("N0");

            // Every handled result type overwrites ratio below; this start value only stays for an
            // unhandled type.
            float ratio = _materialUsageRatio;
            switch ((UIBlacksmith.FactorState)TargetBlacksmith.ResultType) {
                case UIBlacksmith.FactorState.Weapon:
                case UIBlacksmith.FactorState.Armor:
                case UIBlacksmith.FactorState.Accessory:
                case UIBlacksmith.FactorState.Jewel:
                    // Refreshes _materialUsageRatio from the current material event before it is
                    // read, and updates the cost text and event badges.
                    CheckBlacksmithBonusEvent();
                    ratio = _materialUsageRatio;
                    break;

                // Blacksmith event only applies for items
                case UIBlacksmith.FactorState.Costume:
                    // Costume amounts and cost are never discounted here, so the badges are
                    // cleared; _materialUsageRatio itself is left as it was.
                    HideEventFlags();

                    CheckFreeCostume();

                    ratio = 1f; // Costumes don't get discounts
                    break;
            }

            BlacksmithMaterial tempMaterial = new BlacksmithMaterial();
            tempMaterial.MaterialIndex = TargetBlacksmith.Material1Index;
            tempMaterial.MaterialType = TargetBlacksmith.Material1Type;
            // Amounts round up, e.g. 7 * 0.8 = 5.6 needs 6, so a positive ratio never drops a need
            // to zero. The first material is always added; materials 2 to 4 only when their index
            // is not 0.
            tempMaterial.MaterialAmount = Mathf.CeilToInt(TargetBlacksmith.Material1Amount * ratio);
            MaterialList.Add(tempMaterial);

            if (TargetBlacksmith.Material2Index != 0) {
                tempMaterial = new BlacksmithMaterial();
                tempMaterial.MaterialIndex = TargetBlacksmith.Material2Index;
                tempMaterial.MaterialType = TargetBlacksmith.Material2Type;
                tempMaterial.MaterialAmount = Mathf.CeilToInt(TargetBlacksmith.Material2Amount * ratio);
                MaterialList.Add(tempMaterial);
            }
            if (TargetBlacksmith.Material3Index != 0) {
                tempMaterial = new BlacksmithMaterial();
                tempMaterial.MaterialIndex = TargetBlacksmith.Material3Index;
                tempMaterial.MaterialType = TargetBlacksmith.Material3Type;
                tempMaterial.MaterialAmount = Mathf.CeilToInt(TargetBlacksmith.Material3Amount * ratio);
                MaterialList.Add(tempMaterial);
            }
            if (TargetBlacksmith.Material4Index != 0) {
                tempMaterial = new BlacksmithMaterial();
                tempMaterial.MaterialIndex = TargetBlacksmith.Material4Index;
                tempMaterial.MaterialType = TargetBlacksmith.Material4Type;
                tempMaterial.MaterialAmount = Mathf.CeilToInt(TargetBlacksmith.Material4Amount * ratio);
                MaterialList.Add(tempMaterial);
            }

            // Same test as in CreateBtnClicked; it is passed to SetMaterials together with the
            // list.
            bool isProcessingFreeCostume = UserGoodsInfo.FreeCostumeCount > 0 && UIBlacksmith.Instance.IsCostumePage();

            // Counts 1, 3 and 4 each have a layout; any other count, such as 2, leaves all three
            // layouts and isAbleToBlacksmith as they were.
            switch (MaterialList.Count) {
                case 1:
                    MaterialType1.SetActive(true);
                    MaterialType3.SetActive(false);
                    MaterialType4.SetActive(false);
                    isAbleToBlacksmith = MaterialType1.GetComponent<UIBlacksmithMaterialType>().SetMaterials(MaterialList, isProcessingFreeCostume);
                    break;

                case 3:
                    MaterialType1.SetActive(false);
                    MaterialType3.SetActive(true);
                    MaterialType4.SetActive(false);
                    isAbleToBlacksmith = MaterialType3.GetComponent<UIBlacksmithMaterialType>().SetMaterials(MaterialList, isProcessingFreeCostume);
                    break;

                case 4:
                    MaterialType1.SetActive(false);
                    MaterialType3.SetActive(false);
                    MaterialType4.SetActive(true);
                    isAbleToBlacksmith = MaterialType4.GetComponent<UIBlacksmithMaterialType>().SetMaterials(MaterialList, isProcessingFreeCostume);
                    break;

                default:
                    break;
            }

            // Uses interactable rather than enabled, so the locked button is drawn in its disabled
            // state.
            if (isItAbleToMake) {
                CreateBtn.interactable = true;

                CostIcon.gameObject.SetActive(true);
                _buttonName.gameObject.SetActive(true);
                CostValue.gameObject.SetActive(true);
                AlreadyText.gameObject.SetActive(false);
            } else {
                CreateBtn.interactable = false;

                CostIcon.gameObject.SetActive(false);
                _buttonName.gameObject.SetActive(false);
                CostValue.gameObject.SetActive(false);
                AlreadyText.gameObject.SetActive(true);
            }

            // Runs after TargetBlacksmith is set, since it looks the result up again by its index.
            ShowItemOptions();

            // Shown last, once every field has been filled.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Index 0 fills the first row and every later index fills the second, so a third effect
        /// would overwrite the second row. HP, ATK and DEF show Base cut to an int, so 152.9 shows
        /// 152. Critical chance is a fraction shown as a percent, so 0.155 becomes 15%. Any other
        /// stat type leaves the value text untouched and gets an empty label.
        /// </summary>
        private void SetStatusValues(ItemMainEffect[] mainEffects) {
            for (int i = 0; i < mainEffects.Length; i++) {
                ItemMainEffect effect = mainEffects[i];
                if (i == 0) {
                    switch (effect.Type) {
                        case StatusType.Hitpoint:
                        case StatusType.Attack:
                        case StatusType.Defense:
                            Status1Value.text = ((int)effect.Base).ToString();
                            break;

                        case StatusType.CriticalProb:
                            int value1 = (int)(effect.Base * 100);
                            Status1Value.text = value1.ToString() + "%";
                            break;
                    }
                    Status1Text.text = GetStatusString(effect.Type);
                } else {
                    switch (effect.Type) {
                        case StatusType.Hitpoint:
                        case StatusType.Attack:
                        case StatusType.Defense:
                            Status2Value.text = ((int)effect.Base).ToString();
                            break;

                        case StatusType.CriticalProb:
                            int value2 = (int)(effect.Base * 100);
                            Status2Value.text = value2.ToString() + "%";
                            break;
                    }
                    Status2Text.text = GetStatusString(effect.Type);
                }
            }
        }

        /// <summary>
        /// Weapon, armor, accessory and costume show the first row and hide the second only when
        /// there is exactly one effect; jewels hide both rows.
        /// </summary>
        private void AdjustStatusValues(UIBlacksmith.FactorState resultType, int mainEffectLength) {
            switch (resultType) {
                case UIBlacksmith.FactorState.Weapon:
                case UIBlacksmith.FactorState.Armor:
                case UIBlacksmith.FactorState.Accessory:
                    Status1BG.SetActive(true);
                    Status1Text.gameObject.SetActive(true);
                    Status1Value.gameObject.SetActive(true);
                    if (mainEffectLength == 1) {
                        Status2BG.gameObject.SetActive(false);
                        Status2Text.gameObject.SetActive(false);
                        Status2Value.gameObject.SetActive(false);
                    } else {
                        Status2BG.gameObject.SetActive(true);
                        Status2Text.gameObject.SetActive(true);
                        Status2Value.gameObject.SetActive(true);
                    }
                    break;

                case UIBlacksmith.FactorState.Costume:
                    Status1BG.SetActive(true);
                    Status1Text.gameObject.SetActive(true);
                    Status1Value.gameObject.SetActive(true);
                    if (mainEffectLength == 1) {
                        Status2BG.gameObject.SetActive(false);
                        Status2Text.gameObject.SetActive(false);
                        Status2Value.gameObject.SetActive(false);
                    } else {
                        Status2BG.gameObject.SetActive(true);
                        Status2Text.gameObject.SetActive(true);
                        Status2Value.gameObject.SetActive(true);
                    }
                    break;

                case UIBlacksmith.FactorState.Jewel:
                    Status1BG.SetActive(false);
                    Status1Text.gameObject.SetActive(false);
                    Status1Value.gameObject.SetActive(false);
                    Status2BG.SetActive(false);
                    Status2Text.gameObject.SetActive(false);
                    Status2Value.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Unity defers Destroy to the end of the frame, so childCount stays the same during the
        /// loop and every child is reached. Nothing happens when _resultItemRoot is unset.
        /// </summary>
        private void ClearResultItem() {
            if (null == _resultItemRoot) {
                return;
            }

            for (int i = 0; i < _resultItemRoot.childCount; ++i) {
                Destroy(_resultItemRoot.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// One requirement built from a recipe's MaterialN fields; MaterialAmount already holds the
        /// amount scaled and rounded up by SetBlacksmithPopup.
        /// </summary>
        public class BlacksmithMaterial {
            public int MaterialIndex = 0;
            public int MaterialType = 0;
            public int MaterialAmount = 0;
        }

        /// <summary>
        /// Short labels for the stat rows; an unknown type gives an empty label.
        /// </summary>
        private string GetStatusString(StatusType statusType) {
            switch (statusType) {
                case StatusType.Hitpoint:
                    return "HP";

                case StatusType.Attack:
                    return "ATK";

                case StatusType.Defense:
                    return "DEF";

                case StatusType.CriticalProb:
                    return "CRI";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Localize Text
        /// </summary>
        public void LocalizingText() {
            // Fonts are set before the texts, so the new strings render in the current language's
            // font.
            SetFont();
            _buttonName.text = GetStringFromTable(239);
            _optionText.text = GetStringFromTable(29013);
            AlreadyText.text = GetStringFromTable(29054);

            ResultDescTitleText.text = GetStringFromTable(1011);
            _title.text = GetStringFromTable(500205);
        }

        private void SetFont() {
            // One font for the current LangSettings language, fetched from ControlTower, is
            // applied to the popup's labels.
            Font _targetFont = ControlTower.Instance.GetFont(LangSettings.Current);
            _buttonName.font = _targetFont;
            _optionText.font = _targetFont;
            _optionDesc.font = _targetFont;
            _title.font = _targetFont;
            ResultItemName.font = _targetFont;
            ResultDescTitleText.font = _targetFont;
            ResultDesc.font = _targetFont;
            CostValue.font = _targetFont;
            AlreadyText.font = _targetFont;
            Status1Text.font = _targetFont;
            Status1Value.font = _targetFont;
            Status2Text.font = _targetFont;
            Status2Value.font = _targetFont;
        }

        /// <summary>
        /// Every localized string in the popup is read through this lookup in Tables.
        /// </summary>
        private string GetStringFromTable(int index) {
            return Tables.Instance.GetString(index);
        }

        /// <summary>
        /// Hiding the popup triggers OnDisable, which clears the result icon.
        /// </summary>
        public void ExitBtnClicked() {
            LobbyManager.Instance.TopInfo.Show(true);
            LobbyManager.Instance.TopInfo.TopBlockActive(false);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A paid craft checks currency, then materials, and stops with a message popup on the
        /// first failure. It then locks the buttons and either asks to confirm a free costume or
        /// sends the craft request directly.
        /// </summary>
        public void CreateBtnClicked() {
            // A free costume skips the currency and material checks.
            bool isCreatingFreeCostume = UserGoodsInfo.FreeCostumeCount > 0 && UIBlacksmith.Instance.IsCostumePage();

            if (!isCreatingFreeCostume) {
                long blacksmithCost = TargetBlacksmith.BlacksmithCost;

                // The cost discount is recomputed with the same formula CheckBlacksmithBonusEvent
                // displays, e.g. 1000 at 0.7 needs 700, so the check matches the shown price.
                TREvent tr = LobbyManager.GetAvailableBonusEvent(SpecialEventType.BlacksmithCost);
                if (null != tr) {
                    int originalCost = TargetBlacksmith.BlacksmithCost;
                    float eventValue = tr.EventValue;
                    int discountedCost = Mathf.CeilToInt(originalCost * eventValue);
                    blacksmithCost = discountedCost;
                }

                // Currency is checked before materials, so a player short on both sees the
                // currency message.
                if (TargetBlacksmith.BlacksmithCostType == 0) {
                    if (UserGoodsInfo.Gold < blacksmithCost) {
                        PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                        CommonPopup.Instance.SetText(GetStringFromTable(26008));
                        return;
                    }
                } else if (TargetBlacksmith.BlacksmithCostType == 1) {
                    if (UserGoodsInfo.Crystal < blacksmithCost) {
                        PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                        CommonPopup.Instance.SetText(GetStringFromTable(26016));
                        return;
                    }
                }

                if (!isAbleToBlacksmith) {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                    CommonPopup.Instance.SetText(GetStringFromTable(31020));
                    return;
                }
            }

            // Disabling the Button components blocks repeated clicks; SetBlacksmithPopup or
            // OnCancelFreeCostume enables them again.
            CreateBtn.enabled = false;
            CloseBtn.enabled = false;

            // While waiting for the server the frame animation doesn't run, so it is flagged as animating.
            LobbyManager.Instance.IsFrameAnimating = true;

            // The costume name in the confirmation is blank when the table has no entry for the
            // result index.
            if (isCreatingFreeCostume) {
                TRCostume tr = Tables.Instance.GetCostume(TargetBlacksmith.ResultIndex);
                string cosName = string.Empty;
                if (null != tr) {
                    cosName = GetStringFromTable(tr.NameIndex);
                }
                string confirmMessage = string.Format(GetStringFromTable(30301), cosName);
                // The two actions passed are OnCancelFreeCostume and OnCreateFreeCostume, and the
                // returned popup is kept so both can close it.
                _freeCostumePopup = PopupControl.Instance.CommonPopupCreation("CommonPopup", GetStringFromTable(1003)
                    , confirmMessage, CommonPopup.CommonPopupState.DOUBLE, new Action(OnCancelFreeCostume), new Action(OnCreateFreeCostume)
                    , null, GetStringFromTable(1004), GetStringFromTable(1000), string.Empty);
            } else {
                // The waiting indicator is shown before the request is sent with the recipe index.
                UIIndicator.Instance.Show(IndicatorState.Receiving);
                HttpManager.Instance.CallBlacksmithItem(TargetBlacksmith.Index);
            }
        }

        /// <summary>
        /// Sends the free costume request with the recipe index and closes the confirmation; the
        /// buttons stay disabled and IsFrameAnimating stays set.
        /// </summary>
        private void OnCreateFreeCostume() {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallBlacksmithFreeCostume(TargetBlacksmith.Index);
            _freeCostumePopup.DestroyPopup();
        }
        /// <summary>
        /// Cancelling unlocks the buttons and clears IsFrameAnimating.
        /// </summary>
        private void OnCancelFreeCostume() {
            _freeCostumePopup.DestroyPopup();
            LobbyManager.Instance.IsFrameAnimating = false;
            CreateBtn.enabled = true;
            CloseBtn.enabled = true;
        }

        /// <summary>
        /// Every grade icon is hidden first so none from a previous recipe remains, then one icon
        /// per option is activated in order; ItemOptionCount must not exceed the number of icons.
        /// The option description stays visible only for weapon, armor and accessory.
        /// </summary>
        public void ShowItemOptions() {
            for (int i = 0; i < _optionGradeIcon.Length; ++i) {
                _optionGradeIcon[i].gameObject.SetActive(false);
            }
            _optionDesc.text = GetStringFromTable(29055);
            _optionDesc.gameObject.SetActive(true);

            int allcnt = 0;
            TRItem selectItem = Tables.Instance.GetItem(TargetBlacksmith.ResultIndex) as TRItem;
            switch ((UIBlacksmith.FactorState)TargetBlacksmith.ResultType) {
                case UIBlacksmith.FactorState.Weapon:
                case UIBlacksmith.FactorState.Armor:
                case UIBlacksmith.FactorState.Accessory:
                    for (int i = 0; i < selectItem.ItemOptionCount; ++i) {
                        // Each option slot holds a group id, and the grade icon comes from the
                        // option whose Group matches it.
                        TRItemOption itemOption = Tables.Instance.GetItemOption(opt => opt.Group == selectItem.ItemOption[i]);
                        _optionGradeIcon[allcnt].sprite = Items.GetItemGradeIcon(itemOption.Grade);
                        _optionGradeIcon[allcnt].gameObject.SetActive(true);
                        allcnt++;
                    }
                    break;

                case UIBlacksmith.FactorState.Jewel:
                    for (int i = 0; i < selectItem.ItemOptionCount; ++i) {
                        TRItemOption itemOption = Tables.Instance.GetItemOption(opt => opt.Group == selectItem.ItemOption[i]);
                        _optionGradeIcon[allcnt].sprite = Items.GetItemGradeIcon(itemOption.Grade);
                        _optionGradeIcon[allcnt].gameObject.SetActive(true);
                        allcnt++;
                    }
                    _optionDesc.gameObject.SetActive(false);
                    break;

                case UIBlacksmith.FactorState.Costume:
                    _optionDesc.gameObject.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Opening goes through Activate on the description window; closing only hides it, as
        /// SetBlacksmithPopup also does.
        /// </summary>
        public void DescOpen(UIBlacksmithMaterialInfo matInfo) {
            _descWindow.Activate(matInfo);
        }

        public void DescClose() {
            _descWindow.gameObject.SetActive(false);
        }

        /// <summary>
        /// A null event from LobbyManager means that event is not active. Sets _materialUsageRatio
        /// and the cost text, shows each active event's icon, and writes the event message.
        /// </summary>
        private void CheckBlacksmithBonusEvent() {
            bool isMaterialBonusEvent = false;
            bool isCostBonusEvent = false;

            // Check Material Event SPecial Event Type
            TREvent tr = LobbyManager.GetAvailableBonusEvent(SpecialEventType.BlacksmithMaterial);
            if (null != tr) {
                isMaterialBonusEvent = true;
            }
            // Check Cost Event Special Event Type
            TREvent trCost = LobbyManager.GetAvailableBonusEvent(SpecialEventType.BlacksmithCost);
            if (null != trCost) {
                isCostBonusEvent = true;
            }

            if (isMaterialBonusEvent) {
                // Clamped to 0..1, e.g. 1.3 becomes 1, so a material event never raises amounts.
                _materialUsageRatio = tr.EventValue;
                _materialUsageRatio = Mathf.Clamp01(_materialUsageRatio); // Clamping

                // The shown percent uses the unclamped value: 0.75 gives 0.25, shown as "25%".
                float discountRatio = 1 - tr.EventValue;
                _materialEventValueText.text = discountRatio * 100 + "%";
                _materialEventIcon.sprite = AssetBundleLoader.Instance.LoadSprite("Lobby_event_title");
                _materialEventIcon.gameObject.SetActive(true);

                _eventText.text = string.Format(GetStringFromTable(600014), discountRatio * 100);
            } else {
                _materialUsageRatio = 1;
                _materialEventIcon.gameObject.SetActive(false);
            }

            if (isCostBonusEvent) {
                float eventValue = trCost.EventValue;
                int originalCost = TargetBlacksmith.BlacksmithCost;
                // Rounded up like the material amounts; the discounted price replaces the N0 text
                // and is written without separators.
                int discountedCost = Mathf.CeilToInt(originalCost * eventValue);

                // Without a cost event, the struck-through original price and its line are
                // hidden in the else branch.
                _originalCostValue.text = originalCost.ToString();
                CostValue.text = discountedCost.ToString();

                _strikethrough.gameObject.SetActive(true);
                _costEventIcon.sprite = AssetBundleLoader.Instance.LoadSprite("Lobby_event_title");
                _costEventIcon.gameObject.SetActive(true);

                float discountRatio = 1 - trCost.EventValue;
                _eventText.text = string.Format(GetStringFromTable(600013), discountRatio * 100);
            } else {
                _originalCostValue.text = string.Empty;
                _strikethrough.gameObject.SetActive(false);
                _costEventIcon.gameObject.SetActive(false);
            }

            // With both events active, a combined message replaces whichever single message was
            // written above.
            if (isMaterialBonusEvent && isCostBonusEvent) {
                _eventText.text = GetStringFromTable(610005);
            }

            if (isMaterialBonusEvent || isCostBonusEvent) {
                _eventFlag.SetActive(true);
            } else {
                _eventFlag.SetActive(false);
            }
        }

        /// <summary>
        /// Costume counterpart of the else branches above; it only hides and does not reset
        /// _materialUsageRatio.
        /// </summary>
        private void HideEventFlags() {
            _originalCostValue.text = string.Empty;
            _strikethrough.gameObject.SetActive(false);
            _materialEventIcon.gameObject.SetActive(false);
            _costEventIcon.gameObject.SetActive(false);
            _eventFlag.SetActive(false);
        }

        /// <summary>
        /// When a free costume can be made, the cost text becomes a localized string; otherwise the
        /// price set earlier stays.
        /// </summary>
        private void CheckFreeCostume() {
            bool canCreate = UserGoodsInfo.CanFreeCostumeCreate();
            if (canCreate) {
                CostValue.text = GetStringFromTable(500207);
            }
        }
    }
}
