/*
 * Links the Setting tab button to the options popup. Pressing it selects the Setting tab and shows
 * only the settings page. The activation callbacks do nothing.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UITabSetting : IUITabButtonUser
	{
		UIOptionManager _uiOptionManager;

		public UITabSetting (UIOptionManager uiOption)
		{
			_uiOptionManager = uiOption;
		}

		public void OnTabButton (UITabButton sender)
		{
			_uiOptionManager.ChangeTab((int)UIOptionManager.TabType.Setting);
			_uiOptionManager.DisplaySetting();
		}

		public void OnActivate (UITabButton sender){
		}

		public void OnDeactivate (UITabButton sender){
		}
	}
}
