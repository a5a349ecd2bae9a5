using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The hand bone a hero's weapon hangs on: holds the model of the equipped weapon item or of a
	/// costume weapon (both unit prefabs named by their table rows).
	/// </summary>
	public class WeaponSlot : MonoBehaviour
	{
		private GameObject _weapon;

		public bool Equip(Item weapon)
		{
			return weapon != null && Attach(weapon.Definition.Path);
		}

		public bool EquipCostume(int costumeIndex)
		{
			TRCostume costume = Tables.Instance.GetCostume(costumeIndex);
			return costume != null && Attach(costume.Path);
		}

		private bool Attach(string path)
		{
			GameObject prefab = AssetBundleLoader.Instance.LoadUnit(path);
			if (prefab == null)
			{
				return false;
			}
			if (_weapon != null)
			{
				Destroy(_weapon);
			}
			_weapon = AppHelper.AddChild(gameObject, prefab);
			return _weapon != null;
		}
	}
}
