/*
 * Builds one button per main category of the Help table. A click on a category rebuilds its sub
 * item buttons and selects the first one, which fills the title icon and description.
 * _mainItemIndex carries the chosen category into OnSubItemClicked, so a category must be chosen
 * before any sub item. Activate clears the earlier lists first, so reopening the screen does not
 * duplicate buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// The help screen: the Help table's main categories, the sub items of the chosen one, and the chosen sub
	/// item's title icon and text. Opened for a HelpType, it starts on the category of that number (None: the
	/// first one).
	/// </summary>
	public class UIHelp : MonoBehaviour
	{
		[SerializeField]
		private GameObject _mainItemPrefab;
		[SerializeField]
		private RectTransform _mainItemsRoot;
		[SerializeField]
		private GameObject _subItemPrefab;
		[SerializeField]
		private RectTransform _subItemsRoot;
		[SerializeField]
		private Image _subTitleIcon;
		[SerializeField]
		private Text _description;

		private List<UIHelpMainItem> _mainItems = new List<UIHelpMainItem>();
		private List<UIHelpSubItem> _subItems = new List<UIHelpSubItem>();
		private int _mainItemIndex;

		public void Activate(HelpType type)
		{
			Clear();
			List<TRHelp> mains = Tables.Instance.GetHelpArrayMainItems();
			for (int i = 0; i < mains.Count; i++)
			{
				UIHelpMainItem item = AppHelper.AddChild(_mainItemsRoot.gameObject, _mainItemPrefab).GetComponent<UIHelpMainItem>();
				// The index is copied into a local so each listener captures its own category.
				// Capturing i would give every button the loop's final value.
				int index = mains[i].MainItemIndex;
				item.SetIndex(index);
				item.SetText(mains[i].MainItemString);
				item.GetComponent<Button>().onClick.AddListener(() => OnMainItemClicked(index));
				_mainItems.Add(item);
			}

			gameObject.SetActive(true);
			// With no categories, the screen is shown empty and nothing is selected.
			if (mains.Count == 0)
				return;

			int first = mains[0].MainItemIndex;
			// A type with no matching category falls back to the first one. For example, with
			// categories 1, 2 and 3, type 5 opens category 1.
			if (type != HelpType.None && mains.Exists(x => x.MainItemIndex == (int)type))
				first = (int)type;
			OnMainItemClicked(first);
		}

		public void Deactivate()
		{
			Clear();
			gameObject.SetActive(false);
		}

		private void Clear()
		{
			for (int i = 0; i < _mainItems.Count; i++)
				Destroy(_mainItems[i].gameObject);
			_mainItems.Clear();
			ClearSubItems();
		}

		private void ClearSubItems()
		{
			for (int i = 0; i < _subItems.Count; i++)
				Destroy(_subItems[i].gameObject);
			_subItems.Clear();
		}

		public void OnMainItemClicked(int mainItemIndex)
		{
			_mainItemIndex = mainItemIndex;
			for (int i = 0; i < _mainItems.Count; i++)
				_mainItems[i].SetSelectedItem(_mainItems[i].ItemIndex == mainItemIndex);

			ClearSubItems();
			List<TRHelp> subs = Tables.Instance.GetHelpArraySubItems(mainItemIndex);
			for (int i = 0; i < subs.Count; i++)
			{
				UIHelpSubItem item = AppHelper.AddChild(_subItemsRoot.gameObject, _subItemPrefab).GetComponent<UIHelpSubItem>();
				int index = subs[i].SubItemIndex;
				item.SetIndex(index);
				item.SetText(subs[i].SubItemString);
				item.GetComponent<Button>().onClick.AddListener(() => OnSubItemClicked(index));
				_subItems.Add(item);
			}

			// A category with no sub items keeps the previous icon and text, because
			// OnSubItemClicked is not called.
			if (subs.Count > 0)
				OnSubItemClicked(subs[0].SubItemIndex);
		}

		public void OnSubItemClicked(int subItemIndex)
		{
			for (int i = 0; i < _subItems.Count; i++)
				_subItems[i].SetSelectedItem(_subItems[i].ItemIndex == subItemIndex);

			// The row is looked up by the pair of category and sub item, so _mainItemIndex must
			// already hold the current category.
			TRHelp help = Tables.Instance.GetHelp(_mainItemIndex, subItemIndex);
			_subTitleIcon.sprite = AssetBundleLoader.Instance.LoadSprite(help.SubTitleIcon);
			_description.text = Tables.Instance.GetString(help.SubInfoDescString);
		}
	}
}
