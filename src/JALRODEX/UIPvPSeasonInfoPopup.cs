/*
 * Fills its texts from Sharing.SeasonInfoData when Activate is called and then shows the popup; it
 * sends no request. The data must already be in Sharing before Activate. Instance is set in Awake
 * and cleared only by the same popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// "PvpSeasonInfoPopup": the current season (Sharing.SeasonInfoData from SeasonInfo) and the player's record in it.
	/// </summary>
	public class UIPvPSeasonInfoPopup : MonoBehaviour
	{
		[SerializeField]
		private Text _seasonName;
		[SerializeField]
		private Text _seasonPeriod;
		[SerializeField]
		private Text _record;
		[SerializeField]
		private Text _ranking;

		private static UIPvPSeasonInfoPopup _instance;

		public static UIPvPSeasonInfoPopup Instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Activate()
		{
			SeasonInfoData info = Sharing.SeasonInfoData;
			_seasonName.text = info.season.name;
			_seasonPeriod.text = info.season.start + " ~ " + info.season.end;
			// Wins, then battles, then the best win streak in parentheses, for example "12 / 20
			// (5)".
			_record.text = info.userInfo.battleWin + " / " + info.userInfo.battleCount + "  (" + info.userInfo.maxWins + ")";
			_ranking.text = info.userInfo.ranking.ToString();
			gameObject.SetActive(true);
		}
	}
}
