/*
 * Implements a vertical grid scroll that recycles a fixed pool of item objects. SetScroll builds
 * maxRow × maxCacheLine pooled items, sizes the content and lays out the first lines. Update
 * watches the content's anchored position and, when it crosses a line boundary, recomputes the
 * first visible line. SetItems then moves the pooled items onto the lines starting there, gives
 * each its data index and calls the item callback. ScrollTestItem is a pooled item that shows its
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScrollTestItem : UISmartScrollItem
{
	[SerializeField]
	private Text _text;

	public void Set(int index)
	{
		_text.text = index.ToString();
	}
}
public class UISmartScrollItem : MonoBehaviour
{
	protected int _index;

	protected RectTransform _transform;

	public int Index
	{
		get
		{
			return _index;
		}
	}

	protected void Awake()
	{
		base.useGUILayout = false;
		_transform = GetComponent<RectTransform>();
	}

	protected void OnDestroy()
	{
		_transform = null;
	}

	public void Initialize(Transform parent)
	{
		_transform.SetParent(parent);
		// SetParent keeps world scale by default, so the local scale is reset; items stay hidden
		// until SetItems places them.
		_transform.localScale = Vector3.one;
		base.gameObject.SetActive(false);
	}

	public void SetSmartScrollItem(int index, Vector3 position)
	{
		_index = index;
		// anchoredPosition is a Vector2, so the z of position is dropped.
		_transform.anchoredPosition = position;
	}
}
public class UISmartVertScroll : MonoBehaviour
{
	[SerializeField]
	private ScrollRect _scrollRect;

	[SerializeField]
	private float _itemWidth;

	[SerializeField]
	private float _itemHeight;

	/// <summary>
	/// Number of items placed across one line before SetItems wraps to the next.
	/// </summary>
	[SerializeField]
	private int _maxRow;

	/// <summary>
	/// Lines of pooled items; the pool holds _maxRow × _maxCacheLine objects.
	/// </summary>
	[SerializeField]
	private int _maxCacheLine;

	private Vector2 _lastPosition;

	private int _currentFirstLine;

	private int _itemCount;

	/// <summary>
	/// Highest first line allowed while scrolling down, so the pool's last line does not run past
	/// the data.
	/// </summary>
	private int _maxFirstLine;

	private List<UISmartScrollItem> _caches;

	private OnSetItemDelegate OnSetItem;

	[SerializeField]
	protected RectTransform _contentTransform;

	public float ItemWidth
	{
		get
		{
			return _itemWidth;
		}
	}

	public float ItemHeight
	{
		get
		{
			return _itemHeight;
		}
	}

	public int ItemCount
	{
		get
		{
			return _itemCount;
		}
		set
		{
			_itemCount = value;
			// This ceiling division needs _maxRow set first, which SetScroll does through SetView:
			// 29 items at 3 per line give 10 lines, and 3 cached lines give a maximum first line
			// of 7; fewer lines than the cache give 0.
			int lineCount = value / _maxRow + ((value % _maxRow > 0) ? 1 : 0);
			_maxFirstLine = lineCount - _maxCacheLine;
			_maxFirstLine = ((_maxFirstLine >= 0) ? _maxFirstLine : 0);
		}
	}

	public List<UISmartScrollItem> Caches
	{
		get
		{
			return _caches;
		}
	}

	protected void Awake()
	{
		base.useGUILayout = false;
		// Baseline position, so the first Update does not see movement.
		_lastPosition = _contentTransform.anchoredPosition;
	}

	protected void Update()
	{
		if (_caches == null)
		{
			return;
		}
		Vector2 anchoredPosition = _contentTransform.anchoredPosition;
		if (!(_lastPosition == anchoredPosition))
		{
			// A rising y means the content moved up, revealing later items; the first line
			// advances once y passes the top of the next line.
			if (_lastPosition.y < anchoredPosition.y && _currentFirstLine < _maxFirstLine)
			{
				float nextLineY = (_currentFirstLine + 1) * _itemHeight;
				if (anchoredPosition.y > nextLineY)
				{
					CalcFirstLine(anchoredPosition.y);
					SetItems();
				}
			}
			else if (_currentFirstLine > 0)
			{
				// When moving back, or when held at the last first line, the first line drops once
				// y falls below the top of the current first line.
				float firstLineY = _currentFirstLine * _itemHeight;
				if (anchoredPosition.y < firstLineY)
				{
					CalcFirstLine(anchoredPosition.y);
					SetItems();
				}
			}
			_lastPosition = anchoredPosition;
		}
	}

	private void OnDestroy()
	{
		if (_caches != null)
		{
			for (int i = 0; i < _caches.Count; i++)
			{
				Object.DestroyImmediate(_caches[i].gameObject);
			}
			_caches.Clear();
			_caches = null;
		}
	}

	private void CalcFirstLine(float y)
	{
		_currentFirstLine = (int)(y / _itemHeight);
	}

	private void SetItems()
	{
		int itemIndex = _currentFirstLine * _maxRow;
		int column = 0;
		Vector2 position = new Vector2(0f, _currentFirstLine * (0f - _itemHeight));
		int i = 0;
		for (int count = _caches.Count; i < count && itemIndex < _itemCount; i++)
		{
			UISmartScrollItem item = _caches[i];
			item.SetSmartScrollItem(itemIndex, position);
			column++;
			if (column >= _maxRow)
			{
				position.x = 0f;
				position.y -= _itemHeight;
				column = 0;
			}
			else
			{
				position.x += _itemWidth;
			}
			// The callback runs after the index and position are set and before activation, so it
			// can read Index.
			if (OnSetItem != null)
			{
				OnSetItem(item);
			}
			item.gameObject.SetActive(true);
			itemIndex++;
		}
		for (; i < _caches.Count; i++)
		{
			_caches[i].gameObject.SetActive(false);
		}
	}

	public void SetScroll<T>(float itemWidth, float itemHeight, int maxRow, int maxCacheLine, int itemCount, GameObject itemPrefab, OnSetItemDelegate onSetItemCallback) where T : Component
	{
		// Halts scroll inertia before the content is reset to the top.
		_scrollRect.StopMovement();
		GameObject go;
		if (_caches == null)
		{
			_caches = new List<UISmartScrollItem>();
			if (_caches == null)
			{
				AppHelper.Quit("Failed: _caches = new List<UISmartScrollItem>()");
				return;
			}
		}
		else
		{
			// A repeated call destroys the old pool at once so it is rebuilt from itemPrefab.
			for (int i = 0; i < _caches.Count; i++)
			{
				Object.DestroyImmediate(_caches[i].gameObject);
			}
			_caches.Clear();
		}
		int cacheCount = maxRow * maxCacheLine;
		for (int j = 0; j < cacheCount; j++)
		{
			go = Object.Instantiate(itemPrefab) as GameObject;
			if (go == null)
			{
				AppHelper.Quit("Failed: go = Instantiate(" + itemPrefab.name + ") as GameObject");
				return;
			}
			// T is looked up on the instance and then cast; a T that is not a UISmartScrollItem
			// yields null and quits.
			UISmartScrollItem item = go.GetComponent<T>() as UISmartScrollItem;
			if (item == null)
			{
				AppHelper.Quit("Failed: item = go.GetComponent<" + typeof(T).ToString() + ">() as UISmartScrollItem");
				return;
			}
			item.Initialize(_contentTransform);
			_caches.Add(item);
		}
		SetItemSize(itemWidth, itemHeight);
		// SetView must run before ItemCount, whose setter divides by _maxRow.
		SetView(maxRow, maxCacheLine);
		ItemCount = itemCount;
		OnSetItem = onSetItemCallback;
		int lineCount = itemCount / maxRow + ((itemCount % maxRow > 0) ? 1 : 0);
		_contentTransform.anchoredPosition = Vector2.zero;
		// The content height covers all lines, for example 218 × 10 = 2180 for 29 items at 3 per
		// line; the width is itemWidth × maxRow.
		_contentTransform.sizeDelta = new Vector2(itemWidth * maxRow, itemHeight * lineCount);
		_currentFirstLine = 0;
		base.enabled = true;
		SetItems();
	}

	public void SetItemSize(float width, float height)
	{
		_itemWidth = width;
		_itemHeight = height;
	}

	public void SetView(int maxRow, int maxCacheLine)
	{
		_maxRow = maxRow;
		_maxCacheLine = maxCacheLine;
	}

	public void Disable()
	{
		if (_caches != null)
		{
			for (int i = 0; i < _caches.Count; i++)
			{
				_caches[i].gameObject.SetActive(false);
			}
		}
		// Stops Update from moving items; SetScroll enables the component again.
		base.enabled = false;
	}
}
