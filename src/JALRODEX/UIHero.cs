using System;
using System.Collections;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The "Hero" scene of the lobby: the roster (UIHeros), the inventory (UIHeroInventory) and the skill
	/// page (UIHeroSkill), one shown at a time. The callers push the frame; isFade asks for a fade
	/// when the switch starts inside the scene (LobbyManager fades by itself and passes false). The
	/// inventory and the skill page set the top bar's title for the frame on either path.
	/// </summary>
	public class UIHero : MonoBehaviour
	{
		static UIHero _instance;

		[SerializeField]
		UIHeros _heros = null;
		[SerializeField]
		UIHeroInventory _heroInventory = null;
		[SerializeField]
		UIHeroSkill _heroSkill = null;

		public static UIHero Instance { get { return _instance; } }
		public UIHeros GetUIHeros { get { return _heros; } }
		public UIHeroInventory GetUIHeroInventory { get { return _heroInventory; } }
		public UIHeroSkill GetUIHeroSkill { get { return _heroSkill; } }

		void Awake()
		{
			_instance = this;
		}

		void OnEnable()
		{
			if (UIHeroBack.Instance != null)
				UIHeroBack.Instance.SetActive(true);
		}

		void OnDisable()
		{
			if (UIHeroBack.Instance != null && OffsetFollowCamera.Instance != null)
				UIHeroBack.Instance.SetActive(false);
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void ActivateHeros()
		{
			ShowPage(_heros.gameObject);
			_heros.Activate();
		}

		public void ActivateHeroInventory(PlayerInfo playerInfo, bool isFade)
		{
			if (isFade)
			{
				StartCoroutine(Fading(() => ActivateHeroInventory(playerInfo, false)));
				return;
			}

			ShowPage(_heroInventory.gameObject);
			_heroInventory.Activate(playerInfo);
			LobbyManager.Instance.TopInfo.SetFrameTitle();
		}

		public void ActivateHeroSkill(PlayerInfo playerInfo, bool isFade)
		{
			if (isFade)
			{
				StartCoroutine(Fading(() => ActivateHeroSkill(playerInfo, false)));
				return;
			}

			ShowPage(_heroSkill.gameObject);
			_heroSkill.Activate(playerInfo);
			LobbyManager.Instance.TopInfo.SetFrameTitle();
		}

		/// <summary>
		/// Runs before the frame is popped: the page closes, and the scene too unless the frame beneath is
		/// another hero page (SceneStarting then opens that one).
		/// </summary>
		public void SceneEndingHero()
		{
			int count = Sharing.FrameStack.Count;
			FrameType below = (count > 1) ? (FrameType)Sharing.FrameStack[count - 2] : FrameType.Lobby;
			if (below == FrameType.Hero || below == FrameType.HeroInventory || below == FrameType.HeroSkill)
				ShowPage(null);
			else
				gameObject.SetActive(false);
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
		/// True when the hero can be reinforced now: a next reinforce level exists for it, its affinity
		/// reaches the level's, and the stones, gold and crystals it costs are at hand.
		/// </summary>
		public static bool CheckNewFlagForReinforcement2(PlayerInfo playerInfo)
		{
			if (playerInfo == null || playerInfo._serverStatus == 0)
				return false;

			TRCharacterReinforceCost cost = GetNextReinforceCost(playerInfo);
			if (cost == null)
				return false;

			return playerInfo.Affinity >= cost.AffinityLevel
				&& Items.Instance.GetHasReinforceCount(playerInfo.OpenItemIndex) >= cost.RequiredMaterialCount
				&& UserGoodsInfo.Gold >= cost.CostGold
				&& UserGoodsInfo.Crystal >= cost.CostCrystal;
		}

		public static TRCharacterReinforceCost GetNextReinforceCost(PlayerInfo playerInfo)
		{
			int playerIndex = playerInfo.Definition.Index;
			int level = playerInfo.Reinforce + 1;
			return Tables.Instance.GetCharacterReinforceCost(re => re.PlayerIndex == playerIndex && re.ReinforcementLevel == level);
		}

		void ShowPage(GameObject page)
		{
			gameObject.SetActive(true);
			_heros.gameObject.SetActive(page == _heros.gameObject);
			_heroInventory.gameObject.SetActive(page == _heroInventory.gameObject);
			_heroSkill.gameObject.SetActive(page == _heroSkill.gameObject);
		}

		IEnumerator Fading(Action show)
		{
			UIFadeInOut.Instance.FadeOut(0.3f);
			while (!UIFadeInOut.Instance.IsFadeOut)
				yield return null;

			show();
			UIFadeInOut.Instance.FadeIn(0.3f);
		}
	}
}
