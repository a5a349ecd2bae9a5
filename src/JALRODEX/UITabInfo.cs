/*
 * Links the Info tab button to the options popup. Pressing it selects the Info tab and shows only
 * the info page. The activation callbacks do nothing.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UITabInfo : IUITabButtonUser
	{
		UIOptionManager _uiOptionManager;

		public UITabInfo (UIOptionManager uiOption)
		{
			_uiOptionManager = uiOption;
		}

		public void OnTabButton (UITabButton sender)
		{
			_uiOptionManager.ChangeTab((int)UIOptionManager.TabType.Info);
			_uiOptionManager.DisplayInfo();
		}

		public void OnActivate (UITabButton sender){
		}

		public void OnDeactivate (UITabButton sender){
		}
	}
}
