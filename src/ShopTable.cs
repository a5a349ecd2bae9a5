/*
 * A shop table that also stores per-user shop state supplied by callers: two sync flags, purchase
 * counts keyed by shop index, and the end time of each free gacha. SetFreeGacha also tracks the
 * earliest end time, which FreeGachaFlag compares with the current time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ShopTable : Table
{
	//db접속후 true 세팅
	private bool _shopDataSync;
	public bool ShopDataSync
	{
		get{return _shopDataSync;}
		set{_shopDataSync = value;}
	}

	//히스토리 범위 체크 되면 true 세팅
	private bool _shopHistorySync;
	public bool ShopHistorySync
	{
		get{return _shopHistorySync;}
		set{_shopHistorySync = value;}
	}

	//구매이력 key = shopIndex, value=purchaseCount
	public Dictionary<int, int> Dic_ShopHistory;
	/// <summary>
	/// Replaces the previous dictionary. A duplicate shopIndex in data makes Dictionary.Add throw
	/// ArgumentException, and null data throws.
	/// </summary>
	public void SetShopHistory(JALRODEX.ShopHistoryData[] data)
	{
		Dic_ShopHistory = null;
		Dic_ShopHistory = new Dictionary<int, int>();

		for(int i=0; i < data.Length; i++)
		{
			Dic_ShopHistory.Add(data[i].shopIndex, data[i].purchaseCount);
		}   
	}

	//마지막 무료 끝난시간기록 key = free_gacha_index, value= end_date
	public Dictionary<int, DateTime> Dic_ShopFreeGacha;
	/// <summary>
	/// TimeHelper.InitDate marks minDate as "nothing loaded". The first entry replaces it, and
	/// later entries can only lower it, so for end times given as late, early, middle, minDate ends
	/// at the early one.
	/// </summary>
	public void SetFreeGacha(JALRODEX.ShopFreeGachaData[] data)
	{
		Dic_ShopFreeGacha = null;
		Dic_ShopFreeGacha = new Dictionary<int, DateTime>();

		//min
		minDate = JALRODEX.TimeHelper.InitDate; 

		for(int i=0; i < data.Length; i++)
		{
			Dic_ShopFreeGacha.Add(data[i].freeGachaIndex, data[i].freeGachaEndTime );

			//체크
			if(minDate == JALRODEX.TimeHelper.InitDate)
			{
				minDate = data[i].freeGachaEndTime; //초기값 
			}
			else
			{
				if( data[i].freeGachaEndTime < minDate ) //최소값 갱신
				{
					minDate = data[i].freeGachaEndTime;
				}
			}
		}
	}

	//무료여부 비교용
	private DateTime minDate;
	/// <summary>
	/// False while minDate still equals InitDate, as after an empty array. Otherwise it is true
	/// once the earliest end time is before TimeHelper.Now, meaning at least one free gacha has
	/// ended.
	/// </summary>
	public bool FreeGachaFlag()
	{
		//[] 미초기화시
		if(minDate == JALRODEX.TimeHelper.InitDate) 
		{
			return false;
		}
		else 
		{
			//min 비교
			if(minDate < JALRODEX.TimeHelper.Now)
				return true;
			else
				return false;
		}
	}
}
