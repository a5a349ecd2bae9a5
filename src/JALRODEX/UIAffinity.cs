using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// An affinity talk (date) with a hero: AffinityTalkStart's answer (an affinity potion spent) shows the talk's
	/// first scenario line from the Scenario table; a refusal brings the screen back.
	/// </summary>
	public class UIAffinity : MonoBehaviour
	{
		static UIAffinity _instance;

		[SerializeField]
		GameObject _dimmer = null;
		[SerializeField]
		Text _dialog = null;

		public static UIAffinity Instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void ReceiveAffinityStart(int srl, int startIndex)
		{
			LobbyManager.Instance.TopInfo.SetCounters();
			TRScenario line = Tables.Instance.GetScenario(startIndex);
			_dialog.text = (line == null) ? string.Empty : line.Dialog;
		}

		/// <summary>
		/// No potion was left after all: the screen comes back.
		/// </summary>
		public void ReceiveAffinityStartError()
		{
			_dimmer.SetActive(false);
		}
	}
}
