using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// "UserLevelUpPopup": the team's new level and the gold and stage potions it brought. The back key leaves it
	/// open (PopupControl); only its OK button closes it and lets the lobby move again.
	/// </summary>
	public class UIUserLevelUp : MonoBehaviour
	{
		[SerializeField]
		private Text _level;
		[SerializeField]
		private Text _rewardGold;
		[SerializeField]
		private Text _rewardPotion;

		private static UIUserLevelUp _instance;

		public static UIUserLevelUp Instance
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

		public void Activate(int level, int rewardGold, int rewardPotion)
		{
			_level.text = "Lv. " + level;
			_rewardGold.text = rewardGold.ToString();
			_rewardPotion.text = rewardPotion.ToString();
			gameObject.SetActive(true);
		}

		public void OnOkButton()
		{
			LobbyManager.Instance.IsFrameAnimating = false;
			Destroy(gameObject);
		}
	}
}
