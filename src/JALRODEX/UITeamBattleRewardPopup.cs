using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// "TeamBattleRewardPopup" (from the room info): what the team battle stage of a mode and (one-based) difficulty
	/// gives: its gold, experience and the items it can drop.
	/// </summary>
	public class UITeamBattleRewardPopup : MonoBehaviour
	{
		private const int RewardItemSize = 80;

		[SerializeField]
		private Text _title;
		[SerializeField]
		private Text _gold;
		[SerializeField]
		private Text _exp;
		[SerializeField]
		private RectTransform _itemsRoot;

		private static UITeamBattleRewardPopup _instance;

		public static UITeamBattleRewardPopup Instance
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

		public void Activate(BattleMode mode, int difficulty)
		{
			TRStage stage = Tables.Instance.GetStage(StageHelper.GetTeamBattleStageIndexFromZero(difficulty - 1, (int)mode));
			_title.text = UILobbyTeamBattle.GetDifficultyString(difficulty);
			_gold.text = stage.Gold.ToString();
			_exp.text = stage.Exp.ToString();
			for (int i = 0; i < stage.Items.Length; i++)
			{
				UIItem item = Items.CreateItem(stage.Items[i], RewardItemSize, RewardItemSize, _itemsRoot);
				item.ShowItemGrade();
			}
			gameObject.SetActive(true);
		}
	}
}
