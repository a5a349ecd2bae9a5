using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The login reward calendar (popup "DailyRewardPopup"): a cell a day of the server's reward table, the days
	/// of this round already logged in cleared, today's marked as given when this start counted it, the later
	/// days plain.
	/// </summary>
	public class DailyRewardPopup : MonoBehaviour
	{
		[SerializeField]
		private GameObject _rewardListPrefab;
		[SerializeField]
		private Transform _rewardListRoot;

		void Start()
		{
			DailyReward[] rewards = ServerTRDailyReward.Instance.DailyRewards;
			// DailyCheckCount counts the days logged in, today's included; the calendar goes round.
			int today = (Sharing.DailyCheckCount - 1) % rewards.Length;
			for (int i = 0; i < rewards.Length; i++)
			{
				UIDailyRewardListPrefab.ClearState state = UIDailyRewardListPrefab.ClearState.None;
				if (i < today || (i == today && !Sharing.isDailyCheck))
					state = UIDailyRewardListPrefab.ClearState.Clear;
				else if (i == today)
					state = UIDailyRewardListPrefab.ClearState.Active;
				AppHelper.AddChild(_rewardListRoot.gameObject, _rewardListPrefab).GetComponent<UIDailyRewardListPrefab>().SetReward(rewards[i], state);
			}
		}

		public void OnClickClose()
		{
			Destroy(gameObject);
		}
	}
}
