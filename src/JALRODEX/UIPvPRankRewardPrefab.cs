/*
 * Fills one ranking-reward row from a TRPvPRankReward entry. It writes a rank label, either an
 * absolute rank range or a top-percentage label, and up to three reward slots. Each slot shows a
 * shop item, gold or crystal, and is spaced vertically by how many rewards the entry has. Slots
 * beyond that count are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIPvPRankRewardPrefab : MonoBehaviour
    {
        TRPvPRankReward rankRewardTbl;

        [SerializeField]
        Text Text_Ranking = null;
        [SerializeField]
        Text RankLimit = null;
        public GameObject[] Rewards = null; // 보여줄 보상 1,2,3

        public void SetRankReward(TRPvPRankReward info)
        {
            rankRewardTbl = info;
            Text_Ranking.text = Tables.Instance.GetString(27077);

            // RankType 0 means absolute ranks. The first entry shows only its grade; later entries
            // show a range from the previous entry's grade plus one, so a previous grade of 10 and
            // this grade of 50 give "11~50". Any other type shows a percentage, such as "5%".
            if (rankRewardTbl.RankType == 0)
            {
                if (rankRewardTbl.Index == 1)
                {
                    RankLimit.text = Tables.Instance.GetString(28032) + " " + rankRewardTbl.RankGrade.ToString();
                }
                else
                {
                    // Requires that the table has an entry at Index - 1.
                    RankLimit.text = Tables.Instance.GetString(28032) + " " + (Tables.Instance.GetPvPRankReward(rankRewardTbl.Index - 1).RankGrade + 1).ToString() + "~" + rankRewardTbl.RankGrade.ToString();
                }
            }
            else
            {
                RankLimit.text = Tables.Instance.GetString(28033) + " " + rankRewardTbl.RankGrade.ToString() + "%";
            }

            for (int i = 0; i < Rewards.Length; i++)
            {
                if (i < rankRewardTbl.ResType.Length)
                {
                    // Type 7 treats ResValue as a shop key for the icon and name and ResCount as
                    // the amount, shown as "x3". Types 0 and 1 show gold or crystal with ResValue
                    // as the amount. Other types leave the slot's contents unchanged but still
                    // position it.
                    if (rankRewardTbl.ResType[i] == 7)
                    {
                        Rewards[i].transform.FindChild("RewardImage").GetComponent<Image>().sprite =
                            AssetBundleLoader.Instance.LoadSprite(Tables.Instance.GetShop(rankRewardTbl.ResValue[i]).ItemPath);
                        Rewards[i].transform.FindChild("RewardName").GetComponent<Text>().text =
                            Tables.Instance.GetShop(rankRewardTbl.ResValue[i]).ItemName;
                        Rewards[i].transform.FindChild("RewardCount").GetComponent<Text>().text =
                            "x" + rankRewardTbl.ResCount[i].ToString();
                    }
                    else if (rankRewardTbl.ResType[i] == 0)
                    {
                        Rewards[i].transform.FindChild("RewardImage").GetComponent<Image>().sprite =
                            AssetBundleLoader.Instance.LoadSprite("topmenu_goods_gold");
                        Rewards[i].transform.FindChild("RewardName").GetComponent<Text>().text = Tables.Instance.GetString(27081);
                        Rewards[i].transform.FindChild("RewardCount").GetComponent<Text>().text =
                            rankRewardTbl.ResValue[i].ToString();
                    }
                    else if (rankRewardTbl.ResType[i] == 1)
                    {
                        Rewards[i].transform.FindChild("RewardImage").GetComponent<Image>().sprite =
                            AssetBundleLoader.Instance.LoadSprite("topmenu_goods_crystal");
                        Rewards[i].transform.FindChild("RewardName").GetComponent<Text>().text = Tables.Instance.GetString(27082);
                        Rewards[i].transform.FindChild("RewardCount").GetComponent<Text>().text =
                            rankRewardTbl.ResValue[i].ToString();
                    }

                    // The layout depends on the entry's total reward count, not the slot index.
                    // One reward is centred, two sit at +10 and -10, and three at +20, 0 and -20.
                    // A count above three only logs and leaves positions as they were.
                    switch (rankRewardTbl.ResType.Length)
                    {
                        case 1:
                            Rewards[i].transform.localPosition = new Vector3(0f, 0f, 0f);
                            break;
                        case 2:
                            if (i == 0)
                                Rewards[i].transform.localPosition = new Vector3(0f, 10f, 0f);
                            else
                                Rewards[i].transform.localPosition = new Vector3(0f, -10f, 0f);
                            break;
                        case 3:
                            if (i == 0)
                                Rewards[i].transform.localPosition = new Vector3(0f, 20f, 0f);
                            else if (i == 1)
                                Rewards[i].transform.localPosition = new Vector3(0f, 0f, 0f);
                            else
                                Rewards[i].transform.localPosition = new Vector3(0f, -20f, 0f);
                            break;
                        default:
                            Debug.Log("PvPRankRewardTable is wrong");
                            break;
                    }
                }
                else
                {
                    Rewards[i].SetActive(false);
                }
            }
        }
    }
}
