/*
 * Fills one row of a PvP win-streak bonus list from a TRPvPRankBonus record. The streak text
 * depends on where the row sits in the list. Two explanation lines come from localized templates
 * filled with the record's rank points and honor points. Every Text field must be assigned before
 * SetPrefabInfo runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIPvPStraightWinningPrefab : MonoBehaviour
    {
        private TRPvPRankBonus pvpRankTbl;

        public UnityEngine.UI.Text Text_StraightWinning;
        public UnityEngine.UI.Text Text_RankPointExplain;
        public UnityEngine.UI.Text Text_HonorExplain;

        /// <summary>
        /// The caller passes this value to tell SetPrefabInfo where the row sits in the list, which
        /// decides how the streak text is built.
        /// </summary>
        public enum RankBonusState
        {
            Start,
            Middle,
            Last
        }


        public void SetPrefabInfo(TRPvPRankBonus info, RankBonusState state)
        {
            pvpRankTbl = info;

            switch (state)
            {
                case RankBonusState.Start:
                    Text_StraightWinning.text = pvpRankTbl.Winning.ToString() + " " + Tables.Instance.GetString(29035);
                    break;
                case RankBonusState.Middle:
                    // The upper bound is one below the next record's Winning, fetched by Index +
                    // 1. For example, Winning 3 and a next Winning of 6 give "3 ~ 5". A next
                    // record must exist.
                    Text_StraightWinning.text = pvpRankTbl.Winning.ToString() + " ~ " + (Tables.Instance.GetPvPRankBonus(pvpRankTbl.Index + 1).Winning - 1).ToString() + " " + Tables.Instance.GetString(29035);
                    break;
                case RankBonusState.Last:
                    // The last row shows only its own Winning with a different localized suffix,
                    // so it has no upper bound.
                    Text_StraightWinning.text = pvpRankTbl.Winning.ToString() + " " + Tables.Instance.GetString(28029);
                    break;
            }

            Text_RankPointExplain.text = string.Format(Tables.Instance.GetString(28027), pvpRankTbl.RankPoint.ToString());
            Text_HonorExplain.text = string.Format(Tables.Instance.GetString(28028), pvpRankTbl.HonorPoint.ToString());
        }
    }
}
