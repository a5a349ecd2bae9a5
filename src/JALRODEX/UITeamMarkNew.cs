/*
 * Runs the team mark popup. Start fills the localized labels, selects the mounted mark's type,
 * builds the option list, the info panel and the button icons, then registers RefreshAttackPower
 * with LobbyManager. Clicking a mark icon rebuilds the list and the panel for that slot. The
 * upgrade and mount buttons show a wait indicator and send requests through HttpManager, and
 * OnReceiveUpgradeResult and OnReceiveMountResult redraw the view from an index passed back to
 * them. The selected slot is kept in _selectTeamMarkType and _selectCollectionIndex, and the
 * option rows are held in _uiTeamMarkRecords so each rebuild can destroy the previous ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace JALRODEX
{
    public class UITeamMarkNew : MonoBehaviour
    {
        [SerializeField] private Text _popupTitle;

        [SerializeField] private Text _teamMarkName;
        [SerializeField] private Text _teamMarkLevel;
        [SerializeField] private Image _teamMarkIcon;

        [SerializeField] private Text _bonusModeTitle;
        [SerializeField] private Text _bonusModeText;
        [SerializeField] private Image _bonusModeIcon;

        [SerializeField] private Text _userLevel;

        [SerializeField] private Image _upgradeGoodsIcon;
        [SerializeField] private Text _upgradeGoodsText;
        [SerializeField] private Text _upgradeButtonName;

        [SerializeField] private Text _mountButtonName;

        [SerializeField] private Button[] _teamMarkButtons;
        [SerializeField] private Image[] _teamMarkButtonIcons;
        [SerializeField] private Image[] _selectMarks;

        [SerializeField] private RectTransform _teamMarkOptionListRoot;

        [SerializeField] private Text _teamAttackPowerTitle;
        [SerializeField] private Text _teamAttackPowerValue;


        /// <summary>
        /// Set by CheckNewFlag; it is true when the team level exceeds the level of at least one
        /// mark in UserGoodsInfo.teamMark.
        /// </summary>
        public static bool _newFlag;

        /// <summary>
        /// A mark at this level with no next-level row in the table is treated as fully upgraded
        /// and gets the max-level placeholder row.
        /// </summary>
        private const int MaxTeamMarkLevel = 30;

        private TeamMarkType _selectTeamMarkType;
        private List<UITeamMarkRecord> _uiTeamMarkRecords = new List<UITeamMarkRecord>();
        /// <summary>
        /// Slot position 0 to 3 derived from _selectTeamMarkType, or -1 for any other type; it is
        /// used to look up the owned mark for that slot.
        /// </summary>
        private int _selectCollectionIndex;
        /// <summary>
        /// True until the first RefreshAttackPower after Start, which only records the baseline
        /// power and shows no change popup.
        /// </summary>
        private bool isFirstActive;

        public void OnCloseButton()
        {
            SoundManager.Instance.PlaySound(1, 13, 0);
            ClosePopup();
        }

        /// <summary>
        /// Unregistering before Destroy keeps LobbyManager from calling RefreshAttackPower on a
        /// destroyed popup, so closing should go through this method.
        /// </summary>
        public void ClosePopup()
        {
            if (LobbyManager.Instance != null)
            {
                LobbyManager.Instance.RemoveRefreshAttackPower(RefreshAttackPower);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// The order matters: SelectTeamMarkButton updates _selectCollectionIndex, which is then
        /// used to find the owned mark for the clicked slot before the list and the info panel are
        /// rebuilt.
        /// </summary>
        public void OnTeamMarkIconClicked(int selectType)
        {
            SelectTeamMarkButton(selectType);
            ClearTeamMarkOptionList();
            
            int teamMarkIndex = UserGoodsInfo.GetTeamMarkIndex(_selectCollectionIndex);
            
            CreateTeamMarkOptionList(teamMarkIndex);
            CreateTeamMarkInfo(teamMarkIndex);
        }

        public void SelectTeamMarkButton(int selectType)
        {
            _selectTeamMarkType = (TeamMarkType)selectType;
            int index = GetCollectionIndex(_selectTeamMarkType);
            _selectCollectionIndex = index;

            // Only the select mark at the slot index is shown; with an index of -1 every select
            // mark is hidden.
            for (int i = 0; i < _selectMarks.Length; i++)
            {
                if (i == index)
                {
                    _selectMarks[i].gameObject.SetActive(true);
                }
                else
                {
                    _selectMarks[i].gameObject.SetActive(false);
                }
            }
        }

        public static void CheckNewFlag()
        {
            _newFlag = false;

            // The flag is set if the team level is higher than the level of any owned mark; for
            // example, team level 12 against marks at 12, 10 and 12 sets it because of the 10.
            for (int i = 0; i < UserGoodsInfo.teamMark.Length; i++)
            {
                TRTeamMark teamMark = Tables.Instance.GetTeamMark(UserGoodsInfo.teamMark[i]);
                if (UserGoodsInfo.TeamLevel > teamMark.Level)
                {
                    _newFlag = true;
                }
            }
        }

        private int GetCollectionIndex(TeamMarkType teamMarkType)
        {
            switch (teamMarkType)
            {
                case TeamMarkType.Mark1:
                    return 0;
                case TeamMarkType.Mark2:
                    return 1;
                case TeamMarkType.Mark3:
                    return 2;
                case TeamMarkType.Mark4:
                    return 3;
            }

            // Types other than Mark1 to Mark4 fall through to -1.
            return -1;
        }

        private void ClearTeamMarkOptionList()
        {
            // This destroys the row objects made by CreateTeamMarkOptionList before forgetting
            // them, so a rebuild does not stack rows.
            for (int i = 0; i < _uiTeamMarkRecords.Count; i++)
            {
                Destroy(_uiTeamMarkRecords[i].gameObject);
            }
            _uiTeamMarkRecords.Clear();
        }

        /// <summary>
        /// Builds at most two rows, one for the current mark and one for its next level, each
        /// listing up to three base and three additional option lines. At max level the second row
        /// is replaced by a placeholder. Row 0 is drawn in the normal style and row 1 in the dark
        /// style.
        /// </summary>
        private void CreateTeamMarkOptionList(int teamMarkIndex)
        {
            GameObject teamMarkRecordObject = AppHelper.LoadResource(Bundles.Popup, "UITeamMarkOptionRecord") as GameObject;

            const int optionCount = 3;
            const int AddModeCount = 2;

            int[] TeamLevelRequestPerModes = new int[] { 1, 5, 10 };


            TRTeamMark teamMark1 = Tables.Instance.GetTeamMark(teamMarkIndex);

            if (teamMark1 == null)
            {
                return;
            }

            // The next level is the row whose Index is one higher, whose Type matches and whose
            // Level is one higher; for example, index 205 type 2 level 7 needs index 206 type 2
            // level 8.
            int nextTeamMarkIndex = teamMarkIndex + 1;
            int nextTeamMarkType = teamMark1.Type;
            int nextTeamMarkLevel = teamMark1.Level + 1;

            TRTeamMark teamMark2 = Tables.Instance.GetTeamMark(tm => tm.Index == nextTeamMarkIndex && tm.Type == nextTeamMarkType && tm.Level == nextTeamMarkLevel);

            TRTeamMark[] TRTeamMarks = new TRTeamMark[] { teamMark1, teamMark2 };
            bool isMaxLevel = teamMark1.Level == MaxTeamMarkLevel && null == teamMark2;

            for (int i = 0; i < AddModeCount; i++)
            {
                TRTeamMark TRTeamMark = TRTeamMarks[i];
                // A missing row ends the whole build, so below max level a missing next-level row
                // leaves only the current row and no placeholder.
                if (TRTeamMark == null)
                {
                    return;
                }

                // This check reads OptionBaseDescIndexes at the row position i, and a zero there
                // skips the whole row.
                if (TRTeamMark.OptionBaseDescIndexes[i] == 0)
                {
                    continue;
                }    

                string baseAbilityDesc = string.Empty;
                string addAbilityDesc = string.Empty;

                for (int j = 0; j < optionCount; j++)
                {
                    string grayedOutAdvice = string.Empty;
                    
                    if (j > 0 && TRTeamMark.Level < TeamLevelRequestPerModes[j])
                    {
                        grayedOutAdvice = string.Format("(Lv {0} {1}) ", TeamLevelRequestPerModes[j], GetStringFromTable(1018));
                    }

                    // Option values are stored as fractions and shown as percentages; for example,
                    // 0.25 becomes "25".
                    string baseAbilityValue = (TRTeamMark.OptionValues[j] * 100f).ToString();
                    string addAbilityValue = (TRTeamMark.OptionBonusValues[j] *100f).ToString();

                    string baseValueRoundOff = string.Format("{0}", double.Parse(baseAbilityValue).ToString());
                    string addValueRoundOff = string.Format("{0}", double.Parse(addAbilityValue).ToString());


                    if (TRTeamMark.OptionBaseDescIndexes[j] != 0)
                    {
                        string format = GetStringFromTable(TRTeamMark.OptionBaseDescIndexes[j]);
                        // The grayed-out note goes right after the first "-" in the table format;
                        // if the format has no "-", IndexOf returns -1 and the note is inserted at
                        // the very start.
                        int index = format.IndexOf("-");
                        string newFormat = format.Insert(index + 1, grayedOutAdvice);
                        // The format's {0} slot receives the percentage text.
                        baseAbilityDesc += string.Format(newFormat, baseValueRoundOff);
                        baseAbilityDesc += "\n";
                    }

                    if (TRTeamMark.OptionAdditionDescIndexes[j] != 0)
                    {
                        string format = GetStringFromTable(TRTeamMark.OptionAdditionDescIndexes[j]);
                        int index = format.IndexOf("-");
                        string newFormat = format.Insert(index + 1, grayedOutAdvice);
                        addAbilityDesc += string.Format(newFormat, addValueRoundOff);
                        addAbilityDesc += "\n";
                    }
                }

                // The bonus title is wrapped in dashes and a rich-text color tag, then appended to
                // the localized heading of the additional-options column.
                string optionTitleWithColor = "<color=#fdc323ff> -" + GetStringFromTable(TRTeamMark.DescIndex) + "-</color>" ;

                GameObject recordObject = AppHelper.AddUIChild(_teamMarkOptionListRoot.gameObject, teamMarkRecordObject);
                UITeamMarkRecord record = recordObject.GetComponent<UITeamMarkRecord>();
                record.Initialize(TRTeamMark.Level.ToString(), GetStringFromTable(1000011), baseAbilityDesc, GetStringFromTable(1000012) + optionTitleWithColor, addAbilityDesc);

                if (i == 0)
                {
                    record.ShowNormalMode();
                }
                else
                {
                    record.ShowDarkMode();
                }

                // Every regular row turns off the max-level layout, which also sets its background
                // to _characterInfoFrame over the one chosen by the style call above.
                record.HideMaxLevel();

                _uiTeamMarkRecords.Add(record);

                // At max level only the current row is built before the placeholder.
                if (isMaxLevel)
                {
                    break;
                }
            }

            if (isMaxLevel)
            {
                // The placeholder has an empty level, so its level text reads just "Lv ", and it
                // shows only the max-level message in the dark style.
                GameObject recordObject2 = AppHelper.AddUIChild(_teamMarkOptionListRoot.gameObject, teamMarkRecordObject);
                UITeamMarkRecord record2 = recordObject2.GetComponent<UITeamMarkRecord>();
                record2.Initialize(string.Empty, GetStringFromTable(1000011), string.Empty, GetStringFromTable(1000012), string.Empty);
                record2.ShowDarkMode();
                record2.ShowMaxLevel();
                _uiTeamMarkRecords.Add(record2);
            }
        }

        private void CreateTeamMarkInfo(int teamMarkIndex)
        {
			// Stage is the fallback when every entry of OptionBonusTypeEnums is Invalid; otherwise
			// the first non-Invalid entry is used.
			GamePlayMode teamMarkBonusType = GamePlayMode.Stage;
			
			TRTeamMark teamMark = Tables.Instance.GetTeamMark (teamMarkIndex);
			
			if (teamMark == null){
				return;
			}
			
			for (int i = 0; i < teamMark.OptionBonusTypeEnums.Length; i++){
				if (teamMark.OptionBonusTypeEnums[i] != GamePlayMode.Invalid){
					teamMarkBonusType = teamMark.OptionBonusTypeEnums[i];
					break;
				}
			}
			
			_teamMarkName.text = GetStringFromTable (teamMark.NameIndex);
			_teamMarkLevel.text = "Lv " + teamMark.Level.ToString ();
			// The info panel uses IconPath2, while the slot buttons and the top bar use IconPath1.
			_teamMarkIcon.sprite = AssetBundleLoader.Instance.LoadSprite (teamMark.IconPath2);
			
			string teamMarkBonusDescription = GetStringFromTable (teamMark.DescIndex);
			SetBonusMode (teamMarkBonusType, teamMarkBonusDescription);
			SetUpgradeGoods ((CommonRewardType)teamMark.GoodsType, teamMark.UpgradeGoods);
        }

        private void SetBonusMode(GamePlayMode gamePlayMode, string bonusModeDesc)
        {
            ShowBonusModeIcon();
            ShowBonusModeText();

            _bonusModeText.text = bonusModeDesc;

            // Modes without a case keep whatever icon sprite was set before; All hides the icon
            // and leaves only the text.
            switch (gamePlayMode)
            {
                case GamePlayMode.Stage:
                    _bonusModeIcon.sprite = AssetBundleLoader.Instance.LoadSprite("userlevelup_icon_open_adventure");
                    break;
                case GamePlayMode.TeamBattle:
                    _bonusModeIcon.sprite = AssetBundleLoader.Instance.LoadSprite("userlevelup_icon_open_teambattle");
                    break;
                case GamePlayMode.PvP:
                    _bonusModeIcon.sprite = AssetBundleLoader.Instance.LoadSprite("userlevelup_icon_open_pvp");
                    break;
                case GamePlayMode.Raid:
                    _bonusModeIcon.sprite = AssetBundleLoader.Instance.LoadSprite("userlevelup_icon_open_raid");
                    break;
                case GamePlayMode.DailyDungeon:
                    _bonusModeIcon.sprite = AssetBundleLoader.Instance.LoadSprite("userlevelup_icon_open_dailystage");
                    break;
                case GamePlayMode.All:
                    HideBonusModeIcon();
                    ShowBonusModeText();
                    break;
            }
        }

        private void ShowBonusModeIcon()
        {
            _bonusModeIcon.gameObject.SetActive(true);
        }

        private void HideBonusModeIcon()
        {
            _bonusModeIcon.gameObject.SetActive(false);
        }

        private void ShowBonusModeText()
        {
            _bonusModeText.gameObject.SetActive(true);
        }

        private void HideBonusModeText()
        {
            _bonusModeText.gameObject.SetActive(false);
        }

        private void SetTeamMarkButtonIcon()
        {
            for (int i = 0; i < _teamMarkButtonIcons.Length; i++)
            {
                int z = i;
                // Button i shows the owned mark of slot i; a slot with no table row keeps its
                // current sprite.
                int teamMarkIndex = UserGoodsInfo.GetTeamMarkIndex(z);
                TRTeamMark teamMark = Tables.Instance.GetTeamMark(teamMarkIndex);
                if (teamMark != null)
                {
                    _teamMarkButtonIcons[i].sprite = AssetBundleLoader.Instance.LoadSprite(teamMark.IconPath1);
                }
            }
        }

        private string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }

        private void SetUpgradeGoods(CommonRewardType goodsType, int goodsValue)
        {
            // Goods types other than Gold and Crystal leave the previous icon, but the amount is
            // always written.
            switch (goodsType)
            {
                case CommonRewardType.Gold:
                    _upgradeGoodsIcon.sprite = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_gold");
                    break;
                case CommonRewardType.Crystal:
                    _upgradeGoodsIcon.sprite = AssetBundleLoader.Instance.LoadSprite("topmenu_goods_crystal");
                    break;
            }
            _upgradeGoodsText.text = goodsValue.ToString();
        }

        private bool CheckUpgradableLevel(int teamMarkLevel)
        {
            // A mark can be upgraded only while its level is below the team level; for example, a
            // level 10 mark with team level 10 is refused with a popup.
            if (teamMarkLevel >= UserGoodsInfo.TeamLevel)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);

                CommonPopup.Instance.SetTextToType(
                    Tables.Instance.GetString(27031), 
                    Tables.Instance.GetString(1000000), 
                    Tables.Instance.GetString(27028), 
                    string.Empty, 
                    string.Empty);

                return false;
            }

            return true;
        }

        private bool CheckGoldForUpgrade(int goldCount)
        {
            // This refuses with a popup when Gold is below the upgrade cost, for example 900 gold
            // against a cost of 1000.
            if (UserGoodsInfo.Gold < goldCount)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);

                CommonPopup.Instance.SetTextToType(
                    Tables.Instance.GetString(27013), 
                    Tables.Instance.GetString(26103), 
                    Tables.Instance.GetString(27028), 
                    Tables.Instance.GetString(27029), 
                    string.Empty);

                return false;
            }

            return true;
        }

        /// <summary>
        /// The checks run in order and each one stops on failure: the owned mark must exist in the
        /// table, its level must be below the team level and gold must cover UpgradeGoods. Only
        /// then is the indicator shown and the request sent.
        /// </summary>
        public void OnUpgradeButtonClicked()
        {
            int mountedTeamMarkIndex = UserGoodsInfo.GetTeamMarkIndex(_selectCollectionIndex);
            TRTeamMark mountedTeamMark = Tables.Instance.GetTeamMark(mountedTeamMarkIndex);
            if (mountedTeamMark == null)
            {
                return;
            }

            if (!CheckUpgradableLevel(mountedTeamMark.Level))
            {
                return;
            }

            if (!CheckGoldForUpgrade(mountedTeamMark.UpgradeGoods))
			{
                return;
            }

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallReinforceTeamMark(mountedTeamMarkIndex);
        }

        public void OnMountButtonClicked()
        {
            // No level or gold check applies here; the request carries the owned mark of the
            // selected slot.
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            int afterMountTeamMarkIndex = UserGoodsInfo.GetTeamMarkIndex(_selectCollectionIndex);
            HttpManager.Instance.CallMntTeamMark(afterMountTeamMarkIndex);
        }

        public void OnReceiveUpgradeResult(int teamMarkIndex)
        {
			// Refreshes the info panel and rebuilds the option rows from the returned index,
			// replacing the rows of the previous level.
			CreateTeamMarkInfo (teamMarkIndex);
            ClearTeamMarkOptionList();
            CreateTeamMarkOptionList(teamMarkIndex);
        }

        public void OnReceiveMountResult(int teamMarkIndex)
        {
			TRTeamMark newTeamMark = Tables.Instance.GetTeamMark (teamMarkIndex);

			// Records the mount locally and updates the top bar icon from the new mark's
			// IconPath1.
			UserGoodsInfo.MountTeamMark (teamMarkIndex);
			LobbyManager.Instance.TopInfo.SetTeamMarkIcon (AssetBundleLoader.Instance.LoadSprite (newTeamMark.IconPath1));
        }
        
        private void RefreshAttackPower()
        {
            // An empty value label, as on the first call, counts as a previous power of 0.
            int prevAttackPower = 0;

            if (_teamAttackPowerValue.text != string.Empty)
            {
                prevAttackPower = int.Parse(_teamAttackPowerValue.text);
            }

            int nowAttackPower = 0;
            // Team power is the sum of CalculatePower(false) over every member of Sharing.Party.
            for (int i = 0; i < Sharing.Party.Length; i++)
            {
                nowAttackPower += Sharing.Party[i].CalculatePower(false);
            }

            if (_teamAttackPowerTitle != null)
            {
                _teamAttackPowerValue.text = nowAttackPower.ToString();
            }

            if (isFirstActive)
            {
                isFirstActive = false;
                return;
            }

            // A change popup appears only when the previous value is known and non-zero and the
            // value has actually changed; for example, going from 1200 to 1350 passes 150.
            if (prevAttackPower != 0 && int.Parse(_teamAttackPowerValue.text) - prevAttackPower != 0)
            {
                UIChangeAttackPower.Create(_teamAttackPowerValue.transform, int.Parse(_teamAttackPowerValue.text) - prevAttackPower);
            }
        }

        void Start()
        {
            _popupTitle.text = GetStringFromTable(100017);
            _bonusModeTitle.text = GetStringFromTable(1000005);
            _upgradeButtonName.text = GetStringFromTable(241);
            _mountButtonName.text = GetStringFromTable(27018);
            _userLevel.text = UserGoodsInfo.TeamLevel.ToString();

            _teamAttackPowerTitle.text = Tables.Instance.GetString(613);
            // This is set before the first RefreshAttackPower below, so that call only fills in
            // the value.
            isFirstActive = true;

            int mountedTeamMarkIndex = UserGoodsInfo.GetMountedTeamMarkIndex();
            TRTeamMark mountedTeamMark = Tables.Instance.GetTeamMark(mountedTeamMarkIndex);
            // SelectTeamMarkButton takes the mounted mark's type as an int, so the button of the
            // mounted slot starts highlighted.
            SelectTeamMarkButton(mountedTeamMark.Type);
            _selectTeamMarkType = (TeamMarkType)mountedTeamMark.Type;

            int index = GetCollectionIndex(_selectTeamMarkType);
            _selectCollectionIndex = index;

            ClearTeamMarkOptionList();
            CreateTeamMarkOptionList(UserGoodsInfo.GetTeamMarkIndex());
            SetTeamMarkButtonIcon();
            CreateTeamMarkInfo(UserGoodsInfo.GetTeamMarkIndex());

            // Registration here pairs with the removal in ClosePopup.
            LobbyManager.Instance.SetRefreshAttackPower(RefreshAttackPower);
            RefreshAttackPower();
        }

        void Update()
        {

        }
    }
}
