/*
 * Drives the costume screen, with a column of character icons, a 3D preview of the chosen
 * character in its cloth and weapon costume, and a list of costume cards for the active tab. Start
 * fills _costumeStatus with what each player has mounted. SetCostumeModel reads that state to
 * rebuild the preview and always ends by calling SetWeapon, so the weapon attaches to the body it
 * has just spawned. Clicking a card either mounts it (the player and server are updated and attack
 * power is refreshed) or only previews it by writing _costumeStatus, and both paths then refresh
 * the status and option texts. Purchases are confirmed in an alert box before the server call, and
 * dragging on the model spins it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX {
	/// <summary>
	/// Awake sets itself as the User of every tab button, so tab clicks arrive in OnTabButton.
	/// </summary>
	public class UICostume : MonoBehaviour, IUITabButtonUser {

		/// <summary>
		/// Preview state for one character: the costume table indexes of the cloth and weapon being
		/// shown, which can differ from what is mounted while only previewing.
		/// </summary>
		public class SelectedCostume {
			public int ClothIndex; 
			public int WeaponIndex;
		}

		[SerializeField]
		private UITabButton[] _tabButtons;
		[SerializeField]
		public UICostumeCharacterLists _characterLists;
		[SerializeField]
		private UICostumeLists _costumeLists;
		[SerializeField]
		private GameObject _models;
		[SerializeField]
		private UIAlertBox _alertBox;
		[SerializeField]
		private Camera _costumeCamera;

		[SerializeField]
		private Text _attackPowerTitle;
		[SerializeField]
		private Text _attackPowerValue;

		[SerializeField]
		private Text _statusCostumeName;
		[SerializeField]
		private Text _statusType;
		[SerializeField]
		private Text _statusValue;

		[SerializeField]
		private Text _optionType1;
		[SerializeField]
		private Text _optionType2;
		[SerializeField]
		private Text _optionType3;
		[SerializeField]
		private Text _optionValue1;
		[SerializeField]
		private Text _optionValue2;
		[SerializeField]
		private Text _optionValue3;
		[SerializeField]
		private GameObject ShowStatusInfoBtn;
		[SerializeField]
		private Text ShowStatusInfoBtnName;
		[SerializeField]
		private GameObject MaskObject;
		[SerializeField]
		private GameObject StatusInfoPopup;

		/// <summary>
		/// Costume row last looked up. SetCostumeModel overwrites it with the cloth row, so after a
		/// preview rebuild it no longer holds a weapon row.
		/// </summary>
		private TRCostume mountCostume;

		/// <summary>
		/// Costume index mounted before the latest change. When a card is mounted it is passed to
		/// SetupCostumeEffect together with the current type.
		/// </summary>
		private int prevWeaponIndex;
		private int prevClothIndex;

		/// <summary>
		/// Indexes _characterLists._iconList. The click handler assigns it from the clicked icon's
		/// _index.
		/// </summary>
		private int _selectedCharacterIndex;
		/// <summary>
		/// Tab 1 is the default. OnTabButton never makes tab 0 current, so this stays 1 or 2,
		/// matching the costume types the card handlers act on.
		/// </summary>
		private int _currentTabIndex = 1;

		/// <summary>
		/// One entry per player, created in Start and read by SetCostumeModel and SetWeapon through
		/// the selected icon's player index.
		/// </summary>
		public SelectedCostume[] _costumeStatus;

		private UICostumeItem selectedItem;

		public GameObject CharGrid;
		public GameObject NowShowChar;
		public GameObject NowShowWeapon;

		private float touchMinPosition;
		private float touchMaxPosition;
		private float _beforePosition = -1;

		/// <summary>
		/// Degrees of spin per pixel of drag; Start sets it to 0.4.
		/// </summary>
		private float _sensitivity;
		private Vector3 _mouseReference;
		private Vector3 _mouseOffset;
		private Vector3 _rotation;
		private bool _isRotating;
		/// <summary>
		/// Reused as the out target of each raycast, so it keeps the last hit between clicks.
		/// </summary>
		private RaycastHit hit;

		void OnDestroy(){
			if(selectedItem != null){
				selectedItem = null;
			}
		}

		/// <summary>
		/// Each enable loads the costume atlas group, rebuilds the character icons and registers
		/// RefreshAttackPower with the lobby, then shows the current power at once.
		/// </summary>
		void OnEnable(){

			AssetBundleLoader.Instance.LoadLocalAtlasWithGroup(AtlasGroup.Costume);
			CheckResolution();
			_characterLists.CreateIconList();

			LobbyManager.Instance.SetRefreshAttackPower(RefreshAttackPower);
			RefreshAttackPower();
		}

		/// <summary>
		/// The null checks cover the case where the singletons no longer exist when this object is
		/// disabled.
		/// </summary>
		void OnDisable(){
			if(AssetBundleLoader.Instance != null){
				AssetBundleLoader.Instance.UnloadLocalAtlasWithGroup(AtlasGroup.Costume);
			}

			if(LobbyManager.Instance != null){
				LobbyManager.Instance.RemoveRefreshAttackPower (RefreshAttackPower);
			}
		}

		/// <summary>
		/// Recomputes the selected character's power. A delta popup is spawned only when the old
		/// text was a nonzero number and the value changed. Example: text "1200" and new power 1250
		/// spawn UIChangeAttackPower with +50, while empty or "0" text shows no popup.
		/// </summary>
		public void RefreshAttackPower(){
			int befroeValue = 0;
			if(_attackPowerValue.text != string.Empty)
				befroeValue = int.Parse(_attackPowerValue.text);

			Debug.Log(_selectedCharacterIndex);
			int value = Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).CalculatePower();

			if(_attackPowerValue != null)
				_attackPowerValue.text = value.ToString();

			if(befroeValue != 0){
				if(int.Parse(_attackPowerValue.text) - befroeValue != 0)
					UIChangeAttackPower.Create(_attackPowerValue.transform, int.Parse(_attackPowerValue.text) - befroeValue);
			}
		}

		/// <summary>
		/// RefreshAttackPower without the change popup. OnClickedCharacterIcon uses it, so the gap
		/// between two characters' powers does not appear as a gain or loss.
		/// </summary>
		public void SetAttackPower()
		{
			int value = Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).CalculatePower();
			
			if(_attackPowerValue != null)
				_attackPowerValue.text = value.ToString();
		}

		private void CheckResolution()
		{
		}

		// Use this for initialization
		void Awake () {
			for(int i = 0; i < _tabButtons.Length; i++) {
				_tabButtons[i].User = this;
			}
		}

		void Start () {
			// Seeds the preview state from each player's mounted cloth and weapon, so the first
			// preview matches the real equipment.
			_costumeStatus = new SelectedCostume[Players.Count];

			for (int i = 0; i < Players.Count; i++)
			{
				_costumeStatus[i] = new SelectedCostume();
				_costumeStatus[i].ClothIndex  = Players.GetSelf(i).MountCostumeIndex;
				_costumeStatus[i].WeaponIndex = Players.GetSelf(i).MountCostumeWeaponIndex;
			}

			prevClothIndex  = Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).MountCostumeIndex;
			prevWeaponIndex = Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).MountCostumeWeaponIndex;

			_costumeStatus[_selectedCharacterIndex].ClothIndex  = prevClothIndex;
			_costumeStatus[_selectedCharacterIndex].WeaponIndex = prevWeaponIndex;

			// The preview must exist before the tabs are set up, because the later card handlers
			// rebuild it from _costumeStatus.
			SetCostumeModel();
			
			// Default tab position is clothes.
			_tabButtons[_currentTabIndex].IsSelected = true;
			// Tells the card list which costume type to list; it must match _currentTabIndex.
			_costumeLists.selectedCostumeType = _currentTabIndex;

			_sensitivity = 0.4f;
			_rotation = Vector3.zero;
			_isRotating = false;

			string[] localStrings = new string[]
			{
				Tables.Instance.GetString(27032),
				Tables.Instance.GetString(27033),
				Tables.Instance.GetString(27034)
			};

			// Titles are taken by tab position, so more than three tab buttons would run past
			// localStrings and throw.
			for (int i = 0; i < _tabButtons.Length; i++)
			{
				_tabButtons[i].SetTitle(localStrings[i]);
			}

			ShowStatusInfoBtnName.text = Tables.Instance.GetString(800);
			_attackPowerTitle.text = Tables.Instance.GetString(610);
		}

		/// <summary>
		/// A press that hits a collider tagged CostumePlayer through _costumeCamera starts a drag.
		/// Every following frame, the mouse movement since the previous frame spins the preview
		/// until the button is released.
		/// </summary>
		void Update()
		{
			if(Input.GetMouseButtonDown(0)){
				_beforePosition = Input.mousePosition.x;
				
				Ray ray = _costumeCamera.ScreenPointToRay(Input.mousePosition);
				
				if (Physics.Raycast(ray, out hit))
				{
					if(hit.collider.tag == "CostumePlayer"){
						_isRotating = true;
						_mouseReference = Input.mousePosition; 
					}
				}
				
			} else if(Input.GetMouseButtonUp(0)){
				_isRotating = false;
			}

			if(_isRotating)
			{
				_mouseOffset = (Input.mousePosition  - _mouseReference);
				
				// Both axes of movement feed the Y spin, negated. Example: moving 10 px right and
				// 5 px up gives -(10+5)*0.4 = -6 degrees this frame.
				_rotation.y = -(_mouseOffset.x + _mouseOffset.y) * _sensitivity;


				// The cloth and weapon tabs both spin the same character preview.
				if(_currentTabIndex == 1)
				{
					NowShowChar.transform.Rotate(_rotation);
				}
				else if(_currentTabIndex == 2)
				{
					NowShowChar.transform.Rotate(_rotation);
				}
				
				// Resetting the reference makes each frame's offset a per-frame delta rather than
				// the whole drag.
				_mouseReference = Input.mousePosition;
			}

		}

		/// <summary>
		/// The old body is destroyed immediately so CharGrid holds only one preview. The new body
		/// is the lobby prefab named "Lobby_" plus the previewed cloth row's Path.
		/// </summary>
		public void SetCostumeModel(){
			if(NowShowChar != null){
				DestroyImmediate(NowShowChar);
				NowShowChar = null;
			}

			// _costumeStatus is indexed by the selected icon's player index here.
			mountCostume = Tables.Instance.GetCostume(_costumeStatus[_characterLists._iconList[_selectedCharacterIndex]._playerIndex].ClothIndex);

			GameObject goPlayer = AssetBundleLoader.Instance.LoadUnit("Lobby_" + mountCostume.Path);
			NowShowChar = AppHelper.AddChild(CharGrid, goPlayer);

			// Moving the whole hierarchy to Costume_Character puts the preview on that layer.
			AppHelper.ChangeLayersRecursively(NowShowChar.transform, "Costume_Character");

			SetWeapon();
		}

		/// <summary>
		/// Needs NowShowChar from SetCostumeModel, because the weapon is parented under that body's
		/// LobbyPlayer weapon slot.
		/// </summary>
		public void SetWeapon(){


			TRCostume weaponTable = Tables.Instance.GetCostume(_costumeStatus[_characterLists._iconList[_selectedCharacterIndex]._playerIndex].WeaponIndex);
			GameObject goCostumeWeapon = null;
			// In that case the player's equipped weapon item is loaded instead of a costume
			// prefab.
			if(weaponTable.PrefabIndex == 0){ //none
				goCostumeWeapon = AssetBundleLoader.Instance.LoadWeapon(Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).GetItem(ItemType.Weapon).Path);
			}else{
				goCostumeWeapon = AssetBundleLoader.Instance.LoadWeapon(weaponTable.Path);
			}


			NowShowWeapon = AppHelper.AddChild(NowShowChar.GetComponent<LobbyPlayer>()._weaponSlot.gameObject, goCostumeWeapon);

			AppHelper.ChangeLayersRecursively(NowShowWeapon.transform, "Costume_Character");

			// Only these two weapon paths get a fixed local offset inside the slot; other weapons
			// keep the position they have after AddChild.
			if(weaponTable.Path == "Imet_1_weapon" || weaponTable.Path == "Imet_2_weapon"){
				NowShowWeapon.transform.localPosition = new Vector3(-0.124f, -0.116f, -0.002f);
			}

			NowShowWeapon.transform.localRotation = Quaternion.identity;
		}
		
		public void ResetTransform(Transform transform) {
			transform.localRotation = Quaternion.identity;
			transform.localPosition = Vector3.zero;
			transform.localScale    = Vector3.one;
		}

		/// <summary>
		/// Opening hides the lobby player bodies, and closing does not show them again here. Either
		/// way the card list is rebuilt for the selected character.
		/// </summary>
		public void Activate(bool active)
		{
			if (active)
				Players.ShowLobbyBodies(false);

			gameObject.SetActive(active);
			_costumeLists.MakeCostumeItemList(_selectedCharacterIndex);
		}

		/// <summary>
		/// The loop finds the sender's position. A sender that is not in the array leaves the
		/// counter at Length and nothing happens, and neither does clicking the current tab.
		/// </summary>
		public void OnTabButton(UITabButton sender)
		{
			int selectedButtonOrder = 0;
			
			for(int i = 0; i < _tabButtons.Length; i++) {
				if(_tabButtons[i] == sender) {
					break;
				}
				selectedButtonOrder++;
			}

			if(selectedButtonOrder >= _tabButtons.Length || selectedButtonOrder == _currentTabIndex){
				return;
			}

			if(selectedButtonOrder != 0){
				// Deselects the old list's cards before the list is rebuilt for the new type.
				ClearOnlyMountPrefabs();

				_tabButtons[_currentTabIndex].IsSelected = false;
				_currentTabIndex = selectedButtonOrder;
				
				_costumeLists.selectedCostumeType = _currentTabIndex;
				_costumeLists.MakeCostumeItemList(_selectedCharacterIndex);
			} else {
				// Tab 0 is turned straight back off and only shows a single-button popup with
				// table string 26000.
				_tabButtons[selectedButtonOrder].IsSelected = false;
				PopupControl.Instance.CommonPopupCreation ("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
				CommonPopup.Instance.SetText(Tables.Instance.GetString(26000));
			}
		}

		/// <summary>
		/// For types 1 and 2, this moves the icon highlight, rebuilds the card list and rebuilds
		/// the preview from the new character's _costumeStatus. Type 0 instead activates a model
		/// found under _models by the mounted cloth's Path. In all cases the prev indexes then take
		/// the character's preview values and the power is shown without a change popup.
		/// </summary>
		public void OnClickedCharacterIcon(object sender)
		{
			ClearOnlyMountPrefabs();

			UICostumeCharaterIcon icon =  sender as UICostumeCharaterIcon;

			// Kept so SelectLastCharIndexIcon highlights this character when the icon list is
			// created again.
			_characterLists.LastShowCharIndex = icon._playerIndex;

			if(_costumeLists.selectedCostumeType == 0)
			{
				_characterLists._iconList[_selectedCharacterIndex].SetSelected(false);
				_selectedCharacterIndex = icon._index;
				mountCostume = Tables.Instance.GetCostume(icon._playerSelf.MountCostumeIndex);
				
				LobbyPlayer tempPlayer = _models.transform.Find(mountCostume.Path).GetComponent("LobbyPlayer") as LobbyPlayer;
				tempPlayer.gameObject.SetActive(true);
				
				_characterLists._iconList[_selectedCharacterIndex].SetSelected(true);
				_costumeLists.MakeCostumeItemList(_selectedCharacterIndex);
			}
			else if(_costumeLists.selectedCostumeType == 1)
			{
				_characterLists._iconList[_selectedCharacterIndex].SetSelected(false);
				_selectedCharacterIndex = icon._index;

				_characterLists._iconList[_selectedCharacterIndex].SetSelected(true);
				_costumeLists.MakeCostumeItemList(_selectedCharacterIndex);
				SetCostumeModel();
			}
			else {

				_characterLists._iconList[_selectedCharacterIndex].SetSelected(false);
				_selectedCharacterIndex = icon._index;

				_characterLists._iconList[_selectedCharacterIndex].SetSelected(true);
				_costumeLists.MakeCostumeItemList(_selectedCharacterIndex);
				SetCostumeModel();
			}

			prevClothIndex = _costumeStatus[_selectedCharacterIndex].ClothIndex;
			prevWeaponIndex = _costumeStatus[_selectedCharacterIndex].WeaponIndex;

			SetAttackPower();
		}

		public void ClearPrefabs()
		{

		}

		/// <summary>
		/// Only removes the highlight from every card; no model is touched.
		/// </summary>
		public void ClearOnlyMountPrefabs()
		{
			for(int i=0; i<_costumeLists._itemList.Count; i++){
				_costumeLists._itemList[i].SetSelected(false);
			}
		}

		/// <summary>
		/// Stores the clicked card in selectedItem for OnPurchase, then opens a confirmation. It
		/// shows the card title, a price line, and a currency label picked by ResType (0 or any
		/// other). The text looks like "Title...\n\n ( label : 300 currency )".
		/// </summary>
		public void OnPurchaseCostume(object sender)
		{
			if(selectedItem != null){
				selectedItem = null;
			}

			UICostumeItem item = sender as UICostumeItem;
			selectedItem = item;

			TRCostume table = Tables.Instance.GetCostume(selectedItem._costumeIndex);

			string textMessage = string.Empty;

			string format = "{0}\n\n ( {1} : {2} {3} )";
			if(table.ResType == 0){
				textMessage = string.Format(format, item._title.text + Tables.Instance.GetString(27041), Tables.Instance.GetString(27042), table.ResValue, Tables.Instance.GetString(29003));
				_alertBox.ShowWithCallback(textMessage, OnPurchase);
			}
			else{
				textMessage = string.Format(format, item._title.text + Tables.Instance.GetString(27041), Tables.Instance.GetString(27042), table.ResValue, Tables.Instance.GetString(27043));
				_alertBox.ShowWithCallback(textMessage, OnPurchase);
			}
		}

		/// <summary>
		/// Confirmation callback that relies on selectedItem from OnPurchaseCostume. It sends the
		/// player's definition index, the card type and the costume index to the server.
		/// </summary>
		public void OnPurchase(object sender)
		{
			_alertBox.gameObject.SetActive(false);
			HttpManager.Instance.CallPurchaseCostume(selectedItem._playerSelf.Definition.Index, selectedItem._typeIndex, selectedItem._costumeIndex);
		}

		/// <summary>
		/// On success the card list is rebuilt so the bought card shows its new state; the other
		/// arguments are not read.
		/// </summary>
		public void OnPurhcaseResult(bool result, int playerIndex, int slot, long costumeSrl)
		{
			if(result)
				_costumeLists.MakeCostumeItemList(_selectedCharacterIndex);
		}

		/// <summary>
		/// Mounts the clicked card for the current type. It sets every card's state, updates the
		/// player's mount index and costume effect, tells the server, updates _costumeStatus,
		/// rebuilds the preview and refreshes the info panel. It then asks the lobby to refresh
		/// attack power.
		/// </summary>
		public void OnClickedCostumeCardItem(object sender)
		{
			ClearOnlyMountPrefabs();

			if(_costumeLists.selectedCostumeType == 1){
				UICostumeItem item = sender as UICostumeItem;
				
				InitCostumeLists(item._costumeIndex);
				
				// Read before SetMountCostumeIndex overwrites it, so SetupCostumeEffect receives
				// the costume being replaced.
				prevClothIndex = Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).MountCostumeIndex;
				
				Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).SetMountCostumeIndex(item._costumeIndex);
				Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).SetupCostumeEffect(_costumeLists.selectedCostumeType, prevClothIndex);
				
				mountCostume = Tables.Instance.GetCostume(item._costumeIndex);
				
				HttpManager.Instance.CallMntCostume(mountCostume.CharacterIndex, mountCostume.Slot, mountCostume.Index);
				// Keeps the preview state in step with the mount, because SetCostumeModel reads
				// _costumeStatus rather than the player.
				_costumeStatus[_characterLists._iconList[_selectedCharacterIndex]._playerIndex].ClothIndex = item._costumeIndex;
				
				SetCostumeModel();
				
				ShowCostumeOption(item._costumeIndex);
				ShowCostumeEffect(item._costumeIndex);

			} else if(_costumeLists.selectedCostumeType == 2){
				UICostumeItem item = sender as UICostumeItem;
				
				InitCostumeLists(item._costumeIndex);
				
				prevWeaponIndex = Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).MountCostumeWeaponIndex;
				
				Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).SetMountCostumeWeaponIndex(item._costumeIndex);
				Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).SetupCostumeEffect(_costumeLists.selectedCostumeType, prevWeaponIndex);
				
				mountCostume = Tables.Instance.GetCostume(item._costumeIndex);
				
				HttpManager.Instance.CallMntCostume(mountCostume.CharacterIndex, mountCostume.Slot, mountCostume.Index);
				
				_costumeStatus[_characterLists._iconList[_selectedCharacterIndex]._playerIndex].WeaponIndex = item._costumeIndex;
				
				SetCostumeModel();
				
				ShowCostumeOption(item._costumeIndex);
				
				// Read again after mounting, so in the weapon tab prevWeaponIndex ends up holding
				// the newly mounted weapon.
				prevWeaponIndex = Players.GetSelf(_characterLists._iconList[_selectedCharacterIndex]._playerIndex).MountCostumeWeaponIndex;

				ShowCostumeEffect(item._costumeIndex);
			}

			LobbyManager.Instance.OnRefreshAttackPower();
		}

		/// <summary>
		/// The given costume becomes Wear and selected. Every other card becomes Wearable if owned,
		/// stays Blacksmith, or turns from status 0 into Purchase, and is then deselected. Cards in
		/// any other status keep it.
		/// </summary>
		private void InitCostumeLists(int selectCostumeIndex)
		{

			for(int i = 0; i < _costumeLists._itemList.Count; i++)
			{
				if(selectCostumeIndex == _costumeLists._itemList[i]._costumeIndex)
				{
					_costumeLists._itemList[i].SetCurrentType(UICostumeItem.CostumeItemStatus.Wear);
					_costumeLists._itemList[i].SetSelected(true);
				}
				else
				{
					if(Sharing.IsExistCostume(_costumeLists._itemList[i]._costumeIndex))
					{
						_costumeLists._itemList[i].SetCurrentType(UICostumeItem.CostumeItemStatus.Wearable);
					}
					else if(_costumeLists._itemList[i].currentType == UICostumeItem.CostumeItemStatus.Blacksmith)
					{
						_costumeLists._itemList[i].SetCurrentType(UICostumeItem.CostumeItemStatus.Blacksmith);
					}
					else if(_costumeLists._itemList[i].currentType == 0)
					{
						_costumeLists._itemList[i].SetCurrentType(UICostumeItem.CostumeItemStatus.Purchase);
					}
					
					_costumeLists._itemList[i].SetSelected(false);
				}
			}
		}

		/// <summary>
		/// Sends the player to the blacksmith; only the second argument depends on the card, with
		/// slot 1 giving 0 and any other slot giving 1.
		/// </summary>
		public void OnClickedBlacksmithItem(object sender)
		{
			UICostumeItem item = sender as UICostumeItem;
			if(item.Definition.Slot == 1){
				LobbyManager.Instance.BlacksmithDestMove(5, 0);
			}
			else {
				LobbyManager.Instance.BlacksmithDestMove(5, 1);
			}
		}

		/// <summary>
		/// Preview-only counterpart of OnClickedCostumeCardItem: it writes the card into
		/// _costumeStatus and rebuilds the preview without touching the player or the server. It
		/// highlights the card at the costume's PrefabIndex position, which assumes list position
		/// equals PrefabIndex.
		/// </summary>
		public void OnMountCardItem(object sender)
		{
			ClearOnlyMountPrefabs();

			if(_costumeLists.selectedCostumeType == 1){
				UICostumeItem item = sender as UICostumeItem;
				
				mountCostume = Tables.Instance.GetCostume(_costumeStatus[_selectedCharacterIndex].ClothIndex);
				
				_costumeStatus[_characterLists._iconList[_selectedCharacterIndex]._playerIndex].ClothIndex = item._costumeIndex;
				
				mountCostume = Tables.Instance.GetCostume(item._costumeIndex);
				
				SetCostumeModel();
				
				_costumeLists._itemList[mountCostume.PrefabIndex].SetSelected(true);
				
				prevClothIndex = item._costumeIndex;
				
				ShowCostumeEffect(prevClothIndex);
				ShowCostumeOption(prevClothIndex);

			} else if(_costumeLists.selectedCostumeType == 2){
				UICostumeItem item = sender as UICostumeItem;
				
				_costumeStatus[_characterLists._iconList[_selectedCharacterIndex]._playerIndex].WeaponIndex = item._costumeIndex;
				
				mountCostume = Tables.Instance.GetCostume(item._costumeIndex);
				int mSelectWeaponIndex = mountCostume.PrefabIndex;
				
				_costumeLists._itemList[mSelectWeaponIndex].SetSelected(true);
				SetCostumeModel();
				
				prevWeaponIndex = item._costumeIndex;

				ShowCostumeEffect(prevWeaponIndex);
				ShowCostumeOption(prevWeaponIndex);
			}
		}

		/// <summary>
		/// Shows the bracketed costume name and a main effect. With several effects the last one of
		/// a known type wins, since every case writes the same two texts, and other types leave
		/// them unchanged. CriticalProb is a fraction shown as a percentage, so 0.25 shows "25%".
		/// </summary>
		private void ShowCostumeEffect(int costumeIndex)
		{
			TRCostume table = Tables.Instance.GetCostume(costumeIndex);

			string btnText = string.Empty;

			_statusCostumeName.text = "[ " + Tables.Instance.GetString(table.NameIndex) + " ]";


			for(int i=0; i<table.MainEffects.Length; i++){
				switch(table.MainEffects[i].Type){
				case StatusType.Hitpoint:
					_statusType.text = "HP";			
					_statusValue.text = table.MainEffects[i].Base.ToString();
					break;
				case StatusType.Attack:
					_statusType.text = "ATK";
					_statusValue.text = table.MainEffects[i].Base.ToString();
					break;
				case StatusType.Defense:
					_statusType.text = "DEF";
					_statusValue.text = table.MainEffects[i].Base.ToString();
					break;
				case StatusType.CriticalProb:
					_statusType.text = "CRI";
					_statusValue.text = (table.MainEffects[i].Base * 100) + "%";
					break;
				}
			}
		}

		/// <summary>
		/// The cloth tab shows the PvP, team battle and raid defence bonuses, and the weapon tab
		/// the matching attack bonuses, each times 100 with "%". Type 0 leaves the texts as they
		/// were.
		/// </summary>
		private void ShowCostumeOption(int costumeIndex)
		{
			TRCostume table = Tables.Instance.GetCostume(costumeIndex);

			if(_costumeLists.selectedCostumeType == 1){
				_optionType1.text = Tables.Instance.GetString(913);
				_optionType2.text = Tables.Instance.GetString(915);
				_optionType3.text = Tables.Instance.GetString(911);

				_optionValue1.text = (table.IncreaseDefenceToPvP * 100).ToString() + "%";
				_optionValue2.text = (table.IncreaseDefenceToTeamBattle * 100).ToString() + "%";
				_optionValue3.text = (table.IncreaseDefenceToRaid * 100).ToString() + "%";

			}  else if(_costumeLists.selectedCostumeType == 2){
				_optionType1.text = Tables.Instance.GetString(912);
				_optionType2.text = Tables.Instance.GetString(914);
				_optionType3.text = Tables.Instance.GetString(910);

				_optionValue1.text = (table.IncreaseAttackToPvP * 100).ToString() + "%";
				_optionValue2.text = (table.IncreaseAttackToTeamBattle * 100).ToString() + "%";
				_optionValue3.text = (table.IncreaseAttackToRaid * 100).ToString() + "%";
			}
		}

		public void OnClickHelpBtn()
		{
			LobbyManager.Instance.HelpMove(HelpType.Costume);
		}

		/// <summary>
		/// Raises the click hide status info event.
		/// </summary>
		public void OnClickHideStatusInfo()
		{
			StartCoroutine(MoveInfoDown());
		}

		/// <summary>
		/// Raises the click show status info event.
		/// </summary>
		public void OnClickShowStatusInfo()
		{
			// The button is hidden and the mask shown while the popup is up; only MoveInfoDown
			// restores them.
			ShowStatusInfoBtn.SetActive(false);
			MaskObject.SetActive(true);

			StartCoroutine(MoveInfoUp());
		}

		/// <summary>
		/// Moves the info down.
		/// </summary>
		/// <returns>The info down.</returns>
		private IEnumerator MoveInfoDown()
		{
			// Slides the popup from y 0 to -110 at 600 units per second, about 0.18 s. The last
			// step is clamped so the popup lands exactly on -110.
			bool bArrive = false;
			float MaxPos = -110;
			float currPos = 0;
			float speed = 600;

			while(!bArrive){
				currPos -= Time.deltaTime * speed;

				if(currPos < MaxPos){
					currPos = MaxPos;
					bArrive = true;
				}

				StatusInfoPopup.transform.localPosition = new Vector3(0, currPos, 0);
				yield return null;
			}

			MaskObject.SetActive(false);
			ShowStatusInfoBtn.SetActive(true);
		}

		/// <summary>
		/// Moves the info up.
		/// </summary>
		/// <returns>The info up.</returns>
		private IEnumerator MoveInfoUp()
		{
			// Mirror of MoveInfoDown, from -110 up to 0, clamped at 0; it leaves the mask and
			// button as OnClickShowStatusInfo set them.
			bool bArrive = false;
			float MaxPos = 0;
			float currPos = -110;
			float speed = 600;
			
			while(!bArrive){
				currPos += Time.deltaTime * speed;
				
				if(currPos > MaxPos){
					currPos = MaxPos;
					bArrive = true;
				}
				
				StatusInfoPopup.transform.localPosition = new Vector3(0, currPos, 0);
				yield return null;
			}
		}
	}
}
