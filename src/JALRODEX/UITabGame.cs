/*
 * Links the Game tab button to the options popup. Pressing it selects the Game tab and shows only
 * the game page. The activation callbacks do nothing.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UITabGame : IUITabButtonUser
	{
		UIOptionManager _uiOptionManager;

		public UITabGame (UIOptionManager uiOption)
		{
			_uiOptionManager = uiOption;
		}

		public void OnTabButton (UITabButton sender)
		{
			_uiOptionManager.ChangeTab((int)UIOptionManager.TabType.Game);
			_uiOptionManager.DisplayGame();			
		}

		public void OnActivate (UITabButton sender){
		}

		public void OnDeactivate (UITabButton sender){
		}
	}
}
