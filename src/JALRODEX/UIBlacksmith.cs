using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The "Blacksmith" scene: a page per FactorState lists its factors (BlacksmithType rows), a factor its
	/// grades, a grade its recipes (Blacksmith rows). A recipe opens UIBlacksmithPopup, whose Create sends
	/// BlacksmithItem (or BlacksmithFreeCostume); the reply comes back to ReceiveCreateItem, which opens
	/// UIBlacksmithCreatePopup with the result.
	/// </summary>
	public class UIBlacksmith : MonoBehaviour
	{
		/// <summary>
		/// The page and result kind; TRBlacksmith.ResultType, the material types and the pages LobbyManager
		/// opens hold these numbers (1 an item, 5 a costume).
		/// </summary>
		public enum FactorState
		{
			Weapon = 1,
			Armor,
			Accessory,
			Jewel,
			Costume
		}

		static UIBlacksmith _instance;

		[SerializeField]
		GameObject _factorGrid = null;
		[SerializeField]
		GameObject _factorPrefab = null;
		[SerializeField]
		GameObject _gradeGrid = null;
		[SerializeField]
		GameObject _gradePrefab = null;
		[SerializeField]
		GameObject _listGrid = null;
		[SerializeField]
		GameObject _listPrefab = null;
		[SerializeField]
		UIBlacksmithPopup _blacksmithPopup = null;
		[SerializeField]
		UIBlacksmithCreatePopup _createPopup = null;
		[SerializeField]
		GameObject _popupAni = null;
		[SerializeField]
		GameObject _fireEffect = null;
		[SerializeField]
		GameObject _lightEffect = null;

		FactorState _mainPageState = FactorState.Weapon;
		UIFactorPrefab _currentFactor;
		int _currentGrade;
		List<UIFactorPrefab> _factors = new List<UIFactorPrefab>();
		List<UIBlacksmithGradePrefab> _grades = new List<UIBlacksmithGradePrefab>();
		List<UIBlacksmithListPrefab> _recipes = new List<UIBlacksmithListPrefab>();

		public static UIBlacksmith Instance { get { return _instance; } }
		public FactorState MainPageState { get { return _mainPageState; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
				_instance = null;
		}

		public void Activate(int page)
		{
			Activate(page, 0, 0);
		}

		/// <summary>
		/// Opens a page (0: the first) on the factor whose item type is factorIndex and the given grade,
		/// each falling back to the first there is.
		/// </summary>
		public void Activate(int page, int grade, int factorIndex)
		{
			gameObject.SetActive(true);
			_blacksmithPopup.gameObject.SetActive(false);
			_createPopup.gameObject.SetActive(false);
			HideFireEffect();
			HideLightEffect();
			_mainPageState = (page == 0) ? FactorState.Weapon : (FactorState)page;
			ListController.Instance.OnCheckDelegate(ListType.BlackSmith);

			Clear(_factors);
			UIFactorPrefab first = null;
			for (int i = 0, count = Tables.Instance.GetTableLength(TableType.BlacksmithType); i < count; i++)
			{
				TRBlacksmithType type = Tables.Instance.GetBlacksmithTypeRow(i);
				if (type.FactorType != (int)_mainPageState)
					continue;

				UIFactorPrefab factor = AppHelper.AddChild(_factorGrid, _factorPrefab).GetComponent<UIFactorPrefab>();
				factor.SetFactorPrefab(type);
				_factors.Add(factor);
				if (first == null || type.BlacksmithItemType == factorIndex)
					first = factor;
			}

			_currentGrade = grade;
			if (first != null)
				ClickedFactorObj(first);
		}

		public void ClickedFactorObj(UIFactorPrefab factor)
		{
			_currentFactor = factor;
			for (int i = 0; i < _factors.Count; i++)
				_factors[i].SetSelectImage(_factors[i] == factor);

			List<int> grades = new List<int>();
			foreach (TRBlacksmith recipe in GetRecipes(0))
			{
				if (!grades.Contains(recipe.ResultGrade))
					grades.Add(recipe.ResultGrade);
			}
			grades.Sort();

			Clear(_grades);
			for (int i = 0; i < grades.Count; i++)
			{
				UIBlacksmithGradePrefab tab = AppHelper.AddChild(_gradeGrid, _gradePrefab).GetComponent<UIBlacksmithGradePrefab>();
				tab.SetGradePrefab(_mainPageState, grades[i]);
				_grades.Add(tab);
			}

			if (grades.Count > 0)
				ClickedGradeObj(grades.Contains(_currentGrade) ? _currentGrade : grades[0]);
		}

		public void ClickedGradeObj(int grade)
		{
			_currentGrade = grade;
			for (int i = 0; i < _grades.Count; i++)
				_grades[i].SetSelectImage(_grades[i].FactorGrade == grade);

			Clear(_recipes);
			foreach (TRBlacksmith recipe in GetRecipes(grade))
			{
				UIBlacksmithListPrefab row = AppHelper.AddChild(_listGrid, _listPrefab).GetComponent<UIBlacksmithListPrefab>();
				row.SetBlacksmithPrefab(recipe);
				_recipes.Add(row);
			}
		}

		public bool IsCostumePage()
		{
			return _mainPageState == FactorState.Costume;
		}

		public void SetBlacksmithPopup(TRBlacksmith blacksmith)
		{
			_blacksmithPopup.gameObject.SetActive(true);
			_blacksmithPopup.SetBlacksmithPopup(blacksmith);
		}

		public void ShowPopupAni()
		{
			_popupAni.SetActive(true);
		}

		/// <summary>
		/// The crafted item or costume is already in the inventory (HttpManager put it there).
		/// </summary>
		public void ReceiveCreateItem(long itemSrl, int itemIndex, int resultType)
		{
			UIIndicator.Instance.Hide();
			_blacksmithPopup.gameObject.SetActive(false);
			_lightEffect.SetActive(true);
			LobbyManager.Instance.TopInfo.TopBlockActive(true);
			_createPopup.ActivateBlacksmithCreate(itemSrl, itemIndex, resultType);
			ClickedGradeObj(_currentGrade);
		}

		public void ShowFireEffect()
		{
			_fireEffect.SetActive(true);
		}

		public void HideFireEffect()
		{
			_fireEffect.SetActive(false);
		}

		public void HideLightEffect()
		{
			_lightEffect.SetActive(false);
		}

		public bool IsBlacksmithPopupActiveSelf()
		{
			return _blacksmithPopup.gameObject.activeSelf;
		}

		public bool IsCreateCompletePopupActiveSelf()
		{
			return _createPopup.gameObject.activeSelf;
		}

		// The tutorial presses these for the player.
		public void InvokeBlacksmithPrefabButton(int index)
		{
			_recipes[index].ClickedBlacksmith();
		}

		public void InvokeBlacksmithPopupCreateButton()
		{
			_blacksmithPopup.CreateBtn.onClick.Invoke();
		}

		public void InvokeBlacksmithPopupExitButton()
		{
			_blacksmithPopup.CloseBtn.onClick.Invoke();
		}

		public void InvokeCreateCompletePopupOkButton()
		{
			_createPopup.OkBtnClicked();
		}

		/// <summary>
		/// Puts the icon of a recipe's result under root: an item with its grade and class, a jewel with its
		/// class, a costume by its icon name.
		/// </summary>
		public static void SetItemIconAndGrade(FactorState type, RectTransform root, int width, int height, int itemIndex, string icon)
		{
			if (type == FactorState.Costume)
			{
				Items.CreateItem(0, width, height, root, true, true, icon).HideItemGrade();
				return;
			}

			UIItem item = Items.CreateItem(itemIndex, width, height, root, true, true);
			if (type == FactorState.Jewel)
				item.HideItemGrade();
			else
				item.ShowItemGrade();
			item.ShowItemClass();
		}

		/// <summary>
		/// The recipes of the current factor, of one grade (0: all).
		/// </summary>
		List<TRBlacksmith> GetRecipes(int grade)
		{
			List<TRBlacksmith> recipes = new List<TRBlacksmith>();
			for (int i = 0, count = Tables.Instance.GetTableLength(TableType.Blacksmith); i < count; i++)
			{
				TRBlacksmith recipe = Tables.Instance.GetBlacksmithRow(i);
				if (recipe.BlacksmithType == _currentFactor.BlacksmithType.BlacksmithItemType && (grade == 0 || recipe.ResultGrade == grade))
					recipes.Add(recipe);
			}
			return recipes;
		}

		static void Clear<T>(List<T> objects) where T : Component
		{
			for (int i = 0; i < objects.Count; i++)
				DestroyImmediate(objects[i].gameObject);
			objects.Clear();
		}
	}
}
