using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The hero list's panel of the picked hero: name, level, face and the new flag of its left tab
	/// (skills and reinforcement).
	/// </summary>
	public class UIHeroListPlayerInfo : MonoBehaviour
	{
		static UIHeroListPlayerInfo _instance;

		[SerializeField]
		Text _name = null;
		[SerializeField]
		Text _level = null;
		[SerializeField]
		Image _face = null;
		[SerializeField]
		GameObject _leftTabNewFlag = null;

		PlayerInfo _player;

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Set(PlayerInfo player)
		{
			_player = player;
			_name.text = (player.Reinforce == 0) ? player.Definition.Name : "+" + player.Reinforce + " " + player.Definition.Name;
			_level.text = "Lv." + player.LevelWithServer;
			_face.sprite = player.CardFace;
			CheckLeftTabNewFlag();
		}

		public static void CheckLeftTabNewFlag()
		{
			if (_instance == null || _instance._player == null)
				return;

			_instance._leftTabNewFlag.SetActive(_instance._player._serverStatus != 0 && UIHeroList.HasNewFlag(_instance._player));
		}
	}
}
