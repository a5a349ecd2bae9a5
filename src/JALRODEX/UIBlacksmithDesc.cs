/*
 * Shows a material's name and description from the item table, with a localized location button.
 * Activate stores the material index that OnClickLocationBtn later passes to a newly created
 * LocationPopup, so Activate must run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIBlacksmithDesc : MonoBehaviour {

		public Text MaterialName;
		public Text MaterialDesc;
		public Text Location;
		private int _materialIndex;

		public void Activate(UIBlacksmithMaterialInfo matInfo)
		{
			_materialIndex = matInfo.MaterialIndex;

			MaterialName.text = Tables.Instance.GetItem(_materialIndex).Name;
			MaterialDesc.text = Tables.Instance.GetItem(_materialIndex).Desc;
			Location.text = Tables.Instance.GetString((int)StringIndex.UI_Button_Location);
			
			gameObject.SetActive(true);
		}

		public void OnClickLocationBtn()
		{
			PopupControl.Instance.PopupCreation("LocationPopup");
			LocationPopup.Instance.Activate(_materialIndex);
		}
	}
}
