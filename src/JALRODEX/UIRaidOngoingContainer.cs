/*
 * Tab user for the ongoing-raids tab: a press sets the tab state, clears the grid, binds the
 * shared button to the ready action, and builds the ongoing list, which selects its first raid.
 */
using System;

namespace JALRODEX
{
	public class UIRaidOngoingContainer : IUITabButtonUser, IUITabButtonActivation
	{
		private UILobbyRaid _uiLobbyRaid;
		
		public UIRaidOngoingContainer(UILobbyRaid uiLobbyRaid)
		{
			_uiLobbyRaid = uiLobbyRaid;
		}
		
		public void OnTabButton(UITabButton sender)
		{
			_uiLobbyRaid.TapState = (RaidTapState)sender.Index;
			_uiLobbyRaid.ClearRaidList();

			_uiLobbyRaid.ShowRewardButtonForOngoingRaid();
			_uiLobbyRaid.CreateRaidOngoingList();
		}
		
		public void OnActivate(UITabButton sender)
		{
		}
		
		public void OnDeactivate(UITabButton sender)
		{
		}
	}
}
