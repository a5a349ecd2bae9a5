using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The "AffinityTalk" scene: the picked hero's model and affinity, the owned heroes to switch to, and
	/// two windows that flip into each other: talks (affinity quests) and gifts (AffinityGift, whose
	/// reply spins the roulette; iTween calls RouletteEnd when it stops). Touching the hero spends an
	/// affinity potion for exp (IncreaseAffinityExp).
	/// </summary>
	public class UIAffinityTalk : MonoBehaviour
	{
		const int TalkWindow = 0;
		const int GiftWindow = 1;

		static UIAffinityTalk _instance;

		public UIAffinityGiftWindow AffinityGiftWindow;
		public UIAffinityTalkWindow AffinityTalkWindow;
		public Text CharSpeech;
		public GameObject RouletteBlock;

		[SerializeField]
		GameObject _charGrid = null;
		[SerializeField]
		RectTransform _charBtnRoot = null;
		[SerializeField]
		GameObject _charBtnPrefab = null;
		[SerializeField]
		float _charBtnGap = 0f;
		[SerializeField]
		Text _affinityLevel = null;
		[SerializeField]
		Image _affinityGauge = null;
		[SerializeField]
		Text _affinityPotion = null;
		[SerializeField]
		UIAffinityRewardWindow _rewardWindow = null;
		[SerializeField]
		Sprite[] _statusRewardSprites = null;

		public PlayerInfo NowCharInfo;
		public bool IsActiveMaxThdam;
		public bool WindowSwitching;
		public bool isBlockCharacter;
		// Hero models shown here; LobbyManager destroys them when the frame closes.
		public List<GameObject> HeroList = new List<GameObject>();

		List<UIAffinityCharBtn> _charBtns = new List<UIAffinityCharBtn>();
		int _giftAffinity;
		int _giftAffinityExp;

		public static UIAffinityTalk Instance { get { return _instance; } }

		/// <summary>
		/// The exp of the hero's affinity grade is full: a gift now is spent on the next grade only.
		/// </summary>
		public bool IsMaxAffinity
		{
			get { return NowCharInfo.MaxAffinityExp > 0 && NowCharInfo.AffinityExp >= NowCharInfo.MaxAffinityExp; }
		}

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
			gameObject.SetActive(true);
			isBlockCharacter = false;
			RouletteBlock.SetActive(false);
			_rewardWindow.gameObject.SetActive(false);
			AffinityGiftWindow.GiftWindowObj.SetActive(false);
			ShowHero(player);
			AffinityPotionSetting();
			AffinityTalkWindow.Activate();
		}

		/// <summary>
		/// Switches to another hero, keeping the window that is open.
		/// </summary>
		public void ReturnScene(PlayerInfo player)
		{
			if (isBlockCharacter || player == NowCharInfo)
				return;

			ShowHero(player);
			if (AffinityGiftWindow.GiftWindowObj.activeSelf)
				AffinityGiftWindow.Activate();
			else
				AffinityTalkWindow.Activate();
		}

		/// <summary>
		/// 0 flips to the talk window, 1 to the gift window.
		/// </summary>
		public void ClickedTalkOrGift(int window)
		{
			if (WindowSwitching)
				return;

			if (window == GiftWindow && AffinityTalkWindow.TalkWindowObj.activeSelf)
			{
				LobbyManager.Instance.IsFrameAnimating = true;
				AffinityTalkWindow.AnimatingDeactive();
			}
			else if (window == TalkWindow && AffinityGiftWindow.GiftWindowObj.activeSelf)
			{
				LobbyManager.Instance.IsFrameAnimating = true;
				AffinityGiftWindow.AnimatingDeactive();
			}
		}

		public void OnClickHero()
		{
			if (isBlockCharacter || WindowSwitching || UserGoodsInfo.AffinityPotion <= 0)
				return;

			HeroList[0].GetComponent<AffinityPlayer>().PlayAffinityHead();
			HttpManager.Instance.CallIncreaseAffinityExp(NowCharInfo.Definition.Index);
		}

		/// <summary>
		/// The OK of the full-exp notice: the gift goes ahead (the notice shows once).
		/// </summary>
		public void OnClickGiftMaxAffinity()
		{
			CommonPopup.Instance.DestroyPopup();
			AffinityGiftWindow.GiftButtonClicked();
		}

		public void AffinityPotionSetting()
		{
			_affinityPotion.text = UserGoodsInfo.AffinityPotion + " / " + UserGoodsInfo.AffinityPotionMaxCount;
		}

		public Sprite GetAffinityStatusRewardSprite(AffinityStatusRewardType type)
		{
			return _statusRewardSprites[(int)type];
		}

		/// <summary>
		/// The gift's result waits for the roulette to stop.
		/// </summary>
		public void OnCompleteGift(int affinity, int affinityExp, int advantageNumber)
		{
			UIIndicator.Instance.Hide();
			_giftAffinity = affinity;
			_giftAffinityExp = affinityExp;
			AffinityGiftWindow.ReceiveGiftInfo(advantageNumber);
		}

		/// <summary>
		/// iTween's callback when the last roulette reel stops: the gift leaves the inventory, the hero
		/// takes its new affinity, and input is let go.
		/// </summary>
		public void RouletteEnd()
		{
			UIGiftPrefab gift = AffinityGiftWindow.SelectedGift;
			if (gift != null && gift.GiftItems.Count > 0)
				Items.Instance.RemoveItem(gift.GiftItems[gift.GiftItems.Count - 1]);

			Transform blockPopup = PopupControl.Instance.POPUP_ROUTE.transform.Find("AffinityBlockLevelPopup");
			if (blockPopup != null)
				Destroy(blockPopup.gameObject);
			RouletteBlock.SetActive(false);
			isBlockCharacter = false;
			LobbyManager.Instance.IsFrameAnimating = false;

			SetAffinity(_giftAffinity, _giftAffinityExp);
			AffinityGiftWindow.CreateGifts();
		}

		public void ReceiveAffinityQuest(int affinity, int affinityExp, ServerAffinityQuest[] questData)
		{
			AffinityQuestManager.Instance.ChangeServerQuestDataToLocalQuestData(questData);
			SetAffinity(affinity, affinityExp);
			AffinityTalkWindow.CreateTalks();
		}

		public void ReceiveAffinityEnd(int affinity, int affinityExp, int affinityTime, int affinityPotion)
		{
			if (UserGoodsInfo.AffinityPotion >= UserGoodsInfo.AffinityPotionMaxCount && affinityTime > 0)
				RealTimeManager.Instance.StartAffinityPotionTime(affinityTime);
			UserGoodsInfo.AffinityPotion = affinityPotion;
			LobbyManager.Instance.TopInfo.SetCounters();
			AffinityPotionSetting();
			SetAffinity(affinity, affinityExp);
		}

		/// <summary>
		/// A new grade shows its reward.
		/// </summary>
		void SetAffinity(int affinity, int affinityExp)
		{
			bool gradeUp = affinity > NowCharInfo.Affinity;
			NowCharInfo.Affinity = affinity;
			NowCharInfo.AffinityExp = affinityExp;
			ShowAffinity();

			TRAffinityGrade grade = Tables.Instance.GetAffinityGrade(affinity);
			if (gradeUp && grade != null)
			{
				_rewardWindow.gameObject.SetActive(true);
				_rewardWindow.ShowAffinityReward(grade);
				ListController.Instance.OnCheckDelegate(ListType.Affinity);
			}
		}

		void ShowHero(PlayerInfo player)
		{
			NowCharInfo = player;
			IsActiveMaxThdam = false;
			CharSpeech.text = string.Empty;

			for (int i = 0; i < HeroList.Count; i++)
				Destroy(HeroList[i]);
			HeroList.Clear();
			TRCostume costume = Tables.Instance.GetCostume(player.MountCostumeIndex);
			GameObject model = AppHelper.AddChild(_charGrid, AssetBundleLoader.Instance.LoadUnit("Affinity_" + costume.Path));
			model.GetComponent<AffinityPlayer>().SetPlayerInfo(player);
			AppHelper.ChangeLayersRecursively(model.transform, "UI");
			HeroList.Add(model);

			for (int i = 0; i < _charBtns.Count; i++)
				Destroy(_charBtns[i].gameObject);
			_charBtns.Clear();
			Vector3 position = Vector3.zero;
			for (int i = 0; i < Players.Count; i++)
			{
				PlayerInfo self = Players.Selfs[i];
				if (self._serverStatus == 0)
					continue;

				UIAffinityCharBtn button = Instantiate(_charBtnPrefab).GetComponent<UIAffinityCharBtn>();
				button.SetAffinityHeroCard(self, _charBtns.Count, position, _charBtnRoot, self == player);
				_charBtns.Add(button);
				position.x += _charBtnGap;
			}

			ShowAffinity();
		}

		void ShowAffinity()
		{
			_affinityLevel.text = NowCharInfo.Affinity.ToString();
			long max = NowCharInfo.MaxAffinityExp;
			_affinityGauge.fillAmount = (max > 0) ? (float)NowCharInfo.AffinityExp / max : 1f;
		}
	}
}
