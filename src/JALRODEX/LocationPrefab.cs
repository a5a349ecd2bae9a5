/*
 * Shows one place where a drop item can be obtained and takes the player there when clicked.
 * SetLocationPrefab stores a drop-item table row and a column index, then shows the label.
 * OnClickMove reads MoveType and MoveMenu at that same index to pick a destination. For most
 * destinations it compares UserGoodsInfo.TeamLevel with an unlock level and either navigates or
 * shows a one-button popup. SetLocationPrefab must run before OnClickMove, because both fields
 * start unset.
 */
namespace JALRODEX
{
	using UnityEngine;
	using UnityEngine.UI;
	
	public class LocationPrefab : MonoBehaviour 
	{
		/// <summary>
		/// Values are cast from MoveType and start at 1. A MoveType of 0, or any value above 7,
		/// matches no case, so the click only closes the location popup.
		/// </summary>
		public enum LocationMoveType
		{
			Stage = 1,
			DailyDungeon,
			Raid,
			TeamBattle,
			PVP,
			Blacksmith,
			Shop,
		}
	
		public Text Local_Name;
		
		/// <summary>
		/// The drop-item row and the column read from its parallel MoveString, MoveType and
		/// MoveMenu arrays.
		/// </summary>
		private TRDropItem tblDropItem;
		private int tblIndex;
	
		public void SetLocationPrefab(TRDropItem dropItem, int index)
		{
			tblDropItem = dropItem;
			tblIndex = index;
	
			// MoveString holds string-table ids, and the label shows the text found for this
			// column's id.
			Local_Name.text = Tables.Instance.GetString(dropItem.MoveString[index]);
		}
	
		public void OnClickMove()
		{
			switch((LocationMoveType)tblDropItem.MoveType[tblIndex])
			{
				case LocationMoveType.Stage:
					// A MoveMenu of 0 opens the world map with no target act.
					if(tblDropItem.MoveMenu[tblIndex] == 0)
					{
						Sharing.FrameClear();
						LobbyManager.Instance.WorldMapMove(true);
					}
					else
					{
						// Any other MoveMenu is an act index and is compared with the act the
						// player is currently on. For example, with a current act index of 12, a
						// MoveMenu of 10 navigates and a MoveMenu of 15 shows the popup.
						int actIndex = StageHelper.GetActIndexFromSingle(UserGoodsInfo.CurrentDifficulty, UserGoodsInfo.CurrentWorld, UserGoodsInfo.CurrentChapter, UserGoodsInfo.CurrentAct);
						if(actIndex >= tblDropItem.MoveMenu[tblIndex] )
						{
							Sharing.FrameClear();
							int worldIndex = StageHelper.GetWorldIndexFromActIndex(tblDropItem.MoveMenu[tblIndex]);
							int chapterIndex = StageHelper.GetChapterIndexFromActIndex(tblDropItem.MoveMenu[tblIndex]);
	
							// The wait command sits between opening the world map and choosing the
							// chapter, so the chapter and act moves come after the map has opened.
							SceneInputController.Instance.AddCommand(new CmdMoveToWorldMapChapter(worldIndex, false));
							SceneInputController.Instance.AddCommand(new CmdWaitForWorldMapOpen());
							SceneInputController.Instance.AddCommand(new CmdMoveToChapterCommand(chapterIndex));
							SceneInputController.Instance.AddCommand(new CmdMoveToActCommand(tblDropItem.MoveMenu[tblIndex]));
						}
						else
						{
							PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
							CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), Tables.Instance.GetString(20101), Tables.Instance.GetString(27028));
						}
					}
				break;
	
