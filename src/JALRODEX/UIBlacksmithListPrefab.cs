/*
 * Fills one row of the blacksmith recipe list from a TRBlacksmith record and opens the creation
 * popup when the row is clicked. SetBlacksmithPrefab sets the font, builds the result icon under
 * _resultItemRoot and writes the name and description. It greys the frame when BlacksmithChecker
 * reports the recipe unavailable, and an owned costume also gets a completion stamp and a disabled
 * button. ClickedBlacksmith starts the popup animation and sound, then after 0.15 seconds
 * CreatePopup passes the record to UIBlacksmith. ResultGrade and the click path read the stored
 * record, so SetBlacksmithPrefab must run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIBlacksmithListPrefab : MonoBehaviour
	{
		//=============================================
		// Const Member variables
		//=============================================
		private const int ResultItemIconSize = 78;
		private const float ItemGradeScale = 0.8f;
		private const float ItemClassScale = 0.8f;

		//=============================================
		// Serialize Member variables
		//=============================================
		[SerializeField] private Image _frame;
		[SerializeField] private Button _button;

		[SerializeField] private Text _itemName;
		[SerializeField] private Text _itemDesc;
		[SerializeField] private Image _completeObj;

		[SerializeField] private RectTransform _resultItemRoot;

		//=============================================
		// Private Member variables
		//=============================================
		private TRBlacksmith _trBlacksmith;
		
		/// <summary>
		/// Offset applied to the class badge inside the result icon.
		/// </summary>
		private readonly Vector2 ItemClassPosition = new Vector2( -26f, 26f );
		
		//=============================================
		// Accessor
		//=============================================
		public int ResultGrade { get { return _trBlacksmith.ResultGrade; } }

		//=============================================
		// Unity Methods
		//=============================================
		void OnDestroy()
		{
			// Removes the icon that SetBlacksmithPrefab created as the root's first child.
			Destroy(_resultItemRoot.GetChild(0).gameObject);
		}

		//=============================================
		// Public Methods
		//=============================================
		/// <summary>
		/// Sets the blacksmith prefab.
		/// </summary>
		/// <param name="blacksmith">Blacksmith.</param>
		public void SetBlacksmithPrefab(TRBlacksmith blacksmith)
		{
			SetFont();
			_trBlacksmith = blacksmith;

			// The active frame is the default; the availability check below replaces it.
			_frame.sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_panel_act_list");
			
			switch((UIBlacksmith.FactorState)_trBlacksmith.ResultType)
			{
				case UIBlacksmith.FactorState.Weapon:
				case UIBlacksmith.FactorState.Armor:
				case UIBlacksmith.FactorState.Accessory:
				{
					// Equipment icons show both grade and class badges; jewels below show only the
					// class badge.
					UIItem item2 = Items.CreateItem(_trBlacksmith.ResultIndex, ResultItemIconSize, ResultItemIconSize, _resultItemRoot, true, true);
					item2.ShowItemGrade();
					item2.SetItemGradeScale( ItemGradeScale );
					item2.ShowItemClass();
					item2.SetClassIconPosition(ItemClassPosition);
					item2.SetClassIconScale(ItemClassScale);
					
					_itemName.text = Tables.Instance.GetItem(_trBlacksmith.ResultIndex).Name;
					_itemDesc.text = Tables.Instance.GetItem(_trBlacksmith.ResultIndex).Desc;

					_completeObj.gameObject.SetActive(false);

					if(!BlacksmithChecker.IsBlacksmithAvailable(_trBlacksmith.Index))
					{
						_frame.sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_panel_nonact_list");
					}
				}
				break;
				
				case UIBlacksmith.FactorState.Jewel:
				{
					UIItem item = Items.CreateItem(_trBlacksmith.ResultIndex, ResultItemIconSize, ResultItemIconSize, _resultItemRoot, true, true);
					item.HideItemGrade();
					item.ShowItemClass();
					item.SetClassIconPosition(ItemClassPosition);
					item.SetClassIconScale(ItemClassScale);

					_itemName.text = Tables.Instance.GetItem(_trBlacksmith.ResultIndex).Name;
					_itemDesc.text = Tables.Instance.GetItem(_trBlacksmith.ResultIndex).Desc;

					_completeObj.gameObject.SetActive(false);

					if(!BlacksmithChecker.IsBlacksmithAvailable(_trBlacksmith.Index))
					{
						_frame.sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_panel_nonact_list");
					}
				}
				break;
				
				case UIBlacksmith.FactorState.Costume:
				{
					TRCostume costume = Tables.Instance.GetCostume(_trBlacksmith.ResultIndex);
					string iconStr = Tables.Instance.GetCostume(_trBlacksmith.ResultIndex).Icon;

					// Costumes have no item index, so the icon is created from index 0 and the
					// costume's icon sprite name, with the grade badge hidden.
					UIItem item = Items.CreateItem(0, ResultItemIconSize, ResultItemIconSize, _resultItemRoot, true, true, iconStr);
					item.HideItemGrade();

					_itemName.text = Tables.Instance.GetString(costume.NameIndex);
					_itemDesc.text = Tables.Instance.GetString(costume.DescIndex);

					if(!BlacksmithChecker.IsBlacksmithAvailable(_trBlacksmith.Index))
					{
						_frame.sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_panel_nonact_list");
					}

					// An owned costume gets a stamp sprite named after the current language's
					// short name, falling back to the _kr sprite when that one does not load; the
					// row's button is then disabled.
					if(Sharing.HasCostume(costume.Index))
					{
						Sprite sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_image_complete_" + LangSettings.GetShortName());
						if(null == sprite)
							sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_image_complete_kr");
						_completeObj.sprite = sprite;
						_completeObj.gameObject.SetActive(true);
						_button.interactable = false;

					}
				}
				break;
			}			
		}

		/// <summary>
		/// Blacksmiths the clicked.
		/// </summary>
		public void ClickedBlacksmith( )
		{
			// The flag is raised for the open animation and cleared again in CreatePopup.
			LobbyManager.Instance.IsFrameAnimating = true;
			
			UIBlacksmith.Instance.ShowPopupAni();
			LobbyManager.Instance.TopInfo.TopBlockActive(true);
			
			SoundManager.Instance.PlaySound(SoundChannel.UI, BlacksmithSound.ITEM_EC_CREATE_INTRO, 0);

			// CreatePopup is called by name, so renaming it breaks this delayed call.
			Invoke("CreatePopup", 0.15f);
		}
		
		/// <summary>
		/// Creates the popup.
		/// </summary>
		private void CreatePopup()
		{
			UIBlacksmith.Instance.SetBlacksmithPopup(_trBlacksmith);
			LobbyManager.Instance.IsFrameAnimating = false;
		}
		
		private void SetFont()
		{
			// Applies the font for the current language to both text fields.
			Font font = ControlTower.Instance.GetFont(LangSettings.Current);
			_itemName.font = font;
			_itemDesc.font = font;
		}
	}
}
