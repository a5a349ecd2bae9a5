/*
 * Awake notifies ResolutionHelper and keeps the screen awake; Start then disables navigation UI.
 */
using UnityEngine;

namespace JALRODEX
{
	public class JALRODEXStartSetting : MonoBehaviour
	{
		private void Awake()
		{
			ResolutionHelper.OnAppStarted();
			Screen.sleepTimeout = -1;
		}

		private void Start()
		{
			ControlTower.DisableNavUI();
		}

	}
}
