/*
 * Fills the details panel for the currently selected team-battle room. It shows one slot per
 * joined player, then the difficulty, monster icon, room number and recommended attack power.
 * Those come from the stage matching the room's difficulty and mode, which is cached so
 * ClickedRewardInfo can only be used after ShowSelectRoom has run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
public class UIBattleRoomInfo : MonoBehaviour
{
	public GameObject[] ShowObjs;

	public Text			MonsterGrade;
	public Image		MonsterIcon;
	public Text			RoomNo;

	public Text			RecommendedAttackPowerTitle;
	public Text			RecommendedAttackPowerValue;

	public Text			NumberOfUser;
	public GameObject[]	Users;

	/// <summary>
	/// Holds the stage of the last room shown; its Index drives the reward popup's mode and
	/// difficulty.
	/// </summary>
	private TRStage _trStage;

	/// <summary>
	/// Colors for difficulty indices 0, 1 and 2; any other index leaves MonsterGrade's previous
	/// color.
	/// </summary>
	private readonly Color MonsterGradeEasyColor   = new Color32(028, 150, 246, 255);
	private readonly Color MonsterGradeNormalColor = new Color32(251, 167,   1, 255);
	private readonly Color MonsterGradeHardColor   = new Color32(217,   0,   0, 255);

	public void ShowInfomation(bool value)
	{
		for (int i = 0 ; i < ShowObjs.Length ; i++)
		{
			ShowObjs[i].SetActive(value);
		}
	}

	public void ShowSelectRoom(JoinPlayer[] serverJoinPlayer)
	{
		ShowInfomation(true);

		// The capacity 3 is fixed in the text: two joined players show "[ 2 / 3 ]".
		NumberOfUser.text = "[ " + serverJoinPlayer.Length + " / 3 ]";

		for (int i = 0 ; i < Users.Length ; i++)
		{
			// Slot i is filled while i is a valid player index; with two players and three slots,
			// slots 0 and 1 are filled and slot 2 is hidden. Players beyond Users.Length are not
			// shown.
			if (i <= serverJoinPlayer.Length - 1)
			{
				Users[i].SetActive(true);

				TRPlayer trPlayer = Tables.Instance.GetPlayer(serverJoinPlayer[i].playerIndex);

				Transform rt = Users[i].GetComponent<Transform>();

				// Children are looked up by name under each user object, so renaming
				// AttackPowerTitle, AttackPowerValue, LeaderIcon, Lv or PlayerName breaks these
				// lookups.
				rt.FindChild("AttackPowerTitle").GetComponent<Text>().text = Tables.Instance.GetString(610);
				rt.FindChild("AttackPowerValue").GetComponent<Text>().text = serverJoinPlayer[i].attackPower.ToString();

				rt.FindChild("LeaderIcon").GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("charimage_teambattle_img_" + trPlayer.Path);

				rt.FindChild("Lv").GetComponent<Text>().text         = "Lv. " + serverJoinPlayer[i].level;
				rt.FindChild("PlayerName").GetComponent<Text>().text = serverJoinPlayer[i].nickName;
			}
			else
			{
				Users[i].SetActive(false);
			}
		}

		int difficultyIndex = UILobbyTeamBattle.Instance.GetCurrentSelectRoomDifficulty();
		int modeIndex       = UILobbyTeamBattle.Instance.GetCurrentSelectRoomBatteMode();
		int stageIndex      = StageHelper.GetTeamBattleStageIndexFromZero(difficultyIndex, modeIndex);

		_trStage = Tables.Instance.GetStage(stageIndex);

		// Only the stage's first monster supplies the icon.
		TREnemy trEnemt = Tables.Instance.GetEnemy(_trStage.Monsters[0]);

		// The difficulty string takes a one-based value, hence difficultyIndex + 1, while the
		// colors below use the zero-based index.
		MonsterGrade.text = UILobbyTeamBattle.GetDifficultyString(difficultyIndex + 1);
		switch (difficultyIndex)
		{
		case 0: MonsterGrade.color = MonsterGradeEasyColor; break;
		case 1: MonsterGrade.color = MonsterGradeNormalColor; break;
		case 2: MonsterGrade.color = MonsterGradeHardColor; break;
		}

		MonsterIcon.sprite = AssetBundleLoader.Instance.LoadSprite("teambattle_list_" + trEnemt.ImageIcon);

		RoomNo.text = "No. " + UILobbyTeamBattle.Instance.GetCurrentSelectRoomId().ToString();

		RecommendedAttackPowerTitle.text = Tables.Instance.GetString(615);
		RecommendedAttackPowerValue.text = _trStage.RecommendedAttackPower.ToString();
	}

	public void ClickedRewardInfo()
	{
		PopupControl.Instance.PopupCreation("TeamBattleRewardPopup");

		UITeamBattleRewardPopup.Instance.Activate(
			(BattleMode)StageHelper.GetTeamBattleMode(_trStage.Index),
			StageHelper.GetTeamBattleDifficulty(_trStage.Index));
	}
}
}
