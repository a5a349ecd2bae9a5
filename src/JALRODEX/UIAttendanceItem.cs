/*
 * Shows one reward inside an attendance record. Initialize creates the item icon under _itemRoot
 * and fills the name and count texts from the reward type and values. Each helper switches on the
 * reward type and returns 0 or an empty string for types it does not list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	[Serializable]
	public class UIAttendanceItem
	{
		[SerializeField] private RectTransform _itemRoot;
		[SerializeField] private Text _itemName;
		[SerializeField] private Text _itemCount;

		public void Initialize(CommonRewardType rewardType, int resValue, int rewardCount, Vector2 itemSizeDelta)
		{
			SetFont();

			// resValue serves as the item or shop index and, for currency types, as the amount
			// shown.
			int itemIndex = resValue;
			// Only Item passes its index as CreateItem's first argument; every other type passes
			// 0.
			int targetItemscale = ConvertItemIndex(rewardType, resValue);
			string spriteName = Items.GetIconSpriteName(rewardType, itemIndex);

			Items.CreateItem(targetItemscale, (int)itemSizeDelta.x, (int)itemSizeDelta.y, _itemRoot, true, true, spriteName);
			_itemName.text = GetItemName(rewardType, itemIndex);
			_itemCount.text = GetItemCount(rewardType, resValue, rewardCount);
		}

		private void SetFont()
		{
			Font font = ControlTower.Instance.GetFont(LangSettings.Current);
			_itemName.font = font;
			_itemCount.font = font;
		}

		private int ConvertItemIndex(CommonRewardType rewardType, int itemIndex)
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
					return 0;

				case CommonRewardType.Item:
					return itemIndex;
			}

			return 0;
		}

		private string GetItemName(CommonRewardType rewardType, int itemIndex)
		{
			switch (rewardType)
			{
				case CommonRewardType.Gold:
					return Items.GetRewardName(CommonRewardType.Gold);
				case CommonRewardType.Crystal:
					return Items.GetRewardName(CommonRewardType.Crystal);
				case CommonRewardType.HonorPoint:
					return Items.GetRewardName(CommonRewardType.HonorPoint);
				case CommonRewardType.StagePotion:
					return Items.GetRewardName(CommonRewardType.StagePotion);
				case CommonRewardType.PvpPotion:
					return Items.GetRewardName(CommonRewardType.PvpPotion);
				case CommonRewardType.AffinityPotion:
					return Items.GetRewardName(CommonRewardType.AffinityPotion);
				case CommonRewardType.Item:
					{
						// Item and Gacha look their names up by resValue in the item and shop
						// tables.
						TRItemFoundation itemTable = Tables.Instance.GetItem(itemIndex);
						return itemTable.Name;
					}
				case CommonRewardType.Gacha:
					{
						TRShop shopTable = Tables.Instance.GetShop(itemIndex);
						return shopTable.ItemName;
					}
			}

			return string.Empty;
		}

		private string GetItemCount(CommonRewardType rewardType, int resValue, int rewardCount)
		{
			switch (rewardType)
			{
				case CommonRewardType.Gold:
				case CommonRewardType.Crystal:
				case CommonRewardType.HonorPoint:
				case CommonRewardType.StagePotion:
				case CommonRewardType.PvpPotion:
				case CommonRewardType.AffinityPotion:
					// Currency types show resValue as the amount, so 500 gold reads x500. Item and
					// Gacha show rewardCount instead.
					return "x" + resValue.ToString();
				case CommonRewardType.Item:
				case CommonRewardType.Gacha:
					return "x" + rewardCount;
			}

			return string.Empty;
		}

		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}
	}
}
