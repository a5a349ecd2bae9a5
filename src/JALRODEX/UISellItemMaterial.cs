/*
 * Shows one material slot of a sell screen. SetMaterialItem fills the icon, star, class,
 * background and frame sprites from the item's path and grade and switches to the filled look.
 * InitMaterial and RemoveMaterialItem clear the item and switch back to the empty look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX {
	public class UISellItemMaterial : MonoBehaviour {
		public Item MaterialItem;
		public GameObject AbleObj;
		public GameObject DisableObj;
		public Image ItemBG;
		public Image ItemIcon;
		public Image ItemFrame;
		public Image ItemClass;
		public Image ItemStar;
		public Text ItemLv;

		/// <summary>
		/// Reads through MaterialItem, so it is only valid while an item is set.
		/// </summary>
		public int ItemGrade{
			get{
				return MaterialItem.Definition.Grade;
			}
		}

		public void InitMaterial ()
		{
			MaterialItem = null;

			AbleObj.SetActive(false);
			DisableObj.SetActive(true);
		}

		public void SetMaterialItem (Item item)
		{
			MaterialItem = item;

			ItemIcon.sprite = AssetBundleLoader.Instance.LoadSprite(MaterialItem.Path);
			ItemStar.sprite = AssetBundleLoader.Instance.LoadSprite("itemdeco_icon_star_right_" + MaterialItem.Definition.Grade);
			ItemClass.sprite = Items.GetItemClassSprite(MaterialItem);

			// An item without a class sprite hides the class badge.
			if(ItemClass.sprite == null){
				ItemClass.gameObject.SetActive(false);
			}
			ItemBG.sprite = AssetBundleLoader.Instance.LoadSprite("itemdeco_panel_item_" + MaterialItem.Definition.Grade);
			ItemFrame.sprite = AssetBundleLoader.Instance.LoadSprite("itemdeco_frame_" + MaterialItem.Definition.Grade);

			// Level 30 shows "MAX" whatever the grade; any other level shows "Lv" and the number,
			// such as "Lv 12".
			if(MaterialItem.Level != 30){
				ItemLv.text = "Lv " + MaterialItem.Level;
			} else {
				if(MaterialItem.Definition.Grade == 7){
					ItemLv.text = "MAX";
				}else{
					ItemLv.text = "MAX";
				}
			}

			AbleObj.SetActive(true);
			DisableObj.SetActive(false);
		}

		public void ClickedSellListItem ()
		{
		}
		
		public void RemoveMaterialItem ()
		{
			MaterialItem = null;

			AbleObj.SetActive(false);
			DisableObj.SetActive(true);
		}
	}
}
