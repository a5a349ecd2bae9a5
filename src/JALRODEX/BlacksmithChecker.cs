/*
 * Works out which smithing recipes the player can make right now from owned jewel items, and keeps
 * the answers in static lookups. SetBlacksmithChecker must run first. It clears every cache,
 * counts owned jewels by item index, then walks each Blacksmith table row, scaling the material
 * needs by an event ratio. For each recipe it records whether it can be made, plus summary flags
 * per result type, per smithing type, and per smithing type and grade. The query methods only read
 * these caches, so they reflect the inventory as of the last rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
public class BlacksmithChecker
{
    private BlacksmithChecker()
    {
    }

    private static BlacksmithChecker _instance = new BlacksmithChecker();

    public static BlacksmithChecker Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Starts true and is set to false on each rebuild; no code in this class reads it.
    /// </summary>
    public static bool IsAddedItem = true;
    private static Dictionary<int, int> _dicMyMaterial = new Dictionary<int, int>(); //<재료 인덱스, 개수>
    private static Dictionary<int, bool> _dicAbleBlacksmith = new Dictionary<int, bool>(); //<제련 표 인덱스, 가능유뮤>
    private static bool _blacksmithLobbyFlag = false;
    private static Dictionary<int, bool> _dicItemTypeFlag = new Dictionary<int, bool>(); //<제련결과 아이템타입, 할 수 있는지>
    private static Dictionary<int, bool> _dicFactorFlag = new Dictionary<int, bool>(); //<제련 타입 Index, 할 수 있는지>
    private static MultiKeyDictionary<int, int, bool> _dicGradeFlag = new MultiKeyDictionary<int, int, bool>(); //<제련타입, 제련단계, 할 수 있는지>

    /// <summary>
    /// Clearing before refilling is required because the fill steps use Dictionary.Add, which
    /// throws on a key left over from an earlier build.
    /// </summary>
    public static void SetBlacksmithChecker()
    {
        IsAddedItem = false;
        _dicMyMaterial.Clear();
        _dicAbleBlacksmith.Clear();
        _blacksmithLobbyFlag = false;

        _dicFactorFlag.Clear();
        _dicItemTypeFlag.Clear();
        _dicGradeFlag.Clear();

        SetMyMaterialDic();
        SetAbleBlacksmithDic();
    }

    /// <summary>
    /// Counts one per list entry, keyed by item Index, so three separate jewel items sharing an
    /// Index give a count of 3.
    /// </summary>
    private static void SetMyMaterialDic()
    {
        List<Item> list = Items.Instance.GetItemList(ItemType.Jewel, 0, false, false);
        for(int i = 0; i < list.Count; i++)
        {
            if(_dicMyMaterial.ContainsKey(list[i].Index))
                _dicMyMaterial[list[i].Index]++;
            else
                _dicMyMaterial.Add(list[i].Index, 1);
        }
    }

    /// <summary>
    /// Rows are checked in table order, and each row stops at the first material slot it falls
    /// short on. CheckMaterial has already recorded the false entry by then, so the loop just moves
    /// to the next row.
    /// </summary>
    private static void SetAbleBlacksmithDic()
    {
        float bonusRatio = GetMaterialUsageRatioByEvent(); //이벤트 적용시 필요보석 감소 수치
        _blacksmithLobbyFlag = false;
        for(int i = 0, iMax = Tables.Instance.GetTableLength(TableType.Blacksmith); i < iMax; i++)
        {
            TRBlacksmith cBlacksmithTable = Tables.Instance.GetBlacksmithRow(i);

            // Costume recipes ignore the event discount. Other amounts round up: with ratio 0.7
            // and Material1Amount 5, 3.5 becomes 4 needed.
            float ratio = bonusRatio;
            if(cBlacksmithTable.ResultType == (int)TRBlacksmith.ResultItemType.COSTUME)
                ratio = 1.0f;

            int materialAmount1 = Mathf.CeilToInt(cBlacksmithTable.Material1Amount * ratio);
            if(CheckMaterial(cBlacksmithTable.Index, cBlacksmithTable.Material1Index, materialAmount1))
                continue;

            int materialAmount2 = Mathf.CeilToInt(cBlacksmithTable.Material2Amount * ratio);
            if(CheckMaterial(cBlacksmithTable.Index, cBlacksmithTable.Material2Index, materialAmount2))
                continue;

            int materialAmount3 = Mathf.CeilToInt(cBlacksmithTable.Material3Amount * ratio);
            if(CheckMaterial(cBlacksmithTable.Index, cBlacksmithTable.Material3Index, materialAmount3))
                continue;

            int materialAmount4 = Mathf.CeilToInt(cBlacksmithTable.Material4Amount * ratio);
            if(CheckMaterial(cBlacksmithTable.Index, cBlacksmithTable.Material4Index, materialAmount4))
                continue;

            //의상을 만들 수 없는 상태일 때
            if((cBlacksmithTable.ResultType == (int)TRBlacksmith.ResultItemType.COSTUME) && Sharing.HasCostume(cBlacksmithTable.ResultIndex))
            {
                // A costume the player already owns is marked unavailable even when every material
                // is present, and it raises no summary flag.
                _dicAbleBlacksmith.Add(cBlacksmithTable.Index, false);
            }
            else
            {
                // Summary flags are only ever added as true, so the Has queries just test whether
                // the key is present.
                _dicAbleBlacksmith.Add(cBlacksmithTable.Index, true);
                _blacksmithLobbyFlag = true;

                if(!_dicItemTypeFlag.ContainsKey(cBlacksmithTable.ResultType))
                    _dicItemTypeFlag.Add(cBlacksmithTable.ResultType, true);

                if(!_dicFactorFlag.ContainsKey(cBlacksmithTable.BlacksmithType))
                    _dicFactorFlag.Add(cBlacksmithTable.BlacksmithType, true);

                if(!_dicGradeFlag.ContainsKey(cBlacksmithTable.BlacksmithType, cBlacksmithTable.ResultGrade))
                    _dicGradeFlag.Add(cBlacksmithTable.BlacksmithType, cBlacksmithTable.ResultGrade, true);
            }
        }
    }

    /// <summary>
    /// Returns true when the recipe is blocked, after adding its false entry. A material index of 0
    /// marks an unused slot and never blocks. A material the player doesn't own blocks even when
    /// the scaled amount is 0, while an owned material with amount 0 always passes.
    /// </summary>
    private static bool CheckMaterial(int blacksmithIndex, int materialIndex, int materialAmount)
    {
        if(materialIndex != 0)
        {
            if(_dicMyMaterial.ContainsKey(materialIndex))
            {
                if(_dicMyMaterial[materialIndex] < materialAmount)
                {
                    _dicAbleBlacksmith.Add(blacksmithIndex, false);
                    return true;
                }
            }
            else
            {
                _dicAbleBlacksmith.Add(blacksmithIndex, false);
                return true;
            }
        }
        return false;
    }

    public static bool HasGradeFlag(int itemType, int grade, bool doesGradeCheck = true)
    {
        return _dicGradeFlag.ContainsKey(itemType, grade);
    }

    public static bool HasItemTypeFlag(int index)
    {
        return _dicItemTypeFlag.ContainsKey(index);
    }

    /// <summary>
    /// Reads the dictionary directly, so an index not covered by the last rebuild throws
    /// KeyNotFoundException.
    /// </summary>
    public static bool IsBlacksmithAvailable(int index)
    {
        return _dicAbleBlacksmith[index];
    }

    public static bool GetBlacksmithLobbyFlag()
    {
        // Also true when a free costume creation is available, even if no recipe has enough
        // materials.
        return _blacksmithLobbyFlag || UserGoodsInfo.CanFreeCostumeCreate();
    }

    /// <summary>
    /// The event value is clamped to 0..1, so a bonus can lower material needs but never raise
    /// them; with no active event the ratio stays 1.
    /// </summary>
    public static float GetMaterialUsageRatioByEvent()
    {
        float ratio = 1;

        TREvent eventData = LobbyManager.GetAvailableBonusEvent(SpecialEventType.BlacksmithMaterial);
        if(eventData != null)
        {
            ratio = eventData.EventValue;
        }

        return Mathf.Clamp01(ratio);
    }
}
}
