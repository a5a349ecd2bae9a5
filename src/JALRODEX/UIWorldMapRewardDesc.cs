/*
 * Shows a reward item's name and description on the world map. Only Material and Jewel items get a
 * location button. That button opens the blacksmith screen matching the item's drop row. Clicking
 * the description hides the panel.
 */
namespace JALRODEX
{
	using System.Text;
	using System;

	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;

	public class UIWorldMapRewardDesc : MonoBehaviour
	{
		public Text ItemName;
		public Text ItemDesc;
		public Text LocationBlacksmith;
		private int _itemIndex;
		public Button LocationBtn;

		public void Activate(int itemIndex)
		{
			// Kept so that OnClickLocationBtn can look up the same item's drop row later.
			this._itemIndex = itemIndex;
			
			TRItem itemInfo = Tables.Instance.GetItem(this._itemIndex) as TRItem;
			this.ItemName.text = itemInfo.Name;
			this.ItemDesc.text = itemInfo.Desc;

			if (this.LocationBtn != null)
			{
				LocationBlacksmith.text = Tables.Instance.GetString(654);
				if (itemInfo.Type == ItemType.Material || itemInfo.Type == ItemType.Jewel)
				{
					LocationBtn.gameObject.SetActive (true);
				}
				else
				{
					//하드 코딩입니다.
					LocationBtn.gameObject.SetActive (false);
				}
			}
			
			gameObject.SetActive(true);
		}
	
		public void OnClickLocationBtn()
		{
			//하드 코딩입니다.

			TRDropItem DropItem = Tables.Instance.GetDropItemByIndex(this._itemIndex);

			// For example, MoveBlacksmith 550 needs the team level to reach the unlock level of
			// index 13. Otherwise a single-button popup shows that level instead of moving.
			if (DropItem.MoveBlacksmith > 500 && DropItem.MoveBlacksmith < 600)
			{
				int unlockLevel = UnlockManager.Instance.GetUnlockLevelByIndex(13);

				if (UserGoodsInfo.TeamLevel >= unlockLevel)
				{
					this.GotoBlacksmith(DropItem);
				}
				else
				{
					PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
					CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), string.Format(Tables.Instance.GetString(29999), unlockLevel.ToString()), Tables.Instance.GetString(27028), string.Empty, string.Empty);
				}
			}
			else
			{
				this.GotoBlacksmith(DropItem);
			}
		}

		private void GotoBlacksmith(TRDropItem tblDropItem)
		{
			int cnt = Tables.Instance.GetTableLength(TableType.BlacksmithType);

			// Rows are scanned in order, and only the first whose item type equals MoveBlacksmith
			// is used. The last popup is closed before moving. With no match, nothing happens.
			for (int i = 0; i < cnt; i++)
			{
				TRBlacksmithType type = Tables.Instance.GetBlacksmithTypeRow(i);
				
				if (type.BlacksmithItemType == tblDropItem.MoveBlacksmith)
				{
					PopupControl.Instance.DestroyLastCreatedPopup();
					LobbyManager.Instance.BlacksmithFactorDestMove(type.FactorType, 0, type.BlacksmithItemType);
					break;
				}
			}
		}
	
		public void OnClickDesc()
		{
			gameObject.SetActive(false);
		}
	}
}
