/*
 * Drives one grade tab in the blacksmith menu. SetGradePrefab stores the type and grade and
 * toggles the star, jewel and costume visuals for that type. SetSelectImage and SetTabSprite swap
 * the tab background, and ClickedGrade reports the stored grade to UIBlacksmith. SetGradePrefab
 * must run before a click, or the reported grade is 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIBlacksmithGradePrefab : MonoBehaviour
	{
		//=============================================
		// Serialize Member variables
		//=============================================
		[SerializeField] private Image _tabImage;
		[SerializeField] private GameObject _gradeObj;
		[SerializeField] private GameObject _jewelObj;
		[SerializeField] private Image _costumeImg;
		[SerializeField] private GameObject _starImg;
		[SerializeField] private Text _gradeText;
		[SerializeField] private GameObject _sevenStar;
		//=============================================
		// Private Member variables
		//=============================================
		private UIBlacksmith.FactorState _factorType;
		private int _factorGrade;

		//=============================================
		// Accessor
		//=============================================
		public int FactorGrade { get { return _factorGrade; } }

		//=============================================
		// Public Methods
		//=============================================
		/// <summary>
		/// type에 따라 프리팹 그림을 설정
		/// </summary>
		public void SetGradePrefab(UIBlacksmith.FactorState type, int grade, bool doesGradeUse = true)
		{
			_factorType = type;
			_factorGrade = grade;

			switch(type)
			{
				case UIBlacksmith.FactorState.Weapon:
				case UIBlacksmith.FactorState.Armor:
				case UIBlacksmith.FactorState.Accessory:
					{
						_costumeImg.gameObject.SetActive(false);
						_jewelObj.gameObject.SetActive(false);

						if(doesGradeUse)
						{
							// Grade 7 hides the regular star and the grade text; this branch does
							// not change _sevenStar.
							if(grade == 7)
							{
								_starImg.SetActive(false);
								_gradeText.gameObject.SetActive(false);
							}
							else
							{			
								_starImg.SetActive(true);
								// The sprite name is built from the grade, e.g. grade 3 loads
								// itemdeco_icon_star_right_3; SetNativeSize then resizes the image
								// to that sprite.
								_starImg.GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("itemdeco_icon_star_right_" + grade);
								_starImg.GetComponent<Image>().SetNativeSize();

								_sevenStar.SetActive(false);
								_gradeText.gameObject.SetActive(false);
							}
						}
						else
						{
							// With doesGradeUse false both star images are hidden, and the grade
							// text is left as it was.
							_starImg.SetActive(false);
							_sevenStar.SetActive(false);
						}		
					}					
					break;
				case UIBlacksmith.FactorState.Jewel:
					{
						// Jewels hide the grade object and the costume image but leave _jewelObj's
						// state unchanged; the star handling matches the equipment case.
						_costumeImg.gameObject.SetActive(false);
						_gradeObj.SetActive(false);

						if(doesGradeUse)
						{
							if(grade == 7)
							{
								_starImg.SetActive(false);
								_gradeText.gameObject.SetActive(false);
							}
							else
							{
								_starImg.SetActive(true);
								_starImg.GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("itemdeco_icon_star_right_" + grade);
								_starImg.GetComponent<Image>().SetNativeSize();

								_sevenStar.SetActive(false);
								_gradeText.gameObject.SetActive(false);
							}
						}
						else
						{
							_starImg.SetActive(false);
							_sevenStar.SetActive(false);
						}	
					}
					break;
				case UIBlacksmith.FactorState.Costume:
					{
						_gradeObj.SetActive(false);
						_jewelObj.gameObject.SetActive(false);

						// Costumes ignore doesGradeUse: grade 1 shows the sword icon, grade 2 the
						// shield icon, and any other grade keeps the current sprite.
						if(grade == 1)
						{
							_costumeImg.sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_icon_menu_costume_sword");
						}
						else if(grade == 2)
						{
							_costumeImg.sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_icon_menu_costume_shield");
						}
					}
					break;
			}
		}

		/// <summary>
		/// 액티브 되면 액티브 버튼 그림으로 바꿈
		/// </summary>
		public void SetSelectImage(bool isActive)
		{
			// Loads the active or inactive tab background by a fixed sprite name.
			if(isActive)
				_tabImage.sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_menu_act_right");
			else
				_tabImage.sprite = AssetBundleLoader.Instance.LoadSprite("blacksmith_menu_nonact_right");
		}

		/// <summary>
		/// 각각 프리팹을 클릭했을 때 그 타입에 맞게 그림 설정
		/// </summary>
		public void ClickedGrade()
		{
			UIBlacksmith.Instance.ClickedGradeObj(_factorGrade);
		}

		/// <summary>
		/// 강화 탭에서 나갈 때와 같이 탭을 원상태로 돌릴 때에 호출
		/// </summary>
		/// <param name="sprite">Sprite.</param>
		public void SetTabSprite(Sprite sprite)
		{
			// Assigns a sprite supplied by the caller directly instead of loading one by name.
			_tabImage.sprite = sprite;
		}
	}
}
