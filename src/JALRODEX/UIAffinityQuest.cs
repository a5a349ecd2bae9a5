/*
 * Shows one affinity quest in a popup: the caller hands quest data to SetAffinityQuestPopup, which
 * stores it, fills the description, progress counter and reward display, then binds the single
 * button according to the quest's status. The stored data is shared with the click handlers, so
 * they act on whatever quest was passed last. While the quest is in progress the button moves the
 * player to the quest's location. Once it is cleared, the button shows a receiving indicator and
 * asks HttpManager for the reward. Two fixed labels are filled once in Awake, independent of any
 * quest.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAffinityQuest : MonoBehaviour {

        /// <summary>
        /// Assigned only by SetAffinityQuestPopup. SetSubject, SetButton and both click handlers
        /// dereference it, so the popup must be populated before its button can be used.
        /// </summary>
        AffinityQuestData questData;

        /// <summary>
        /// Must hold at least two entries, because SetLocalText writes indices 0 and 1.
        /// </summary>
        [SerializeField]
        Text[] _localText;
        [SerializeField]
        Text _questDesc;
        [SerializeField]
        Text _questCount;
        [SerializeField]
        UIItem _rewardItem;
        [SerializeField]
        Text _rewardName;
        [SerializeField]
        Text _rewardCount;
        [SerializeField]
        Text _buttonText;

        [SerializeField]
        Button _button;

		// Use this for initialization
		void Awake () {
            // Runs once when the object wakes, before any quest data exists, since these labels
            // never change per quest.
            SetLocalText();
        }

        public void SetAffinityQuestPopup( AffinityQuestData data )
        {
            questData = data;
            // questData is assigned first because both steps read it. Calling again with other
            // data rewrites every field and rebinds the button.
            SetSubject();
            SetButton();

        }

        /// <summary>
        /// 이동하기 버튼 클릭
        /// </summary>
        public void OnClickedLocation()
        {
            SoundManager.Instance.PlaySound(SoundType.UI, (int)JALRODEX_UI_KIND.NORMAL_OPEN);

            // moveLocation is cast directly, so its integer must match a LocateType value.
            JALRODEXLocation.Locate((LocateType)questData.moveLocation);
        }

        public void OnClickedReward()
        {
            SoundManager.Instance.PlaySound(SoundType.UI, (int)JALRODEX_UI_KIND.NORMAL_OPEN);

            // The indicator is shown before the request is sent. It is not hidden anywhere in this
            // class.
            UIIndicator.Instance.Show(IndicatorState.Receiving);

            // Only the quest index is sent. Handling the response happens outside this class.
            HttpManager.Instance.CallAffinityQuestReward(questData.index);
            Debug.Log("OnClickedReward()");


        }


        void SetSubject()
        {
            Debug.Log(questData.clearType);
            Debug.Log(questData.clearValue);

            _questDesc.text = Tables.Instance.GetString(questData.nameIndex);




            // Grade-up quests show a one-step counter derived from status: Clear gives "1 / 1" and
            // any other status gives "0 / 1". Other clear types show userValue over clearValue, so
            // 3 and 5 display "3 / 5".
            if (questData.clearType == (int)QuestClearType.AFFINITY_GRADE_UP)
            {
                if( questData.status == (int)QuestRecordState.Clear )
                {
                    _questCount.text = "1 / 1";
                }
                else
                {
                    _questCount.text = "0 / 1";
                }
                

            }
            else
            {
                _questCount.text = questData.userValue.ToString() + " / " + questData.clearValue.ToString();
            }



            // resType decides how resValue is read. For the five currency types it is the amount;
            // for Gacha and Item it is an id, and resCount holds the amount.
            CommonRewardType rewardType = (CommonRewardType)questData.resType;

            switch (rewardType)
            {
                // Currencies have no real item. A dummy icon is chosen from type and value,
                // SetItem(null) clears the slot, and resValue doubles as the shown count.
                case CommonRewardType.Gold:
                case CommonRewardType.Crystal:
                case CommonRewardType.StagePotion:
                case CommonRewardType.PvpPotion:
                case CommonRewardType.AffinityPotion:
                    _rewardItem.SetItemSpriteForDummy(Items.GetIconSpriteNameForAffinity(rewardType, questData.resValue));
                    _rewardItem.SetItem(null, false);
                    _rewardCount.text = "X " + questData.resValue.ToString();
                    _rewardName.text = GetItemName(rewardType, questData.resValue);
                    break;
                // Gacha takes its icon from resValue but its count from resCount. Its name comes
                // from the shop table.
                case CommonRewardType.Gacha:
                    _rewardItem.SetItemSpriteForDummy(Items.GetIconSpriteNameForAffinity(rewardType, questData.resValue));
                    _rewardItem.SetItem(null, false);
                    _rewardCount.text = "X " + questData.resCount.ToString();
                    _rewardName.text = GetItemName(rewardType, questData.resValue);
                    break;
                // Item and any unlisted type treat resValue as an item id. Initialize resets the
                // slot before the created item and its grade are shown.
                case CommonRewardType.Item:
                default:
                    Item rewardItem = ItemFoundation.Create(questData.resValue) as Item;
                    _rewardItem.Initialize();
                    _rewardItem.SetItem( rewardItem, false );
                    _rewardItem.ShowItemGrade( rewardItem.Definition );
                    _rewardCount.text = "X " + questData.resCount.ToString();
                    _rewardName.text = GetItemName(rewardType, questData.resValue);
                    break;
            }


        }

        /// <summary>
        /// Five currency types map to fixed string-table indices. Gacha uses the shop entry's
        /// ItemName for resValue, and everything else uses the item table's Name for resValue.
        /// </summary>
        string GetItemName(CommonRewardType resType, int resValue)
        {
            switch (resType)
            {
                case CommonRewardType.Gold:
                    return Tables.Instance.GetString(29003);
                case CommonRewardType.Crystal:
                    return Tables.Instance.GetString(29002);
                case CommonRewardType.StagePotion:
                    return Tables.Instance.GetString(27403);
                case CommonRewardType.AffinityPotion:
                    return Tables.Instance.GetString(27402);
                case CommonRewardType.PvpPotion:
                    return Tables.Instance.GetString(27401);
                case CommonRewardType.Gacha:
                    return Tables.Instance.GetShop(resValue).ItemName;
                default:
                    return Tables.Instance.GetItem(resValue).Name;
            }
        }


        void SetButton()
        {
            // Only Progress and Clear get a handler. RemoveAllListeners runs before each
            // AddListener so that repeated popup calls don't stack handlers.
            switch( (QuestRecordState)questData.status )
            {
                case QuestRecordState.Progress:
                    _buttonText.text = Tables.Instance.GetString(29071);
                    _button.onClick.RemoveAllListeners();
                    _button.onClick.AddListener(OnClickedLocation);
                    break;

                case QuestRecordState.Clear:
                    _buttonText.text = Tables.Instance.GetString(29069);
                    _button.onClick.RemoveAllListeners();
                    _button.onClick.AddListener(OnClickedReward);
                    break;

                // Any other status leaves the button text and listeners from the previous call in
                // place.
                default:
                    Debug.Log("Doesn't have a Type");
                    break;
            }
        }



        /// <summary>
        /// Fills the two fixed labels from string-table indices.
        /// </summary>
        void SetLocalText()
        {
            _localText[0].text = Tables.Instance.GetString(29067);
            _localText[1].text = Tables.Instance.GetString(29068);
        }
    }
}
