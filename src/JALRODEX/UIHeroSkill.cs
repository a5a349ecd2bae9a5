/*
 * Runs the hero skill screen. Activate stores the hero's PlayerInfo, builds a fresh Player for it,
 * fills the tree elements with their options, levels and open states, and computes spent and free
 * skill points. It then simulates a click on the last selected element, or on the first one. That
 * click comes back through SetSkillInfo, which stores the selected option and its lock flag, fills
 * the before and after panels and the costs, and highlights the element. The level-up and reset
 * handlers check those stored values against gold, crystal and points, then either open a popup or
 * send a server request behind the busy indicator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIHeroSkill : MonoBehaviour
	{
		public enum ElementType
		{
			Base,
			Middle,
			Final
		}

		/// <summary>
		/// Set in Activate and read by UIHeroSkillInfo through GetCurrentPlayerInfo to build the
		/// main skill descriptions.
		/// </summary>
		private PlayerInfo _currentPlayerInfo;
		/// <summary>
		/// Player built for the shown hero; UIHeroSkillInfo reads its live skill damage, cooldown
		/// and durations as base values. This screen owns it and destroys it on disable or when
		/// another hero is activated.
		/// </summary>
		private Player _currentPlayer;

		public PlayerInfo	GetCurrentPlayerInfo	{ get { return _currentPlayerInfo; } }
		public Player		GetCurrentPlayer		{ get { return _currentPlayer; } }

		[SerializeField]
		private UIHeroSkillElement[]	_skillElement;
		[SerializeField]
		private Text[] _localText;

		[SerializeField]
		private Text		_ownSP;
		[SerializeField]
		private Text		_usedSP;
		[SerializeField]
		private Text		_initCost;

		[SerializeField]
		private Text		_consumeCost;
		[SerializeField]
		private Text		_lvUpCost;

		[SerializeField]
		private UIHeroSkillInfo	_beforeInfo;
		[SerializeField]
		private GameObject		_arrow;
		[SerializeField]
		private UIHeroSkillInfo	_afterInfo;

		[SerializeField]
		private GameObject		_consumeObj;
		[SerializeField]
		private GameObject		_skillLvUpBtn;

		/// <summary>
		/// Selected option and its lock flag, written by SetSkillInfo and read by the level-up
		/// handler; the option also survives re-activation so the same node can be reselected.
		/// </summary>
		private TRSkillOption	_currentSkillOption;
		private bool			_isCurrentSkillLock;
		/// <summary>
		/// Both are recomputed by SetSkillPoints on each Activate; a reset needs a nonzero spent
		/// count, and a level-up at an SP level needs a positive free count.
		/// </summary>
		private int				_totalUsedPoint;
		private int				_ableToUsePoint;

		private readonly int MaxSkillLevel	= 10;
		/// <summary>
		/// Target levels that cost skill points, paired by position with UsedSPPoint; reaching
		/// level 1 or level 6 consumes points, while other level-ups cost only gold.
		/// </summary>
		private readonly int[] CheckSPLevel = { 1, 6 };
		private readonly int[] UsedSPPoint  = { 1, 2 };
		/// <summary>
		/// Crystal price of a skill reset, also written to the reset cost label.
		/// </summary>
		private readonly int SkillInitPoint = 30;

		void Awake()
		{
			SetLocalText();
		}

		void OnDisable()
		{
			// Destroys the Player built for this screen and calls SkillDefinitions' OnDestroy; the
			// null check skips this when Activate never ran.
			if (_currentPlayer != null)
			{
				DestroyImmediate(_currentPlayer.gameObject);
				_currentPlayer = null;
				SkillDefinitions.Instance.OnDestroy();
			}
		}

		public void Activate( PlayerInfo playerInfo )
		{
			if (Sharing.Tutorial[5] != 10000)
			{
				TutorialManager.Instance.SetTutorialInputCommand(TutorialType.SkillTutorial);
			}

			_currentPlayerInfo = playerInfo;

			// The previous hero's Player is destroyed before a new one is built, so only one
			// created Player is kept at a time.
			if (_currentPlayer != null)
			{
				DestroyImmediate(_currentPlayer.gameObject);
			}

			_currentPlayer = Player.SkillObjectCreate(_currentPlayerInfo);

			// Tree and points must be filled before the simulated click below, because
			// SetSkillInfo and the panels read element state and player info.
			SetSkillTree();
			SetSkillPoints();

			// SearchCurrentIndex maps the remembered option's Index to an element position and
			// falls back to 0, so switching to a hero whose tree lacks that option selects the
			// first element.
			if (_currentSkillOption != null)
			{
				_skillElement[SearchCurrentIndex(_currentSkillOption.Index)].OnClickedThis();
			}
			else
			{
				_skillElement[0].OnClickedThis();
			}
		}

		public void OnClickedSkillLevelUp()
		{
			// Checks run in this order: level cap, lock, skill points, gold. The first failing
			// check stops without a request; the cap only logs, and the others show a popup.
			if (_currentPlayerInfo.SkillOptionLevel[_currentSkillOption.SkillArrayIndex] == MaxSkillLevel)
			{
				Debug.Log("already Max Level");
				return;
			}

			if (_isCurrentSkillLock)
			{
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null);
				CommonPopup.Instance.SetText(Tables.Instance.GetString(26304));
				return;
			}

			// Example: at level 5 the next level is 6, which is in CheckSPLevel, so a free point
			// is required; at level 2 the next level is 3, so points are not checked.
			bool isSkillPointAddLevel = false;
			for (int i = 0; i < CheckSPLevel.Length; ++i)
			{
				if (CheckSPLevel[i] == _currentPlayerInfo.SkillOptionLevel[_currentSkillOption.SkillArrayIndex] + 1)
				{
					isSkillPointAddLevel = true;
				}
			}

			if (isSkillPointAddLevel && _ableToUsePoint <= 0)
			{
				Debug.Log("_ableToUsePoint is 0");
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null);
				CommonPopup.Instance.SetText(Tables.Instance.GetString(26305));
				return;
			}

			// Gold cost grows linearly with the current level. For example, level 3, base 100 and
			// rate 0.5 give addGold = 3*100*0.5 = 150, for a total of 250.
			int addGold = (int)((float)_currentPlayerInfo.SkillOptionLevel[_currentSkillOption.SkillArrayIndex] * _currentSkillOption.SkillOptionUseGoldValue * _currentSkillOption.SkillOptionAddGold);

			if (UserGoodsInfo.Gold < _currentSkillOption.SkillOptionUseGoldValue + addGold)
			{
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, CancelUpgrade, GoToGoldShop);
				CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26104), Tables.Instance.GetString(1016), Tables.Instance.GetString(1000), string.Empty);
				return;
			}

			UIIndicator.Instance.Show(IndicatorState.Receiving);
			// Only sends the request; nothing in this method refreshes the screen.
			HttpManager.Instance.CallPlayerSkillUp(_currentPlayerInfo.Definition.Index, _currentSkillOption.SkillArrayIndex);
		}

		/// <summary>
		/// Confirm callback of the gold shortage popup opened in OnClickedSkillLevelUp.
		/// </summary>
		public void GoToGoldShop()
		{
			LobbyManager.Instance.ShopMove(2);
			CommonPopup.Instance.DestroyPopup();
		}

		/// <summary>
		/// Confirm callback of the crystal shortage popup opened in OnClickedInitSkillPoint.
		/// </summary>
		public void GoToCrystalShop()
		{
			LobbyManager.Instance.ShopMove(3);
			CommonPopup.Instance.DestroyPopup();
		}

		public void OnClickedInitSkillPoint()
		{
			// A reset is offered only once at least one point has been spent; with zero spent, an
			// informational popup is shown instead.
			bool isCanSkillInit = false;
			if (_totalUsedPoint != 0)
			{
				isCanSkillInit = true;
			}

			if (!isCanSkillInit)
			{
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null);
				CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26802), Tables.Instance.GetString(1000), string.Empty, string.Empty);
				return;
			}

			if (UserGoodsInfo.Crystal < SkillInitPoint)
			{
				PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, CancelUpgrade, GoToCrystalShop);
				CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26108), Tables.Instance.GetString(1016), Tables.Instance.GetString(1000), string.Empty);
				return;
			}

			// The reset request is sent only from InitSkillLevel, the confirm callback of this
			// popup; cancelling just closes it.
			PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, CancelUpgrade, InitSkillLevel);
			CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(600), Tables.Instance.GetString(26301), Tables.Instance.GetString(27029), Tables.Instance.GetString(27028), string.Empty);
		}

		public void InitSkillLevel()
		{
			UIIndicator.Instance.Show(IndicatorState.Receiving);
			HttpManager.Instance.CallResetPlayerSkill(_currentPlayerInfo.Definition.Index);
			CommonPopup.Instance.DestroyPopup();
		}

		/// <summary>
		/// Cancel callback shared by the gold, crystal and reset popups.
		/// </summary>
		public void CancelUpgrade()
		{
			CommonPopup.Instance.DestroyPopup();
		}

		/// <summary>
		/// Called from UIHeroSkillElement.OnClickedThis with that element's option, lock flag and
		/// level; stores the selection for the level-up handler and redraws the detail area.
		/// </summary>
		public void SetSkillInfo( TRSkillOption skillOption, bool isLock, int skillLv )
		{
			_currentSkillOption		= skillOption;
			_isCurrentSkillLock		= isLock;

			// beforeField
			_beforeInfo.SetSkillInfo(skillOption, isLock, skillLv, false);

			// if max -> hide arrow and next info
			if (skillLv == MaxSkillLevel)
			{
				_arrow.SetActive(false);
				_afterInfo.gameObject.SetActive(false);
				_skillLvUpBtn.SetActive(false);
			}
			else
			{
				_arrow.SetActive(true);
				_afterInfo.gameObject.SetActive(true);
				_skillLvUpBtn.SetActive(true);
				// Setting nextField
				_afterInfo.SetSkillInfo(skillOption, isLock, skillLv + 1, true);
				// Uses the current level, not skillLv + 1, so the shown cost equals the gold that
				// OnClickedSkillLevelUp requires.
				int addGold = (int)((float)skillLv * skillOption.SkillOptionUseGoldValue * skillOption.SkillOptionAddGold);
				_lvUpCost.text = (skillOption.SkillOptionUseGoldValue + addGold).ToString();
			}

			bool isSPConsume = false;
			// check point consume
			for (int i = 0; i < CheckSPLevel.Length; ++i)
			{
				if (CheckSPLevel[i] == skillLv + 1)
				{
					isSPConsume = true;
				}
			}

			// The SP cost row shows only when the next level is in CheckSPLevel; at max level
			// skillLv + 1 is 11, so the row stays hidden.
			_consumeObj.SetActive(isSPConsume);
			if (isSPConsume)
			{
				_consumeCost.text = skillOption.SkillOptionUseSpValue.ToString();
			}

			// set Select Focus
			for (int i = 0; i < _skillElement.Length; ++i)
			{
				// The highlight goes to the element at position SkillArrayIndex, so element order
				// must match the options' SkillArrayIndex; every other element has its pulse
				// stopped.
				if (skillOption.SkillArrayIndex == i)
				{
					_skillElement[i].SetSelectButton(true);
				}
				else
				{
					_skillElement[i].SetSelectButton(false);
				}
			}
		}

		/// <summary>
		/// Returns the position of the element whose option has the given Index, or 0 when none
		/// matches.
		/// </summary>
		private int SearchCurrentIndex( int targetIndex )
		{
			for (int i = 0; i < _skillElement.Length; ++i)
			{
				if (_skillElement[i].GetIndex == targetIndex)
				{
					return i;
				}
			}

			return 0;
		}

		private void SetLocalText()
		{
			// Runs once from Awake and needs at least six entries in _localText.
			_localText[0].text = Tables.Instance.GetString(317);
			_localText[1].text = Tables.Instance.GetString(319);
			_localText[2].text = Tables.Instance.GetString(323);
			_localText[3].text = Tables.Instance.GetString(601);
			_localText[4].text = Tables.Instance.GetString(1017);
			_localText[5].text = Tables.Instance.GetString(320);
			_initCost.text = SkillInitPoint.ToString();
		}

		private void SetSkillPoints()
		{
			int totalPoint  = _currentPlayerInfo.GetTotalSkillPoint();
			int usedPoint   = _currentPlayerInfo.GetUsedSkillPoint();

			_totalUsedPoint = usedPoint;
			// Example: 5 total and 3 used show 3 as used and 2 as free.
			_ableToUsePoint = totalPoint - usedPoint;

			_usedSP.text    = _totalUsedPoint.ToString();
			_ownSP.text     = _ableToUsePoint.ToString();
		}

		/// <summary>
		/// Maps a level to its UsedSPPoint entry by scanning CheckSPLevel from the highest
		/// threshold down: level 7 gives 2, level 3 gives 1 and level 0 gives 0.
		/// </summary>
		private int CheckUsedPoint(int level)
		{
			for (int i = CheckSPLevel.Length - 1; i >= 0; --i)
			{
				if (level >= CheckSPLevel[i])
				{
					return UsedSPPoint[i];
				}
			}
			return 0;
		}

		private void SetSkillTree()
		{
			TRSkill skills = Tables.Instance.GetSkill(_currentPlayerInfo.Definition.Index);

			// Element i shows the option at SkillOptionTypeIndexArray[i], so that array needs at
			// least as many entries as there are elements.
			for (int index = 0; index < _skillElement.Length; ++index)
			{
				TRSkillOption skillOption = Tables.Instance.GetSkillOption(skills.SkillOptionTypeIndexArray[index]);

				// PreLearnType 0 is always open, 1 opens once its first prerequisite is above
				// level 0, and 2 needs both prerequisites above 0. Each prerequisite option is
				// looked up to get its SkillArrayIndex in the player's level array.
				if (skillOption.SkillOptionPreLearnType == 0)
				{
					_skillElement[index].SetSkillElement(skillOption, _currentPlayerInfo.SkillOptionLevel[skillOption.SkillArrayIndex], true);
				}
				else if (skillOption.SkillOptionPreLearnType == 1)
				{
					int preLearnOne = Tables.Instance.GetSkillOption(skillOption.SkillOptionPreLearn1).SkillArrayIndex;
					if (_currentPlayerInfo.SkillOptionLevel[preLearnOne] > 0)
					{
						_skillElement[index].SetSkillElement(skillOption, _currentPlayerInfo.SkillOptionLevel[skillOption.SkillArrayIndex], true);
					}
					else
					{
						_skillElement[index].SetSkillElement(skillOption, _currentPlayerInfo.SkillOptionLevel[skillOption.SkillArrayIndex], false);
					}
				}
				else if (skillOption.SkillOptionPreLearnType == 2)
				{
					int preLearnOne = Tables.Instance.GetSkillOption(skillOption.SkillOptionPreLearn1).SkillArrayIndex;
					int preLearnTwo = Tables.Instance.GetSkillOption(skillOption.SkillOptionPreLearn2).SkillArrayIndex;

					if (_currentPlayerInfo.SkillOptionLevel[preLearnOne] > 0 && _currentPlayerInfo.SkillOptionLevel[preLearnTwo] > 0)
					{
						_skillElement[index].SetSkillElement(skillOption, _currentPlayerInfo.SkillOptionLevel[skillOption.SkillArrayIndex], true);
					}
					else
					{
						_skillElement[index].SetSkillElement(skillOption, _currentPlayerInfo.SkillOptionLevel[skillOption.SkillArrayIndex], false);
					}
				}
			}
		}

		public void OnClickHelpBtn()
		{
			LobbyManager.Instance.HelpMove(HelpType.HeroSkill);
		}
	}
}
