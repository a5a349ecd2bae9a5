using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// One floor of the infinity dungeon's map (InfinityLeftDungeon / InfinityRightDungeon): its number,
	/// whether it is reached yet, and the selection mark; a click selects it on the dungeon screen.
	/// </summary>
	public class UIInfinityMapPrefab : MonoBehaviour
	{
		[SerializeField]
		Text _floorText = null;
		[SerializeField]
		GameObject _selectObj = null;
		[SerializeField]
		GameObject _lockObj = null;
		[SerializeField]
		GameObject _clearObj = null;

		TRInfinityDungeon _dungeon;

		public int GetDungeonIndex { get { return _dungeon.Index; } }

		public void SetDungeon(TRInfinityDungeon dungeon)
		{
			_dungeon = dungeon;
			_floorText.text = string.Format(Tables.Instance.GetString(745001), dungeon.Floor);
			_lockObj.SetActive(dungeon.Floor > InfinityDungeonManager.Instance.GetCurrentFloor);
			_clearObj.SetActive(dungeon.Floor <= InfinityDungeonManager.Instance.Floor);
			SetDungeonImage(false);
		}

		public void SetDungeonImage(bool isSelected)
		{
			_selectObj.SetActive(isSelected);
		}

		public void OnClickedDungeon()
		{
			LobbyManager.Instance.InfinityDungeon.SetSelectDungeon(GetDungeonIndex);
		}
	}
}
