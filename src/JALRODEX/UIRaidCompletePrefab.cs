/*
 * Shows one finished raid entry. SetRaidInfo fills the localized labels, keeps the raid data,
 * takes the first monster of the raid's stage as the boss, and loads its round-face icon from a
 * path built with the resolution suffix. Select and Unselect toggle the selection mark, which
 * SetRaidInfo starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIRaidCompletePrefab : MonoBehaviour
	{
		//보스 정보 객체
		public ServerRaidInfo RaidInformation;
	
		//보스 객체
		public TRBoss BossInfo;
		private int BossIndex;
	
		//보스 아이콘
		public Image BossIcon;
		public Text BossLv;
		public Text BossName;
		public GameObject SelectMark;

		public Text Local_DeadTime;
		public Text Local_JoinCount;

		//보스 정보 표시
		public void SetRaidInfo(ServerRaidInfo raidInfo)
		{
			Local_DeadTime.text = Tables.Instance.GetString (29020);
			Local_JoinCount.text = Tables.Instance.GetString (29021);

			RaidInformation = raidInfo;

			BossIndex = Tables.Instance.GetStage(RaidInformation.stageIndex).Monsters[0];
			BossInfo = Tables.Instance.GetBoss(BossIndex);
			BossIcon.sprite = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/RoundFaces/Bosses/", BossInfo.Path);
			BossLv.text = RaidInformation.bossLevel.ToString();
			BossName.text = BossInfo.Name;

			SelectMark.SetActive(false);
		}

		public void Select()
		{
			SelectMark.SetActive(true);
		}

		public void Unselect()
		{
			SelectMark.SetActive(false);
		}
	}
}
