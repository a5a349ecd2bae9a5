/*
 * Builds and queries shop rows. TRShopAdapter turns the server shop list into TRShop rows through
 * ConvertData. Read(TRFoundation) copies another TRShop and parses its '+'-separated event type
 * and value strings into arrays. IsHide then uses those parsed event types and the event dates to
 * decide whether an item is hidden. The two static checks accept only the listed shop categories
 * and goods types.
 */
using System;
using UnityEngine;

public static class TRShopAdapter
{
	/// <summary>
	/// Works like the quest adapter: a cast with as, then one TRShop per ShopInfo entry in order,
	/// each filled by ConvertData. An empty ShopInfo gives an empty array.
	/// </summary>
	public static TRFoundation[] CreateTRShop(JALRODEX.ServerTable _info)
	{
		JALRODEX.ServerTableShop _ServerShopTable = (_info as JALRODEX.ServerTableShop);

		if (_ServerShopTable.ShopInfo.Length == 0) {
		}
        TRShop[] _shopList = new TRShop[_ServerShopTable.ShopInfo.Length];

		for (int l = 0; l < _shopList.Length; l++)
		{
			_shopList[l] = new TRShop();
			_shopList[l].ConvertData(_ServerShopTable.ShopInfo[l]);
			
		}

		return _shopList;
	}
}


//상점
public class TRShop : TRFoundation
{
	private int _categoryIndex;
	private int _orderNumber;
	private int _itemName;
	private string _itemPath;
	private int _itemDesc;  
	private int _resType;
	private int _resValue;
	private int _itemCount;
	private int _resultType;
	private int _resultValue;
	/// <summary>
	/// The event type and value kept as their original '+'-separated strings; the parsed arrays
	/// below are built from them.
	/// </summary>
	private string _stringEventType;
	private string _stringEventValue;
	private DateTime _eventStartDate;  
	private DateTime _eventEndDate;
	private int _eventFlag;
	private int _status;

	//신규 데이터에서는 EventType이 여러개 일수 있다. 우선은 Array 로 구분한다.
	private int[] _eventType;
	private string[] _eventValue;

	public TRShop()
	{
	}

	public int CategoryIndex { get { return _categoryIndex; } }

	public int OrderNumber { get { return _orderNumber; } }
	
	public string ItemName { get { return Tables.Instance.GetString(_itemName); } }

	public int ItemNameIndex { get { return _itemName; } }

	public string ItemPath { get { return _itemPath; } }

	public string ItemDesc { get { return Tables.Instance.GetString(_itemDesc); } }

	public int ItemDescIndex { get { return _itemDesc; } }

	public int ResType { get { return _resType; } }

	public int ResValue { get { return _resValue; } }

	public int ItemCount { get { return _itemCount; } }

	public int ResultType { get { return _resultType; } }

	public int ResultValue { get { return _resultValue; } }

	public int[] EventType { get { return _eventType; } }

	public string StringEventType { get { return _stringEventType; } }

	public string[] EventValue { get { return _eventValue; } }

	public string StringEventValue { get { return _stringEventValue; } }

	public DateTime EventStartDate { get { return _eventStartDate; } }
	public DateTime EventEndDate { get { return _eventEndDate; } }
	
	public int EventFlag { get { return _eventFlag; } }
	public int Status { get { return _status; } }

