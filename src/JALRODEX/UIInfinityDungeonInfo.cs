using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The infinity dungeon's floor panel: the floor's recommended power, the owned heroes with the
	/// fatigue each has used (one hero enters), Start (StartInfinityDungeon: the reply loads the floor's
	/// scene) and buying the fatigue back with crystals (BuyFatigability).
	/// </summary>
	public class UIInfinityDungeonInfo : MonoBehaviour
	{
		[SerializeField]
		Text _recommendedPower = null;
		[SerializeField]
		Text _fatigability = null;
		[SerializeField]
		GameObject _heroGrid = null;
		[SerializeField]
		GameObject _heroPrefab = null;

		List<UIInfinityDungeonHeroPrefab> _heroes = new List<UIInfinityDungeonHeroPrefab>();
		TRInfinityDungeon _dungeon;

		public void SetInfinityDungeonInfo(int dungeonIndex)
		{
			_dungeon = Tables.Instance.GetInfinityDungeon(dungeonIndex);
			_recommendedPower.text = _dungeon.RecommendedAttackPower.ToString();
			_fatigability.text = InfinityDungeonManager.Instance.Fatigability.ToString();

			for (int i = 0; i < _heroes.Count; i++)
				Destroy(_heroes[i].gameObject);
			_heroes.Clear();
			for (int i = 0; i < Players.Selfs.Count; i++)
			{
				if (Players.Selfs[i]._serverStatus == 0)
					continue;

				UIInfinityDungeonHeroPrefab hero = AppHelper.AddChild(_heroGrid, _heroPrefab).GetComponent<UIInfinityDungeonHeroPrefab>();
				hero.SetHero(i);
				_heroes.Add(hero);
			}

			if (InfinityDungeonManager.Instance.CurrentPlayerIndex == 0)
				InfinityDungeonManager.Instance.CurrentPlayerIndex = Sharing.LeaderIndex;
			OnClickedHero(InfinityDungeonManager.Instance.CurrentPlayerIndex);
		}

		public void OnClickedHero(int playerIndex)
		{
			InfinityDungeonManager.Instance.CurrentPlayerIndex = playerIndex;
			for (int i = 0; i < _heroes.Count; i++)
				_heroes[i].SetSelectHero(_heroes[i].GetPlayerIndex == playerIndex);
		}

		/// <summary>
		/// Floors open up to the next one not cleared; the hero needs fatigue left and a stage potion.
		/// </summary>
		public void OnClickedStart()
		{
			PlayerInfo hero = Players.FindSelf(InfinityDungeonManager.Instance.CurrentPlayerIndex);
			string message = null;
			if (_dungeon.Floor > InfinityDungeonManager.Instance.GetCurrentFloor)
				message = Tables.Instance.GetString(20101);
			else if (hero == null || hero.ConsumeFatigability >= InfinityDungeonManager.Instance.Fatigability)
				message = Tables.Instance.GetString(745019);
			else if (UserGoodsInfo.StagePotion <= 0)
				message = Tables.Instance.GetString(29037);

			if (message != null)
			{
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
				CommonPopup.Instance.SetText(message);
				return;
			}

			InfinityDungeonManager.Instance.CurrentInfinityDungeonIndex = _dungeon.Index;
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallStartInfinityDungeon(hero.Definition.Index, _dungeon.Floor);
		}

		public void OnClickedBuyFatigability()
		{
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallBuyFatigability();
		}
	}
}