				case LocationMoveType.DailyDungeon:
					// Same pattern as the other gated moves: look up the unlock level, compare it
					// with TeamLevel, and on failure format the required level into the popup
					// message.
					int dailyUnlock = UnlockManager.Instance.GetUnlockLevelByIndex(2);
					if (UserGoodsInfo.TeamLevel >= dailyUnlock)
					{
						Sharing.FrameClear();
						LobbyManager.Instance.DailyDungeonMove(true);
					}
					else
					{
                        PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                        CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), string.Format(Tables.Instance.GetString(29999), dailyUnlock.ToString()), Tables.Instance.GetString(27028));
					}
				break;
	
				case LocationMoveType.Raid:
					int raidUnlock = UnlockManager.Instance.GetUnlockLevelByIndex(1);
					if (UserGoodsInfo.TeamLevel >= raidUnlock)
					{
						Sharing.FrameClear();
						LobbyManager.Instance.RaidMove(true);
					}
					else
					{
						PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
						CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), string.Format(Tables.Instance.GetString(29999), raidUnlock.ToString()), Tables.Instance.GetString(27028));
					}
				break;
	
				case LocationMoveType.TeamBattle:
					
                    int TeambattleUnlock;
                    // A MoveMenu of 1 reads one unlock entry and any other value reads another.
                    // MoveMenu is also passed on as the team battle mode.
                    if(tblDropItem.MoveMenu[tblIndex] == 1) TeambattleUnlock = UnlockManager.Instance.GetUnlockLevelByIndex(4);
					else TeambattleUnlock = UnlockManager.Instance.GetUnlockLevelByIndex(11);

					if (UserGoodsInfo.TeamLevel >= TeambattleUnlock)
					{
						Sharing.FrameClear();
						SceneInputController.Instance.AddCommand(new CmdMoveToTeamBattleCommand());
						SceneInputController.Instance.AddCommand(new CmdWaitForTeamBattleOpen());
						SceneInputController.Instance.AddCommand(new CmdMoveToTeamBattleModeCommand(tblDropItem.MoveMenu[tblIndex]));
					}
					else
					{
						PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
						CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), string.Format(Tables.Instance.GetString(29999), TeambattleUnlock.ToString()), Tables.Instance.GetString(27028));
					}
				break;
	
				case LocationMoveType.PVP:
					
                    int PvpUnlock = UnlockManager.Instance.GetUnlockLevelByIndex(6);
					if (UserGoodsInfo.TeamLevel >= PvpUnlock)
					{
						Sharing.FrameClear();
						LobbyManager.Instance.PvpMove();
					}
					else
					{
						PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
						CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), string.Format(Tables.Instance.GetString(29999), PvpUnlock.ToString()), Tables.Instance.GetString(27028));
					}

				break;
	
				case LocationMoveType.Blacksmith:
					// Only MoveMenu values strictly between 500 and 600 get an extra unlock check.
					// Every other value goes straight to the blacksmith.
					if(tblDropItem.MoveMenu[tblIndex] > 500 && tblDropItem.MoveMenu[tblIndex] < 600)
                    {
                            
						int reinforceUnlock = UnlockManager.Instance.GetUnlockLevelByIndex(13);
						if (UserGoodsInfo.TeamLevel >= reinforceUnlock)
						{
							GotoBlacksmith(tblDropItem);
						}
						else
						{
							PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
							CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031), string.Format(Tables.Instance.GetString(29999), reinforceUnlock.ToString()), Tables.Instance.GetString(27028));
						}
					}
					else
					{
						GotoBlacksmith(tblDropItem);
					}
				break;
				
				case LocationMoveType.Shop:
					// The shop has no level check and no FrameClear call.
					LobbyManager.Instance.ShopMove();
				break;
				
			}

            // Runs after every case, including locked popups and unmatched move types.
            LocationPopup.Instance.OnClickExit();
		}
		
		/// <summary>
		/// Scans the BlacksmithType table for the first row whose BlacksmithItemType equals
		/// MoveMenu at the stored tblIndex. If no row matches, nothing happens.
		/// </summary>
		private void GotoBlacksmith(TRDropItem tblDropItem)
		{
			int len = Tables.Instance.GetTableLength(TableType.BlacksmithType);
			for (int i = 0; i < len; ++i)
			{
				TRBlacksmithType tblBlacksmithType = Tables.Instance.GetBlacksmithTypeRow(i);					
				
				if(tblBlacksmithType.BlacksmithItemType == tblDropItem.MoveMenu[tblIndex])
				{
					LobbyManager.Instance.BlacksmithFactorDestMove(tblBlacksmithType.FactorType, 0, tblBlacksmithType.BlacksmithItemType);
                    break;
				}
			}


		}
	}
}
