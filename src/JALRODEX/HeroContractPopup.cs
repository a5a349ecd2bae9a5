using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// Hiring a hero not owned yet (a camera popup over the hero roster): shows the hero and the contract
	/// stones it needs against those at hand; Contract sends ReleasePlayer, and the reply takes the stones
	/// and rebuilds the roster.
	/// </summary>
	public class HeroContractPopup : MonoBehaviour
	{
		static HeroContractPopup _instance;

		[SerializeField]
		Text _name = null;
		[SerializeField]
		Image _face = null;
		[SerializeField]
		Image _contractIcon = null;
		[SerializeField]
		Text _contractCount = null;
		[SerializeField]
		Text _contractState = null;
		[SerializeField]
		Button _contractButton = null;

		PlayerInfo _player;

		public static HeroContractPopup Instance { get { return _instance; } }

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
			int owned = Items.Instance.GetHasReinforceCount(player.OpenItemIndex);

			_name.text = player.Definition.Name;
			_face.sprite = player.CardCloseFace;
			_contractIcon.sprite = AssetBundleLoader.Instance.LoadSprite("hero_icon_contract_" + player.Definition.Path);
			_contractCount.text = owned + " / " + player.OpenItemValue;
			if (owned >= player.OpenItemValue)
				_contractState.text = Tables.Instance.GetString(26500);
			else
				_contractState.text = (player.OpenItemValue - owned) + Tables.Instance.GetString(26502);
			_contractButton.interactable = owned >= player.OpenItemValue;
		}

		public void OnClickContract()
		{
			if (Items.Instance.GetHasReinforceCount(_player.OpenItemIndex) < _player.OpenItemValue)
				return;

			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallReleasePlayer(_player.Definition.Index);
		}

		/// <summary>
		/// The server has marked the hero owned; the stones it cost leave the inventory here.
		/// </summary>
		public void ReceiveCharContract(int playerIndex)
		{
			PlayerInfo player = Players.FindSelf(playerIndex);
			RemoveStones(player.OpenItemIndex, player.OpenItemValue);

			UIIndicator.Instance.Hide();
			ListController.Instance.OnCheckDelegate(ListType.HeroList);
			if (UIHero.Instance != null)
			{
				UIHero.Instance.GetUIHeros.CurrentCharIndex = playerIndex;
				UIHero.Instance.GetUIHeros.Activate();
			}
			Destroy(gameObject);
		}

		/// <summary>
		/// Takes count stones of the given index (contract stones, which reinforcement also spends).
		/// </summary>
		public static void RemoveStones(int index, int count)
		{
			var stones = Items.Instance.GetList(ItemType.Reinforce);
			for (int i = stones.Count - 1; i >= 0 && count > 0; i--)
			{
				if (stones[i].Index == index)
				{
					Items.Instance.RemoveItem(stones[i]);
					count--;
				}
			}
		}
	}
}
