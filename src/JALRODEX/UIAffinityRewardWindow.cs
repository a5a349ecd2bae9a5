/*
 * Fills a reward window for one affinity grade. ShowAffinityReward stores the grade record and the
 * UIAffinityTalk singleton, sets the title and detail text, then shows the stat reward, the
 * skill-point reward and the reward item in that order. The three Show methods read the stored
 * fields, so they only work after ShowAffinityReward has assigned them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAffinityRewardWindow : MonoBehaviour {

        [SerializeField]
        Text _title;
        [SerializeField]
        Text _detail;
        [SerializeField]
        UIItem _rewardItem;
        
        [SerializeField]
        Image _statusIcon;
        [SerializeField]
        Text _rewardStatusValue;
        [SerializeField]
        Text _rewardSkillPointValue;
        [SerializeField]
        Text _rewardCount;

        TRAffinityGrade _trAffinityGrade;
        UIAffinityTalk _uiAffinityTalk;

		public void ShowAffinityReward( TRAffinityGrade trAffinityGrade )
        {
            _trAffinityGrade = trAffinityGrade;
            // Kept for ShowStatusReward, which asks it for the icon matching the stat type.
            _uiAffinityTalk = UIAffinityTalk.Instance;

            _title.text = GetStringFromTable(27202);
            _detail.text = GetStringFromTable(27008);

            ShowStatusReward();

            ShowSkillPointReward();

            ShowRewardItem();
           
        }

        void ShowStatusReward()
        {
            AffinityStatusRewardType rewardStatType = (AffinityStatusRewardType)_trAffinityGrade.RewardStatType;
            
            _statusIcon.sprite = _uiAffinityTalk.GetAffinityStatusRewardSprite(rewardStatType);
            _rewardStatusValue.text = _trAffinityGrade.RewardStatValue.ToString();
                

 
        }

        void ShowSkillPointReward()
        {
            // Only a value of exactly 1 shows "1". Every other value, including 0 or 2, shows "-".
            if (_trAffinityGrade.RewardSkillPoint == 1)
            {
                _rewardSkillPointValue.text = "1";
            }
            else
            {
                _rewardSkillPointValue.text = "-";
            }
        }

        void ShowRewardItem()
        {
            AffinityRewardType rewardType = (AffinityRewardType)_trAffinityGrade.RewardType;
            // Runs before the switch, so every branch starts from a reset slot.
            _rewardItem.Initialize();

            // Gold and Crystal use fixed icon sprites with RewardValue as the amount. Item treats
            // RewardValue as an item id and RewardCount as the amount. An unlisted type leaves the
            // slot reset and keeps the previous count text.
            switch( rewardType )
            {
                case AffinityRewardType.Gold:
                    _rewardItem.SetItemSpriteForDummy("topmenu_goods_gold");
                    _rewardItem.SetItem(null, false);
                    _rewardCount.text = "X " + _trAffinityGrade.RewardValue.ToString();
                    break;
                case AffinityRewardType.Crystal:
                    _rewardItem.SetItemSpriteForDummy("topmenu_goods_crystal");
                    _rewardItem.SetItem(null, false);
                    _rewardCount.text = "X " + _trAffinityGrade.RewardValue.ToString();
                    break;
                case AffinityRewardType.Item:
                    _rewardItem.SetItem(ItemFoundation.Create(_trAffinityGrade.RewardValue) as Item, false);
                    _rewardCount.text = "X " + _trAffinityGrade.RewardCount.ToString();
                    break;
            }

            
        }

        /// <summary>
        /// Returns true only when at least one of the ATK, DEF or HP additions is positive and
        /// RewardStatValue is also positive. For example, DEF 5 with RewardStatValue 0 returns
        /// false.
        /// </summary>
        bool DoesStatusRewardExist()
        {
            if( _trAffinityGrade.AffinityAddATK > 0 || _trAffinityGrade.AffinityAddDEF > 0 || _trAffinityGrade.AffinityAddHP > 0 )
            {
                if( _trAffinityGrade.RewardStatValue > 0 )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        void SetFont()
        {

        }

        string GetStringFromTable( int index )
        {
            return Tables.Instance.GetString(index);
        }
	}
}
