/*
 * Runs the team title popup, with one tab per title type. Each tab change rebuilds the list from
 * the title table, spawning only rows whose TitleType equals the tab plus one. Each item is marked
 * opened if the user owns the title and new if it is owned but missing from the previously seen
 * titles; the title equipped for the current team is outlined. Pressing change on an opened item
 * asks for confirmation and then sends the title to the server. Closing records the current titles
 * as seen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALRODEX
{
    public class UITeamTitle : MonoBehaviour
    {
        public List<UITeamTitleItem> _itemList = new List<UITeamTitleItem>();
        public List<GameObject> _itemObj = new List<GameObject>();

        private int _currentTab = 0;
        /// <summary>
        /// Position in _itemList of the outlined item, or -1 for none; reset on each tab change.
        /// </summary>
        private int _seletedIndex = -1;

        public Text _titleText;
        public Text[] _tabBtnText;
        public Text[] _panelColumnText;
        public Text _changeTitleBtn;
        public Text _cancelBtn;

        public Image[] _tabImage;

        public Transform _itemGrid;

        private string[] _localText;
        private string popupTitleText;
        private string popupDescText;
        private string popupBtnText;
        

        private void Start()
        {
            SetLocalizing();
        }

        private void OnEnable()
        {
            LobbyManager.Instance.TopInfo.TopBlockActive(true);
        }

        private void OnDisable()
        {
            LobbyManager.Instance.TopInfo.TopBlockActive(false);
        }


        public void SetLocalizing()
        {
            _titleText.text = Tables.Instance.GetString(650);

            // The four tab labels come from consecutive entries, so _tabBtnText can hold at most
            // four texts.
            _localText = new string[4];
            _localText[0] = Tables.Instance.GetString(651);
            _localText[1] = Tables.Instance.GetString(652);
            _localText[2] = Tables.Instance.GetString(653);
            _localText[3] = Tables.Instance.GetString(654);

            for (int i = 0; i < _tabBtnText.Length; i++)
            {
                _tabBtnText[i].text = _localText[i];
            }
            _panelColumnText[0].text = Tables.Instance.GetString(655);
            _panelColumnText[1].text = Tables.Instance.GetString(656);
            _panelColumnText[2].text = Tables.Instance.GetString(657);


            _changeTitleBtn.text = Tables.Instance.GetString(658);
            _cancelBtn.text = Tables.Instance.GetString(659);


            popupTitleText = Tables.Instance.GetString(660);
            popupDescText = Tables.Instance.GetString(26400); // 칭호를 변경하시겠습니까?
        }

        public void CreateItem()
        {
            // Old items are destroyed at once, before the new ones are added to the grid.
            for (int i=0; i<_itemObj.Count; i++)
            {
                DestroyImmediate(_itemObj[i]);
            }
            _itemList.Clear();
            _itemObj.Clear();


            int length = Tables.Instance.GetTableLength(TableType.TeamTitle);

            int index = 0;
            for (int i = 0; i < length; i++)
            {
                TRTeamTitle row = Tables.Instance.GetTeamTitleRow(i);

                // Tabs start at 0 while TitleType starts at 1, so tab 0 shows type-1 rows.
                if (row.TitleType != _currentTab + 1)
                    continue;
                

                // b_isNew starts true; only an owned title that is also found in preTitles clears
                // it.
                bool b_isOpened = false;
                bool b_isNew = true;
                for (int j = 0; j < UserGoodsInfo.titles.Length; j++)
                {
                    if (row.Index == UserGoodsInfo.titles[j])
                    {
                        b_isOpened = true;
                        for(int k=0; k<UserGoodsInfo.preTitles.Length; k++)
                        {
                            if(UserGoodsInfo.titles[j] == UserGoodsInfo.preTitles[k])
                            {
                                b_isNew = false;
                            }
                        }
                    }
                }

                GameObject item = Instantiate(AppHelper.LoadResource(Bundles.TeamTitlePrefab, "TeamTitleItem")) as GameObject;
                item.transform.SetParent(_itemGrid, false);
                // index counts only the spawned rows, so it matches the item's position in
                // _itemList.
                item.GetComponent<UITeamTitleItem>().SetInfo(this, row, index++, b_isOpened, b_isNew);
                _itemList.Add(item.GetComponent<UITeamTitleItem>());
                _itemObj.Add(item);

                // Outlines the title equipped for the current team; the selection is index - 1
                // because index was already incremented.
                if( row.Index == UserGoodsInfo.mntTeamTitle[UserGoodsInfo.mntTeamIndex] )
                {
                    _seletedIndex = index - 1;
                    _itemList[_itemList.Count - 1].setOutLine(true);
                }
            }
        }

        public void OnClickTab(int index)
        {
            _currentTab = index;
            _seletedIndex = -1;
            
            for (int i = 0; i < _tabImage.Length; i++)
            {
                if (i != _currentTab)
                    _tabImage[i].sprite = AssetBundleLoader.Instance.LoadSprite("title_popup_tap_off");
                else
                    _tabImage[i].sprite = AssetBundleLoader.Instance.LoadSprite("title_popup_tap_on");
            }
            CreateItem();
        }

        /// <summary>
        /// Called with the item's position in the list.
        /// </summary>
        public void OnClickedItem(int index)
        {
            _seletedIndex = index;
            for (int i = 0; i < _itemList.Count; i++)
            {
                if (i != _seletedIndex)
                    _itemList[i].setOutLine(false);
                else
                    _itemList[i].setOutLine(true);
            }
        }

        public void OnClickChangeBnt()
        {
            if (_seletedIndex == -1)
                return;

            // Only opened titles can be chosen; a click on any other does nothing. CancelChange
            // and ChangeTeamTitle are passed as the popup's two button actions.
            if (_itemList[_seletedIndex].getIsOpend())
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, CancelChange, ChangeTeamTitle, null);
                CommonPopup.Instance.SetTextToType(popupTitleText, popupDescText, Tables.Instance.GetString(27029), Tables.Instance.GetString(27028), string.Empty);
            }
        }

        public void ChangeTeamTitle()
        {
            // Sends the current team index with the chosen title id, then closes the popup.
            int index = _itemList[_seletedIndex].getTitleIndex();
            HttpManager.Instance.CallMntTitle(UserGoodsInfo.mntTeamIndex, index);
            CommonPopup.Instance.DestroyPopup();
        }

        public void CancelChange()
        {
            CommonPopup.Instance.DestroyPopup();
        }

        public void OnClickClose()
        {
            // Storing every current title as seen makes b_isNew false for them on the next
            // CreateItem.
            UserGoodsInfo.SetPreTitles(UserGoodsInfo.titles);
            gameObject.SetActive(false);
        }
    }
}
