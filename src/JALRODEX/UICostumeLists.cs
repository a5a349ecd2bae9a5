/*
 * Builds a horizontal strip of costume cards for one character and one costume slot, where slot 1
 * is treated as cloth and slot 2 as weapon. MakeCostumeItemList is the entry point, called from
 * Start and from outside. It destroys the previous cards, instantiates new ones from the
 * character's costume table rows, and then counts the matching table rows to decide how many cards
 * to configure. For each configured card it chooses a status (Wear, Wearable, Blacksmith or
 * Purchase), wires callbacks on the parent UICostume, places the card and widens the content rect.
 * Cards, player lookup and the parent's costume status are all resolved through the parent's
 * character icon list at selectedPlayerIndex.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
	public class UICostumeLists : MonoBehaviour
	{
		[SerializeField]
		private UICostumeItem		_item;
		[SerializeField]
		private RectTransform		_contentTransform;
		[SerializeField]
		private UICostume 			_parent;
		[SerializeField]
		private Sprite[]			_costumeItemButtonSprites;

		/// <summary>
		/// Costume slot being shown. MakeCostumeItemList treats 1 as cloth and 2 as weapon, and
		/// CreateCostumeItemList picks weapon rows only when this is 2.
		/// </summary>
		public int 					selectedCostumeType;
		/// <summary>
		/// Index into the parent's character icon list. The real player index is read from that
		/// icon's _playerIndex.
		/// </summary>
		public int 					selectedPlayerIndex;
		/// <summary>
		/// Rebuilt on every MakeCostumeItemList call, and set to null by ClearCostumeItemList.
		/// </summary>
		public List<UICostumeItem> 	_itemList;
		/// <summary>
		/// Incremented once per placed card by GetCurrentCardPosition.
		/// </summary>
		private int 				_rowCount;
		/// <summary>
		/// Horizontal step between cards. With three cards x ends at 747, which becomes the content
		/// width.
		/// </summary>
		private float				_horzGap			= 249f;
		private static string[] 		characterName 	= new string[]{"Grace",	"Rayra", "Imet", "Ellena", "Hiro", "Yuna", "Arthin"};


		/// <summary>
		/// Builds the list with whatever selectedPlayerIndex and selectedCostumeType hold when the
		/// component starts.
		/// </summary>
		private void Start()
		{
			MakeCostumeItemList(selectedPlayerIndex);
		}

		private void OnCostumeItemClicked(object sender)
		{
		}

		/// <summary>
		/// Both selection fields must be set before the call. Callers pass an icon-list index, not
		/// a player index.
		/// </summary>
		public void MakeCostumeItemList(int characterIndex)
		{
			selectedPlayerIndex = characterIndex;

			// Old cards are destroyed before new ones are created, so _itemList only ever holds
			// cards for the current character and slot.
			ClearCostumeItemList();
			CreateCostumeItemList();

			Vector3 currentPosition = Vector3.zero;
			currentPosition.x = 0;

			int costumeLength = 0;
			// The whole costume table is scanned, not just this character's rows.
			int tableLength = Tables.Instance.GetTableLength(TableType.Costume);

			PlayerInfo player = Players.GetSelf(_parent._characterLists._iconList[selectedPlayerIndex]._playerIndex);
			Debug.Log("player Index !" + player.Definition.Path);

			// Counts rows whose CharacterIndex equals the player's definition index and whose Slot
			// equals selectedCostumeType. For example, 4 such rows configure the first 4 entries
			// of _itemList.
			for(int i=0; i < tableLength; i++)
			{
				TRCostume costume = Tables.Instance.GetCostumeRow(i);

				if(costume.CharacterIndex == player.Definition.Index)
				{
					if(costume.Slot == selectedCostumeType)
					{
						costumeLength++;
					}
				}	
			}

			// A null card returns at once, so later cards are left unconfigured and the content
			// width is not updated.
			for(int i=0; i< costumeLength; i++)
			{
				UICostumeItem item = _itemList[i];
				if(item == null) return;
				item._typeIndex = selectedCostumeType;
				//if Cloth Type
				if(selectedCostumeType == 1)
				{
					// An owned costume is Wear when it is the player's mounted cloth and Wearable
					// otherwise.
					if(Sharing.IsExistCostume(item._costumeIndex))
					{
						if(player.MountCostumeIndex == item._costumeIndex)
						{
							MakeCostumeItemSelectedWithCloth(item, UICostumeItem.CostumeItemStatus.Wear);
						}
						else
						{
							MakeCostumeItemSelectedWithCloth(item, UICostumeItem.CostumeItemStatus.Wearable);
						}
					}
					else
					{
						// For an unowned costume that matches the cloth index in the parent's
						// costume status for this player, the card is previewed through
						// OnMountCardItem. Its status is Blacksmith when ResType is 4, otherwise
						// Purchase.
						if(_parent._costumeStatus[_parent._characterLists._iconList[selectedPlayerIndex]._playerIndex].ClothIndex == item._costumeIndex)
						{
							_parent.OnMountCardItem(item);
						}

						if(item.Definition.ResType == 4)
						{
							item.SetCurrentType(UICostumeItem.CostumeItemStatus.Blacksmith);
						}
						else
						{
							item.SetCurrentType(UICostumeItem.CostumeItemStatus.Purchase);
						}

					}
				}
				//If Weapon Type
				else if(selectedCostumeType == 2)
				{
					// Same rules as the cloth branch, but compared against the mounted weapon and
					// the WeaponIndex in the costume status.
					if(Sharing.IsExistCostume(item._costumeIndex))
					{
						if(player.MountCostumeWeaponIndex == item._costumeIndex)
						{
							MakeCosutumeItemSelectedWithWeapon(item, UICostumeItem.CostumeItemStatus.Wear);
						}
						else
						{
							MakeCosutumeItemSelectedWithWeapon(item, UICostumeItem.CostumeItemStatus.Wearable);
						}
					}
					else
					{
						if(_parent._costumeStatus[_parent._characterLists._iconList[selectedPlayerIndex]._playerIndex].WeaponIndex == item._costumeIndex)
						{
							_parent.OnMountCardItem(item);
						}

						if(item.Definition.ResType == 4)
						{
							item.SetCurrentType(UICostumeItem.CostumeItemStatus.Blacksmith);
						}
						else
						{
							item.SetCurrentType(UICostumeItem.CostumeItemStatus.Purchase);
						}
					}
				}

				// The status whose numeric value is 0 gets the purchase handler, Blacksmith gets
				// the blacksmith handler, and every other status gets the card-click handler.
				// Every card also receives OnMountCardItem.
				if((int)item.currentType == 0)
				{
					item.Set(player, i, currentPosition, _contentTransform, new OnSimpleMessageDelegate(_parent.OnPurchaseCostume), new OnSimpleMessageDelegate(_parent.OnMountCardItem));
				}
				else if(item.currentType == UICostumeItem.CostumeItemStatus.Blacksmith)
				{
					item.Set(player, i, currentPosition, _contentTransform, _parent.OnClickedBlacksmithItem, _parent.OnMountCardItem);
				}
				else
				{
					item.Set(player, i, currentPosition, _contentTransform, new OnSimpleMessageDelegate(_parent.OnClickedCostumeCardItem), new OnSimpleMessageDelegate(_parent.OnMountCardItem));
				}

				item.SetIcon(player.Definition.Path);
				// Advances x by _horzGap after the card is placed, so the first card sits at x =
				// 0.
				currentPosition = GetCurrentCardPosition(currentPosition, ref _rowCount);
			}

			// Width equals the configured card count times 249, and height is set to 0.
			_contentTransform.sizeDelta = new Vector2(currentPosition.x, 0);
		}

		/// <summary>
		/// Applies the given status, then marks the card selected and previews it only when its
		/// index matches the cloth index in the parent's costume status for this player.
		/// </summary>
		private void MakeCostumeItemSelectedWithCloth(UICostumeItem item, UICostumeItem.CostumeItemStatus costumeItemStatus)
		{
			item.SetCurrentType(costumeItemStatus);

			if(_parent._costumeStatus[_parent._characterLists._iconList[selectedPlayerIndex]._playerIndex].ClothIndex == item._costumeIndex)
			{
				_parent.OnMountCardItem(item);
				item.SetSelected(true);
			}
			else
			{
				item.SetSelected(false);
			}
		}
		/// <summary>
		/// Weapon counterpart of MakeCostumeItemSelectedWithCloth, compared against WeaponIndex.
		/// </summary>
		private void MakeCosutumeItemSelectedWithWeapon(UICostumeItem item, UICostumeItem.CostumeItemStatus costumeItemStatus)
		{
			item.SetCurrentType(costumeItemStatus);

			if(_parent._costumeStatus[_parent._characterLists._iconList[selectedPlayerIndex]._playerIndex].WeaponIndex == item._costumeIndex)
			{
				_parent.OnMountCardItem(item);
				item.SetSelected(true);
			}
			else
			{
				item.SetSelected(false);
			}
		}

		/// <summary>
		/// Indexes the serialized sprite array by the status's numeric value, so the array needs
		/// one entry per status value.
		/// </summary>
		public Sprite GetCostumeItemButtonSprite(UICostumeItem.CostumeItemStatus status)
		{
			return _costumeItemButtonSprites[(int)status];
		}

		/// <summary>
		/// Destroys each card's GameObject immediately rather than at frame end, so the new cards
		/// do not coexist with the old ones.
		/// </summary>
		private void ClearCostumeItemList()
		{
			if(_itemList != null)
			{
				for (int i = 0; i < _itemList.Count; ++i)
					DestroyImmediate(_itemList[i].gameObject);
				_itemList.Clear();
				_itemList = null;
			}
		}

		/// <summary>
		/// Takes this character's rows from GetCostumeByCharacterIndex and filters them by costume
		/// index range. Each card gets its ownership data from Sharing.GetPossessedCostume, plus
		/// the player icon and the localized name.
		/// </summary>
		private void CreateCostumeItemList()
		{
			_itemList = new List<UICostumeItem>();

			int idx = 0;
			TRPlayer playerInfo = Players.GetSelf(_parent._characterLists._iconList[selectedPlayerIndex]._playerIndex).Definition;
			List<TRCostume> costumeTable =  Tables.Instance.GetCostumeByCharacterIndex(playerInfo.Index);
			Debug.Log("CreateCostumeItemList : " + playerInfo.Path);
			int maxLength = costumeTable.Count;

			if(selectedCostumeType == 2)
			{
				for(int i=0; i < maxLength ; i++)
				{
					// Weapon rows are those with Index from 2000000 to 3000000 inclusive.
					if(costumeTable[i].Index < 2000000 || costumeTable[i].Index > 3000000) continue;

					UICostumeItem item = Instantiate(_item) as UICostumeItem; 
					item.transform.SetParent(_contentTransform.transform);
					item.Initialize(this, costumeTable[i].PrefabIndex, Tables.Instance.GetCostume(costumeTable[i].Index), costumeTable[i].Index, Sharing.GetPossessedCostume(costumeTable[i].Index), selectedCostumeType);
					item.SetIcon(playerInfo.Path);
					item.SetTitle(Tables.Instance.GetString(Tables.Instance.GetCostume(costumeTable[i].Index).NameIndex));
					// The price label is "10" followed by the loop index, so i = 3 shows "103".
					item.SetPrice("10" + i);

					item.SetSelected(false);
	
					_itemList.Add(item);

					++idx;
				}
			}
			else
			{
				for(int i=0; i < maxLength ; i++)
				{
					// For any slot other than 2, only rows with Index of 3000000 or more are used.
					if(costumeTable[i].Index < 3000000) continue;

					UICostumeItem item = Instantiate(_item) as UICostumeItem;
					item.Initialize(this, idx, Tables.Instance.GetCostume(costumeTable[i].Index), costumeTable[i].Index, Sharing.GetPossessedCostume(costumeTable[i].Index), selectedCostumeType);
					item.SetIcon(playerInfo.Path);
					item.SetTitle(Tables.Instance.GetString(Tables.Instance.GetCostume(costumeTable[i].Index).NameIndex));
					item.SetPrice("10" + i);
				
					item.SetSelected(false);
				
					_itemList.Add(item);
					
					++idx;
				}
			}
			
			if(_itemList == null)
			{
				AppHelper.Quit("Failed: _playerList = new List<UIPlayerCard>()");
				return;
			}
		}

		protected void Awake()
		{
		}
		/// <summary>
		/// Destroys the cards when this list is destroyed.
		/// </summary>
		protected void OnDestroy()
		{

			ClearCostumeItemList();

		}

		/// <summary>
		/// The ref argument is _rowCount itself, so incrementing the field is the same as
		/// incrementing rowCount. Only x changes, for example 249 becomes 498.
		/// </summary>
		protected Vector3 GetCurrentCardPosition(Vector3 current, ref int rowCount)
		{
			_rowCount++;
			current.x += _horzGap;
			
			return current;
		}

	}

}
