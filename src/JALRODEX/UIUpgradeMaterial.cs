/*
 * Shows one chosen upgrade material: SetMaterialItem fills its sprites and activates the slot, and
 * RemoveMaterialItem clears the item and hides the slot and icon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX {
	public class UIUpgradeMaterial : MonoBehaviour {

		public Item MaterialItem;

		public Image MaterialBG;
		public Image MaterialItemIcon;
		public Image MaterialClass;
		public Image MaterialStar;
		public Image MaterialFrame;

		public void SetMaterialItem (Item item)
		{
			MaterialItem = item;
			// The icon is the item's LargeIcon rather than a sprite loaded by name.
			MaterialItemIcon.sprite = MaterialItem.LargeIcon;
			MaterialStar.sprite = AssetBundleLoader.Instance.LoadSprite("star" + MaterialItem.Definition.Grade);
			MaterialClass.sprite = Items.GetItemClassSprite(MaterialItem);
			// Below level 30 the background follows the grade with a silver frame. At level 30,
			// grade 6 gets the max background and frame, and other grades get their grade
			// background with a gold frame.
			if(MaterialItem.Level != 30){
				MaterialBG.sprite = AssetBundleLoader.Instance.LoadSprite("bg_Star" + MaterialItem.Definition.Grade);
				MaterialFrame.sprite = AssetBundleLoader.Instance.LoadSprite("frame_silver");	
				
			} else {
				
				if(MaterialItem.Definition.Grade == 6){
					MaterialBG.sprite = AssetBundleLoader.Instance.LoadSprite("bg_StarMax");
					MaterialFrame.sprite = AssetBundleLoader.Instance.LoadSprite("frame_max");
				}else{
					MaterialBG.sprite = AssetBundleLoader.Instance.LoadSprite("bg_Star" + MaterialItem.Definition.Grade);
					MaterialFrame.sprite = AssetBundleLoader.Instance.LoadSprite("frame_gold");
				}
			}

			gameObject.SetActive(true);
			MaterialItemIcon.gameObject.SetActive(true);
		}

		public void RemoveMaterialItem ()
		{
			MaterialItem = null;
			
			gameObject.SetActive(false);
			MaterialItemIcon.gameObject.SetActive(false);
		}

	}
}
