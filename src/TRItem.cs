/*
 * Extends the shared item record with a grade, a weapon type, an attribute, a variable-length list
 * of main effects, five option slots, and sale and event fields. Both readers call the base reader
 * first and then consume fields in the same order, and the binary form also carries the option
 * values. The check methods validate a loaded row: option ids must be packed toward the front, a
 * weapon needs a listed weapon type, and the item type must be one of the accepted kinds.
 */
using UnityEngine;
using System;
using System.IO;
using JALRODEX;

public class TRItem : TRItemFoundation
{
    /// <summary>
    /// Sets the starting length of both option arrays. The text reader reads one id for each slot
    /// of _itemOption.
    /// </summary>
    const int               _optionMaxCount             = 5;

    int                     _grade                      = 0;
    WeaponType              _weaponType                 = WeaponType.None;
    int                     _attribute                  = 0;
    ItemMainEffect[]        _mainEffects                = null;
    /// <summary>
    /// An id of 0 marks an empty slot, and both ItemOptionCount and CheckItemOptionFillOrder depend
    /// on that.
    /// </summary>
    int[]                   _itemOption                 = new int[_optionMaxCount];
    float[]                 _itemOptionValue            = new float[_optionMaxCount];
    int                     _sellType                   = 0;
    int                     _price                      = 0;
    int                     _eventType                  = 0;

    public int              Grade                       { get { return _grade;                  } }
    public WeaponType       WeaponType                  { get { return _weaponType;             } }
    public int              Attribute                   { get { return _attribute;              } }
    public ItemMainEffect[] MainEffects                 { get { return _mainEffects;            } }
    public int[]            ItemOption                  { get { return _itemOption;             } }
    /// <summary>
    /// Counts the non-zero ids through ArrayHelper2.CountAll with a non-zero predicate. For [4, 0,
    /// 7, 0, 0] it returns 2, no matter where the gaps are.
    /// </summary>
    public int              ItemOptionCount             { get { return ArrayHelper2<int>.CountAll(_itemOption, i => i != 0);        } }
    public int              SellType                    { get { return _sellType;               } }
    public int              Price                       { get { return _price;                  } }
    public int              EventType                   { get { return _eventType;              } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))                                 return false;

        if (!IOHelper.Read<int>(reader, "TRItem::_grade",                                           ref _grade))            return false;

        int weaponType = 0;
        // The value is read as a raw int and cast, so any number is accepted here. CheckType is
        // what rejects an unlisted weapon type on a weapon.
        if (!IOHelper.Read<int>(reader, "TRItem::_weapontType",                                     ref weaponType))        return false;
        _weaponType = (WeaponType)weaponType;

        if (!IOHelper.Read<int>(reader, "TRItem::_attribute",                                       ref _attribute))        return false;

        int mainEffectCount = 0;
        // The count comes before the effects, and each ItemMainEffect then consumes its own fields
        // from the same reader in turn.
        if (!IOHelper.Read<int>(reader, "TRItem::<_mainEffects::count>",                            ref mainEffectCount))   return false;
        _mainEffects = new ItemMainEffect[mainEffectCount];
        if (_mainEffects == null)                               return false;
        for (int i = 0; i < _mainEffects.Length; i++)
        {
            if (!_mainEffects[i].Read(reader))                  return false;
        }

        // Reads one id for each slot in index order, so the text row must supply exactly
        // _itemOption.Length ids.
        for (int i = 0; i < _itemOption.Length; i++)
        if (!IOHelper.Read<int>(reader, "TRItem::_itemOption[" + i + "]",                           ref _itemOption[i]))    return false;

        if (!IOHelper.Read<int>(reader, "TRItem::_sellType",                                        ref _sellType))         return false;
        if (!IOHelper.Read<int>(reader, "TRItem::_price",                                           ref _price))            return false;
        if (!IOHelper.Read<int>(reader, "TRItem::_eventType",                                       ref _eventType))        return false;

        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))                           return false;

        _grade = reader.ReadInt32();

        int weaponType = reader.ReadInt32();
        _weaponType = (WeaponType)weaponType;
        _attribute = reader.ReadInt32();

        // A negative count makes the array allocation throw OverflowException, so that case never
        // reaches the logged failure branch.
        int mainEffectCount = reader.ReadInt32();
        _mainEffects = new ItemMainEffect[mainEffectCount];
        if (_mainEffects == null)
        {
            Debug.Log("Failed: _mainEffects = new ItemMainEffect[" + mainEffectCount + "]");
            return false;
        }
        for (int i = 0; i < mainEffectCount; i++)
        {
            if (!_mainEffects[i].ReadBinary(reader))
            {
                Debug.Log("Failed: _mainEffects[" + i + "].Read(reader)");
                return false;
            }
        }

        // In the stream, the option ids come before the option values.
        IOHelper.ReadBinaryArray(reader, "TRItem::_itemOption",         ref _itemOption);
        IOHelper.ReadBinaryArray(reader, "TRItem::_itemOptionValue",    ref _itemOptionValue);

        _sellType = reader.ReadInt32();
        _price = reader.ReadInt32();
        _eventType = reader.ReadInt32();

        return true;
    }

    /// <summary>
    /// Returns true when every non-zero id sits before every zero, found by comparing the first
    /// empty index with the last filled one. For [3, 5, 0, 0, 0] that is 2 against 1, which passes.
    /// For [3, 0, 5, 0, 0] it is 1 against 2, which fails. An all-zero array gives 0 against -1 and
    /// passes, and a full array has no zero and passes.
    /// </summary>
    public bool CheckItemOptionFillOrder()
    {
        int nEmptyIndex = System.Array.FindIndex(_itemOption, 0, opt => opt == 0);
        int nRealIndex  = System.Array.FindLastIndex(_itemOption, opt => opt != 0);
        
        if (nEmptyIndex == -1 && nRealIndex != -1)
            return true;
        else if (nEmptyIndex < nRealIndex)
            return false;

        return true;
    }

    /// <summary>
    /// A non-weapon item passes unchanged. A weapon passes only when its WeaponType is one of the
    /// eight listed, so None or any other value fails.
    /// </summary>
    public bool CheckType()
    {
        if (Type == ItemType.Weapon)
        {
            switch (WeaponType)
            {
                case WeaponType.Blade:
                case WeaponType.Gun:
                case WeaponType.Staff:
                case WeaponType.Mace:
                case WeaponType.Sword:
                case WeaponType.MagicGun:
                case WeaponType.Broom:
                case WeaponType.Hammer:
                    return true;
                default:
                    return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Accepts only the sixteen listed ItemType values, so Unknown or any other number cast from
    /// the data fails.
    /// </summary>
    public bool CheckItemType()
    {
        switch (Type)
        {
            case ItemType.Weapon:
            case ItemType.Armor:
            case ItemType.Gloves:
            case ItemType.Accessory:
            case ItemType.Shoes:
            case ItemType.Affinity:
            case ItemType.Material:
            case ItemType.Potion:
            case ItemType.BlackSmith:
            case ItemType.Jewel:
            case ItemType.Reinforce:
            case ItemType.WeaponStone:
            case ItemType.ArmorStone:
            case ItemType.AccessoryStone:
            case ItemType.EvolutionStone:
            case ItemType.SweepTicket:
                return true;
            default:
                return false;
        }

    }
}
