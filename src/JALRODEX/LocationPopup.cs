using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// Where an item is found: one LocationPrefab per place its DropItem row names (stage, dungeon, raid,
	/// team battle, PvP, blacksmith, shop); a row moves there and closes the popup.
	/// </summary>
	public class LocationPopup : MonoBehaviour
	{
		static LocationPopup _instance;

		[SerializeField]
		Text _itemName = null;
		[SerializeField]
		Image _itemIcon = null;
		[SerializeField]
		GameObject _grid = null;
		[SerializeField]
		GameObject _locationPrefab = null;

		public static LocationPopup Instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Activate(int itemIndex)
		{
			_itemName.text = Item.GetName(itemIndex);
			_itemIcon.sprite = Item.GetSmallIcon(itemIndex);

			TRDropItem dropItem = Tables.Instance.GetDropItemByIndex(itemIndex);
			if (dropItem == null)
				return;

			for (int i = 0; i < dropItem.MoveType.Length; i++)
			{
				if (dropItem.MoveType[i] == 0)
					continue;

				GameObject row = AppHelper.AddChild(_grid, _locationPrefab);
				row.GetComponent<LocationPrefab>().SetLocationPrefab(dropItem, i);
			}
		}

		public void OnClickExit()
		{
			Destroy(gameObject);
		}
	}
}
