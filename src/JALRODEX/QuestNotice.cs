using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// A short banner telling that a quest (or an affinity quest) was cleared; it closes itself after ShowTime
	/// seconds, and a new clear while it shows replaces the text and restarts the time.
	/// </summary>
	public class QuestNotice : MonoBehaviour
	{
		private const float ShowTime = 3f;

		[SerializeField]
		private Text _questName;

		private static QuestNotice _instance;

		public static QuestNotice Instance
		{
			get { return _instance; }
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

		public void Activate(NoticeType type, int questIndex)
		{
			if (type == NoticeType.AffinityQuest)
				_questName.text = Tables.Instance.GetAffinityQuest(questIndex).Name;
			else
				_questName.text = Tables.Instance.GetQuest(questIndex).Name;

			gameObject.SetActive(true);
			CancelInvoke("Close");
			Invoke("Close", ShowTime);
		}

		private void Close()
		{
			Destroy(gameObject);
		}
	}
}
