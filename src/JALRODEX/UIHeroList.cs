using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// Hero list with the party's and the library's cards (UIHeroListPlayers), the picked hero's panel
	/// (UIHeroListPlayerInfo) and the mounted team title. Its static new flag lights the lobby's hero button.
	/// </summary>
	public class UIHeroList : MonoBehaviour
	{
		static UIHeroList _instance;
		public static bool _newFlag;

		[SerializeField]
		UIHeroListPlayers _players = null;
		[SerializeField]
		UIHeroListPlayerInfo _playerInfo = null;
		[SerializeField]
		Text _teamTitle = null;

		// Set by the title list reply; the title is redrawn on the next frame.
		public bool _bUpdateTeamTitle;

		public static UIHeroList Instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void OnEnable()
		{
			_players.Set(this, true, true);
			SetMntTeamTitle();
			if (_players.Cards.Count > 0)
				OnClickPartyCard(_players.Cards[0]);
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		void Update()
		{
			if (_bUpdateTeamTitle)
			{
				_bUpdateTeamTitle = false;
				SetMntTeamTitle();
			}
		}

		public void OnClickPartyCard(UIPlayerCard card)
		{
			_players.ShowSelectorsAll(false);
			card.ShowSelector(true);
			_playerInfo.Set(card.PlayerSelf);
		}

		public void SetMntTeamTitle()
		{
			TRTeamTitle title = null;
			if (UserGoodsInfo.mntTeamIndex < UserGoodsInfo.mntTeamTitle.Length)
				title = Tables.Instance.GetTeamTitle(UserGoodsInfo.mntTeamTitle[UserGoodsInfo.mntTeamIndex]);
			_teamTitle.text = (title == null) ? string.Empty : Tables.Instance.GetString(title.NameIndex);
		}

		public void SetOnRefreshInventoryEvent(Action action)
		{
			LobbyManager.Instance.SetOnRefreshInventoryEvent(action);
		}

		public void RemoveRefreshInventoryEvent(Action action)
		{
			if (LobbyManager.Instance != null)
				LobbyManager.Instance.RemoveRefreshInventoryEvent(action);
		}

		/// <summary>
		/// A hero wants attention when it can be hired (enough contract stones), or, owned, has skill
		/// points to spend or can be reinforced (as the hero cards show it).
		/// </summary>
		public static bool HasNewFlag(PlayerInfo player)
		{
			if (player._serverStatus == 0)
				return Items.Instance.GetHasReinforceCount(player.OpenItemIndex) >= player.OpenItemValue;

			return player.GetTotalSkillPoint() != player.GetUsedSkillPoint() || UIHero.CheckNewFlagForReinforcement2(player);
		}

		public static void CheckNewFlag()
		{
			_newFlag = false;
			for (int i = 0; i < Players.Count; i++)
			{
				if (HasNewFlag(Players.Selfs[i]))
				{
					_newFlag = true;
					break;
				}
			}
		}

		/// <summary>
		/// Sets each hero's flag; the cards show it by themselves.
		/// </summary>
		public static void CheckNewFlagCards()
		{
			for (int i = 0; i < Players.Count; i++)
				Players.Selfs[i]._newFlag = HasNewFlag(Players.Selfs[i]);
		}
	}
}
