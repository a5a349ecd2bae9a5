using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// One small card of Gotcha's result row ("CardAnchor" prefab): the drawn item's icon and grade icon.
	/// </summary>
	public class GachaSimpleCardInfo : MonoBehaviour
	{
		[SerializeField]
		private Image _itemIcon;
		[SerializeField]
		private Image _gradeIcon;

		public void SetGachaCardItem(Item item)
		{
			_itemIcon.sprite = AssetBundleLoader.Instance.LoadSprite(item.Definition.Path);
			_gradeIcon.sprite = Items.GetItemGradeIcon(item.Definition.Grade);
		}
	}
}
