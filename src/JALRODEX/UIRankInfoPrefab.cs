/*
 * Fills one rank-tier panel from a TRRankType record. It loads the tier sprite by its path through
 * AssetBundleLoader and sets the localized tier name. It then builds a point range that depends on
 * the tier's position in the list and shows the honor gained on a win or a loss. It finishes with
 * fixed localized labels. Neighbouring tiers are looked up through Tables by Index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIRankInfoPrefab : MonoBehaviour
    {
        private TRRankType rankTypeTbl;

        public UnityEngine.UI.Image RankImage;
        public UnityEngine.UI.Text Text_RankPoint;
        public UnityEngine.UI.Text Text_HonorPoint;
        public UnityEngine.UI.Text Text_Win;
        public UnityEngine.UI.Text Text_Lose;

        public UnityEngine.UI.Text RankingTitle;
        public UnityEngine.UI.Text RankingLimit;
        public UnityEngine.UI.Text HonorWinPoint;
        public UnityEngine.UI.Text HonorLosePoint;

        public enum RankState
        {
            Start,
            Middle,
            Last
        }

        public void SetRankInfo(TRRankType info, RankState state)
        {
            rankTypeTbl = info;

            RankImage.sprite = AssetBundleLoader.Instance.LoadSprite(rankTypeTbl.Path);

            // 순위명
            RankingTitle.text = Tables.Instance.GetString(rankTypeTbl.Name);

            // 순위 포인트
            switch (state)
            {
                case RankState.Start:
                    // The first tier starts at zero and ends at its own Point.
                    RankingLimit.text = "0 ~ " + rankTypeTbl.Point.ToString();
                    break;
                case RankState.Middle:
                    // The lower bound is one above the previous tier's Point, fetched by Index -
                    // 1. For example, a previous Point of 100 and this Point of 250 give "101 ~
                    // 250".
                    RankingLimit.text = (Tables.Instance.GetRankType(rankTypeTbl.Index - 1).Point + 1).ToString() + " ~ " + rankTypeTbl.Point.ToString();
                    break;
                case RankState.Last:
                    // The last tier has only a lower bound, so the text ends open after "~".
                    RankingLimit.text = (Tables.Instance.GetRankType(rankTypeTbl.Index - 1).Point + 1).ToString() + " ~ ";
                    break;
            }

            // 명예 포인트
            HonorWinPoint.text = "+" + rankTypeTbl.WinHP.ToString();
            HonorLosePoint.text = "+" + rankTypeTbl.LoseHP.ToString();

            // These labels do not depend on the record and are rewritten on every call.
            Text_RankPoint.text = "[ " + Tables.Instance.GetString(29033) + " ]";
            Text_HonorPoint.text = "[ " + Tables.Instance.GetString(29034) + " ]";
            Text_Win.text = Tables.Instance.GetString(28025);
            Text_Lose.text = Tables.Instance.GetString(28026);
        }
    }
}
