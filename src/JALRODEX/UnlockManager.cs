using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Answers which lobby contents the team has unlocked: a content opens at the Unlock table's
	/// UnlockLevel for it, compared with UserGoodsInfo.TeamLevel. Made by the lobby (prefab
	/// "Prefabs/Unlock/UnlockManager").
	/// </summary>
	public class UnlockManager : MonoBehaviour
	{
		private static UnlockManager _instance;

		public static UnlockManager Instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		/// <summary>
		/// The level the Unlock row with this Index asks for; 0 when there is no such row.
		/// </summary>
		public int GetUnlockLevelByIndex(int index)
		{
			TRUnlock unlock = Tables.Instance.GetUnlock(index);
			return (unlock != null) ? unlock.UnlockLevel : 0;
		}

		/// <summary>
		/// Whether the button whose ButtonIndex hashes to buttonHash is open; a button with no row
		/// is always open.
		/// </summary>
		public bool CheckUnlock(int buttonHash)
		{
			return UserGoodsInfo.TeamLevel >= GetUnlockLevel(buttonHash);
		}

		/// <summary>
		/// The level asked for by the row whose ButtonIndex hashes to buttonHash (UnlockButton
		/// hashes its ButtonIndex string the same way); 0 when there is none.
		/// </summary>
		public int GetUnlockLevel(int buttonHash)
		{
			Table table = Tables.Instance[(int)TableType.Unlock];
			for (int i = 0; i < table.Length; ++i)
			{
				TRUnlock unlock = table[i] as TRUnlock;
				if (unlock != null && unlock.ButtonIndex != null && unlock.ButtonIndex.GetHashCode() == buttonHash)
				{
					return unlock.UnlockLevel;
				}
			}

			return 0;
		}
	}
}
