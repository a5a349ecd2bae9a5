using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// An affinity talk (date) with a hero: the screen dims, AffinityTalkStart spends an affinity potion
	/// and answers with the talk's serial and its first scenario line; the talk runs line by line through
	/// the Scenario table and AffinityTalkEnd closes it.
	/// </summary>
	public class UIAffinity : MonoBehaviour
	{
		static UIAffinity _instance;

		[SerializeField]
		GameObject _dimmer = null;
		[SerializeField]
		Text _dialog = null;

		int _talkSrl;
		int _scenarioIndex;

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

		public void StartTalk(PlayerInfo player)
		{
			if (UserGoodsInfo.AffinityPotion <= 0)
				return;

			_dimmer.SetActive(true);
			HttpManager.Instance.CallAffinityTalkStart(player.Definition.Index, player.Affinity);
		}

		public void ReceiveAffinityStart(int srl, int startIndex)
		{
			_talkSrl = srl;
			_scenarioIndex = startIndex;
			LobbyManager.Instance.TopInfo.SetCounters();
			ShowLine();
		}

		/// <summary>
		/// No potion was left after all: the screen comes back.
		/// </summary>
		public void ReceiveAffinityStartError()
		{
			_dimmer.SetActive(false);
		}

		/// <summary>
		/// Next line of the talk; past the last one the talk ends on the line it reached.
		/// </summary>
		public void OnClickNext()
		{
			if (Tables.Instance.GetScenario(_scenarioIndex + 1) != null)
			{
				_scenarioIndex++;
				ShowLine();
				return;
			}

			HttpManager.Instance.CallAffinityTalkEnd(_talkSrl, _scenarioIndex);
			_dimmer.SetActive(false);
			_dialog.text = string.Empty;
		}

		void ShowLine()
		{
			TRScenario line = Tables.Instance.GetScenario(_scenarioIndex);
			_dialog.text = (line == null) ? string.Empty : line.Dialog;
		}
	}
}
