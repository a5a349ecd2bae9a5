/*
 * One entry in the team mark popup. SetOutLine records whether the entry is selected and shows or
 * hides its outline image to match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    /// <summary>
    /// Tends to UITeamMark.
    /// </summary>
    public class UITeamMarkItem : MonoBehaviour
    {
        private TRTeamMark _markInfo;
        private int _playerLevel;
        private int maxLevel = 50;
        private bool _selected;

        public Text _name;
        public Image _teamMarkImage;
        public Text _level;
        public Image _statusImage;
        public Text _statusText;
        public Image _outLine;
        public int _costType;
        public GameObject[] _costTypeObj;
        public Text[] _costValue;
        

        private enum CostType { gold, crystal, max }

        public void Set(TRTeamMark markInfo, int level)
        {
        }

        /// <summary>
        /// UITeamMark calls this for every entry, turning the outline on for only the selected one.
        /// </summary>
        public void SetOutLine(bool value)
        {
            _selected = value;
            _outLine.gameObject.SetActive(value);
        }
    }
}
