/*
 * Shows what it costs to evolve one item and lets the player pay with either resource. Activate
 * fills the popup and enables each button through CanEvolve. A click checks CanEvolve again, shows
 * the receiving indicator and sends the request. EvolutionCompleted applies the result to the
 * item, refreshes an open hero inventory and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// Evolving a fully upgraded item (from the item panel): it costs gold and either evolution stones
	/// (type 0) or evolution potions (type 1); EvolveItem's reply gives the evolved item's index and
	/// options, and the item takes them at level 1.
	/// </summary>
	public class EvolutionPopup : MonoBehaviour
	{
		const int WithStone = 0;
		const int WithPotion = 1;

		/// <summary>
		/// Set by Awake; OnDestroy clears it only while it still points at this popup, so a newer
		/// one is kept.
		/// </summary>
		static EvolutionPopup _instance;

		[SerializeField]
		UIItem _item = null;
		[SerializeField]
		Text _name = null;
		[SerializeField]
		Text _gold = null;
		[SerializeField]
		Text _stone = null;
		[SerializeField]
		Text _potion = null;
		[SerializeField]
		Button _stoneButton = null;
		[SerializeField]
		Button _potionButton = null;

		Item _target;

		public static EvolutionPopup Instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		/// <summary>
		/// Must run before any click, since CanEvolve and EvolutionCompleted read the target stored
		/// here.
		/// </summary>
		public void Activate(Item item)
		{
			_target = item;
			_item.SetItem(item, false);
			_name.text = item.Definition.Name;
			_gold.text = item.GetEvolveCost().ToString();
			_stone.text = UserGoodsInfo.EvolutionStone + " / " + item.GetEvolveStoneCost();
			_potion.text = Items.Instance.GetEvolutionPotionCount() + " / " + item.GetEvolutionPotionCost();
			_stoneButton.interactable = CanEvolve(WithStone);
			_potionButton.interactable = CanEvolve(WithPotion);
		}

		public void OnClickEvolveWithStone()
		{
			Evolve(WithStone);
		}

		public void OnClickEvolveWithPotion()
		{
			Evolve(WithPotion);
		}

		public void EvolutionCompleted(int resultItemIndex, string resultItemOption)
		{
			// Options are removed before ChangeDefinition, so the removal uses the item's index
			// from before the change.
			Items.Instance.RemoveItemOption(_target.ServerIndex, _target.Index);
			_target.ChangeDefinition(resultItemIndex);
			Items.Instance.ParseItemOptions(_target.ServerIndex, resultItemIndex, resultItemOption);

			if (UIHero.Instance != null)
			{
				UIHero.Instance.GetUIHeroInventory.RefreshChar();
				UIHero.Instance.GetUIHeroInventory.OnClickedExitInfo();
			}
			Destroy(gameObject);
		}

		bool CanEvolve(int type)
		{
			// Both kinds need a fully upgraded item and enough gold; any type other than WithStone
			// is checked against potions.
			if (!_target.IsMaxUpgraded || UserGoodsInfo.Gold < _target.GetEvolveCost())
				return false;
			if (type == WithStone)
				return UserGoodsInfo.EvolutionStone >= _target.GetEvolveStoneCost();
			return Items.Instance.GetEvolutionPotionCount() >= _target.GetEvolutionPotionCost();
		}

		void Evolve(int type)
		{
			if (!CanEvolve(type))
				return;

			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallEvolveItem(type, _target.ServerIndex);
		}
	}
}
