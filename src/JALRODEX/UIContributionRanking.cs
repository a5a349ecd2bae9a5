/*
 * Builds a contribution leaderboard. Initailize sets the title from the string table, asks
 * BattleStatistics to recompute the ranking, and instantiates one ContributionRankRecord prefab
 * per entry under _rankListRoot. Every frame, Update recomputes the ranking and rewrites the
 * existing rows in place by index, so rows are created once and after that only refreshed. Row i
 * shows the i-th sprite of _tagSpriteName, the 1-based rank, the nickname and the points.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


namespace JALRODEX
{
    public class UIContributionRankingString
    {
        public const int Title = 31007;
    }

    public class UIContributionRanking : MonoBehaviour
    {
        [SerializeField] private RectTransform _rankListRoot = null;
        [SerializeField] private Text _title = null;
        private List<UIContributionRankRecord> _uiContributionRankRecords = new List<UIContributionRankRecord>();
        /// <summary>
        /// Rank mark sprite names, indexed by zero-based rank position.
        /// </summary>
        private readonly string[] _tagSpriteName = new string[] { "itemdeco_rank_1st", "itemdeco_rank_2nd", "itemdeco_rank_3rd" };
        
        public void Initailize()
        {
            _title.text = Tables.Instance.GetString(UIContributionRankingString.Title);
            // The ranking is recalculated before it is read, so the first rows built reflect
            // current statistics.
            BattleStatistics.Instance.CalculateContributionRank();
            List<ContributionRankRecord> rankList = BattleStatistics.Instance.GetContributionRankList();
            int contributionCount = rankList.Count;
            for (int i = 0; i < contributionCount; i++)
            {
                GameObject recordPrefab = AppHelper.LoadResource(Bundles.Battle, "ContributionRankRecord") as GameObject;
                GameObject obj = AppHelper.AddUIChild(_rankListRoot.gameObject, recordPrefab);
                UIContributionRankRecord contributionRankRecord = obj.GetComponent<UIContributionRankRecord>();
                contributionRankRecord.Initialize(GetRankMarkSprite(i), GetRankText(i), rankList[i].nickName.ToString(), rankList[i].contributionPoint.ToString());
                _uiContributionRankRecords.Add(contributionRankRecord);
            }
        }

        private Sprite GetRankMarkSprite(int index)
        {
            return AssetBundleLoader.Instance.LoadSprite(_tagSpriteName[index]);
        }

        private string GetRankText(int index)
        {
            // Converts a zero-based position to the displayed rank: index 0 shows "1", index 2
            // shows "3".
            return (index + 1).ToString();
        }

        public void SetTagImage(int index)
        {
        }

        private void Start ()
        {
	
	    }
	
	    private void Update ()
	    {
            BattleStatistics.Instance.CalculateContributionRank();
            List<ContributionRankRecord> rankList = BattleStatistics.Instance.GetContributionRankList();
            int contributionCount = rankList.Count;
            // Rows are matched to ranking entries by position, so row i always shows whoever
            // currently holds place i.
            for (int i = 0; i < contributionCount; i++)
            {
                _uiContributionRankRecords[i].SetData(GetRankMarkSprite(i), GetRankText(i), rankList[i].nickName.ToString(), rankList[i].contributionPoint.ToString());
            }
        }
    }
}
