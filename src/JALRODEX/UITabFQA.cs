/*
 * Links the FQA tab button to the options popup. Pressing it selects the FQA tab and shows the FQA
 * page with the coupon panel on top. The activation callbacks do nothing.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UITabFQA : IUITabButtonUser
	{
		UIOptionManager _uiOptionManager;

		public UITabFQA (UIOptionManager uiOption)
		{
			_uiOptionManager = uiOption;
		}

		public void OnTabButton (UITabButton sender)
		{
			_uiOptionManager.ChangeTab((int)UIOptionManager.TabType.FQA);
			_uiOptionManager.DisplayFQA();
			_uiOptionManager.DisplayCoupon();
		}
		
		public void OnActivate (UITabButton sender){
		}
		
		public void OnDeactivate (UITabButton sender){
		}
	}
}
