/*
 * Fills one rank-class reward row from a TRRankType entry. It loads the class icon from Path and
 * the title from the string table, then for each slot shows a gold or crystal icon with its
 * ResValue amount, or hides slots beyond the entry's reward count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIPvPClassRewardPrefab : MonoBehaviour
    {
        TRRankType rankTypeTbl;

        [SerializeField]
        GameObject[] Rewards = null;

        [SerializeField]
        Image rankImage = null;

        [SerializeField]
        Text rankTitle = null;

        public void SetClassReward(TRRankType info)
        {
            rankTypeTbl = info;
            rankImage.sprite = AssetBundleLoader.Instance.LoadSprite(rankTypeTbl.Path);
            rankTitle.text = Tables.Instance.GetString(rankTypeTbl.Name);

            for (int i = 0; i < Rewards.Length; i++)
            {
                if (i < rankTypeTbl.ResType.Length)
                {
                    // Type 0 shows gold and any other value shows crystal; ResValue must be at
                    // least as long as ResType.
                    if (rankTypeTbl.ResType[i] == 0)
                    {
                        Rewards[i].transform.FindChild("RewardType").
                            GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_gold");
                    }
                    else
                    {
                        Rewards[i].transform.FindChild("RewardType").
                            GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_crystal");
                    }
                    Rewards[i].transform.FindChild("RewardCount").
                        GetComponent<Text>().text = rankTypeTbl.ResValue[i].ToString();
                }
                else
                {
                    // Surplus slots are deactivated; nothing here activates them again if a later
                    // entry has more rewards.
                    Rewards[i].SetActive(false);
                }
            }
        }
    }
}
