/*
 * Shows the result popup for a blacksmith creation, filling name, icon, main status rows, option
 * rows and description from the game tables. ActivateBlacksmithCreate is the single entry point:
 * it localizes fixed labels and branches on the result type to fill, show or hide parts. Inside
 * each branch, AdjustStatusValues toggles the status rows, AdjustOptionInfoPosition stacks the
 * frames into slots and SetStatusValues writes the numbers; ShowItemOptions then fills the option
 * rows. It then schedules the fire effect, shows the popup and clears the lobby's frame-animating
 * flag. OkBtnClicked hides the popup, and OnDisable then removes the result icon built under
 * _resultItemRoot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIBlacksmithCreatePopup : MonoBehaviour
	{
		//=============================================
		// Const Member variables
		//=============================================
		private const int ResultItemWidth = 120;
		/// <summary>
		/// Width and height, in pixels, of the result icon; both are passed to
		/// UIBlacksmith.SetItemIconAndGrade on every open.
		/// </summary>
		private const int ResultItemHeight = 120;

		//=============================================
		// Serialize Member variables
		//=============================================
		[SerializeField] private Text _itemName;
		[SerializeField] private Text _status1Type;
		[SerializeField] private Text _status1Value;
		[SerializeField] private Text _status2Type;
		[SerializeField] private Text _status2Value;
		[SerializeField] private Text _optionTitle;
		[SerializeField] private Text _buttonName;
		[SerializeField] private Text _descTitle;
		[SerializeField] private GameObject _options;
		[SerializeField] private RectTransform _resultItemRoot;
		[SerializeField] private RectTransform _status1Frame;
		[SerializeField] private RectTransform _status2Frame;
		[SerializeField] private RectTransform _optionFrame;
		[SerializeField] private RectTransform _textGroup;

		/// <summary>
		/// Slot markers; AdjustOptionInfoPosition copies their anchoredPosition to the status and
		/// option frames in order, and copies only their y to the matching text labels.
		/// </summary>
		[SerializeField] private RectTransform _status1FramePositionAtItem;
		[SerializeField] private RectTransform _status2FramePositionAtItem;
		[SerializeField] private RectTransform _optionFramePositionAtItem;
		/// <summary>
		/// Anchored positions for the _options block: the first is used when there is one main
		/// effect, the second when there are more.
		/// </summary>
		[SerializeField] private RectTransform _optionsPosition1;
		[SerializeField] private RectTransform _optionsPosition2;
		/// <summary>
		/// Parallel arrays with one entry per option row; ShowItemOptions writes row n of all three
		/// together, so each must be at least as long as the number of options shown.
		/// </summary>
		[SerializeField] private Image[] _optionGradeIcon;
		[SerializeField] private Text[] _optionInfoText;
		[SerializeField] private Text[] _optionValueText;
		
		/// <summary>
		/// Description block, shown only for jewels.
		/// </summary>
		[SerializeField] private GameObject _descObject;
		[SerializeField] private Text _desc;
		/// <summary>
		/// Costume description text, shown only for costumes.
		/// </summary>
		[SerializeField] private Text _costumeDesc;

		//=============================================
		// Unity Methods
		//=============================================
		void OnDisable()
		{
			// Removes the result icon whenever the popup is hidden, including by OkBtnClicked, so
			// the next open starts with an empty icon root.
			ClearResultItem();
		}

		//=============================================
		// Public Methods
		//=============================================
		/// <summary>
		/// 팝업을 띄움
		/// </summary>
		public void ActivateBlacksmithCreate(long itemSrl, int itemIndex, int itemType)
		{
			// Runs first so that the costume branch can replace the option title this call sets.
			LocalizingText();

			// itemType holds a UIBlacksmith.FactorState value; a value outside the handled cases
			// skips all filling but still runs the option, timer and show steps below.
			switch((UIBlacksmith.FactorState)itemType)
			{
				case UIBlacksmith.FactorState.Costume:
					{
						_descObject.SetActive(false);

						// Costumes title the option area with the material-option string instead
						// of the main-option string set in LocalizingText.
						_optionTitle.text = Tables.Instance.GetString((int)StringIndex.CreateMaterial_Option);
						_options.SetActive(true);
						_costumeDesc.gameObject.SetActive(true);
						_textGroup.gameObject.SetActive(true);
						// Costumes come from the costume table and carry string indices, so their
						// name and description are looked up through GetString.
						TRCostume costume = Tables.Instance.GetCostume(itemIndex);
						_costumeDesc.text = Tables.Instance.GetString(costume.DescIndex);
						_itemName.text = Tables.Instance.GetString(costume.NameIndex);

						// Clears the previous icon before a new one is added under
						// _resultItemRoot.
						ClearResultItem();
						// Costumes pass item index 0 together with their icon name, so the icon is
						// built from the sprite name rather than from an item record.
						UIBlacksmith.SetItemIconAndGrade((UIBlacksmith.FactorState)itemType, _resultItemRoot, ResultItemWidth, ResultItemHeight, 0, costume.Icon);
						AdjustStatusValues((UIBlacksmith.FactorState)itemType, costume.MainEffects.Length);
						AdjustOptionInfoPosition(costume.MainEffects.Length, true);
						SetStatusValues(costume.MainEffects);
					}
					break;

				case UIBlacksmith.FactorState.Jewel:
					{
						// Jewels show the description block instead of the status and option
						// areas.
						_descObject.SetActive(true);
						_options.SetActive(false);
						_costumeDesc.gameObject.SetActive(false);
						_textGroup.gameObject.SetActive(false);

						// Jewels are read from the item table and cast to TRItem for their name,
						// description and main effects.
						TRItemFoundation foundation = Tables.Instance.GetItem(itemIndex);
						var jewel = foundation as TRItem;
						_desc.text = jewel.Desc;
						_itemName.text = jewel.Name;

						ClearResultItem();
						UIBlacksmith.SetItemIconAndGrade((UIBlacksmith.FactorState)itemType, _resultItemRoot, ResultItemWidth, ResultItemHeight, jewel.Index, string.Empty);
						// For jewels every status row and the option frame are hidden and
						// SetStatusValues is not called, so the effect count here only affects
						// frame positions.
						AdjustStatusValues((UIBlacksmith.FactorState)itemType, jewel.MainEffects.Length);
						AdjustOptionInfoPosition(jewel.MainEffects.Length, true);
					}
					break;

				case UIBlacksmith.FactorState.Weapon:
				case UIBlacksmith.FactorState.Armor:
				case UIBlacksmith.FactorState.Accessory:
					{
						// Equipment uses the status rows and the option area but neither
						// description.
						_descObject.SetActive(false);

						_optionTitle.text = Tables.Instance.GetString((int)StringIndex.RainbowWeapon_MainOption);
						_options.SetActive(true);
						_costumeDesc.gameObject.SetActive(false);

						_textGroup.gameObject.SetActive(true);

						TRItemFoundation foundation = Tables.Instance.GetItem(itemIndex);
						var item = foundation as TRItem;
						_itemName.text = item.Name;

						ClearResultItem();
						UIBlacksmith.SetItemIconAndGrade((UIBlacksmith.FactorState)itemType, _resultItemRoot, ResultItemWidth, ResultItemHeight, item.Index, string.Empty);
						AdjustStatusValues((UIBlacksmith.FactorState)itemType, item.MainEffects.Length);
						AdjustOptionInfoPosition(item.MainEffects.Length, true);
						SetStatusValues(item.MainEffects);
					}
					break;
			}

			// Runs for every type; for costumes it only clears the option rows.
			ShowItemOptions(itemSrl, itemIndex, itemType);

			// InvokeFunc is called by name after 1.3 seconds, so renaming it breaks this delayed
			// call.
			Invoke("InvokeFunc", 1.3f);

			gameObject.SetActive(true);

			// Releases the flag that UIBlacksmithListPrefab.ClickedBlacksmith raises while the
			// open animation plays.
			LobbyManager.Instance.IsFrameAnimating = false;
		}

		/// <summary>
		/// 결과 타입에 따라 스테이터스를 조정함
		/// </summary>
		private void AdjustStatusValues(UIBlacksmith.FactorState resultType, int mainEffectLength)
		{
			// Decides which of the two status rows and the option title and frame are visible,
			// before the values are written.
			switch(resultType)
			{
				case UIBlacksmith.FactorState.Weapon:
				case UIBlacksmith.FactorState.Armor:
				case UIBlacksmith.FactorState.Accessory:
				case UIBlacksmith.FactorState.Costume:
					// Exactly one effect shows only row 1; any other count, including zero or more
					// than two, shows both rows.
					if(mainEffectLength == 1)
					{
						_status1Frame.gameObject.SetActive(true);
						_status1Type.gameObject.SetActive(true);
						_status1Value.gameObject.SetActive(true);
						_status2Frame.gameObject.SetActive(false);
						_status2Type.gameObject.SetActive(false);
						_status2Value.gameObject.SetActive(false);
						_optionFrame.gameObject.SetActive(true);
						_optionTitle.gameObject.SetActive(true);
					}
					else
					{
						_status1Frame.gameObject.SetActive(true);
						_status1Type.gameObject.SetActive(true);
						_status1Value.gameObject.SetActive(true);
						_status2Frame.gameObject.SetActive(true);
						_status2Type.gameObject.SetActive(true);
						_status2Value.gameObject.SetActive(true);
						_optionFrame.gameObject.SetActive(true);
						_optionTitle.gameObject.SetActive(true);
					}
					break;

				// Jewels hide both status rows as well as the option title and frame.
				case UIBlacksmith.FactorState.Jewel:
					_status1Frame.gameObject.SetActive(false);
					_status1Type.gameObject.SetActive(false);
					_status1Value.gameObject.SetActive(false);
					_status2Frame.gameObject.SetActive(false);
					_status2Type.gameObject.SetActive(false);
					_status2Value.gameObject.SetActive(false);
					_optionFrame.gameObject.SetActive(false);
					_optionTitle.gameObject.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// 각 스테이터스 값을 세팅
		/// </summary>
		/// <param name='mainEffects'>
		/// Main effects.
		/// </param>
		private void SetStatusValues(ItemMainEffect[] mainEffects)
		{
			// Only the first two effects are displayed, in rows 1 and 2; any further entries are
			// looped over but not shown.
			for(int i = 0; i < mainEffects.Length; i++)
			{
				ItemMainEffect effect = mainEffects[i];

				if(i == 0)
				{
					switch(effect.Type)
					{
						case StatusType.Hitpoint:
						case StatusType.Attack:
						case StatusType.Defense:
							// Flat stats are truncated to an integer, e.g. a Base of 152.7 shows
							// as 152.
							_status1Value.text = ((int)effect.Base).ToString();
							break;
						case StatusType.CriticalProb:
							// Critical chance is stored as a fraction; e.g. 0.155 becomes 15.5, is
							// truncated to 15 and shows as 15%.
							int percent = (int)(effect.Base * 100f);
							_status1Value.text = percent.ToString() + "%";
							break;
					}

					// Set for every type; a type not listed in GetStatusString gets an empty
					// label, and its value text is not written.
					_status1Type.text = GetStatusString(effect.Type);
				}
				else if(i == 1)
				{
					// Row 2 follows the same formatting rules as row 1.
					switch(effect.Type)
					{
						case StatusType.Hitpoint:
						case StatusType.Attack:
						case StatusType.Defense:
							_status2Value.text = ((int)effect.Base).ToString();
							break;
						case StatusType.CriticalProb:
							int percent = (int)(effect.Base * 100f);
							_status2Value.text = percent.ToString() + "%";
							break;
					}
					
					_status2Type.text = GetStatusString(effect.Type);
				}
			}
		}

		/// <summary>
		/// Destroys every child of the result root; because Object.Destroy is deferred to the end
		/// of the frame, childCount stays fixed while the loop runs. Returns at once when no root
		/// is assigned.
		/// </summary>
		private void ClearResultItem()
		{
			if(null == _resultItemRoot)
				return;

			for(int i = 0; i < _resultItemRoot.childCount; i++)
			{
				Object.Destroy(_resultItemRoot.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// Maps a status type to a short fixed label that is not taken from the string table;
		/// unlisted types give an empty string.
		/// </summary>
		private string GetStatusString(StatusType statusType)
		{
			switch(statusType)
			{
				case StatusType.Hitpoint:
					return "HP";

				case StatusType.Attack:
					return "ATK";

				case StatusType.Defense:
					return "DEF";

				case StatusType.CriticalProb:
					return "CRI";
			}

			return string.Empty;
		}

		/// <summary>
		/// 텍스트 로컬라이징
		/// </summary>
		private void LocalizingText()
		{
			_buttonName.text = Tables.Instance.GetString((int)StringIndex.UI_Button_OK);
			_optionTitle.text = Tables.Instance.GetString((int)StringIndex.RainbowWeapon_MainOption);
			_descTitle.text = Tables.Instance.GetString((int)StringIndex.CreateMaterial_Option);
		}

		/// <summary>
		/// 주머니에서 창으로 오는 타이밍에 맞는 이펙트 호출
		/// </summary>
		void InvokeFunc()
		{
			// Skips the fire effect if the popup was hidden during the 1.3 second delay.
			if(gameObject.activeSelf)
				UIBlacksmith.Instance.ShowFireEffect();
		}

		/// <summary>
		/// 아이템 옵션을 보여줌
		/// </summary>
		private void ShowItemOptions(long itemSrl, int itemIndex, int itemType)
		{
			// All rows are reset first, so rows left over from a previous item stay empty and
			// without an icon.
			for(int i = 0; i < _optionGradeIcon.Length; i++)
			{
				_optionGradeIcon[i].gameObject.SetActive(false);
			}
			
			for(int i = 0; i < _optionInfoText.Length; i++)
			{
				_optionInfoText[i].text = string.Empty;
			}

			for(int i = 0; i < _optionValueText.Length; i++)
			{
				_optionValueText[i].text = string.Empty;
			}

			switch((UIBlacksmith.FactorState)itemType)
			{
				// Costumes show no option rows.
				case UIBlacksmith.FactorState.Costume:
					break;

				default:
					{
						// Counts only options that resolve to a table entry, so the shown rows are
						// packed without gaps: if option 0 is missing and option 1 exists, option
						// 1 fills row 0.
						int trueCount = 0;
						TRItem item = Tables.Instance.GetItem(itemIndex) as TRItem;
						for(int i = 0; i < item.ItemOptionCount; i++)
						{
							// The option index for slot i is resolved from the item's serial and
							// its template index.
							int optionIndex = Items.Instance.GetItemOptionIndex(itemSrl, item.Index, i, item);
							TRItemOption option = Tables.Instance.GetItemOption(optionIndex);
							if(null == option)
								continue;

							string optionInfoStr = Tables.Instance.GetString(option.NameIndex);
							string optionStr = Items.Instance.GetItemOptionString(itemSrl, item.Index, i, option);

							// Name and value are both wrapped in the markup for the option's
							// grade, and that grade's icon is shown for the row.
							_optionInfoText[trueCount].text = Items.GetMarkupItemGradeString(option.Grade, optionInfoStr.ToString());
							_optionValueText[trueCount].text = Items.GetMarkupItemGradeString(option.Grade, optionStr.ToString());
							_optionGradeIcon[trueCount].sprite = Items.GetItemGradeIcon(option.Grade);
							_optionGradeIcon[trueCount].gameObject.SetActive(true);

							trueCount++;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Places frames into the _...PositionAtItem slots in order, with cnt as the next free
		/// slot. With one effect, status 1 goes to slot 0, _options to _optionsPosition1 and the
		/// option frame to slot 1. With two or more, status 1 and 2 go to slots 0 and 1, _options
		/// to _optionsPosition2 and the option frame to slot 2. With zero, only the option frame
		/// moves, to slot 0.
		/// </summary>
		public void AdjustOptionInfoPosition(int effectLength, bool hasOption)
		{
			RectTransform[] setPositions = {
				_status1FramePositionAtItem,
				_status2FramePositionAtItem,
				_optionFramePositionAtItem
			};

			RectTransform status1TypeRect = _status1Type.GetComponent<RectTransform>();
			RectTransform status2TypeRect = _status2Type.GetComponent<RectTransform>();
			RectTransform status1ValueRect = _status1Value.GetComponent<RectTransform>();
			RectTransform status2ValueRect = _status2Value.GetComponent<RectTransform>();

			RectTransform optionTitleRect = _optionTitle.GetComponent<RectTransform>();


			int cnt = 0;
			if(effectLength == 1)
			{

				_status1Frame.anchoredPosition = setPositions[cnt].anchoredPosition;
				// Text labels keep their own x and take only the slot's y, so they line up with
				// their frame.
				status1TypeRect.anchoredPosition = new Vector2(status1TypeRect.anchoredPosition.x,
				                                                          setPositions[cnt].anchoredPosition.y);
				status1ValueRect.anchoredPosition = new Vector2(status1ValueRect.anchoredPosition.x,
				                                                 setPositions[cnt].anchoredPosition.y);
				cnt++;

				
				_options.GetComponent<RectTransform>().anchoredPosition = _optionsPosition1.anchoredPosition;
				
			}

			else if(effectLength > 1)
			{

				_status1Frame.anchoredPosition = setPositions[cnt].anchoredPosition;
				status1TypeRect.anchoredPosition = new Vector2(status1TypeRect.anchoredPosition.x,
				                                                               setPositions[cnt].anchoredPosition.y);
				status1ValueRect.anchoredPosition = new Vector2(status1ValueRect.anchoredPosition.x,
				                                                   setPositions[cnt].anchoredPosition.y);
				cnt++;

				_status2Frame.anchoredPosition = setPositions[cnt].anchoredPosition;
				status2TypeRect.anchoredPosition = new Vector2(status2TypeRect.anchoredPosition.x,
				                                                               setPositions[cnt].anchoredPosition.y);
				status2ValueRect.anchoredPosition = new Vector2(status2ValueRect.anchoredPosition.x,
				                                                 setPositions[cnt].anchoredPosition.y);
				
				cnt++;

				_options.GetComponent<RectTransform>().anchoredPosition = _optionsPosition2.anchoredPosition;

			}

			// When hasOption is false, the option frame and title stay where they were.
			if(hasOption)
			{
				_optionFrame.anchoredPosition = setPositions[cnt].anchoredPosition;
				optionTitleRect.anchoredPosition = new Vector2(optionTitleRect.anchoredPosition.x,
				                                                       setPositions[cnt].anchoredPosition.y);
			}

		}

		/// <summary>
		/// 확인 버튼을 눌렀을 때
		/// </summary>
		public void OkBtnClicked()
		{
			// Restores the lobby top bar that ClickedBlacksmith blocked and stops both blacksmith
			// effects, then hides the popup, which triggers OnDisable to clear the result icon.
			LobbyManager.Instance.TopInfo.Show(true);
			LobbyManager.Instance.TopInfo.TopBlockActive(false);

			UIBlacksmith.Instance.HideFireEffect();
			UIBlacksmith.Instance.HideLightEffect();
			LobbyManager.Instance.TopInfo.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
	}
}
