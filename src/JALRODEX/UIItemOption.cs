/*
 * Fills an item-details panel from an ItemOptionsInfo. SetItem looks up the item in the tables,
 * writes its name and creates a 130x130 item icon under the result root. SetStatusValues then
 * writes up to two main stats, at base level or at the item's top level. Last, SetItem fills the
 * option rows from the info's option array. Every visible field is overwritten or cleared on each
 * call, so one panel can be reused for different items.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIItemOption : MonoBehaviour
    {
        private const int ResultItemWidth = 130;
        private const int ResultItemHeight = 130;

        /// <summary>
        /// Kept from the last SetItem call; only SetItem reads it.
        /// </summary>
        private ItemOptionsInfo itemInfo = null;

        [SerializeField] private RectTransform _resultItemRoot;
        [SerializeField] private Text _itemName;
        [SerializeField] private Image[] _optionGradeIcon = null;
        [SerializeField] private Text[] _optionType = null;
        [SerializeField] private Text[] _optionValue = null;
        [SerializeField] private Text _status1Value = null;
        [SerializeField] private Text _status1Type = null;
        [SerializeField] private Text _status2Value = null;
        [SerializeField] private Text _status2Type = null;
        [SerializeField] private Text _optionText;

        #region Public Methods

        /// <summary>
        /// isMaxLevel selects whether stats show the value at the item's top level or its base
        /// value; see SetStatusValues.
        /// </summary>
        public void SetItem(ItemOptionsInfo info, bool isMaxLevel)
        {
            itemInfo = info;

            _optionText.text = Tables.Instance.GetString(29013);

            TRItemFoundation itemFoundation = Tables.Instance.GetItem(itemInfo.ItemIndex);
            // The item index must refer to a TRItem, because `as` gives null for any other
            // TRItemFoundation and the next line reads item.Name.
            TRItem item = itemFoundation as TRItem;

            _itemName.text = item.Name;

            SetStatusValues(item.MainEffects, isMaxLevel, itemFoundation.Type, item.Grade);

            // A new UIItem is created under _resultItemRoot on every call.
            UIItem uiitem = Items.CreateItem(itemInfo.ItemIndex, ResultItemWidth, ResultItemHeight, _resultItemRoot,
                                             true, true, string.Empty);
            uiitem.ShowItemGrade();
            uiitem.SetItemGradePosition(20f, -42f);
            uiitem.SetClassIconPosition(-46f, 46f);
            uiitem.SetClassIconScale(1.3f);

            uiitem.CheckAndShowItemClass();

            #region Option Types

            // All three option arrays are cleared first, so rows left over from a previous item
            // with more options do not stay visible.
            for (int i = 0; i < _optionGradeIcon.Length; i++)
            {
                _optionGradeIcon[i].gameObject.SetActive(false);
            }
            for (int j = 0; j < _optionType.Length; j++)
            {
                _optionType[j].text = string.Empty;
            }
            for (int i = 0; i < _optionValue.Length; i++)
            {
                _optionValue[i].text = string.Empty;
            }

            // index counts only the rows actually filled and runs separately from i. Options
            // missing from the table are skipped without using up a row, so the filled rows stay
            // packed at the top. The found options must not outnumber the slots in the three
            // arrays.
            int index = 0;
            if (itemInfo.ItemOptionInfoArray != null)
            {
                for (int i = 0; i < itemInfo.ItemOptionInfoArray.Length; i++)
                {
                    TRItemOption opt = Tables.Instance.GetItemOption(itemInfo.ItemOptionInfoArray[i].Index);
                    if (opt == null)
                    {
                        continue;
                    }

                    string optionName = Tables.Instance.GetString(opt.NameIndex);
                    // The string lookup gets the option's position i in the source array, not the
                    // packed row index. For options [A, missing, C], C is shown in row 1 but
                    // looked up with position 2.
                    string optionValue =
                        Items.Instance.GetItemOptionString(itemInfo.Srl, itemInfo.ItemIndex, i, opt);

                    _optionType[index].text = Items.GetMarkupItemGradeString(opt.Grade, optionName.ToString());
                    _optionValue[index].text = Items.GetMarkupItemGradeString(opt.Grade, optionValue.ToString());
                    _optionGradeIcon[index].sprite = Items.GetItemGradeIcon(opt.Grade);
                    _optionGradeIcon[index].gameObject.SetActive(true);

                    index++;
                }
            }

            #endregion
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only the first two effects are shown; any later ones are ignored. With fewer than two,
        /// the second stat fields keep whatever text they had. For a type outside the four handled,
        /// the value text is left unchanged and the type label becomes empty.
        /// </summary>
        private void SetStatusValues(ItemMainEffect[] mainEffects, bool isMaxLevel, ItemType type, int grade)
        {
            int level = 0;
            if (isMaxLevel)
            {
                // Level is zero-based here, so the top level adds Increase one time fewer than the
                // level count. With a top level of 10, level is 9.
                level = Item.GetItemMaxLevel(type, grade) - 1;
            }

            for (int i = 0; i < mainEffects.Length; i++)
            {
                ItemMainEffect eff = mainEffects[i];

                if (i == 0)
                {
                    switch (eff.Type)
                    {
                        case StatusType.Hitpoint:
                        case StatusType.Attack:
                        case StatusType.Defense:
                            int val = 0;
                            if (isMaxLevel)
                            {
                                // Worked example: Base 100, Increase 12, level 9 gives 100 + 108 =
                                // 208. The cast truncates any fraction.
                                val = (int)(eff.Base + eff.Increase * level);
                            }
                            else
                            {
                                val = (int)(eff.Base);
                            }

                            _status1Value.text = val.ToString();
                            break;

                        case StatusType.CriticalProb:
                            int temp = 0;
                            if (isMaxLevel)
                            {
                                // Critical chance is a fraction shown as a whole percent. Base
                                // 0.05, Increase 0.01, level 9 gives 0.14, then 14 and "14%".
                                temp = (int)((eff.Base + eff.Increase * level) * 100f);
                            }
                            else
                            {
                                temp = (int)((eff.Base) * 100f);
                            }

                            _status1Value.text = temp.ToString() + "%";
                            break;
                    }

                    _status1Type.text = GetStatusString(eff.Type);

                }
                else if (i == 1)
                {
                    // Same rules as the first effect, written to the second pair of fields.
                    switch (eff.Type)
                    {
                        case StatusType.Hitpoint:
                        case StatusType.Attack:
                        case StatusType.Defense:
                            int val = 0;
                            if (isMaxLevel)
                            {
                                val = (int)(eff.Base + eff.Increase * level);
                            }
                            else
                            {
                                val = (int)(eff.Base);
                            }

                            _status2Value.text = val.ToString();
                            break;

                        case StatusType.CriticalProb:
                            int temp = 0;
                            if (isMaxLevel)
                            {
                                temp = (int)((eff.Base + eff.Increase * level) * 100f);
                            }
                            else
                            {
                                temp = (int)((eff.Base) * 100f);
                            }

                            _status2Value.text = temp.ToString() + "%";
                            break;
                    }

                    _status2Type.text = GetStatusString(eff.Type);
                }
            }
        }

        /// <summary>
        /// Short labels for the stat types. Any other type gets an empty label.
        /// </summary>
        private string GetStatusString(StatusType statusType)
        {
            switch (statusType)
            {
                case StatusType.Hitpoint:
                    return "HP";
                case StatusType.Attack:
                    return "ATK";
                case StatusType.Defense:
                    return "DEF";
                case StatusType.CriticalProb:
                    return "CRI";
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
