using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The lobby's bar for the current quest (QuestManager.CheckMainLobbyQuestAlarm): its goal and progress, and a
	/// reward button once it is complete (CallGetAlarmReward; the reply shows GetQuestRewards in TogoMailPopup).
	/// The component stays on an active object; the bar itself is _alarmRoot.
	/// </summary>
	public class QuestAlarmPopup : MonoBehaviour
	{
		[SerializeField]
		private GameObject _alarmRoot;
		[SerializeField]
		private Text _goal;
		[SerializeField]
		private Text _count;
		[SerializeField]
		private Button _rewardButton;

		private static QuestAlarmPopup _instance;
		private QuestData _questData;

		public static QuestAlarmPopup Instance
		{
			get { return _instance; }
		}

		public bool IsActivate
		{
			get { return _alarmRoot.activeSelf; }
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

		public void Activate(QuestData questData)
		{
			_alarmRoot.SetActive(true);
			SetAlarm(questData);
		}

		public void SetAlarm(QuestData questData)
		{
			_questData = questData;
			TRQuest quest = Tables.Instance.GetQuest(questData.questIndex);
			_goal.text = quest.Goal;

			bool isComplete = (questData.status == (int)QuestStatus.CompleteButnotReceived);
			long count = isComplete ? quest.ClearValue : questData.userValue;
			_count.text = string.Format("[{0}/{1}]", count, quest.ClearValue);
			_rewardButton.gameObject.SetActive(isComplete);
		}

		public void ClickedExitBtn()
		{
			_alarmRoot.SetActive(false);
		}

		public void OnRewardButton()
		{
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallGetAlarmReward(_questData.questIndex);
		}

		/// <summary>
		/// Draws, items and clear tickets come one entry a unit, as the quest screen gives them.
		/// </summary>
		public CommonItem[] GetQuestRewards()
		{
			TRQuest quest = Tables.Instance.GetQuest(_questData.questIndex);
			CommonRewardType type = (CommonRewardType)quest.QuestRewardType;
			int length = 1;
			if (type == CommonRewardType.Item || type == CommonRewardType.Gacha || type == CommonRewardType.SweepTicket)
				length = quest.RewardCount;

			CommonItem[] items = new CommonItem[length];
			for (int i = 0; i < length; i++)
			{
				items[i] = new CommonItem();
				items[i].SetItem(type, quest.RewardValue);
			}
			return items;
		}
	}
}
