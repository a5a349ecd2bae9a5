using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The bodies of a hero: the lobby character (LobbyBody) and the battle Player (Body, made by
	/// Player.Create, which sets it through the hero's Player).
	/// </summary>
	public partial class PlayerInfo
	{
		private LobbyPlayer _lobbyBody;
		private Player _body;
		private GameObject _lobbyPrefab;
		private Sprite _rankFace;

		public LobbyPlayer LobbyBody { get { return _lobbyBody; } }

		// The Player of this hero in the running battle, fallen or not (Player.Create sets it).
		public Player Body
		{
			get { return _body; }
			set { _body = value; }
		}

		/// <summary>
		/// Loads the lobby unit of the mounted costume ("Lobby_" + its path).
		/// </summary>
		public bool LoadLobbyResources()
		{
			TRCostume costume = Tables.Instance.GetCostume(_mountCostumeIndex);
			_lobbyPrefab = AssetBundleLoader.Instance.LoadUnit("Lobby_" + ((costume != null) ? costume.Path : _definition.Path));
			return _lobbyPrefab != null;
		}

		public void ReleaseLobbyResources()
		{
			_lobbyPrefab = null;
			_rankFace = null;
		}

		// A ranking entry shows the hero's face only.
		public void LoadLobbyRankResources()
		{
			_rankFace = RoundFace;
		}

		public bool CreateLobbyBody()
		{
			if (_lobbyBody != null)
			{
				return true;
			}
			_lobbyBody = LobbyPlayer.Create(this);
			if (_lobbyBody == null)
			{
				return false;
			}
			_lobbyBody.SetPlayerIndex(_definition.Index);
			return true;
		}

		public void DestroyLobbyBody()
		{
			if (_lobbyBody != null)
			{
				Object.Destroy(_lobbyBody.gameObject);
				_lobbyBody = null;
			}
		}

		/// <summary>
		/// Shows a newly mounted costume (type 1: the clothes, the body is remade in place) or costume
		/// weapon (type 2) on the lobby body; prevIndex is what was mounted before.
		/// </summary>
		public void SetupCostumeEffect(int costumeType, int prevIndex)
		{
			if (_lobbyBody == null)
			{
				return;
			}
			if (costumeType == 2 && prevIndex != _mountCostumeWeaponIndex)
			{
				_lobbyBody.EquipCostumeWeapon(_mountCostumeWeaponIndex);
			}
			else if (costumeType == 1 && prevIndex != _mountCostumeIndex)
			{
				Vector3 position = _lobbyBody.Transform.position;
				DestroyLobbyBody();
				if (CreateLobbyBody())
				{
					_lobbyBody.Transform.position = position;
				}
			}
		}
	}
}
