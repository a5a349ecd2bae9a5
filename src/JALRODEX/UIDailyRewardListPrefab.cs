/*
 * Fills one day's cell in the daily reward list. SetReward stores the table row and state, picks
 * the icon and label from the reward type and value, then shows or hides the outline, clear
 * overlay and clear mark for the state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace JALRODEX
{
    public class UIDailyRewardListPrefab : MonoBehaviour
    {
        public Text DayCount;
        public Text RewardName;

        public GameObject ClearObj;
        public Image ItemIcon;
        public GameObject OutlineLight;
        public GameObject ClearMark;
        #region Caching

        private DailyReward tbl_DailyCheck;
        private ClearState clearState;

        public enum ClearState
        {
            /// <summary>
            /// None is set to zero explicitly, so Clear, Active and Light take 1, 2 and 3.
            /// </summary>
            None = 0,
            Clear,
            Active,
            Light,
        }

        #endregion

        #region Public Methods

        #region Reward

        public void SetReward(DailyReward tbl, ClearState state)
        {
            tbl_DailyCheck = tbl;
            clearState = state;

            // ResType is cast without a range check. A value that matches no case falls to default
            // and leaves the icon and label from any earlier call.
            CommonRewardType type = (CommonRewardType)tbl_DailyCheck.ResType;

            // The day label is built from the row's Index, so index 3 reads "DAY 3".
            DayCount.text = "DAY " + tbl_DailyCheck.Index.ToString();

            switch (type)
            {
                case CommonRewardType.Gold:
                    ItemIcon.sprite = AssetBundleLoader.Instance.LoadSprite("shop_icon_gold1");
                    RewardName.text = tbl_DailyCheck.ResValue.ToString();
                    break;
                case CommonRewardType.Crystal:
                    ItemIcon.sprite = AssetBundleLoader.Instance.LoadSprite("shop_icon_crystal1");
                    RewardName.text = tbl_DailyCheck.ResValue.ToString();
                    break;
                case CommonRewardType.HonorPoint:
                    ItemIcon.sprite = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_honor_size100");
                    RewardName.text = tbl_DailyCheck.ResValue.ToString();
                    break;
                case CommonRewardType.StagePotion:
                    ItemIcon.sprite = AssetBundleLoader.Instance.LoadSprite("shop_icon_bp1");
                    RewardName.text = tbl_DailyCheck.ResValue.ToString();
                    break;
                case CommonRewardType.Item:
                    ItemIcon.sprite = Tables.Instance.GetItem(tbl_DailyCheck.ResValue).SmallIcon;
                    // For this one item index the label shows ResCount instead of the item name;
                    // every other item shows its Name.
                    if (Tables.Instance.GetItem(tbl_DailyCheck.ResValue).Index == 230014003)
                        RewardName.text = tbl_DailyCheck.ResCount.ToString();
                    else
                        RewardName.text = Tables.Instance.GetItem(tbl_DailyCheck.ResValue).Name;
                    break;
                case CommonRewardType.Gacha:
                    // For gacha rewards ResValue is a shop index, and both the icon path and the
                    // name come from that shop row.
                    ItemIcon.sprite = AssetBundleLoader.Instance.LoadSprite(Tables.Instance.GetShop(tbl_DailyCheck.ResValue).ItemPath);
                    RewardName.text = Tables.Instance.GetShop(tbl_DailyCheck.ResValue).ItemName;
                    break;
                default:
                    break;
            }

            // Active and Clear both show ClearObj, but only Active hides ClearMark. Clear, Light
            // and None leave ClearMark as it was, so a reused cell can keep a mark from an earlier
            // state.
            switch (state)
            {
                case ClearState.Active:
                    OutlineLight.SetActive(false);
                    ClearObj.SetActive(true);
                    ClearMark.SetActive(false);
                    break;
                case ClearState.Clear:
                    OutlineLight.SetActive(false);
                    ClearObj.SetActive(true);
                    break;
                case ClearState.Light:
                    OutlineLight.SetActive(true);
                    ClearObj.SetActive(false);
                    break;
                case ClearState.None:
                    OutlineLight.SetActive(false);
                    ClearObj.SetActive(false);
                    break;
            }
        }
        #endregion

        #endregion
    }
}
