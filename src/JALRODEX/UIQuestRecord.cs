/*
 * One row of the quest list, showing a description, a progress count, a reward icon with amount,
 * and overlays (clear flag, disable cover, select mark, current-quest icon). UIQuest calls
 * Initialize with table and server values, then sets the overlays and count text through the Show,
 * Hide and SetPlayCount methods. A click goes back to the owning UIQuest through OnClicked. Awake
 * caches the RectTransform, which UIQuest uses to parent the row right after creating it.
 */
namespace JALRODEX
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;
	
	public class UIQuestRecord : MonoBehaviour
	{
		[SerializeField]
		private Image _frame;
		[SerializeField]
		private Text _desc;
		[SerializeField]
		private Text _playCount;
		[SerializeField]
		private Text _rewardValue;
		[SerializeField]
		private Image _disableCover;
		[SerializeField]
		private Image _clearFlag;
		
		[SerializeField]
		private Image _selectMark;
		
		[SerializeField]
		private Button _button;
		
		[SerializeField]
		private UIItem _rewardItem;

		[SerializeField]
		private GameObject _currentIcon;

		/// <summary>
		/// Cached in Awake; null until Awake has run.
		/// </summary>
		private RectTransform _rectTransform;
		
		public RectTransform RectTransform
		{
			get { return _rectTransform; }
		}
		
		private UIQuest _uiQuest;
		private int _questIndex;

		public int QuestIndex
		{
			get { return _questIndex; }
		}
		
		private long _playCountValue;

		public long PlayCountValue
		{
			get { return _playCountValue; }
		}
		
		private long _totalPlayCountValue;
		
		/// <summary>
		/// Stores the counts read by DidQuestClear and UIQuest.UpdateQuestGoal; the visible count
		/// text is set separately by SetPlayCount.
		/// </summary>
		public void Initialize(string desc, long playCount, long totalPlayCount, CommonRewardType rewardType, int rewardValue, int rewardCount, int questIndex, bool isCurrentQuest, Font font, UIQuest uiQuest) {
			_desc.text = desc;
			_playCountValue = playCount;
			_totalPlayCountValue = totalPlayCount;
			
			// Currency types show RewardValue as the amount, Gacha uses the shop entry's ItemPath
			// with RewardCount, and any other type builds an item from RewardValue.
			switch(rewardType)
			{
			case CommonRewardType.Gold:
			case CommonRewardType.Crystal:
			case CommonRewardType.StagePotion:
			case CommonRewardType.AffinityPotion:
				_rewardItem.SetItemSpriteForDummy(Items.GetIconSpriteNameForQuest(rewardType, rewardValue));
				_rewardItem.SetItem(null, false);
				_rewardValue.text = "X " + rewardValue.ToString();
				break;
			case CommonRewardType.Gacha:
				_rewardItem.SetItemSpriteForDummy(Tables.Instance.GetShop(rewardValue).ItemPath);
				_rewardItem.SetItem(null, false);
				_rewardValue.text = "X " + rewardCount.ToString();
				break;
			default:
				_rewardItem.SetItem(ItemFoundation.Create(rewardValue) as Item, false);
				_rewardValue.text = "X " + rewardCount.ToString();
				break;
			}
			
			_currentIcon.SetActive(isCurrentQuest);
			
			_questIndex = questIndex;
			// OnClicked calls back into this owner, so Initialize must run before the row can be
			// clicked.
			_uiQuest = uiQuest;

			SetFont(font);
		}

		private void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
		}

		private void SetFont(Font font)
		{
			_desc.font = font;
			_playCount.font = font;
			_rewardValue.font = font;
		}

		public void SetPlayCount(int playCount, int totalPlayCount)
		{
			_playCount.text = string.Format("{0} / {1}", playCount, totalPlayCount);
		}

		public void ShowClearFlag()
		{
			_clearFlag.gameObject.SetActive(true);
		}

		public void HideClearFlag()
		{
			_clearFlag.gameObject.SetActive(false);
		}
		
		public void ShowDisableCover()
		{
			_disableCover.gameObject.SetActive(true);
		}

		public void HideDisableCover()
		{
			_disableCover.gameObject.SetActive(false);
		}


		public void ShowSelectMark()
		{
			_selectMark.gameObject.SetActive(true);
		}

		public void HideSelectMark()
		{
			_selectMark.gameObject.SetActive(false);
		}

		public bool DidQuestClear()
		{
			// A row counts as cleared when both counts are equal, e.g. 5 and 5; rows with Received
			// or Clear status get the full ClearValue and so always count as cleared.
			return _totalPlayCountValue == _playCountValue;			
		}
		
		public void OnClicked()
		{
            SoundManager.Instance.PlaySound(ResourcesSoundType.SOUND_UI, 16);
			_uiQuest.OnQuestRecordClicked(this);
		}
	}
}
