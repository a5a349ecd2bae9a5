/*
 * Shows a detailed panel for one player, split into serializable top, middle and bottom groups. In
 * Awake, each group applies the current language font and its fixed labels; in Set, each group
 * writes the player's data. The component's Awake runs those group Awakes and preloads two
 * localized party button sprites. Show fills all groups and picks the party sprite from the
 * player's party index, or hides the panel when given null. Status and resist rows use their array
 * position as their index, which also offsets their label strings.
 */
using System;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    /// <summary>
    /// UserPlayer 상세 정보 표시.
    /// </summary>
    public class UIPlayerInfo : MonoBehaviour
    {
        [SerializeField]
        private TopInfo _top;
        [SerializeField]
        private MiddleInfo _middle;
        [SerializeField]
        private BottomInfo _bottom;
        [SerializeField]
        // 파티 버튼
        private Image _partyButtonText;
        /// <summary>
        /// Index 0 holds the PartySelect sprite and index 1 PartyLeave, following the order of
        /// names in Awake.
        /// </summary>
        private Sprite[] _partyButtonTextSprites;

        /// <summary>
        /// The groups are plain serializable classes, not components, so Unity never calls their
        /// Awake; the outer Awake calls them instead.
        /// </summary>
        [Serializable]
        private class TopInfo
        {
            [SerializeField]
            private Image _attributeIcon;
            [SerializeField]
            private Image _classIcon;
            [SerializeField]
            private Text _title;
            [SerializeField]
            private Text _againstLabel;
            [SerializeField]
            private Text _against;
            [SerializeField]
            private Text _name;

            public void Awake()
            {
                // The font is chosen by indexing ControlTower's font list with the current
                // language value.
                Font font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
                _title.font = font;
                _againstLabel.font = font;
                _against.font = font;
                _name.font = font;

                _againstLabel.text = Tables.Instance.GetString(30100);
            }

            public void Set(PlayerInfo self)
            {
                _title.text = self.Title;
                // The opponent text is the string-table entry at 30000 plus the definition's
                // AgainstIndex; for example, AgainstIndex 2 reads entry 30002.
                _against.text = Tables.Instance.GetString(30000 + self.Definition.AgainstIndex);
                _name.text = self.Definition.Name;
            }
        }

        [Serializable]
        private class MiddleInfo
        {
            [SerializeField]
            private Text _affinityLabel;
            [SerializeField]
            private Image _affinities;
            [SerializeField]
            private UIFillGauge _affinityGauge;
            [SerializeField]
            // 선물 버튼
            private Image _giftButtonText;

            [SerializeField]
            private Text _level;
            [SerializeField]
            private UIFillGauge _expGauge;

            public void Awake()
            {
                _affinityLabel.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
                _affinityLabel.text = Tables.Instance.GetString(30101);
            }

            public void Set(PlayerInfo self)
            {
                // The affinity image is shown for any nonzero affinity.
                if (self.Affinity == 0)
                    _affinities.gameObject.SetActive(false);
                else
                    _affinities.gameObject.SetActive(true);
                _affinityGauge.Maximum = (int)self.MaxAffinityExp;
                // The affinity gauge is reset to empty on every Set; only its maximum comes from
                // the player.
                _affinityGauge.ImmediateRatio = 0.0f;

                // The sprite name gets the language short-name suffix and is loaded from the
                // resolution-specific hero text sprite folder.
                _giftButtonText.sprite = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + '/' + Bundles.HeroTexts,
                    "AffinityGift_" + LangSettings.GetShortName());

                _level.text = "Lv " + self.Level;
                _expGauge.Maximum = (int)self.MaxExp;
                // The ratio is a float; for example, 45 of 180 gives 0.25.
                _expGauge.ImmediateRatio = (float)self.Exp / self.MaxExp;
            }
        }

        /// <summary>
        /// One stat row. Its index is cast to StatusType and also offsets the label string from
        /// 30103.
        /// </summary>
        [Serializable]
        private class Status
        {
            [SerializeField]
            private Text _label;
            [SerializeField]
            private Text _total;
            [SerializeField]
            private Text _item;
            [SerializeField]
            private Text _passive;

            public void Awake(int index)
            {
                _label.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
                _label.text = Tables.Instance.GetString(30103 + index);
            }

            public void Set(PlayerInfo self, int index)
            {
                float total = self.GetStatus((StatusType)index);
                // Index 3 holds a fraction shown as a percentage, so 0.15 becomes "15%"; other
                // indices are truncated integers, so 87.9 shows "87".
                _total.text = index == 3
                    ? (int)(total * 100.0f) + "%" : ((int)total).ToString();

                float item = self.GetStatusChanged((StatusType)index);
                // The bonus comes from GetStatusChanged, uses the same formatting and gets a
                // leading '+'.
                _item.text = '+' + (index == 3
                    ? (int)(item * 100.0f) + "%" : ((int)item).ToString());
                _passive.text = "+0";
            }

        }

        [Serializable]
        private class Resist
        {
            [SerializeField]
            private Text _label;
            [SerializeField]
            private Text _value;

            public void Awake(int index)
            {
                _label.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
                // Resist labels start at entry 30109 for index 0.
                _label.text = Tables.Instance.GetString(30109 + index);
            }

            public void Set(PlayerInfo self, int index)
            {
                _value.text = "0%";
            }
        }

        [Serializable]
        private class BottomInfo
        {
            [SerializeField]
            private Text _statusLabel;
            [SerializeField]
            private Status[] _statuses;
            [SerializeField]
            private Text _resistLabel;
            [SerializeField]
            private Resist[] _resists;

            public void Awake()
            {
                Font font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
                _statusLabel.font = font;
                _resistLabel.font = font;

                _statusLabel.text = Tables.Instance.GetString(30102);
                _resistLabel.text = Tables.Instance.GetString(30107);

                // Each row's array position is passed as its index, so the inspector order decides
                // which stat a row shows.
                for (int i = 0; i < _statuses.Length; i++)
                    _statuses[i].Awake(i);

                for (int i = 0; i < _resists.Length; i++)
                    _resists[i].Awake(i);
            }

            public void Set(PlayerInfo self)
            {
                for (int i = 0; i < _statuses.Length; i++)
                    _statuses[i].Set(self, i);

                for (int i = 0; i < _resists.Length; i++)
                    _resists[i].Set(self, i);
            }
        }

        private void Awake()
        {
            useGUILayout = false;

            _top.Awake();
            _middle.Awake();
            _bottom.Awake();

            string[] names = {
                "PartySelect",
                "PartyLeave"
            };
            _partyButtonTextSprites = new Sprite[names.Length];
            if (_partyButtonTextSprites == null)
            {
                AppHelper.Quit("Failed: _partyButtonTextSprites = new Sprite[" + names.Length + ']');
                return;
            }
            // If any sprite fails to load, AppHelper.Quit is called and Awake stops.
            for (int i = 0; i < _partyButtonTextSprites.Length; i++)
            {
                _partyButtonTextSprites[i] = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + '/' + Bundles.HeroTexts,
                     names[i] + '_' + LangSettings.GetShortName());
                if (_partyButtonTextSprites[i] == null)
                {
                    AppHelper.Quit();
                    return;
                }
            }
        }

        public void Show(PlayerInfo self)
        {
            if (self == null)
                gameObject.SetActive(false);
            else
            {
                _top.Set(self);
                _middle.Set(self);
                _bottom.Set(self);

                // A party index of -1 means the player is not in the party and selects
                // PartySelect; any other value selects PartyLeave.
                _partyButtonText.sprite = _partyButtonTextSprites[Sharing.GetPartyIndex(self) == -1 ? 0 : 1];

                gameObject.SetActive(true);
            }
        }

        public void OnGiftButton() // 선물 버튼
        {
        }

        public void OnPartyButton() // 파티 버튼
        {
        }
    }
}
