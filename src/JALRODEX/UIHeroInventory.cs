/*
 * Drives a hero inventory screen: it shows the selected hero's summary, 3D model and equipped
 * slots, and lists the chosen tab's items as buttons in a grid. Activate sets the current
 * PlayerInfo and then builds the hero list, the summary, the model, the tab and the info panel.
 * _infoState picks which panel is visible and how CreateItems wires each item button: open item
 * info, add the item as an upgrade sacrifice, or toggle it for selling. SetInfoState is the common
 * path that switches panels and rebuilds the grid. Stackable item types share one grid entry whose
 * count grows with each further item of the same Index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace JALRODEX
{
    public class UIHeroInventory : MonoBehaviour
    {
        /// <summary>
        /// The tab order is also the index into _tapObjs, _selectedItemTab and _closedItemTab,
        /// because OnClickedTab casts a plain int to this enum.
        /// </summary>
        public enum InvenTapState
        {
            Weapon,
            Armor,
            Accessory,
            Jewel
        }

        /// <summary>
        /// Each value's int is the index of its panel in _infoStateObj, and SetInfoState enables
        /// only the panel whose index equals the current state.
        /// </summary>
        public enum InfoState
        {
            CharInfo,
            ItemInfo,
            ItemUpgrade,
            ItemSell,
            CharDetailInfo
        }

		/// <summary>
		/// SetLocalText fills these labels by fixed indices 0 to 8, and ShowInventorySize recolors
		/// index 5, so the array needs at least nine entries.
		/// </summary>
		[SerializeField]
		UnityEngine.UI.Text[]		_localText = null;
        [SerializeField]
        UnityEngine.GameObject _charListGrid = null;
        [SerializeField]
        UnityEngine.UI.Text[] _simpleCharStatus = null;
        [SerializeField]
        UnityEngine.UI.Text _simpleAffinityLv = null;
        [SerializeField]
        UnityEngine.UI.Text _simpleCharLv = null;
        [SerializeField]
        UnityEngine.UI.Text _simpleCharName = null;
        [SerializeField]
        UnityEngine.UI.Image _simpleCharClassIcon = null;
        [SerializeField]
        UnityEngine.UI.Image _charDetailButton = null;
        [SerializeField]
        UnityEngine.GameObject[] _infoStateObj = null;
        [SerializeField]
        UnityEngine.GameObject _charGrid = null;
		[SerializeField]
		UnityEngine.Camera _heroCamera = null;
		[SerializeField]
		UnityEngine.UI.Text _attackPowerTitle = null;
		[SerializeField]
		UnityEngine.UI.Text _attackPowerValue = null;
        [SerializeField]
        UnityEngine.GameObject _itemEquipmentInfoPopup = null;
        [SerializeField]
        UnityEngine.GameObject _itemInfoComparePopup = null;

		private		InvenTapState			_nowTab = 0;
		private		InfoState				_infoState = 0;

		/// <summary>
		/// These sprite names are used for the active tab and are indexed by the tab int, so their
		/// order must follow InvenTapState.
		/// </summary>
		private		string[]				_selectedItemTab = new string[] {
			"hero_menu_weapon_on",
			"hero_menu_armor_on",
			"hero_menu_accessory_on",
			"hero_menu_jewel_on"
        };
		/// <summary>
		/// These sprite names are used for inactive tabs, in the same order as the active-tab
		/// names.
		/// </summary>
		private		string[]				_closedItemTab = new string[] {
			"hero_menu_weapon_off",
			"hero_menu_armor_off",
			"hero_menu_accessory_off",
			"hero_menu_jewel_off"
        };

		/// <summary>
		/// CreateCharList creates these hero icons, and every Activate destroys and rebuilds them.
		/// </summary>
		private		List<UnityEngine.GameObject>	_charList = new List<UnityEngine.GameObject> ();
        private		float						_beforePosition = -1.0f;
        /// <summary>
        /// Multiplies the pixel drag into degrees of yaw. For example, a drag of 10 px to the right
        /// with no vertical movement gives a rotation.y of -4.
        /// </summary>
        private		float						_sensitivity = 0.4f;

		private		UnityEngine.GameObject		_charModel      = null;
        /// <summary>
        /// Caches equipped items by slot number. CreateCharEquip writes an entry only for an
        /// occupied slot, and the array holds six entries.
        /// </summary>
        private     Item[]                      _equipItems     = new Item[6];
        [SerializeField]
        private     List<UnityEngine.GameObject> _equipObj = new List<UnityEngine.GameObject>();

        private     PlayerInfo                  _playerInfo     = null;
        /// <summary>
        /// While dragging, this holds the pointer position from the previous frame.
        /// </summary>
        private     UnityEngine.Vector3         _mouseReference;
        private     UnityEngine.Vector3         _mouseOffset;
		private     UnityEngine.Vector3         _rotation;
		private     bool                        _isRotating;

		/// <summary>
		/// The raycast in Update reuses this hit result on each press.
		/// </summary>
		private		UnityEngine.RaycastHit		hit;

        [SerializeField]
		UnityEngine.GameObject		_itemGrid = null;
		[SerializeField]
		UnityEngine.GameObject[]	_tapObjs = null;

		[SerializeField]
		UnityEngine.UI.Text			_inventorySize = null;
		[SerializeField]
		UnityEngine.GameObject _inventorySizeObj = null;
		private     List<Item>					_itemList = new List<Item>();
        /// <summary>
        /// Grid objects that are currently shown. Because stackable items share one entry, this
        /// list can be shorter than _itemList.
        /// </summary>
        private     List<UnityEngine.GameObject> _itemObj = new List<UnityEngine.GameObject>();
        
        /// <summary>
        /// Sort mode passed to Items.GetItemList. CreateItems replaces a value of 1 with 0 on every
        /// tab except Weapon.
        /// </summary>
        private     int             _sortType = 0;
        private     bool            _isOrderBy = false;

        public      List<UnityEngine.GameObject> ItemObj
        {
            get {
                return _itemObj;
            }
        }

        public      int             SortType
        {
            get { return _sortType; }
            set { _sortType = value; }
        }

        public      bool            IsOrderBy
        {
            get { return _isOrderBy; }
            set { _isOrderBy = value; }
        }
		
		[SerializeField]
		UIItemData[]				_uiItemData = null;
		[SerializeField]
		UIItemSell					_uiItemSell = null;
		[SerializeField]
		UIItemUpgrade				_uiItemUpgrade = null;
        [SerializeField]
        UIHeroDetailCharInfo        _uiHeroDetailCharInfo = null;

        public      PlayerInfo      GetCurrentPlayerInfo
        {
            get { return _playerInfo; }
        }

		public		UIItemData[]	GetUIItemData
		{
			get { return _uiItemData; }
		}
		
        void Awake()
        {
            SetLocalText();
        }

        /// <summary>
        /// Registers the inventory refresh and attack power callbacks. OnDisable removes both, so
        /// the two calls work as a pair.
        /// </summary>
        void OnEnable()
        {
            UIHero.Instance.SetOnRefreshInventoryEvent(OnRefresh);
            LobbyManager.Instance.SetRefreshAttackPower(RefreshAttackPower);

            RefreshAttackPower();
        }

        /// <summary>
        /// LobbyManager is checked for null before the removal, but UIHero is not. Resetting
        /// _infoState means any tab rebuild before the next SetInfoState treats the screen as
        /// CharInfo.
        /// </summary>
        void OnDisable()
        {
            if(LobbyManager.Instance != null)
            {
                LobbyManager.Instance.RemoveRefreshAttackPower(RefreshAttackPower);
            }

            _infoState = InfoState.CharInfo;
            UIHero.Instance.RemoveRefreshInventoryEvent(OnRefresh);
        }

        /// <summary>
        /// Shows the current hero's power only when its definition index appears in Players.Selfs;
        /// otherwise it shows 0. Before Activate sets a hero, it returns without touching the
        /// label.
        /// </summary>
        void RefreshAttackPower()
        {
            if (_playerInfo == null)
                return;

            int attackPower = 0;
			for(int i = 0; i < Players.Selfs.Count; ++i)
			{
				if(Players.Selfs[i].Definition.Index == _playerInfo.Definition.Index)
				{
                    attackPower = _playerInfo.CalculatePower();
				}
			}

            if(_attackPowerValue != null)
            {
                _attackPowerValue.text = attackPower.ToString();
            }
        }

		/// <summary>
		/// A press raycasts from _heroCamera, and only a collider tagged CostumePlayer starts
		/// rotation; a release stops it. While rotating, each frame turns that frame's drag into a
		/// yaw on the model.
		/// </summary>
		void Update()
		{
            if (Input.GetMouseButtonDown(0))
            {
                _beforePosition = Input.mousePosition.x;
                Ray ray = _heroCamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.tag == "CostumePlayer")
                    {
                        _isRotating = true;

                        _mouseReference = Input.mousePosition;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                _isRotating = false;
            }

            if (_isRotating)
            {
                _mouseOffset = (Input.mousePosition - _mouseReference);

                // The x and y deltas are added together, so dragging up turns the model the same
                // way as dragging right. For example, +5 x and +5 y give an offset sum of 10,
                // which gives -4 degrees. The x and z of _rotation are never set and stay zero.
                _rotation.y = -(_mouseOffset.x + _mouseOffset.y) * _sensitivity;
                if(_charModel != null)
					_charModel.transform.Rotate(_rotation);

                // Moving the reference forward makes the next offset cover only one frame's
                // movement, not the whole drag so far.
                _mouseReference = Input.mousePosition;
            }
		}
		/// <summary>
		/// The order matters: _playerInfo must be set before CreateCharList compares each hero with
		/// it and before RefreshChar reads it. OnClickedTab(0) builds the grid under the previous
		/// _infoState, and SetInfoState then rebuilds it under CharInfo.
		/// </summary>
		public void Activate(PlayerInfo player)
		{
			_playerInfo = player;
            CreateCharList();
            RefreshChar();
			OnClickedTab(0);

            _infoState = InfoState.CharInfo;
			SetInfoState();

            if (Sharing.Tutorial[3] != 10000)
                TutorialManager.Instance.SetTutorialInputCommand(TutorialType.InventoryTutorial);
        }

        public void RefreshChar()
        {  
            SetCharSimpleInfo();
            SetCharactorModel();
        }
		
        /// <summary>
        /// Both the grid entries and the equip slot buttons call this with their UIItem.
        /// </summary>
        public void OnClickedItem(UIItem uiItem)
        {
			SoundManager.Instance.PlaySound(1, 16);
			_infoState = InfoState.ItemInfo;
            SetInfoState(uiItem);
        }

        /// <summary>
        /// Passing -1 reapplies the current tab. Because _infoState is already CharInfo, tabs that
        /// were hidden during an upgrade become visible again.
        /// </summary>
        public void OnClickedExitInfo()
        {
            _infoState = InfoState.CharInfo;
			OnClickedTab(-1);
			SetInfoState();
        }

		public void OnClickedSellItem()
		{
			_infoState = InfoState.ItemSell;
			SetInfoState();
		}
		
		/// <summary>
		/// No UIItem is passed here, so UIItemUpgrade.Activate receives null for it along with the
		/// target item.
		/// </summary>
		public void OnClickedReinforceItem(Item targetItem)
		{
			_infoState = InfoState.ItemUpgrade;
			SetInfoState(null, targetItem);
		}
		
		/// <summary>
		/// Toggles between the detail panel and the character panel, and hides the inventory size
		/// counter while the detail panel is open.
		/// </summary>
		public void OnClickedCharDetailInfo()
		{
            if (_infoState == InfoState.CharDetailInfo)
            {
                _infoState = InfoState.CharInfo;
				_inventorySizeObj.SetActive(true);
            }
			else
			{
				_inventorySizeObj.SetActive(false);
				_infoState = InfoState.CharDetailInfo;
			}
			
			SetInfoState();
		}

        /// <summary>
        /// A value of -1 keeps the current tab. The grid is rebuilt before the tab sprites change.
        /// During an upgrade, every other tab is hidden, so sacrifices can only come from the
        /// current category. The Jewel tab hides the size counter, and in the sell state it also
        /// hides the auto-select button.
        /// </summary>
        public void OnClickedTab(int value = -1)
        {
            if(value == -1)
				value = (int)_nowTab;

			SoundManager.Instance.PlaySound(1, 16);
			_nowTab = (InvenTapState)value;
			CreateItems(_nowTab);
			for(int i = 0; i < _tapObjs.Length; ++i)
			{
				if(i == value)
				{
					// 선택 된 탭 이미지 변경
					if(!_tapObjs[i].activeSelf)
						_tapObjs[i].SetActive(true);

					_tapObjs[i].GetComponent<UnityEngine.UI.Image>().sprite = AssetBundleLoader.Instance.LoadSprite(_selectedItemTab[i]);
				}
				else
				{
					// 강화 중일 경우 Off
					if(_infoState == InfoState.ItemUpgrade)
					{
						_tapObjs[i].SetActive(false);
					}
					else
					{
						// 닫힌 탭 이미지 변경
						_tapObjs[i].SetActive(true);
						_tapObjs[i].GetComponent<UnityEngine.UI.Image>().sprite = AssetBundleLoader.Instance.LoadSprite(_closedItemTab[i]);
					}
				}
			}

			if(_nowTab == InvenTapState.Jewel)
				_inventorySizeObj.SetActive(false);
			else
				_inventorySizeObj.SetActive(true);

			if(_infoState == InfoState.ItemSell && _nowTab == InvenTapState.Jewel)
				_uiItemSell.HideAutoSelectBtn();
			else
				_uiItemSell.ShowAutoSelectBtn();
        }

        /// <summary>
        /// There are three outcomes. At the expansion cap, a single-button notice appears. If
        /// Crystal is below the expansion cost, another single-button notice appears. Otherwise a
        /// two-button confirmation appears, whose second callback is ExpandInventory.
        /// </summary>
        public void OnClickExpandBtn()
        {
            if (Items.Instance.MaxItemCnt >= Items.Instance.ExpandMaxItemCnt)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, ClosePopup);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26821), Tables.Instance.GetString(1000), "", "");
                return;
            }

            if (UserGoodsInfo.Crystal < Items.Instance.ExpandItemCntCost)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, ClosePopup);
                CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26016), Tables.Instance.GetString(1000), "", "");
                return;
            }

            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, ClosePopup, ExpandInventory);
            CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27096), Tables.Instance.GetString(26801) , Tables.Instance.GetString(1004), Tables.Instance.GetString(1000), "");
        }
		
		public void OnClickedCostume()
		{
			LobbyManager.Instance.CostumeMove();
		}

		/// <summary>
		/// Registered with UIHero in OnEnable, it rebuilds the grid for the current tab.
		/// </summary>
		public void OnRefresh()
		{
			CreateItems(_nowTab);
		}

		/// <summary>
		/// The parameters are read only by ItemInfo, which requires a non-null _uiItem, and by
		/// ItemUpgrade. After the panel switch, the grid is always rebuilt so every button's click
		/// behavior matches the new state.
		/// </summary>
		public void SetInfoState(UIItem _uiItem = null, Item item = null)
        {
			for (int i = 0; i < _infoStateObj.Length; ++i)
			{
				if ((int)_infoState == i)
					_infoStateObj[i].SetActive(true);
				else
					_infoStateObj[i].SetActive(false);
			}
			
			switch (_infoState)
			{
			case InfoState.CharInfo:
				CreateCharEquip();
				break;
            case InfoState.ItemInfo:
                // The compare view puts the candidate and the hero's currently equipped item of
                // the same type side by side. Entry 1 shows the candidate against the equipped
                // item, and entry 2 shows the reverse.
                if (CheckComparePopup(_uiItem._item))
                {
                    _uiItemData[1].ActivateComparePopup(_uiItem._item, _playerInfo.GetItem(_uiItem._item.Definition.Type));
                    _uiItemData[1].SetTitleText(Tables.Instance.GetString(27013));
                    _uiItemData[2].ActivateComparePopup(_playerInfo.GetItem(_uiItem._item.Definition.Type), _uiItem._item);
                    _uiItemData[2].SetTitleText(Tables.Instance.GetString(27038));
                    _itemInfoComparePopup.SetActive(true);
                    _itemEquipmentInfoPopup.SetActive(false);                    
                }
                else
                {
                    _uiItemData[0].Activate(_uiItem._item, _uiItem._isEquip);
                    _itemInfoComparePopup.SetActive(false);
                    _itemEquipmentInfoPopup.SetActive(true);
                    // The panel loop above switched panel 0 off, so it is turned back on to keep
                    // the character panel behind the single item popup.
                    _infoStateObj[0].SetActive(true);
                }
                break;

			case InfoState.ItemUpgrade:
				_uiItemUpgrade.Activate(_uiItem, item);
				break;
			case InfoState.ItemSell:
				_uiItemSell.Init();
				break;
			case InfoState.CharDetailInfo:
				_uiHeroDetailCharInfo.Activate(_playerInfo);
				break;
			}
			
            SetDetailBtnState();
            CreateItems(_nowTab);
            LobbyManager.Instance.OnRefreshAttackPower();
        }

        /// <summary>
        /// Returns true only for an equipment-type item that is not already equipped in its slot.
        /// For a weapon, its WeaponType must also be among the hero's allowed types; for any other
        /// type, the hero's slot for that type must hold an item.
        /// </summary>
        public bool CheckComparePopup(Item item)
        {
            if (CheckEquipmentItem(item))
            {
                if (_playerInfo.GetItem(item.Definition.Type) == item)
                    return false;

                // 무기인 경우 무기타입 확인
                if (item.Type == ItemType.Weapon)
                {
                    bool isCheckWeaponType = false;
                    for (int i = 0; i < _playerInfo.GetWeaponType.Length; ++i)
                    {
                        if (item.Definition.WeaponType == _playerInfo.GetWeaponType[i])
                            isCheckWeaponType = true;
                    }
                    return isCheckWeaponType;
                }
                else if(_playerInfo.GetItem(item.Definition.Type) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only Weapon, Armor, Accessory, Shoes and Gloves count as equipment.
        /// </summary>
        private bool CheckEquipmentItem(Item item)
        {
            if (item.Definition.Type == ItemType.Weapon || 
                item.Definition.Type == ItemType.Armor || 
                item.Definition.Type == ItemType.Accessory ||
                item.Definition.Type == ItemType.Shoes ||
                item.Definition.Type == ItemType.Gloves)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Counts are refreshed first. A full inventory, where current is at least max (for example
        /// 100 / 100), turns label 5 red; otherwise it turns cyan.
        /// </summary>
        public  void ShowInventorySize()
        {
            Items.Instance.OnSetCheckItemCnt();

            if (Items.Instance.CurrentItemCnt >= Items.Instance.MaxItemCnt)
                _localText[5].color = new Color32(255, 28, 28, 255);
            else
                _localText[5].color = new Color32(61, 255, 247, 255);

            _inventorySize.text = Items.Instance.CurrentItemCnt + " / " + Items.Instance.MaxItemCnt;
        }

        /// <summary>
        /// Looks up the item by server index narrowed to int and equips it on the current hero. It
        /// then refreshes the summary, the model and the counter, and returns to the character
        /// panel.
        /// </summary>
        public  void EquipItem(long itemSrl, int playerIndex, int slot)
        {
            Item item = Items.Instance.FindByServerIndex((int)itemSrl);
            item.Equip(_playerInfo);
            RefreshChar();
            ShowInventorySize();
            _infoState = InfoState.CharInfo;
            SetInfoState();
            UIIndicator.Instance.Show(IndicatorState.Length);
        }

        /// <summary>
        /// Shows the receiving indicator, sends the expansion request and closes the confirmation
        /// popup.
        /// </summary>
        public  void ExpandInventory()
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallExpandInventory();
            CommonPopup.Instance.DestroyPopup();
        }
        
        public  void ClosePopup()
        {
            CommonPopup.Instance.DestroyPopup();
        }

		/// <summary>
		/// Shows the character panel and hides panels 1 and 2.
		/// </summary>
		public void DeactiveItemInfo()
		{
			_infoStateObj[0].SetActive(true);
			_infoStateObj[1].SetActive(false);
			_infoStateObj[2].SetActive(false);
		}

        /// <summary>
        /// Destroys the previous icons, then adds one icon for each owned hero whose _serverStatus
        /// is nonzero. Only the current hero's icon is flagged true.
        /// </summary>
        private void CreateCharList()
        {
            for (int i = 0; i < _charList.Count; i++)
            {
                Object.DestroyImmediate(_charList[i]);
            }
            _charList.Clear();

            for(int i = 0; i < Players.Selfs.Count; i++)
            {
                if(Players.Selfs[i]._serverStatus != 0)
                {
                    GameObject character = AppHelper.AddChild(_charListGrid, AppHelper.LoadResource(Bundles.Hero, "HeroInvenChar") as GameObject);
                    if (_playerInfo.Definition.Index == Players.Selfs[i].Definition.Index)
                        character.GetComponent<UIHeroInvenCharPrefab>().SetIcon(Players.Selfs[i].Definition.Index, true);
                    else
                        character.GetComponent<UIHeroInvenCharPrefab>().SetIcon(Players.Selfs[i].Definition.Index, false);
                    _charList.Add(character);
                }
            }
        }

        /// <summary>
        /// Clears and destroys the previous entries, maps the tab to an ItemType (Unknown if
        /// nothing matches), fetches the sorted list and reorders it during the tutorial. It then
        /// builds grid entries whose click action and stacking depend on _infoState.
        /// </summary>
        private void CreateItems(InvenTapState value)
        {
			_itemList.Clear();
			for (int i = 0; i < _itemObj.Count; ++i)
			{
				Object.DestroyImmediate(_itemObj[i]);
			}
			_itemObj.Clear();
			
			GameObject itemLoader = AppHelper.LoadResource(Bundles.InventoryItem, "Item") as GameObject;
			
			ItemType type = ItemType.Unknown;
			switch (value)
			{
			case InvenTapState.Weapon:
				type = ItemType.Weapon;
				break;
			case InvenTapState.Armor:
				type = ItemType.Armor;
				break;
			case InvenTapState.Accessory:
				type = ItemType.Accessory;
				break;
			case InvenTapState.Jewel:
				type = ItemType.Jewel;
				break;
			}
			
            // This checks _nowTab rather than value. Every caller passes _nowTab, so the two
            // agree.
            if(_sortType == 1 && _nowTab != InvenTapState.Weapon)
            {
			_itemList = Items.Instance.GetItemList(type, 0, false, _isOrderBy);
            }
            else
            {
			_itemList = Items.Instance.GetItemList(type, _sortType, false, _isOrderBy);               
            }

            if(TutorialInputController.Instance != null && TutorialInputController.Instance.CheckTutorialing())
            {

				// Walking sortItemSrls from last to first, each stable descending sort moves that
				// item to the front. For srls [A, B], pass 1 gives [B, ...] and pass 0 gives [A,
				// B, ...], so tutorial items end up first in array order.
				for(int i = TutorialManager.Instance.sortItemSrls.Length - 1; i >= 0; i--)
		        {
					int tempindex = i;
					_itemList = _itemList.OrderByDescending (x => x.ServerIndex == TutorialManager.Instance.sortItemSrls[tempindex]).ToList();
		        }
            }
			// In upgrade mode, every item except the one being upgraded gets its own entry with no
			// stacking, and clicking it offers it as a sacrifice.
			if (_infoState == InfoState.ItemUpgrade)
			{
				for (int i = 0; i < _itemList.Count; ++i)
				{
					if (UIItemUpgrade.Instance.UpgradeItem.ServerIndex != _itemList[i].ServerIndex)
					{
                        GameObject _item = AppHelper.AddChild(_itemGrid, itemLoader);
						_item.GetComponent<UIItem>().SetItem(_itemList[i], false);
                        _item.GetComponent<UIItem>().SetLevelTextFontSize(20);
                        _item.GetComponent<UIItem>().SetLevelTextPosition(new Vector2(-22, 31));
						if (value != InvenTapState.Jewel)
							_item.GetComponent<UIItem>().SetLevel();
						
						// The lambda captures the _item declared inside the loop body, so each
						// button refers to its own object.
						_item.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
							UIItemUpgrade.Instance.InsertUpgradeSacrifice(_item);
						});
						
						_itemObj.Add(_item);
					}
				}
			}
			else if (_infoState == InfoState.ItemSell)
			{
				// In sell mode, the first item of each Index creates the entry. Later items of
				// that Index are skipped if they are already in SellList; otherwise they join the
				// existing entry.
				for (int i = 0; i < _itemList.Count; i++)
				{
					if (CheckOverlapItem(_itemList[i]))
					{
                        GameObject _item = AppHelper.AddChild(_itemGrid, itemLoader);
						_item.GetComponent<UIItem>().SetItem(_itemList[i], false);
                        _item.GetComponent<UIItem>().SetLevelTextFontSize(20);
                        _item.GetComponent<UIItem>().SetLevelTextPosition(new Vector2(-22, 31));
						if (value != InvenTapState.Jewel)
							_item.GetComponent<UIItem>().SetLevel();
						
						// Listeners are cleared before the sell handler is added, so a click runs
						// only that handler.
						_item.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();

						// Index and server index are copied into locals, so each button's handler
						// sells its own item.
						int itemIndex = _itemList[i].Index;
						long serverIndex = _itemList[i].ServerIndex;

						_item.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
							UIItemSell.Instance.OnClickSellItem(_item, itemIndex, serverIndex);
						});
						_itemObj.Add(_item);
						
						// An entry whose first item is already chosen for sale is shown as
						// checked, and its count is lowered by one.
						_item.GetComponent<UIItem>().CheckItem(UIItemSell.Instance.CheckItem(_itemList[i].ServerIndex));
						
						if(UIItemSell.Instance.CheckItem(_itemList[i].ServerIndex))
						{
							_item.GetComponent<UIItem>().SetCount(_item.GetComponent<UIItem>().Count - 1);
						}
					}
					else
					{
						bool isCheckingItemSell = false;
						// 검사해서.. 아이템 리스트에 아직 포함되어 있지 않을 경우만 추가
						for(int j = 0; j < UIItemSell.Instance.SellList.Count; ++j)
						{
							if(_itemList[i].ServerIndex == UIItemSell.Instance.SellList[j])
								{
								isCheckingItemSell = true;
							}
								}

						if (isCheckingItemSell)
							continue;

						for (int j = 0; j < _itemObj.Count; ++j)
						{
							UIItem _uiItem = _itemObj[j].GetComponent<UIItem>();
							if (_itemList[i].Index == _uiItem._item.Index)
							{
								// The count increases and the check mark clears only when this
								// item is not already chosen. The item is attached to the stack
								// either way.
								if (!UIItemSell.Instance.CheckItem(_itemList[i].ServerIndex))
								{
									_uiItem.SetCount(_uiItem.Count + 1);
									_uiItem.CheckItem(false);
								}
								
								_uiItem.AddAnotherItem(_itemList[i]);
							}
						}
					}
				}
			}
			else
			{
				// In the default mode, the first item of each Index creates an entry that opens
				// item info. Each later stackable item with the same Index adds one to that
				// entry's count and is attached to it.
				for (int i = 0; i < _itemList.Count; ++i)
				{
					if (CheckOverlapItem(_itemList[i]))
					{
						GameObject _item = AppHelper.AddChild(_itemGrid, itemLoader);
						_item.GetComponent<UIItem>().SetItem(_itemList[i], false);
                        _item.GetComponent<UIItem>().SetLevelTextFontSize(20);
                        _item.GetComponent<UIItem>().SetLevelTextPosition(new Vector2(-22, 31));
						if (value != InvenTapState.Jewel)
							_item.GetComponent<UIItem>().SetLevel();
						
						_item.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {
							OnClickedItem(_item.GetComponent<UIItem>());
						});
						
						_itemObj.Add(_item);
					}
					else
					{
						for (int j = 0; j < _itemObj.Count; ++j)
						{
							if (_itemList[i].Index == _itemObj[j].GetComponent<UIItem>()._item.Index)
							{
								_itemObj[j].GetComponent<UIItem>().SetCount(_itemObj[j].GetComponent<UIItem>().Count + 1);
								_itemObj[j].GetComponent<UIItem>().AddAnotherItem(_itemList[i]);
							}
						}
					}
				}
			}

			// The inventory counter is refreshed after every rebuild.
			ShowInventorySize();
        }

        /// <summary>
        /// The detail button shows its off sprite while the detail panel is open, and its on sprite
        /// otherwise.
        /// </summary>
        private void SetDetailBtnState()
        {
			if (_infoState == InfoState.CharDetailInfo)
				_charDetailButton.sprite = AssetBundleLoader.Instance.LoadSprite("hero_info_detail_off_btn");
			else
				_charDetailButton.sprite = AssetBundleLoader.Instance.LoadSprite("hero_info_detail_on_btn");
        }

        /// <summary>
        /// A nonzero Reinforce is shown as a prefix, so Reinforce 3 gives "+3 Name". The stats are
        /// truncated to int for display.
        /// </summary>
        private void SetCharSimpleInfo()
        {
            _simpleCharLv.text = "Lv." + _playerInfo.Level;

            if(_playerInfo.Reinforce != 0)
            {
                _simpleCharName.text = "+" + _playerInfo.Reinforce + " " + _playerInfo.Definition.Name;
            }
            else
            {
                _simpleCharName.text = _playerInfo.Definition.Name;
            }
		
            _simpleCharClassIcon.sprite = _playerInfo.GetClassIcon();

			CharacterBaseStatus status = _playerInfo.GetStatus();
            _simpleCharStatus[0].text = ((int)status.HitPoint).ToString();
            _simpleCharStatus[1].text = ((int)status.Attack).ToString();
			_simpleCharStatus[2].text = ((int)status.Defense).ToString();
            _simpleAffinityLv.text = _playerInfo.Affinity.ToString();
        }

        /// <summary>
        /// Destroys the previous model and loads a new one from the costume path with the prefix
        /// "Affinity_". A weapon costume is equipped unless its index mod 100 is 1: 301 skips it,
        /// while 302 equips it. Finally the whole hierarchy is moved to the UI layer.
        /// </summary>
        private void SetCharactorModel()
        {
            if (_charModel != null)
            {
                Object.DestroyImmediate(_charModel);
                _charModel = null;
            }
			TRCostume _costume = Tables.Instance.GetCostume(_playerInfo.MountCostumeIndex);
			_charModel = AppHelper.AddChild(_charGrid, AssetBundleLoader.Instance.LoadUnit("Affinity_" + _costume.Path));

			_charModel.GetComponent<AffinityPlayer>().SetPlayerInfo(_playerInfo);

            if (_playerInfo.MountCostumeWeaponIndex % 100 != 1)
            {
                _charModel.GetComponent<AffinityPlayer>()._weaponSlot.EquipCostume(_playerInfo.MountCostumeWeaponIndex);
            }

			AppHelper.ChangeLayersRecursively(_charModel.transform, "UI");
        }

        private void SetLocalText()
        {
			_localText[0].text = Tables.Instance.GetString(27001);	// 영웅
			_localText[1].text = Tables.Instance.GetString(306);	// 무기
			_localText[2].text = Tables.Instance.GetString(307);	// 방어구
			_localText[3].text = Tables.Instance.GetString(308);	// 장신구
			_localText[4].text = Tables.Instance.GetString(27010);	// 강화
			_localText[5].text = Tables.Instance.GetString(343);	// 인벤토리
			_localText[6].text = Tables.Instance.GetString(100016);	// 무기
			_localText[7].text = Tables.Instance.GetString(29070);	// 방어구
			_localText[8].text = Tables.Instance.GetString(100004);	// 장신구

			_attackPowerTitle.text = Tables.Instance.GetString(610);
        }

        /// <summary>
        /// For each slot from 0 to SlotLength-1, the slot number cast to ItemType reads the
        /// equipped item. Occupied slots are enabled and show AbleObj; empty slots have their
        /// button disabled and show DisableObj. Listeners are cleared first, so repeated calls do
        /// not stack handlers.
        /// </summary>
        private void CreateCharEquip()
        {
			if(_playerInfo == null)
			{
				return;
			}
			
            for (int i = 0; i < _playerInfo.SlotLength; i++)
            {
                Item _item = _playerInfo.GetItem((ItemType)i);
                if (_item != null)
                {
                    _equipItems[i] = _item;
                    GameObject EquipObj = _equipObj[i];
                    Button btn = EquipObj.GetComponent<Button>();
                    btn.enabled = true;
                    EquipObj.transform.FindChild("AbleObj").gameObject.SetActive(true);
                    EquipObj.transform.FindChild("DisableObj").gameObject.SetActive(false);

                    EquipObj.GetComponent<UIItem>().SetItem(_item, true);
					EquipObj.GetComponent<UIItem>().SetLevel();

					btn.onClick.RemoveAllListeners();
					if (btn != null)
					{
						btn.onClick.AddListener(() => {
							OnClickedItem(EquipObj.GetComponent<UIItem>());
						});
                	}
                }
                else
                {
                    GameObject EquipObj = _equipObj[i];
                    EquipObj.GetComponent<Button>().enabled = false;
					EquipObj.transform.FindChild("AbleObj").gameObject.SetActive(false);
					EquipObj.transform.FindChild("DisableObj").gameObject.SetActive(true);
                }
            }
        }
		
		/// <summary>
		/// Material, Reinforce, Jewel and Old items return true only when no grid entry yet has the
		/// same Index. Every other type always returns true and gets its own entry. This runs
		/// before the new entry is added, so it depends on the entries built so far in the current
		/// pass.
		/// </summary>
		private bool CheckOverlapItem(Item _item)
		{
			// 겹쳐지는 아이템 중복체크(증표류, 강화류, 문양류,, 폐품)
			if (_item.Type == ItemType.Material || _item.Type == ItemType.Reinforce || _item.Type == ItemType.Jewel || _item.Type == ItemType.Old)
			{
				if (!CheckSameIndexItemToList(_item))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// A linear scan of the current grid entries, comparing item Index and stopping at the
		/// first match.
		/// </summary>
		private bool CheckSameIndexItemToList(Item item)
		{
			bool isSameIndex = false;
			for (int i = 0; i < _itemObj.Count; ++i)
			{
				if (item.Index == _itemObj[i].GetComponent<UIItem>()._item.Index)
				{
					isSameIndex = true;
					break;
				}
			}
			return isSameIndex;
		}

		/// <summary>
		/// Adds a flat skill bonus to the pure stat multiplied by a skill ratio. For example, a
		/// flat bonus of 10, a pure stat of 200 and a ratio of 0.1 give 30. Any other status type
		/// gives 0.
		/// </summary>
		private float GetPassiveStatus(StatusType type)
		{
			float value = 0;
			switch (type)
			{
			case StatusType.Attack:
				value += _playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.AttackToStatus);
				value += _playerInfo.GetPureStatus(StatusType.Attack) * _playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.AttackToWeapon);
				break;
			case StatusType.Defense:
				value += _playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.DeffenceToStatus);
				value += _playerInfo.GetPureStatus(StatusType.Defense) * _playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.DefenceToWeapon);
				break;
			case StatusType.Hitpoint:
				value += _playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.HitPointToWeapon);
				value += _playerInfo.GetPureStatus(StatusType.Hitpoint) * _playerInfo.GetStatusSkillOptionValue(SkillOptionToValueType.HitPointToWeapon);
				break;
			}
			
			return value;
		}
    }
}
