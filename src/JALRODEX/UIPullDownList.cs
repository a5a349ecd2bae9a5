/*
 * A single shared popup that offers either filter or sort choices for a list. Awake loads one
 * localized label sprite per Filters and Sorts value, quitting the app if any is missing, then
 * hides itself and publishes Instance. ShowFilter stores the requesting user, places the panel,
 * and fills the button slots with a type-specific subset through SetFilters or SetSorts, each of
 * which shows only its own group. The button handlers pass the slot position, not the enum value,
 * to the user and close the popup. The getters return label sprites for slots or defaults.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIPullDownList : MonoBehaviour
	{
		/// <summary>
		/// Each Length entry counts the values before it and sizes the arrays, so it must stay
		/// last.
		/// </summary>
		public enum Type
		{
			Player,
			Weapon,
			Item,
			ConsumableItem,

			Length
		}

		/// <summary>
		/// Sprite arrays are indexed by these values, and each value's name is part of its sprite's
		/// resource name, so renaming or reordering changes what is loaded.
		/// </summary>
		private enum Filters
		{
			All,
			Tanker,
			Dealer,
			Healer,
			WeaponBlade,
			WeaponSword,
			WeaponGun,
			WeaponShield,
			WeaponWand,
			WeaponBag,
			Armor,
			Gloves,
			Accessory,
			Shoes,
			Affinity,
			Material,
			Potion,

			Length
		}

		private enum Sorts
		{
			Against1,
			Against2,
			Attribute1,
			Attribute2,
			Grade1,
			Grade2,
			Level1,
			Level2,

			Length
		}


		private static UIPullDownList _instance = null;
		public static UIPullDownList Instance { get { return _instance; } }

		[SerializeField] private RectTransform	_positioner = null;
		/// <summary>
		/// Panel X used when ShowFilter asks for left placement.
		/// </summary>
		[SerializeField] private float			_leftX = -640.0f;
		[SerializeField] private GameObject		_filterParent = null;
		[SerializeField] private GameObject		_sortParent = null;
		[SerializeField] private GameObject[]	_filters = null;
		[SerializeField] private GameObject[]	_sorts = null;
		[SerializeField] private Image[]		_filterTexts = null;
		[SerializeField] private Image[]		_sortTexts = null;

		private Sprite[]				_sortTextSprites = null;
		private Sprite[]				_filterTextSprites = null;

		private IUIPullDownListUser		_user = null;


		private void Awake()
		{
			useGUILayout = false;

			_filterTextSprites = new Sprite[(int)Filters.Length];
			if (_filterTextSprites == null)
			{
				AppHelper.Quit("Failed: _filterTextSprites = new Sprite[" + (int)Filters.Length + "]");
				return;
			}

			string resName =
				Bundles.SpritesPath
				+ ResolutionHelper.Suffix + "/"
				+ Bundles.FilterTexts;

			for (int i = 0; i < (int)Filters.Length; ++i)
			{
				// Sprite names join the enum name and the language short name, e.g. "Tanker_"
				// followed by that short name.
				_filterTextSprites[i] = AppHelper.LoadSprite(resName, ((Filters)i) + "_" + LangSettings.GetShortName());
				if (_filterTextSprites[i] == null)
				{
					AppHelper.Quit();
					return;
				}
			}

			_sortTextSprites = new Sprite[(int)Sorts.Length];
			if (_sortTextSprites == null)
			{
				AppHelper.Quit("Failed: _sortTextSprites = new Sprite[" + (int)Sorts.Length + "]");
				return;
			}

			resName =
				Bundles.SpritesPath
				+ ResolutionHelper.Suffix + "/"
				+ Bundles.SortTexts;

			for (int i = 0; i < (int)Sorts.Length; ++i)
			{
				_sortTextSprites[i] = AppHelper.LoadSprite(resName, ((Sorts)i) + "_" + LangSettings.GetShortName());
				if (_sortTextSprites[i] == null)
				{
					AppHelper.Quit();
					return;
				}
			}

			// Hiding and registering happen only after every sprite loaded, so an early return
			// leaves Instance null.
			gameObject.SetActive(false);

			_instance = this;
		}

		private void OnDestroy()
		{
			_instance = null;
		}

		/// <summary>
		/// Slot i shows filters[i]'s label and any later slots are hidden, so filters must not
		/// outnumber the slots (Weapon passes 7).
		/// </summary>
		private void SetFilters(Filters[] filters)
		{
			_filterParent.SetActive(true);

			int i;
			for (i = 0; i < filters.Length; ++i)
			{
				_filterTexts[i].sprite = _filterTextSprites[(int)filters[i]];
				_filters[i].SetActive(true);
			}
			for (; i < _filters.Length; ++i)
			{
				_filters[i].SetActive(false);
			}

			// Hiding the sort group keeps just one group visible.
			_sortParent.SetActive(false);
		}

		private void SetSorts(Sorts[] sorts)
		{
			_sortParent.SetActive(true);

			int i;
			for (i = 0; i < sorts.Length; ++i)
			{
				_sortTexts[i].sprite = _sortTextSprites[(int)sorts[i]];
				_sorts[i].SetActive(true);
			}
			for (; i < _sorts.Length; ++i)
			{
				_sorts[i].SetActive(false);
			}

			_filterParent.SetActive(false);
		}


		public void ShowFilter(Type type, bool bFilter, bool bLeft, IUIPullDownListUser user)
		{
			_user = user;

			gameObject.SetActive(true);

			// Y is fixed at 50, and only X depends on bLeft.
			_positioner.localPosition = bLeft ? new Vector3(_leftX, 50f, 0.0f) : new Vector3(0.0f, 50f, 0.0f);

			if (type == Type.Player)
			{
				if (bFilter)
				{
					SetFilters(new Filters[]	{
												Filters.All,
												Filters.Tanker,
												Filters.Dealer,
												Filters.Healer,
												});
				}
				else
				{
					// This order fixes which slot means which sort: slot 0 is Level1 here but
					// Grade1 for weapons and items, and that slot index is what OnSort receives.
					SetSorts(new Sorts[]		{
												Sorts.Level1,
												Sorts.Level2,
												Sorts.Attribute1,
												Sorts.Attribute2,
												Sorts.Against1,
												Sorts.Against2,
												});
				}
			}
			else if (type == Type.Weapon)
			{
				if (bFilter)
				{
					SetFilters(new Filters[]	{
												Filters.All,
												Filters.WeaponBlade,
												Filters.WeaponSword,
												Filters.WeaponGun,
												Filters.WeaponShield,
												Filters.WeaponWand,
												Filters.WeaponBag,
												});
				}
				else
				{
					SetSorts(new Sorts[]		{
												Sorts.Grade1,
												Sorts.Grade2,
												Sorts.Level1,
												Sorts.Level2,
												});
				}
			}
			else if (type == Type.Item)
			{
				if (bFilter)
				{
					SetFilters(new Filters[]	{
												Filters.All,
												Filters.Armor,
												Filters.Gloves,
												Filters.Accessory,
												Filters.Shoes,
												});
				}
				else
				{
					SetSorts(new Sorts[]		{
												Sorts.Grade1,
												Sorts.Grade2,
												Sorts.Level1,
												Sorts.Level2,
												});
				}
			}
			else
			{
				// Any type other than Player, Weapon or Item lands here, and only a filter list is
				// built for it.
				if (bFilter)
				{
					SetFilters(new Filters[]	{
												Filters.All,
												Filters.Affinity,
												Filters.Material,
												Filters.Potion,
												});
				}
			}
		}

		/// <summary>
		/// index is the slot position in the last list shown, which the user maps back to its own
		/// meaning.
		/// </summary>
		public void OnFilterButton(int index)
		{
			if (_user != null) _user.OnFilter(index);
			gameObject.SetActive(false);
		}

		public void OnSortButton(int index)
		{
			if (_user != null) _user.OnSort(index);
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Returns whatever sprite the last ShowFilter placed in that slot.
		/// </summary>
		public Sprite GetFilterTextSprite(int index)
		{
			return _filterTexts[index].sprite;
		}

		public Sprite GetFilterBaseTextSprite()
		{
			return _filterTextSprites[(int)Filters.All];
		}

		public Sprite GetSortTextSprite(int index)
		{
			return _sortTexts[index].sprite;
		}

		/// <summary>
		/// Defaults match the first sort slot ShowFilter builds for each type; other types have no
		/// sorts and get null.
		/// </summary>
		public Sprite GetSortBaseTextSprite(Type type)
		{
			if (type == Type.Player)
			{
				return _sortTextSprites[(int)Sorts.Level1];
			}
			else if (type == Type.Weapon || type == Type.Item)
			{
				return _sortTextSprites[(int)Sorts.Grade1];
			}
			else
			{
				return null;
			}
		}
	}
}
