/*
 * Routes a requested LocateType to the matching LobbyManager move, optionally clearing open frames
 * first. Raid, DailyDungeon, TeamBattle and PvP are gated: the team level is compared with an
 * unlock level from UnlockManager, and below it a single-button common popup is shown instead of
 * moving.
 */
using UnityEngine;

namespace JALRODEX
{
	public static class JALRODEXLocation
	{
		public static void Locate( LocateType locate, bool isClearFrame = true, int clearValue = 0 )
		{
			// Clearing happens before the level check, so a blocked gated move still leaves the
			// frames cleared when isClearFrame is true.
			if (isClearFrame == true)
			{
				// 이동할때 창들을 다 날린다.
				Sharing.FrameClear();
			}

			// Only the gated cases set this, and the popup text reports it.
			int unlockLv = 0;

			// There is no default branch, so a LocateType not listed below does nothing beyond the
			// optional frame clear.
			switch (locate)
			{
			case LocateType.Stage:			LobbyManager.Instance.WorldMapChapterMove(true);	break;


			case LocateType.SkillUpgrade:	LobbyManager.Instance.HeroSkillMove();	break;		
			case LocateType.Inventory:		LobbyManager.Instance.HeroInventoryMove();			break;

			// AffinityTalk and AffinityGift both land on the same AffinityMove call.
			case LocateType.AffinityTalk:
							LobbyManager.Instance.AffinityMove();
							break;
			case LocateType.AffinityGift:
							LobbyManager.Instance.AffinityMove();
							break;
			case LocateType.Friend:			
							LobbyManager.Instance.FriendMove();
							break;

			case LocateType.Mission:		
							LobbyManager.Instance.MissionMove();
							break;

			case LocateType.Shop:			
							// Shop always opens with argument 0 here.
							LobbyManager.Instance.ShopMove(0);	
							break;

			case LocateType.Raid:
				// Unlock index 1 gates Raid; DailyDungeon, TeamBattle and PvP use indices 2, 4 and
				// 6 with the same check.
				unlockLv = UnlockManager.Instance.GetUnlockLevelByIndex(1);
				// Reaching the unlock level exactly is enough: with an unlock level of 15, team
				// level 15 moves, while 14 gets the popup whose string 29999 is formatted with
				// "15".
				if ( UserGoodsInfo.TeamLevel >= unlockLv)
				{	
					LobbyManager.Instance.RaidMove(true);		
				}
				else
				{
					// 레벨이 부족합니다.
					PopupControl.Instance.CommonPopupCreation("CommonPopup",CommonPopup.CommonPopupState.SINGLE,null,null,null);
					// The text is written to CommonPopup.Instance right after CommonPopupCreation,
					// so the creation call must stay first.
					CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031),string.Format(Tables.Instance.GetString(29999),unlockLv.ToString()),Tables.Instance.GetString(27028),string.Empty,string.Empty);
				}
				break;

			case LocateType.Adventure:
							LobbyManager.Instance.AdventureMove(true);
							break;

			case LocateType.DailyDungeon:
				unlockLv = UnlockManager.Instance.GetUnlockLevelByIndex(2);
				if ( UserGoodsInfo.TeamLevel >= unlockLv)
				{	
					LobbyManager.Instance.DailyDungeonMove(true);	
				}
				else
				{				
					// 레벨이 부족합니다.
					PopupControl.Instance.CommonPopupCreation("CommonPopup",CommonPopup.CommonPopupState.SINGLE,null,null,null);
					CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031),string.Format(Tables.Instance.GetString(29999),unlockLv.ToString()),Tables.Instance.GetString(27028),string.Empty,string.Empty);
				}
				break;

			case LocateType.TeamBattle:
				unlockLv = UnlockManager.Instance.GetUnlockLevelByIndex(4);
				if ( UserGoodsInfo.TeamLevel >= unlockLv)
				{	
					LobbyManager.Instance.TeamBattleMove(true);
				}
				else
				{				
					// 레벨이 부족합니다.
					PopupControl.Instance.CommonPopupCreation("CommonPopup",CommonPopup.CommonPopupState.SINGLE,null,null,null);
					CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031),string.Format(Tables.Instance.GetString(29999),unlockLv.ToString()),Tables.Instance.GetString(27028),string.Empty,string.Empty);
				}
				break;

			case LocateType.PvP:
				unlockLv = UnlockManager.Instance.GetUnlockLevelByIndex(6);
				if ( UserGoodsInfo.TeamLevel >= unlockLv)
				{	
					LobbyManager.Instance.PvpMove();
				}
				else
					{	
					// 레벨이 부족합니다.
					PopupControl.Instance.CommonPopupCreation("CommonPopup",CommonPopup.CommonPopupState.SINGLE,null,null,null);
					CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031),string.Format(Tables.Instance.GetString(29999),unlockLv.ToString()),Tables.Instance.GetString(27028),string.Empty,string.Empty);
				}
				break;

				case LocateType.TeamMark:	
					 LobbyManager.Instance.MoveTeamMarkPopup();
					break;
			}
		}
	}
}
