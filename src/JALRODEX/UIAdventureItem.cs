/*
 * Drives one row of the adventure list. Initailize fills texts and sprites, builds five reward
 * icons from the adventure table, starts a travel timer for Progress rows and then calls
 * ChangeState. ChangeState toggles the locker, reward, timer and update-cover children, then
 * ChangeButtonState restyles the button for that status. Each frame, Update ticks the timer and,
 * while it runs, refreshes the countdown text, fill bar and consume item count. When the time runs
 * out, the timer callback moves the row to Completion, and clicks go back to UIAdventure according
 * to the current state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAdventureItem : MonoBehaviour
	{
		[SerializeField] private Image _titleBackground;
		[SerializeField] private Text _title;
		[SerializeField] private Text _desc;
		[SerializeField] private Text _updateDesc;
		[SerializeField] private Image _background;
		[SerializeField] private Image _travelTimeGauge;
		[SerializeField] private Image _travelTimeBar;
		[SerializeField] private Image _travelTimeFrame;
		[SerializeField] private Text _travelTime;
		[SerializeField] private Image _disableCover;
		[SerializeField] private Image _lockerIcon;
		[SerializeField] private Image _updateCover;

		[SerializeField] private RectTransform _rewardRoot;
		[SerializeField] private RectTransform[] _rewards;

		[SerializeField] private Button _button;
		[SerializeField] private Text _buttonTitle;
		[SerializeField] private Image _buttonSubFrame;
		[SerializeField] private Text _buttonSubTitle;
		[SerializeField] private Image _consumeItemIcon;
		[SerializeField] private Text _consumeItemCountText;
		
		/// <summary>
		/// Ticked by hand from Update; its time-over action switches this row to Completion.
		/// </summary>
		private Timer _travelTimer = new Timer();
		private RectTransform _rectTransform;

		private UIAdventure _uiAdventure;
		private int _adventureIndex;

		private Sprite _consumeItemIconSprite;
		/// <summary>
		/// Kept as a float and shown rounded up by UpdateConsumeItemCount.
		/// </summary>
		private float _consumeItemCount;

		private float _leftTime;
		private float _totalTravelTime;

		private AdventureItemStatus _state;

		/// <summary>
		/// Tints the title background, background and button while the row is in Update state.
		/// </summary>
		private readonly Color UpdateStateItemColor = Color.black;

		public RectTransform RectTransform
		{
			get { return _rectTransform; }
		}

		public int AdventureIndex
		{
			get { return _adventureIndex; }
		}

		public int LeftTime
		{
			// The cast truncates toward zero, so 12.9 seconds left reads as 12.
			get { return (int)_travelTimer.LeftTime; }
		}

		public AdventureItemStatus State
		{
			get { return _state; }
		}

		/// <summary>
		/// The loop indexes slots 0 to 4, so _rewards and the table's reward arrays need at least
		/// five entries. index selects the TRAdventure row, while adventureIndex is stored for
		/// AdventureIndex and for the consume item lookup.
		/// </summary>
		public void Initailize(UIAdventure uiAdventure, int adventureIndex,
							Sprite titleBackground, string title, Color titleColor, string desc, string updateDesc,
							Sprite background,
							float leftTime, float totalTravelTime, AdventureItemStatus status,
							Sprite consumeItemIcon, float consumeItemCount,
							int index, Sprite unknownRewardIcon)
		{
			_uiAdventure = uiAdventure;
			_adventureIndex = adventureIndex;

			SetFont();

			_titleBackground.sprite = titleBackground;
			_title.text = title;
			_desc.text = desc;
			_updateDesc.text = updateDesc;
			_background.sprite = background;

			TRAdventure adventureTable = Tables.Instance.GetAdventrue(index);

			for (int i = 0; i < 5; ++i)
			{
				UIItem uiItem = Items.CreateItem(0.58f, _rewards[i], true);
				int rewardType = adventureTable.RewardItemTypes[i];
				int rewardResourceIndex = adventureTable.RewardItemIndexes[i];

				uiItem.HideItemFrame();
				// Sibling index 0 draws the icon behind the slot's other children.
				uiItem.RectTransform.SetSiblingIndex(0);

				// Disabled rows show the unknown icon at a fixed 56 by 80 size instead of the real
				// rewards.
				if (status == AdventureItemStatus.Disable)
				{
					uiItem.SetItemSpriteForDummy(unknownRewardIcon);
					uiItem.SetSizeIcon(56f, 80f);
					uiItem.SetItem((Item)null);
				}
				else
				{
					// Currency-like types get only a dummy sprite and no Item, while Item and
					// SweepTicket build a real Item from the resource index. Types not listed keep
					// the icon as CreateItem made it.
					switch ((CommonRewardType)rewardType)
					{
						case CommonRewardType.Gold:
						case CommonRewardType.Crystal:
						case CommonRewardType.StagePotion:
						case CommonRewardType.PvpPotion:
						case CommonRewardType.AffinityPotion:
						case CommonRewardType.Gacha:
							uiItem.SetItemSpriteForDummy(Items.GetIconSpriteNameForAffinity((CommonRewardType)rewardType, rewardResourceIndex));
							uiItem.SetItem((Item)null);
							break;

						case CommonRewardType.Item:
						case CommonRewardType.SweepTicket:
							uiItem.SetItem(ItemFoundation.Create(rewardResourceIndex) as Item);
							break;
					}
				}
			}

			// Stopping first clears any countdown from an earlier Initailize call on the same row.
			_travelTimer.StopTimer();
			_travelTimer.SetTimeOverAction(this, OnTravelTimeOver);
			
			// Only Progress rows start counting. Other states leave the timer stopped, so Update
			// never calls UpdateTravelTime for them.
			if (status == AdventureItemStatus.Progress)
			{
				_travelTimer.SetTimer(leftTime);
			}

			_leftTime = leftTime;
			_totalTravelTime = totalTravelTime;

			_consumeItemIconSprite = consumeItemIcon;
			_consumeItemCount = consumeItemCount;
			UpdateConsumeItemCount();
			// The locker sprite is set for every status, even when ChangeState hides the locker.
			_lockerIcon.sprite = _uiAdventure.GetAdventureItemLockerSprite(status);

			ChangeState(status);
		}

		private void UpdateConsumeItemCount()
		{
			// Rounds up, so 0.2 still needed shows as 1.
			_consumeItemCountText.text = Mathf.Ceil(_consumeItemCount).ToString();
		}

		public void SetFont()
		{
			// Always takes the Korean font, regardless of the current language setting.
			Font font = ControlTower.Instance.GetFont(LangSettings.Lang.Korean);

			_title.font = font;
			_desc.font = font;
			_travelTime.font = font;

			_buttonTitle.font = font;
			_buttonSubTitle.font = font;

			_consumeItemCountText.font = font;
		}

		public void OnButtonClicked()
		{
			SoundManager.Instance.PlaySound(SoundGroup.Interface, (int)eInterfaceSound.UIButton);

			// Disable does nothing, and Update has no case, so both produce only the click sound.
			switch (_state)
			{
				case AdventureItemStatus.Ready:
					_uiAdventure.RequestStartingAdventureWithPopup(this);
					break;

				case AdventureItemStatus.Progress:
					_uiAdventure.RequestQuickCompletionWithPopup(this);
					break;

				case AdventureItemStatus.Completion:
					_uiAdventure.RequestRewardWithPopup(this);
					break;

				case AdventureItemStatus.Disable:
					break;
			}
		}

		/// <summary>
		/// Restarts the countdown from the full travel time. It changes neither _state nor the
		/// timer's visibility; ChangeState handles those.
		/// </summary>
		public void ResetTravelTimer()
		{
			_travelTimer.StopTimer();
			_travelTimer.SetTimer(_totalTravelTime);
		}

		private void UpdateTravelTime()
		{
			// Only the Hours component is shown, so days are dropped. For example, 90061 seconds
			// (1 day, 1:01:01) shows 01:01:01.
			TimeSpan time = TimeSpan.FromSeconds(this._travelTimer.LeftTime);
			_travelTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);

			// The fill is the fraction left, for example 1800 left of 3600 total gives 0.5.
			_travelTimeBar.fillAmount = _travelTimer.LeftTime / _totalTravelTime;

			// The remaining consume cost is recomputed from the whole seconds left each frame, so
			// the button's count follows the countdown.
			_consumeItemCount = AdventureManager.Instance.GetConsumeItemLeftCount((int)_travelTimer.LeftTime, _adventureIndex);
			UpdateConsumeItemCount();
		}

		private void OnTravelTimeOver(object obj)
		{
			ChangeState(AdventureItemStatus.Completion);
		}

		public void ChangeState(AdventureItemStatus state)
		{
			// Returns before storing anything when the button is missing, so State keeps its
			// previous value.
			if (_button == null)
			{
				return;
			}

			_state = state;

			switch (state)
			{
				case AdventureItemStatus.Ready:
					HideLocker();
					ShowRewards();

					HideTimer();
					HideUpdateCover();
					HideUpdateDesc();
					break;

				case AdventureItemStatus.Progress:
					HideLocker();
					ShowRewards();

					ShowTimer();
					HideUpdateCover();
					HideUpdateDesc();
					break;

				case AdventureItemStatus.Completion:
					HideLocker();
					ShowRewards();

					HideTimer();
					HideUpdateCover();
					HideUpdateDesc();
					break;

				// The timer is hidden here through ShowLocker, which calls HideTimer.
				case AdventureItemStatus.Disable:
					ShowLocker();
					ShowRewards();

					HideUpdateCover();
					HideUpdateDesc();
					break;

				// Clears the title and description texts and tints the art black. The other states
				// do not reset these colors.
				case AdventureItemStatus.Update:
					HideTimer();
					HideRewards();

					ShowUpdateCover();
					ShowUpdateDesc();
					_titleBackground.color = UpdateStateItemColor;
					_background.color = UpdateStateItemColor;
					_desc.text = string.Empty;
					_title.text = string.Empty;
					break;
			}

			ChangeButtonState(state);
		}

		public void EnableButton()
		{
			_button.enabled = true;
		}

		public void DisableButton()
		{
			_button.enabled = false;
		}

		/// <summary>
		/// The sprite comes from UIAdventure for every state. The switch then sets the enabled
		/// flag, the title and the consume-item visibility.
		/// </summary>
		private void ChangeButtonState(AdventureItemStatus state)
		{
			_button.image.sprite = _uiAdventure.GetAdventureItemButtonSprite(state);

			switch (state)
			{
				case AdventureItemStatus.Ready:
					_button.enabled = true;
					_buttonTitle.text = GetStringFromTable(20004);
					HideConsumeItem();
					break;

				// Progress hides the title and shows the sub title, icon and remaining cost
				// instead. _button.enabled is not touched here.
				case AdventureItemStatus.Progress:
					EnableProgressButton();
					ShowConsumeItem();
					_buttonSubTitle.text = GetStringFromTable(20005);
					_consumeItemIcon.sprite = _consumeItemIconSprite;
					UpdateConsumeItemCount();
					UIHelper.FitImageImageSizeForSpriteWidth(_consumeItemIcon);
					break;

				// Completion shows the title again and leaves the button's enabled flag as it was.
				case AdventureItemStatus.Completion:
					DisableProgressButton();
					HideConsumeItem();
					_buttonTitle.text = GetStringFromTable(20006);
					break;

				case AdventureItemStatus.Disable:
					HideConsumeItem();
					_button.enabled = false;
					_buttonTitle.text = GetStringFromTable(20007);
					break;

				// Update tints the button and clears its title without changing enabled.
				case AdventureItemStatus.Update:
					_button.image.color = UpdateStateItemColor;
					_buttonTitle.text = string.Empty;
					HideConsumeItem();
					break;
			}
		}

		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}

		private void EnableProgressButton()
		{
			_buttonTitle.gameObject.SetActive(false);
			ShowConsumeItem();
		}

		private void DisableProgressButton()
		{
			_buttonTitle.gameObject.SetActive(true);
			HideConsumeItem();
		}

		private void ShowConsumeItem()
		{
			_buttonSubFrame.gameObject.SetActive(true);
			_buttonSubTitle.gameObject.SetActive(true);
			_consumeItemIcon.gameObject.SetActive(true);
			_consumeItemCountText.gameObject.SetActive(true);
		}

		private void HideConsumeItem()
		{
			_buttonSubFrame.gameObject.SetActive(false);
			_buttonSubTitle.gameObject.SetActive(false);
			_consumeItemIcon.gameObject.SetActive(false);
			_consumeItemCountText.gameObject.SetActive(false);
		}

		private void ShowLocker()
		{
			_lockerIcon.gameObject.SetActive(true);
			ShowDisableCover();
			HideTimer();
		}

		private void HideLocker()
		{
			_lockerIcon.gameObject.SetActive(false);
			HideDisableCover();
		}

		private void ShowDisableCover()
		{
			_disableCover.gameObject.SetActive(true);
		}

		private void HideDisableCover()
		{
			_disableCover.gameObject.SetActive(false);
		}

		private void ShowUpdateCover()
		{
			_updateCover.gameObject.SetActive(true);
		}

		private void HideUpdateCover()
		{
			_updateCover.gameObject.SetActive(false);
		}

		private void ShowTimer()
		{
			_travelTimeFrame.gameObject.SetActive(true);
			_travelTimeGauge.gameObject.SetActive(true);
		}

		private void HideTimer()
		{
			_travelTimeFrame.gameObject.SetActive(false);
			_travelTimeGauge.gameObject.SetActive(false);
		}

		private void ShowRewards()
		{
			_rewardRoot.gameObject.SetActive(true);
		}

		private void HideRewards()
		{
			_rewardRoot.gameObject.SetActive(false);
		}

		private void ShowUpdateDesc()
		{
			_updateDesc.gameObject.SetActive(true);
		}

		private void HideUpdateDesc()
		{
			_updateDesc.gameObject.SetActive(false);
		}

		private void FinishTravelImmediately()
		{
			
		}

		void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
		}

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			// Refreshing only while the timer is active keeps the text and bar fixed for rows that
			// are not counting down.
			_travelTimer.Update();

			if (_travelTimer.IsActive)
			{
				UpdateTravelTime();
			}
		}
	}
}
