using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// Reinforcing an owned hero by one level (a camera popup over the hero roster): the stat gains of the
	/// next level and what it costs (contract stones, gold, crystals, an affinity level). Reinforce sends
	/// ReinforcePlayer; at the last level the spare stones can be sold instead (SellReinforceItems).
	/// </summary>
	public class HeroReinforcePopup : MonoBehaviour
	{
		static HeroReinforcePopup _instance;
		static readonly StatusType[] ShownStatus = { StatusType.Hitpoint, StatusType.Attack, StatusType.Defense };

		[SerializeField]
		Text _name = null;
		[SerializeField]
		Text _reinforce = null;
		[SerializeField]
		Text[] _statusValues = null;
		[SerializeField]
		Text _stoneCount = null;
		[SerializeField]
		Text _gold = null;
		[SerializeField]
		Text _crystal = null;
		[SerializeField]
		Text _affinity = null;
		[SerializeField]
		Button _reinforceButton = null;
		[SerializeField]
		GameObject _sellButton = null;

		PlayerInfo _player;
		TRCharacterReinforceCost _cost;

		public static HeroReinforcePopup Instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Activate(PlayerInfo player)
		{
			_player = player;
			_cost = UIHero.GetNextReinforceCost(player);
			int stones = Items.Instance.GetHasReinforceCount(player.OpenItemIndex);

			_name.text = player.Definition.Name;
			_sellButton.SetActive(_cost == null && stones > 0);
			if (_cost == null)
			{
				_reinforce.text = "+" + player.Reinforce;
				for (int i = 0; i < _statusValues.Length; i++)
					_statusValues[i].text = string.Empty;
				_stoneCount.text = stones.ToString();
				_gold.text = _crystal.text = _affinity.text = string.Empty;
				_reinforceButton.interactable = false;
				return;
			}

			_reinforce.text = "+" + player.Reinforce + " > +" + _cost.ReinforcementLevel;
			for (int i = 0; i < _statusValues.Length && i < ShownStatus.Length; i++)
				_statusValues[i].text = "+" + (int)_cost.GetReinforcedStatus(ShownStatus[i]);
			_stoneCount.text = stones + " / " + _cost.RequiredMaterialCount;
			_gold.text = _cost.CostGold.ToString();
			_crystal.text = _cost.CostCrystal.ToString();
			_affinity.text = _cost.AffinityLevel.ToString();
			_reinforceButton.interactable = UIHero.CheckNewFlagForReinforcement2(player);
		}

		public void OnClickReinforce()
		{
			if (!UIHero.CheckNewFlagForReinforcement2(_player))
				return;

			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallReinforcePlayer(_player.Definition.Index);
		}

		public void OnClickSell()
		{
			HttpManager.Instance.CallSellReinforceItems(_player.Definition.Index);
			Destroy(gameObject);
		}

		/// <summary>
		/// The server took the gold and crystals (the reply sets them after this); the stones leave the
		/// inventory here, and the popup shows the next level.
		/// </summary>
		public void ReceiveCharReinforce(int playerIndex, int reinforceValue)
		{
			PlayerInfo player = Players.FindSelf(playerIndex);
			if (_cost != null)
				HeroContractPopup.RemoveStones(player.OpenItemIndex, _cost.RequiredMaterialCount);
			player.Reinforce = reinforceValue;

			ListController.Instance.OnCheckDelegate(ListType.HeroList);
			if (UIHero.Instance != null)
				UIHero.Instance.GetUIHeros.Activate();
			if (LobbyManager.Instance != null)
				LobbyManager.Instance.OnRefreshAttackPower();
			Activate(player);
		}
	}
}
