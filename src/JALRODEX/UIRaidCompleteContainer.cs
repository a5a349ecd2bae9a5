/*
 * Tab user for the finished-raids tab: a press sets the screen's tab state from the tab index,
 * clears the shared grid, rewires the shared button for rewards, and lists the finished raids.
 */
using System;

namespace JALRODEX
{
	public class UIRaidCompleteContainer : IUITabButtonUser, IUITabButtonActivation
	{
		private UILobbyRaid _uiLobbyRaid;
		
		public UIRaidCompleteContainer(UILobbyRaid uiLobbyRaid)
		{
			_uiLobbyRaid = uiLobbyRaid;
		}
		
		public void OnTabButton(UITabButton sender)
		{
			_uiLobbyRaid.TapState = (RaidTapState)sender.Index;
			_uiLobbyRaid.ClearRaidList();
			
			_uiLobbyRaid.ShowRewardButtonForCompleteRaid();
			_uiLobbyRaid.CreateRaidCompleteList();
		}
		
		public void OnActivate(UITabButton sender)
		{
		}
		
		public void OnDeactivate(UITabButton sender)
		{
		}
		
	}
}
