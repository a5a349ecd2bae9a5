/*
 * Fills one row describing an affinity grade's rewards. Activate writes the grade index, a reward
 * line and a skill-point line, then shows a stamp if the player's affinity level has reached that
 * grade.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIAffinitySkillInfoPrefab : MonoBehaviour
    {
        TRAffinityGrade _trAffinityGrade;

        [SerializeField]
        Text _levelText;
        [SerializeField]
        Text _rewardText;
        [SerializeField]
        Text _skillText;
        [SerializeField]
        GameObject _getStamp;


        public void Activate(TRAffinityGrade trAffinityGrade, int affinityLevel)
        {

            _trAffinityGrade = trAffinityGrade;

            _levelText.text = _trAffinityGrade.Index.ToString();



            // Each amount is wrapped in a rich-text colour tag. Gold and Crystal use RewardValue
            // as the amount, while Item looks up RewardValue as an item id and shows RewardCount.
            // An unlisted type keeps the previous reward text.
            switch ((AffinityRewardType)_trAffinityGrade.RewardType)
            {
                case AffinityRewardType.Gold:
                    _rewardText.text = Tables.Instance.GetString(27081) + "<color=#996600>" + " +" + trAffinityGrade.RewardValue.ToString() + "</color>";
                    break;

                case AffinityRewardType.Crystal:
                    _rewardText.text = Tables.Instance.GetString(27082) + "<color=#996600>" + " +" + trAffinityGrade.RewardValue.ToString() + "</color>";
                    break;

                case AffinityRewardType.Item:
                    _rewardText.text = Tables.Instance.GetItem(trAffinityGrade.RewardValue).Name + "<color=#996600>" + " +" + trAffinityGrade.RewardCount.ToString() +"</color>";
                    break;
            }

            _skillText.text = Tables.Instance.GetString(318) + "<color=#996600>" + " +" + trAffinityGrade.RewardSkillPoint.ToString() + "</color>";

            // The stamp shows when the grade index is at or below the current level. At level 3,
            // grade 3 is stamped and grade 4 is not.
            if (_trAffinityGrade.Index <= affinityLevel)
            {
                _getStamp.SetActive(true);
            }
            else
            {
                _getStamp.SetActive(false);
            }
        }

    }
}
