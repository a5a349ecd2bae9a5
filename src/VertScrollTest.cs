/*
 * Fills a test list with the numbers 0 to 28 and shows them in a UISmartVertScroll, whose callback
 * labels each recycled item with its data index.
 */
using System.Collections.Generic;
using UnityEngine;

public class VertScrollTest : MonoBehaviour
{
	[SerializeField]
	private UISmartVertScroll _scroll;

	[SerializeField]
	private GameObject _prefab;

	private List<int> _items;

	private void Awake()
	{
		_items = new List<int>();
		if (_items == null)
		{
			AppHelper.Quit("Failed: _items = new List<int>()");
			return;
		}
		for (int i = 0; i < 29; i++)
		{
			_items.Add(i);
		}
		// Cells of 168 × 218, 3 per line with 3 cached lines, give 9 pooled objects for 10 lines
		// of content.
		_scroll.SetScroll<ScrollTestItem>(168f, 218f, 3, 3, _items.Count, _prefab, OnSetItem);
	}

	private void OnSetItem(UISmartScrollItem item)
	{
		ScrollTestItem scrollTestItem = item as ScrollTestItem;
		scrollTestItem.Set(item.Index);
	}
}
