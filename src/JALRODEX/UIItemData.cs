/*
 * Fills an item detail panel from one Item and wires the panel's action buttons. Activate or
 * ActivateComparePopup stores the item (and, for comparison, a previous item), then SetItemInfo
 * rebuilds the icon clones. It writes the name, level, experience percent, main stats and option
 * rows, and switches the icon, option and button groups by item type. The buttons lead to server
 * calls, popups or lobby navigation. Selling records the item's server index in sellItemSrl so
 * that a later SellCompleted call can remove that item from the local inventory and close the
 * panel.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIItemData : MonoBehaviour
	{
		/// <summary>
		/// Item being shown. Every refresh and button handler reads it, so it must be set before
		/// SetItemInfo runs.
		/// </summary>
		public Item SelectItem;
		/// <summary>
		/// Baseline item for the stat differences. Only ActivateComparePopup sets it and only
		/// SetChangeStatusGroup reads it.
		/// </summary>
		public Item PreItem;

		/// <summary>
		/// True when the shown item is already equipped. SetButtonGroup then disables both the Sell
		/// and Equip buttons.
		/// </summary>
		private bool IsEquip;

		/// <summary>
		/// 판매용 storage
		/// </summary>
		private long sellItemSrl;

		private enum ItemInfoType
		{
			Option = 0,
			Desc = 1,
		}

		public Text TitleText;
		public Text			 ItemName;
		public Text			 ItemInfoLv;
		public Text			 ItemInfoExp;
		public Text[]		 StatusText;
		public Text[]		 Status;

		/// <summary>
		/// Index 0 is shown for equippable gear and index 1 for everything else. Index 1 is only
		/// null-checked in the gear branch.
		/// </summary>
		[SerializeField] private GameObject[] _optionGroup;
		/// <summary>
		/// Anchors for item icon clones. Each non-null slot gets its own clone. Index 0 is shown
		/// for upgradable types and index 1 otherwise.
		/// </summary>
		[SerializeField] private GameObject[] _itemIconGroup;
		/// <summary>
		/// Index 0 holds the upgrade/equip/sell buttons and index 1 the craft/get-info buttons,
		/// chosen by CheckItemTypeToUpgrade.
		/// </summary>
		[SerializeField] private GameObject[] _buttonGroup;
		[SerializeField] private GameObject _changeStatusGroup;
		/// <summary>
		/// Difference labels, matched by index to the Status slots and filled only in the compare
		/// popup.
		/// </summary>
		[SerializeField] private Text[] _changeStatus;

		/// <summary>
		/// Icon clones parallel to _itemIconGroup. They are destroyed and recreated on every
		/// SetItemInfo, so repeated activations do not stack icons.
		/// </summary>
		private GameObject[] _itemIconData;
		public GameObject EquipButton;
		public GameObject UpgradeButton;
		public GameObject GetInfoButton;
		public GameObject CreateButton;
		public GameObject SellButton;

	    /// <summary>
	    /// The option arrays are filled by a shared row counter, so _optionInfoText,
	    /// _optionValueText and _optionGradeIcon must be at least as long as the largest option
	    /// count.
	    /// </summary>
	    public Text[]		 _optionTitleText;
		public Image[]		 _optionGradeIcon;
		public Text[]		 _optionInfoText;
		public Text[]		 _optionValueText;

		public Text _itemInfoDesc;

		/// <summary>
		/// Runs once, when the component first starts, so fonts and labels reflect the language
		/// current at that moment.
		/// </summary>
		private void Start()
		{
			SetFont();
			SetLocalizing();
		}

		/// <summary>
		/// Single labels are set directly. Arrays go through UIHelper, except the title array,
		/// whose entries may be null.
		/// </summary>
		private void SetFont()
		{
			Font font		= ControlTower.Instance.GetFont(LangSettings.Current);
			TitleText.font		= font;
			ItemName.font		= font;
            UIHelper.SetFont(StatusText, font);
            UIHelper.SetFont(Status, font);
		    ItemInfoLv.font	= font;
			ItemInfoExp.font	= font;

            for (int i = 0; i < _optionTitleText.Length; ++i)
                if (_optionTitleText[i] != null)
                    _optionTitleText[i].font = font;

            UIHelper.SetFont(_optionInfoText, font);
            UIHelper.SetFont(_optionValueText, font);
		}

		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}

		/// <summary>
		/// Entry 0 of _optionTitleText is required. Entry 1 and each button are optional. Each
		/// button needs a child named "Text" holding its label.
		/// </summary>
		public void SetLocalizing()
		{
			_optionTitleText[0].text = GetStringFromTable((int)Table.IndexString.Item_Option_Effect);
            if (_optionTitleText[1] != null) _optionTitleText[1].text = GetStringFromTable((int)Table.IndexString.Item_Option);

            if (EquipButton != null) EquipButton.transform.FindChild("Text").GetComponent<Text>().text = GetStringFromTable((int)Table.IndexString.Equip);
            if (GetInfoButton != null) GetInfoButton.transform.FindChild("Text").GetComponent<Text>().text = GetStringFromTable((int)Table.IndexString.Get_Item);
		    if (CreateButton != null) CreateButton.transform.FindChild("Text").GetComponent<Text>().text = GetStringFromTable((int)Table.IndexString.Craft_Item);
            if (SellButton != null) SellButton.transform.FindChild("Text").GetComponent<Text>().text = GetStringFromTable((int)Table.IndexString.Sell);
		}

		/// <summary>
		/// Always writes the no-equip title whatever isEquip is. Callers can override it with
		/// SetTitleText afterwards.
		/// </summary>
		public void Activate(Item selectItem, bool isEquip)
		{
			SelectItem = selectItem;
			IsEquip = isEquip;

			TitleText.text = Tables.Instance.GetString((int)Table.IndexString.MessageCommon_ItemInfo_NoEquip);

			SetItemInfo();
		}

		/// <summary>
		/// Forces IsEquip to false so the Equip button stays usable. Stats must be written by
		/// SetItemInfo before the difference labels are added.
		/// </summary>
		public void ActivateComparePopup(Item selectItem, Item preItem)
		{
			SelectItem = selectItem;
			PreItem = preItem;

			IsEquip = false;

			SetItemInfo();
			SetChangeStatusGroup();
		}

		public void SetTitleText(string title)
		{
			TitleText.text = title;
		}

		/// <summary>
		/// Rebuilds the entire panel from SelectItem. Calling it again with another item overwrites
		/// every field, including option rows, which are cleared before being refilled.
		/// </summary>
		private void SetItemInfo()
		{
			// DestroyImmediate removes the old clones at once, before new ones are parented under
			// the same anchors.
			if (_itemIconData != null)
			{
				for (int i = 0; i < _itemIconData.Length; i++)
				{
					if (_itemIconData[i] != null)
						DestroyImmediate(_itemIconData[i]);
							
					_itemIconData[i] = null;
				}
			}

			// Same length as the anchor array. Null anchors leave null entries, which the SetItem
			// loop skips.
			_itemIconData = new GameObject[_itemIconGroup.Length];

			for (int i = 0; i < _itemIconGroup.Length; i++)
			{
				if (_itemIconGroup[i] == null)
					continue;

				// SetParent keeps the world transform by default, so scale and local position are
				// reset afterwards to fit the clone inside its anchor.
				GameObject _item = Instantiate(AppHelper.LoadResource(Bundles.InventoryItem, "Item")) as GameObject;
				_item.transform.SetParent(_itemIconGroup[i].transform);
				_item.transform.localScale = new Vector3(1, 1, 1);
				_item.transform.localPosition = Vector3.zero;
				_item.GetComponent<UIItem>().SetPreferredSize(90, 90);
				_item.GetComponent<UIItem>().SetItemGradePosition(new Vector2(-2f, -22f));
				_item.GetComponent<UIItem>().SetClassIconPosition(new Vector2(-31f, 31f));

				_itemIconData[i] = _item;
			}

			for (int i = 0; i < _itemIconData.Length; i++)
			{
				if (_itemIconData[i] == null)
					continue;

				_itemIconData[i].GetComponent<UIItem>().SetItem(SelectItem, false);
			}

			ItemName.text = SelectItem.Name;

		    // At max level this shows "MAX". Otherwise, for level 7 of max 30, the text is the
		    // rich-text string "<size=22>7</size>/30".
		    if (SelectItem.Level == Item.GetItemMaxLevel(SelectItem.Type, SelectItem.Definition.Grade))
                ItemInfoLv.text = "MAX";
		    else
		        ItemInfoLv.text = "<size=" + 22 + ">" + SelectItem.Level + "</size>" + @"/" + Item.GetItemMaxLevel(SelectItem.Type, SelectItem.Definition.Grade);

			// Percentage is truncated toward zero. For example, Exp 45 of max 120 gives 0.375 ×
			// 100 = 37.5, which becomes "37%".
			ItemInfoExp.text = ((int)(((float)SelectItem.Exp / (float)SelectItem.GetMaxExp()) * 100f)).ToString() + "%";

			string disableText = string.Empty;
		    // The first MainEffectCount slots show the item's main stats in GetStatusList order,
		    // and the remaining slots are blanked. A stat that is approximately zero also blanks
		    // its slot. A status type outside these four cases leaves the slot text unchanged.
		    for (int i = 0; i < Status.Length; i++)
		    {
		        if (i <= SelectItem.MainEffectCount - 1)
		        {
		            ItemType type = SelectItem.Type;
		            int statusType = SelectItem.GetStatusList[i];

		            switch ((StatusType)statusType)
		            {
		                case StatusType.Hitpoint:
		                    StatusText[i].text = "HP";
		                    Status[i].text = SelectItem.GetStatus(StatusType.Hitpoint).ToString();
		                    if (Mathf.Approximately(SelectItem.GetStatus(StatusType.Hitpoint), 0))
		                    {
		                        StatusText[i].text = disableText;
		                        Status[i].text = disableText;
		                    }
		                    break;

		                case StatusType.Attack:
		                    StatusText[i].text = "ATK";
                            Status[i].text = SelectItem.GetStatus(StatusType.Attack).ToString();
                            if (Mathf.Approximately(SelectItem.GetStatus(StatusType.Attack), 0))
                            {
                                StatusText[i].text = disableText;
                                Status[i].text = disableText;
                            }
		                    break;

		                case StatusType.Defense:
		                    StatusText[i].text = "DEF";
			                Status[i].text = SelectItem.GetStatus(StatusType.Defense).ToString();
                            if (Mathf.Approximately(SelectItem.GetStatus(StatusType.Defense), 0))
                            {
                                StatusText[i].text = disableText;
                                Status[i].text = disableText;
                            }
		                    break;

		                case StatusType.CriticalProb:
		                    StatusText[i].text = "CRI";
		                    // Critical chance is held as a fraction. For example, 0.125 × 100 =
		                    // 12.5 is formatted with N1 as "12.5%".
		                    Status[i].text = (SelectItem.GetStatus(StatusType.CriticalProb) * 100f).ToString("N1") + "%";
                            if (Mathf.Approximately(SelectItem.GetStatus(StatusType.CriticalProb) * 100, 0))
                            {
                                StatusText[i].text = disableText;
                                Status[i].text = disableText;
                            }
		                    break;
		            }
		        }
		        else
		        {
                    StatusText[i].text = disableText;
                    Status[i].text = disableText;
		        }
		    }

			// Groups are switched before the option rows are reset. All grade icons are hidden and
			// texts cleared, so rows from a previously shown item never remain.
			SetItemIconGroup();
			SetOptionGroup();
			SetButtonGroup();

			for (int i = 0; i < _optionGradeIcon.Length; i++)
				_optionGradeIcon[i].gameObject.SetActive(false);

			for (int i = 0; i < _optionInfoText.Length; i++)
				_optionInfoText[i].text = string.Empty;

			for (int i = 0; i < _optionValueText.Length; i++)
				_optionValueText[i].text = string.Empty;

			// optionIndex counts only options found in the table, so rows pack without gaps. For
			// example, with ItemOptionCount 3 and a missing middle option, rows 0 and 1 are filled
			// and row 2 stays hidden.
			int optionIndex = 0;
			for (int i = 0; i < SelectItem.Definition.ItemOptionCount; i++)
			{
				long itemSTL = SelectItem.ServerIndex;
			    int itemIndex = SelectItem.Definition.Index;
			    int itemOptionSlotIndex = i;

			    // The option index is resolved from the server instance, the definition index and
			    // the slot, so two copies of one item can show different options.
			    int itemOptionIndex = Items.Instance.GetItemOptionIndex(
                    itemSTL, itemIndex, itemOptionSlotIndex, SelectItem.Definition);

                TRItemOption itemOption = Tables.Instance.GetItemOption(itemOptionIndex);
				if (itemOption == null) continue;

                string name = GetStringFromTable(itemOption.NameIndex);
                string desc = Items.Instance.GetItemOptionString(itemSTL, itemIndex, itemOptionSlotIndex, itemOption);

                _optionInfoText[optionIndex].text = Items.GetMarkupItemGradeString(itemOption.Grade, name);
				_optionValueText[optionIndex].text = Items.GetMarkupItemGradeString(itemOption.Grade, desc);
				_optionGradeIcon[optionIndex].sprite = Items.GetItemGradeIcon(itemOption.Grade);

				_optionGradeIcon[optionIndex].gameObject.SetActive(true);
				optionIndex++;
			}

			// The description label is optional.
			if (_itemInfoDesc != null)
			    _itemInfoDesc.text = SelectItem.Definition.Desc;
		}

		/// <summary>
		/// Listeners are removed before each AddListener, so repeated refreshes never bind a
		/// handler twice. The Sell button is re-enabled here and may be disabled again below for
		/// equipped gear.
		/// </summary>
		private void SetButtonGroup()
		{
			if (SellButton != null)
			{
				SellButton.GetComponent<Button>().interactable = true;
				SellButton.GetComponent<Button>().onClick.RemoveAllListeners();
				SellButton.GetComponent<Button>().onClick.AddListener(() => { SellButtonClicked(); } );
			}

            if (CheckItemTypeToUpgrade())
            {
                _buttonGroup[0].SetActive(true);

                if (_buttonGroup[1] != null)
                    _buttonGroup[1].SetActive(false);
                
                if (CheckItemTypeToUpgrade())
                {
                    UpgradeButton.GetComponent<Button>().interactable = true;
                    UpgradeButton.GetComponent<Button>().onClick.RemoveAllListeners();

                    // At max level the upgrade button becomes an evolution button. Legendary grade
                    // leaves it disabled and with no listener, because listeners were already
                    // removed above.
                    if (SelectItem.Level == Item.GetItemMaxLevel(SelectItem.Type, SelectItem.Definition.Grade))
                    {
                        UpgradeButton.transform.FindChild("Text").GetComponent<Text>().text = GetStringFromTable((int)Table.IndexString.Item_Evolution_Item);

                        if (SelectItem.Definition.Grade == (int)ItemGrade.Legendary)
                        {
                            UpgradeButton.GetComponent<Button>().interactable = false;
                        }
                        else
                        {
                            UpgradeButton.GetComponent<Button>().onClick.AddListener(() => { EvolutionButtonClicked(); });
                        }
                    }
                    else
                    {
                        UpgradeButton.transform.FindChild("Text").GetComponent<Text>().text = GetStringFromTable((int)Table.IndexString.Item_Reinforce_Button);
                        UpgradeButton.GetComponent<Button>().onClick.AddListener(() => { UpgradeButtonClicked(); });
                    }
                }
                else
                {
                    UpgradeButton.GetComponent<Button>().interactable = false;
                }

                // Only the five gear types reach equip handling. Stones that are upgradable but
                // not equippable get a disabled Equip button.
                if (CheckItemTypeToEquip())
                {
                    // An equipped item cannot be sold or re-equipped. Both buttons are disabled
                    // and the Sell listener is removed.
                    if (IsEquip)
                    {
                        SellButton.GetComponent<Button>().interactable = false;
                        SellButton.GetComponent<Button>().onClick.RemoveAllListeners();

                        EquipButton.GetComponent<Button>().interactable = false;
                        EquipButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        EquipButton.GetComponent<Button>().onClick.AddListener(ReleaseEquip);
                    }
                    else
                    {
                        EquipButton.GetComponent<Button>().interactable = true;
                        EquipButton.GetComponent<Button>().onClick.RemoveAllListeners();
                        EquipButton.GetComponent<Button>().onClick.AddListener(EquipButtonClicked);
                    }
                }
                else
                    EquipButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                _buttonGroup[0].SetActive(false);

                if (_buttonGroup[1] != null)
                    _buttonGroup[1].SetActive(true);

                // Material, Jewel and Reinforce items get working craft and get-info buttons. Any
                // other non-upgradable type has its Create and Upgrade buttons disabled.
                if (SelectItem.Type == ItemType.Material || SelectItem.Type == ItemType.Jewel
                    || SelectItem.Type == ItemType.Reinforce)
                {
                    CreateButton.GetComponent<Button>().interactable = true;
                    CreateButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    CreateButton.GetComponent<Button>().onClick.AddListener(CraftItemButtonClicked);

                    GetInfoButton.GetComponent<Button>().interactable = true;
                    GetInfoButton.GetComponent<Button>().onClick.RemoveAllListeners();
                    GetInfoButton.GetComponent<Button>().onClick.AddListener(ItemGetInfoButtonClicked);
                }
                else
                {
                    CreateButton.GetComponent<Button>().interactable = false;
                    UpgradeButton.GetComponent<Button>().interactable = false;
                }
            }
		}

		/// <summary>
		/// Uses the equip check, unlike SetItemIconGroup. Stones therefore show icon group 0 but
		/// option group 1.
		/// </summary>
		private void SetOptionGroup()
		{
			if (CheckItemTypeToEquip())
			{
				_optionGroup[0].SetActive(true);

				if (_optionGroup[1] != null)
					_optionGroup[1].SetActive(false);
			}
			else
			{
				_optionGroup[0].SetActive(false);
				_optionGroup[1].SetActive(true);
			}
		}
		
		/// <summary>
		/// Uses the upgrade check, so both gear and stones show icon group 0.
		/// </summary>
		private void SetItemIconGroup()
		{
			if (CheckItemTypeToUpgrade())
			{
				_itemIconGroup[0].SetActive(true);

				if (_itemIconGroup[1] != null)
					_itemIconGroup[1].SetActive(false);
			}
			else
			{
				_itemIconGroup[0].SetActive(false);
				_itemIconGroup[1].SetActive(true);
			}
		}

		/// <summary>
		/// For each main stat slot, this shows current minus previous. Critical chance is scaled by
		/// 100 first. For example, ATK 120 against 100 shows "▲20" in green, and CRI 0.10 against
		/// 0.15 shows "▼5.0" in red. A zero difference takes the red "▼0" branch.
		/// </summary>
		private void SetChangeStatusGroup()
		{
			if (_changeStatusGroup == null)
				return;

			_changeStatusGroup.SetActive(true);

			float preStatusValue = 0;
			float curStatusValue = 0;
			float changeValue = 0;
			float status = 1;
			// Every label is cleared first, so slots beyond MainEffectCount stay empty.
			for (int i = 0; i < _changeStatus.Length; i++)
			{
				_changeStatus[i].text = string.Empty;

				if (i <= SelectItem.MainEffectCount - 1)
				{
					int statusType = SelectItem.GetStatusList[i];

					status = 1;
					if (statusType == (int)StatusType.CriticalProb)
						status = 100f;

					curStatusValue = SelectItem.GetStatus((StatusType)statusType) * status;
					preStatusValue = PreItem.GetStatus((StatusType)statusType) * status;
					changeValue = curStatusValue - preStatusValue;

					if (changeValue > 0)
					{
						if (statusType == (int)StatusType.CriticalProb)
						{
							_changeStatus[i].text = "▲" + Mathf.Abs(changeValue).ToString("N1");
						}
						else
						{
							_changeStatus[i].text = "▲" + Mathf.Abs(changeValue);
						}

						_changeStatus[i].color = new Color32(160, 211, 57, 255);
					}
					else
					{
						if (statusType == (int)StatusType.CriticalProb)
						{
							_changeStatus[i].text = "▼" + Mathf.Abs(changeValue).ToString("N1");
						}
						else
						{
							_changeStatus[i].text = "▼" + Mathf.Abs(changeValue);
						}

						_changeStatus[i].color = new Color32(206, 27, 23, 255);
					}
				}
			}
		}

		/// <summary>
		/// True only for the five gear types that a hero can wear.
		/// </summary>
		private bool CheckItemTypeToEquip()
		{
			switch (SelectItem.Type)
			{
				case ItemType.Weapon:
				case ItemType.Armor:
				case ItemType.Gloves:
				case ItemType.Accessory:
				case ItemType.Shoes:
					return true;
				default:
					return false;
			}
		}
		
		/// <summary>
		/// The five gear types plus the four stone types. Everything else counts as a
		/// non-upgradable material-style item.
		/// </summary>
		private bool CheckItemTypeToUpgrade()
		{
			switch (SelectItem.Type)
			{
				case ItemType.Weapon:
				case ItemType.Armor:
				case ItemType.Gloves:
				case ItemType.Accessory:
				case ItemType.Shoes:

				case ItemType.WeaponStone:
                case ItemType.ArmorStone:
				case ItemType.AccessoryStone:
				case ItemType.EvolutionStone:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Weapons are sent only when the current hero's weapon types include the item's
		/// WeaponType. Otherwise a single-button popup explains the refusal and no request is made.
		/// The loading indicator is shown before each equip request.
		/// </summary>
		public void EquipButtonClicked()
		{
			SoundManager.Instance.PlaySound((int)SoundBankType.FX, (int)SoundFxType.SFX_ClickSlotBt, 0);

			if (SelectItem.Definition.Type == ItemType.Weapon)
			{
				bool isEquipAble = false;
				WeaponType[] weaponType = UIHero.Instance.GetUIHeroInventory.GetCurrentPlayerInfo.GetWeaponType;

				for (int i = 0; i < weaponType.Length; i++)
				{
					if (SelectItem.Definition.WeaponType == weaponType[i])
					{
						isEquipAble = true;
						break;
					}
				}

				if (isEquipAble)
				{
					UIIndicator.Instance.Show(IndicatorState.Receiving);
					HttpManager.Instance.CallMntItem(UIHero.Instance.GetUIHeroInventory.GetCurrentPlayerInfo.Definition.Index, (int)SelectItem.Type, SelectItem.ServerIndex);
				}
				else
				{
					PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
					CommonPopup.Instance.SetText(GetStringFromTable((int)Table.IndexString.MessageCommon_ItemInfo_CanNotEquipment));
					return;
				}
			}
			else
			{
				UIIndicator.Instance.Show(IndicatorState.Receiving);
				HttpManager.Instance.CallMntItem(UIHero.Instance.GetUIHeroInventory.GetCurrentPlayerInfo.Definition.Index, (int)SelectItem.Type, SelectItem.ServerIndex);
			}
		}

		public void ReleaseEquip()
		{
		}

		/// <summary>
		/// Opens a two-button popup with the item name formatted into the message. Cancel closes
		/// the popup, and Confirm sends the sale.
		/// </summary>
		public void SellButtonClicked()
		{
			SoundManager.Instance.PlaySound((int)SoundBankType.FX, (int)SoundFxType.SFX_ClickSlotBt, 0);

		    string tempContent = string.Format(GetStringFromTable((int)Table.IndexString.Item_Selling_Yell), SelectItem.Definition.Name);

            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, CancleSellItem, ConfirmSellItem, null);
		    CommonPopup.Instance.SetTextToType(
                GetStringFromTable((int)Table.IndexString.SelectToItemSell_01),
		        tempContent,
                GetStringFromTable((int)Table.IndexString.OK),
                GetStringFromTable((int)Table.IndexString.Cancel),
                string.Empty);
		}

		/// <summary>
		/// Also called by ConfirmSellItem, so both outcomes close the popup the same way.
		/// </summary>
		private void CancleSellItem()
		{
			CommonPopup.Instance.DestroyPopup();
		}

		/// <summary>
		/// Sends a one-element array of server indexes and remembers that index in sellItemSrl for
		/// SellCompleted. The popup closes right away without waiting for the reply.
		/// </summary>
		private void ConfirmSellItem()
		{
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			long[] sellOut = new long[1];
			sellOut[0] = SelectItem.ServerIndex;
			sellItemSrl = SelectItem.ServerIndex;
			HttpManager.Instance.CallSellItems(sellOut);

			CancleSellItem();
		}

		/// <summary>
		/// Hands the item to the inventory's reinforce flow.
		/// </summary>
		public void UpgradeButtonClicked()
		{
			SoundManager.Instance.PlaySound((int)SoundBankType.FX, (int)SoundFxType.SFX_ClickSlotBt, 0);

			UIHero.Instance.GetUIHeroInventory.OnClickedReinforceItem(SelectItem);
		}

		/// <summary>
		/// The popup must be created before its Instance is activated with the item.
		/// </summary>
		public void EvolutionButtonClicked()
		{
			SoundManager.Instance.PlaySound((int)SoundBankType.FX, (int)SoundFxType.SFX_ClickSlotBt, 0);
			PopupControl.Instance.PopupCreation("EvolutionPopup");
			EvolutionPopup.Instance.Activate(SelectItem);
		}

		/// <summary>
		/// Passes SelectItem.Index rather than the server index, so the location lookup is per item
		/// kind.
		/// </summary>
		public void ItemGetInfoButtonClicked()
		{
			PopupControl.Instance.PopupCreation("LocationPopup");
			LocationPopup.Instance.Activate(SelectItem.Index);
		}

		/// <summary>
		/// The drop-item row for this item decides which blacksmith screen to open.
		/// </summary>
		public void CraftItemButtonClicked()
		{
			SoundManager.Instance.PlaySound((int)SoundBankType.FX, (int)SoundFxType.SFX_ClickSlotBt, 0);

			int length = Tables.Instance.GetTableLength(TableType.BlacksmithType);
			TRDropItem tblDropItem = Tables.Instance.GetDropItemByIndex(SelectItem.Index);

            // 하드코딩 어케해........ㅠㅠ
		    if (tblDropItem.MoveBlacksmith > 500 && tblDropItem.MoveBlacksmith < 600)
		    {
		        int unLockLevel = UnlockManager.Instance.GetUnlockLevelByIndex(13);
                if (UserGoodsInfo.TeamLevel >= unLockLevel)
                    GotoBlackSmith(tblDropItem);
                else
                {
                    PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                    CommonPopup.Instance.SetTextToType(
                        GetStringFromTable(27031),
                        string.Format(GetStringFromTable(29999), unLockLevel.ToString()),
                        GetStringFromTable(27028),
                        string.Empty,
                        string.Empty);
                }
            }
            else
		        GotoBlackSmith(tblDropItem);
		}

		/// <summary>
		/// Scans the blacksmith rows in table order and moves to the first row whose
		/// BlacksmithItemType equals MoveBlacksmith. With no match, nothing happens.
		/// </summary>
		private void GotoBlackSmith(TRDropItem tblDropItem)
		{
            int len = Tables.Instance.GetTableLength(TableType.BlacksmithType);
            TRBlacksmithType tblBlacksmith = null;
            // 여긴 인덱스순 정렬 귀찮으니 이대로
		    for (int i = 0; i < len; ++i)
		    {
		        tblBlacksmith = Tables.Instance.GetBlacksmithTypeRow(i);
                // 아이템에서 이동하는 애들은 몽땅 LevelUp으로 이동시킨다
                if (tblBlacksmith.BlacksmithItemType == tblDropItem.MoveBlacksmith)
		        {
		            // Always passes 0 as the second argument, which is the LevelUp screen noted
		            // inline.
		            LobbyManager.Instance.BlacksmithFactorDestMove(
		                tblBlacksmith.FactorType, 0 /* LevelUp */, tblBlacksmith.BlacksmithItemType);
		            break;
		        }
		    }
        }

		/// <summary>
		/// Opens help for the hero item info screen.
		/// </summary>
		public void OnClickHelpBtn()
		{
			LobbyManager.Instance.HelpMove(HelpType.HeroItemInfo);
		}

		/// <summary>
		/// Zero means no sale is pending, so a second or unrelated call does nothing. Resetting to
		/// zero after removal keeps the call one-shot. The inventory size is then refreshed and the
		/// info panel closed.
		/// </summary>
		public void SellCompleted()
		{
			if (sellItemSrl == 0)
				return;

			Items.Instance.RemoveItem(Items.Instance.FindByServerIndex(sellItemSrl));
			sellItemSrl = 0;
			UIHero.Instance.GetUIHeroInventory.ShowInventorySize();
			UIHero.Instance.GetUIHeroInventory.OnClickedExitInfo();
		}
	}
}