	/// <summary>
	/// Walks the event types in order. A 5 shows the item and a -1 hides it. For any other value,
	/// the item is hidden if JALRODEX.TimeHelper.Now is before EventStartDate or after
	/// EventEndDate; otherwise the next entry is checked, and the result is false when no entries
	/// are left. Examples: [5, -1] gives false; [-1, 5] gives true; [3, -1] within its dates gives
	/// true at the second entry; [3] with a future start date gives true.
	/// </summary>
	public bool IsHide()
	{
		for( int i=0; i<_eventType.Length; ++i )
		{
			//수동 표시
			if (EventType[i] == 5) {
				return false;
			}
			//숨김 처리
			if (EventType[i] == -1) {
				return true;
			}
			//오픈 날짜 이전
			if (EventStartDate > JALRODEX.TimeHelper.Now) {
				return true;
			}
			//종료 날짜 지남
			if (EventEndDate < JALRODEX.TimeHelper.Now) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Copies the server fields only. _eventType and _eventValue stay unset here, and IsHide reads
	/// _eventType, so a row built only by ConvertData must go through Read(TRFoundation) before
	/// IsHide or IsHide throws NullReferenceException.
	/// </summary>
	public void ConvertData(JALRODEX.ShopInfo tbl) {

		SetIndex(tbl.Index);

		_categoryIndex = tbl.CategoryIndex;
		_orderNumber = tbl.OrderNumber;
		_itemName = tbl.ItemName;
		_itemPath = tbl.ItemPath;
		_itemDesc = tbl.ItemDesc;
		_resType = tbl.ResType;
		_resValue = tbl.ResValue;
		_itemCount = tbl.ItemCount;
		_resultType = tbl.ResultType;
		_resultValue = tbl.ResultValue;
		_stringEventType = tbl.EventType;
		_stringEventValue = tbl.EventValue;
		_eventStartDate = tbl.EventStartDate;  
		_eventEndDate = tbl.EventEndDate;
		_eventFlag = tbl.eventFlag;
		_status = tbl.status;
		
	}

	/// <summary>
	/// Copies another TRShop's stored fields and then rebuilds both event arrays from the copied
	/// strings. The argument is cast with as, so a non-TRShop argument makes _tbl null and the
	/// first field copy throws.
	/// </summary>
	public override bool Read(TRFoundation tbl)
	{
		TRShop _tbl = (tbl as TRShop);

		base.Read(_tbl);

		_categoryIndex = _tbl.CategoryIndex;
		_orderNumber = _tbl.OrderNumber;
		_itemName = _tbl.ItemNameIndex;
		_itemPath = _tbl.ItemPath;
		_itemDesc = _tbl.ItemDescIndex;
		_resType = _tbl.ResType;
		_resValue = _tbl.ResValue;
		_itemCount = _tbl.ItemCount;
		_resultType = _tbl.ResultType;
		_resultValue = _tbl.ResultValue;
		_stringEventType = _tbl.StringEventType;
		_stringEventValue = _tbl.StringEventValue;
		_eventStartDate = _tbl.EventStartDate;  
		_eventEndDate = _tbl.EventEndDate;
		_eventFlag = _tbl.EventFlag;
		_status = _tbl.Status;
		
		//스트링 값으로 저장된 변수를 string Array로 파싱한다.
		string[] output1 = _stringEventValue.Split('+');
		_eventValue = new string[output1.Length];
		
		for( int i=0; i< output1.Length; ++i ) 
		{ 
			_eventValue[i] = output1[i];
		}
		
		//스트링 값으로 저장된 변수를 int Array로 파싱한다.
		string[] output2 = _stringEventType.Split('+');
		_eventType = new int[output2.Length];
		for( int i = 0; i < output2.Length; i++ ) 
		{ 
			// int.Parse throws FormatException on any part that is not an integer, so a malformed
			// event type string ends this method with an exception rather than a false return.
			_eventType[i] = int.Parse(output2[i]);
		}
		
		return true;
	}
	
	/// <summary>
	/// Accepts the eight ShopCategory values listed and rejects every other integer.
	/// </summary>
	public static bool CheckShopCategory(int category)
	{
		switch ((ShopCategory)category)
		{
		case ShopCategory.Equipment:
				return true;
		case ShopCategory.Jewel:
				return true;
		case ShopCategory.Gold:
				return true;
		case ShopCategory.Crystal:
				return true;
		case ShopCategory.Potion:
				return true;
		case ShopCategory.Honor:
				return true;
		case ShopCategory.Package:
				return true;
        case ShopCategory.Gacha:
                return true;
    }
		return false;
	}

	/// <summary>
	/// Accepts only Gold, Crystal, Honor and IAP as shop goods types.
	/// </summary>
	public static bool CheckShopResType(int resType)
	{
		switch ((ShopGoodsType)resType)
		{
		case ShopGoodsType.Gold:
				return true;
		case ShopGoodsType.Crystal:
				return true;
		case ShopGoodsType.Honor:
				return true;
		case ShopGoodsType.IAP:
				return true;
		}
		return false;
	}
}
