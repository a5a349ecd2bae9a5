/*
 * Asks HttpManager for one page of the all-players or the friends ranking, showing the receiving
 * indicator. ReceiveRankingData then fills a fixed set of rows and hides the indicator.
 * _isFriendRank decides which call RequestPage makes. Switching tabs always starts again at page
 * 1, and the page numbers are stored on InfinityDungeonManager.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The infinity dungeon's ranking tab: all players or friends, a page at a time
	/// (InfinityDungeonAllRank / InfinityDungeonFriendRank); each row shows rank, name, floor and time.
	/// </summary>
	public class UIInfinityDungeonRankInfo : MonoBehaviour
	{
		/// <summary>
		/// The rows and the Text arrays below are parallel and indexed by row. Each Text array must
		/// be at least as long as _rows.
		/// </summary>
		[SerializeField]
		GameObject[] _rows = null;
		[SerializeField]
		Text[] _ranks = null;
		[SerializeField]
		Text[] _names = null;
		[SerializeField]
		Text[] _floors = null;
		[SerializeField]
		Text[] _clearTimes = null;
		[SerializeField]
		Text _page = null;

		bool _isFriendRank;

		public void Activate()
		{
			gameObject.SetActive(true);
			_isFriendRank = false;
			RequestPage(1);
		}

		public void OnClickedAllRank()
		{
			_isFriendRank = false;
			RequestPage(1);
		}

		public void OnClickedFriendRank()
		{
			_isFriendRank = true;
			RequestPage(1);
		}

		public void ReceiveRankingData(int currentPage, int totalPage, InfinityDungeonRankPlayerInfo[] ranking)
		{
			InfinityDungeonManager.Instance.CurrentRankPage = currentPage;
			InfinityDungeonManager.Instance.TotalRankPage = totalPage;
			// For example, page 2 of 5 shows "2 / 5".
			_page.text = currentPage + " / " + totalPage;

			for (int i = 0; i < _rows.Length; i++)
			{
				// Rows past the end of the ranking are hidden, and every row is hidden when
				// ranking is null.
				bool shown = ranking != null && i < ranking.Length;
				_rows[i].SetActive(shown);
				if (!shown)
					continue;

				_ranks[i].text = ranking[i].rank.ToString();
				_names[i].text = ranking[i].name;
				// String 745001 serves as the format pattern, with the floor number as its
				// argument.
				_floors[i].text = string.Format(Tables.Instance.GetString(745001), ranking[i].floor);
				_clearTimes[i].text = ranking[i].clearTime;
			}
			UIIndicator.Instance.Hide();
		}

		void RequestPage(int page)
		{
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			if (_isFriendRank)
				HttpManager.Instance.CallInfinityDungeonFriendRank(page);
			else
				HttpManager.Instance.CallInfinityDungeonAllRank(page);
		}
	}
}
