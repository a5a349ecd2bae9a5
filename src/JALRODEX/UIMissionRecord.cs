/*
 * Drives one row of a mission list. Initialize fills the row's texts and images from the caller's
 * values and from localized table strings, picks the reward icon, and hides the clear marker.
 * Start hooks the row's button to OnButtonClicked. That handler plays a tap sound and passes
 * MissionIndex to UIMission.RequestReward unless IsReceived is set. The owner switches the row's
 * look through the Show and Hide methods, and only ShowReceivedReward sets IsReceived.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace JALRODEX
{
	public class UIMissionRecord : MonoBehaviour {

		[SerializeField]
		private Button _button;
		[SerializeField]
		private Text _buttonText;
		[SerializeField]
		private Image _background;
		[SerializeField]
		private Image _category;
		[SerializeField]
		private Text _content;
		[SerializeField]
		private Text _subject;
		[SerializeField]
		private Text _missionCount;
		[SerializeField]
		private Image _clearFlag;
		[SerializeField]
		private Image _reward;
		[SerializeField]
		private Text _rewardValueText;
		[SerializeField]
		private Image _infoCover;
		[SerializeField]
		private Text _exp;

		/// <summary>
		/// Assigned in Initialize, so the RectTransform property returns null until Initialize has
		/// run.
		/// </summary>
		private RectTransform _rectTransform;
		/// <summary>
		/// The reward type and value are kept because SetRewardIcon needs both to look up the icon
		/// sprite.
		/// </summary>
		private CommonRewardType _rewardType;
		private int _rewardValue;
		public int PlayType { get; set; }
		public int SortOrder { get; set; }
		public int SortOrderSecond { get; set; }
		public int MissionIndex { get; set; }
		public RectTransform RectTransform { get { return _rectTransform; } }
		public UIMission UIMission { get; set; }
		/// <summary>
		/// ShowReceivedReward sets this to true. After that, OnButtonClicked stops after the tap
		/// sound and no longer requests the reward.
		/// </summary>
		public bool IsReceived { get; set; }
		public CommonRewardType RewardType { get { return _rewardType; } set { _rewardType = value; } }

		/// <summary>
		/// SetFont runs first so every label already has its font when text is assigned. The
		/// rewardValueStr written here can be replaced by SetRewardIcon. HideClearFlag runs last,
		/// so a freshly initialized row always starts without the clear marker.
		/// </summary>
		public void Initialize (int missionIndex, Sprite categoryIcon, string content, string missionCount, string exp, string rewardValueStr, int rewardValue, CommonRewardType rewardType, MissionCategory category, PlayRecordType playRecordType) {
			SetFont ();
			MissionIndex = missionIndex;
			_category.sprite = categoryIcon;
			_content.text = content;
			_missionCount.text = missionCount;
			_rewardValueText.text = rewardValueStr;
			_rewardValue = rewardValue;
			_exp.text = exp;
			_rectTransform = GetComponent<RectTransform> ();
			_rewardType = rewardType;
			_background.sprite = UIMission.GetMissionRecordBackgroun(category, playRecordType);
			// The button and subject labels come from fixed string-table ids, not from the caller.
			_buttonText.text = Tables.Instance.GetString(29012);
			_subject.text = Tables.Instance.GetString(27047);

			SetRewardIcon();
			HideClearFlag ();
		}

		/// <summary>
		/// Applies the Basic font to the button, content, subject, count and exp labels.
		/// _rewardValueText is not touched and keeps its own font.
		/// </summary>
		private void SetFont()
		{
			Font font = ControlTower.Instance.GetFont((int)FontType.Basic);
			_buttonText.font = font;
			_content.font = font;
			_subject.font = font;
			_missionCount.font = font;
			_exp.font = font;
			_buttonText.font = font;
			_subject.font = font;
		}

		private void SetRewardIcon()
		{
			// For Item and Gacha rewards the shown count is forced to "1", replacing the
			// rewardValueStr given to Initialize. Other reward types keep that string.
			if (_rewardType == CommonRewardType.Item)
			{
				_rewardValueText.text = "1";
			}
			else if (_rewardType == CommonRewardType.Gacha)
			{
				_rewardValueText.text = "1";
			}

			// The icon is chosen from both type and value, and the image is then resized to match
			// the sprite's width.
			_reward.sprite = UIMission.GetMissionRewardIconSprite(_rewardType, _rewardValue);
			UIHelper.FitImageImageSizeForSpriteWidth(_reward);
		}

		/// <summary>
		/// A null action is ignored. Each call adds another listener, and nothing here removes one,
		/// so two calls make a single click run both.
		/// </summary>
		public void SetButtonOnClick(Action clickEvent)
		{
			if (clickEvent == null)
			{
				return;
			}

			_button.onClick.AddListener(()=>clickEvent());
		}

		private void OnButtonClicked()
		{
			// The sound plays before the IsReceived check, so even a click on an already received
			// row is audible.
			SoundManager.Instance.PlaySound(SoundType.SE, SE.COMMON_BUTTON_TAP, 0f);

			if (IsReceived)
			{
				return;
			}

			UIMission.RequestReward(MissionIndex);
		}

		/// <summary>
		/// The info cover and the clear flag are always shown or hidden together.
		/// </summary>
		public void ShowClearFlag()
		{
			_infoCover.gameObject.SetActive(true);
			_clearFlag.gameObject.SetActive(true);
		}

		public void HideClearFlag()
		{
			_infoCover.gameObject.SetActive(false);
			_clearFlag.gameObject.SetActive(false);
		}

		public void ShowReward()
		{
			_reward.gameObject.SetActive(true);
			_button.interactable = true;
		}

		/// <summary>
		/// The reward image stays active. Only the button becomes non-interactable.
		/// </summary>
		public void HideReward()
		{
			_reward.gameObject.SetActive(true);
			_button.interactable = false;
		}

		public void ShowReceivedReward()
		{
			// Looks the same as HideReward, but also sets IsReceived so later clicks stop
			// requesting the reward.
			_reward.gameObject.SetActive(true);
			_button.interactable = false;
			IsReceived = true;
		}

		void Start () {
			// Registered here rather than in Initialize. Listeners added earlier through
			// SetButtonOnClick remain alongside this one.
			SetButtonOnClick(OnButtonClicked);
		}
	}
}
