/*
 * One row of the affinity gift list that groups items sharing an index. SetGiftItem resets the
 * group to a single item and fills the labels from it. AddSameIndexItem adds further copies and
 * updates the shown count, and SetSelectGift toggles the check mark and background.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIGiftPrefab : MonoBehaviour
	{
		public Item GiftItem;

		public Text AffinityValue;
		public Text AffinityItemName;
		public Text AffinityText;
		public Text CountText;
		public Image AffinityIcon;
		public Image Background;
		public GameObject CheckObj;
		public int Count;
		public List<Item> GiftItems;
		public void SetGiftItem(Item giftItem)
		{
			if (GiftItems == null)
			{
				GiftItems = new List<Item> ();
			}
			GiftItems.Clear ();

			GiftItem = giftItem;
			GiftItems.Add (giftItem);
			Background.sprite = AssetBundleLoader.Instance.LoadSprite ("affinity_panel_selectlist");
			AffinityItemName.text = giftItem.Definition.Name;
			AffinityIcon.sprite = AssetBundleLoader.Instance.LoadSprite (giftItem.Path);
			// Points are per item, looked up from the table by the first item's index, and are not
			// multiplied by Count.
			AffinityValue.text = "+" + Tables.Instance.GetAffinityItem (GiftItem.Index).AffinityLvPoint.ToString();
			AffinityText.text = Tables.Instance.GetString (30101);
			Count = 1;
			CountText.text = Count.ToString ();
		}

		public void AddSameIndexItem(Item giftItem)
		{
			GiftItems.Add (giftItem);
			// Count follows the list size, so one gift plus two added copies shows 3.
			Count = GiftItems.Count;
			CountText.text = Count.ToString ();
		}

		public void SetSelectGift(bool isSelect)
		{
			if (isSelect)
			{
				CheckObj.SetActive (true);
				Background.sprite = AssetBundleLoader.Instance.LoadSprite ("affinity_panel2_selectlist");
			}

			else
			{
				CheckObj.SetActive (false);
				Background.sprite = AssetBundleLoader.Instance.LoadSprite ("affinity_panel_selectlist");
			}
		}
	}
}
