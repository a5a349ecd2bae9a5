/*
 * Links the Sound tab button to the options popup. Pressing it plays the option-select sound,
 * selects the Sound tab and shows only the sound page. The activation callbacks do nothing.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UITabSound : IUITabButtonUser
	{
		UIOptionManager _uiOptionManager;
		
		public UITabSound (UIOptionManager uiOption)
		{
			_uiOptionManager = uiOption;
		}

		public void OnTabButton (UITabButton sender)
		{
			SoundManager.Instance.PlaySound(SoundType.SE, SE.COMMON_OPTION_SELECT, 0);
			_uiOptionManager.ChangeTab((int)UIOptionManager.TabType.Sound);
			_uiOptionManager.DisplaySound();
		}

		public void OnActivate (UITabButton sender){
		}

		public void OnDeactivate (UITabButton sender){
		}
	}
}
