/*
 * Runs the team mark selection popup. SetInfo fills one UITeamMarkItem per owned mark in
 * UserGoodsInfo.teamMark and outlines either the equipped mark or the one already chosen. Clicks
 * move the outline, and OK sends a change request only when the choice differs from the equipped
 * mark. _selectedIndex is a position in both the owned list and _mark; it is reset to -1 when the
 * popup closes, so the next SetInfo falls back to the equipped mark. While the popup is enabled,
 * the lobby top bar is blocked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace JALRODEX
{
    /// <summary>
    /// Tends to UITeamMarkItem.
    /// </summary>
    public class UITeamMark : MonoBehaviour
    {
        private int _playerLevel = 0;
        /// <summary>
        /// -1 means no choice has been made yet.
        /// </summary>
        private int _selectedIndex = -1;
        private int _maxLevel = 50;

        public UITeamMarkItem[] _mark;
        public Text _title;
        public Text _levelText;
        public Text _levelValue;
        public Text _subContext;

        public Text[] _btnText;
        

        public void Awake()
        {
            SetLocalizing();
        }

        private void OnEnable()
        {
            LobbyManager.Instance.TopInfo.TopBlockActive(true);
        }

        private void OnDisable()
        {
            if (LobbyManager.Instance != null)
                LobbyManager.Instance.TopInfo.TopBlockActive(false);
        }

        public void SetLocalizing()
        {
            _levelText.text = Tables.Instance.GetString(28105);
            _title.text = Tables.Instance.GetString(28109);
            _btnText[0].text = Tables.Instance.GetString(28108);
            _btnText[1].text = Tables.Instance.GetString(28107);
            _btnText[2].text = Tables.Instance.GetString(27029);
            _subContext.text = Tables.Instance.GetString(28106);
        }

        public void SetInfo(int playerLevel = 0)
        {

            // _mark needs at least as many entries as there are owned marks.
            for(int i=0; i<UserGoodsInfo.teamMark.Length; i++)
            {
                TRTeamMark row = Tables.Instance.GetTeamMark(UserGoodsInfo.teamMark[i]);

                _mark[i].Set(row, playerLevel);
                // With no choice yet, the item whose row matches the equipped mark is outlined and
                // becomes the selection; otherwise the existing selection is kept across
                // refreshes.
                if( _selectedIndex == -1 )
                {
                    if (row.Index == UserGoodsInfo.GetTeamMarkIndex())
                    {
                        _mark[i].SetOutLine(true);
                        _selectedIndex = i;
                    }
                    else
                        _mark[i].SetOutLine(false);
                }
                else
                {
                    if (_selectedIndex == i)
                        _mark[i].SetOutLine(true);
                    else
                        _mark[i].SetOutLine(false);
                }
            }

            _playerLevel = playerLevel;
            _levelValue.text = playerLevel.ToString();
        }

        /// <summary>
        /// index is a position in both _mark and UserGoodsInfo.teamMark.
        /// </summary>
        public void OnClickTeamMark(int index)
        {
            SoundManager.Instance.PlaySound(SoundType.BGM, 16);
            _selectedIndex = index;

            for ( int i=0; i<_mark.Length; i++ )
            {
                if (index != i)
                    _mark[i].SetOutLine(false);
                else
                    _mark[i].SetOutLine(true);
            }
        }

        public void OnClickUpgradeBtn()
        {
        }

        public void UpgradeTeamMark()
        {
            // Sends the id of the selected mark, then closes the common popup.
            HttpManager.Instance.CallReinforceTeamMark(UserGoodsInfo.teamMark[_selectedIndex]);
            CommonPopup.Instance.DestroyPopup();
        }

        public void CancelUpgrade()
        {
            CommonPopup.Instance.DestroyPopup();
        }

        public void OnClickOKBtn()
        {
            SoundManager.Instance.PlaySound(SoundType.BGM, 16);

            // Needs a selection from SetInfo or a click. Choosing the equipped mark just closes
            // the popup; a different mark sends a request and leaves the popup open.
            if (UserGoodsInfo.GetTeamMarkIndex() != UserGoodsInfo.teamMark[_selectedIndex])
                HttpManager.Instance.CallMntTeamMark(UserGoodsInfo.teamMark[_selectedIndex]);
            else
            {
                _selectedIndex = -1;
                gameObject.SetActive(false);
            }
        }

        public void OnClickCloseBtn()
        {
            SoundManager.Instance.PlaySound(SoundType.BGM, 13);

            _selectedIndex = -1;
            gameObject.SetActive(false);
        }
    }
}
