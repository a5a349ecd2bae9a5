/*
 * Describes one item option: a group and type that choose what it modifies, a grade, and a minimum
 * and maximum that are ints or floats depending on the value type. Both readers choose which pair
 * to consume from the value type they have just read. Each Apply method checks the option's group,
 * and where it has one the type range, then adds an ItemOptionInfo value times the current sign
 * into the caller's accumulator. An option of another group returns with no change, so a caller
 * can pass every option through every Apply method.
 */
using UnityEngine;
using System.IO;
using JALRODEX;

public class TRItemOption : TRFoundation
{
    int         _group = 0;
    int         _grade = 0;
    int         _gradeStringIndex = 0;
    int         _nameIndex = 0;
    int         _optionGroup = 0;
    int         _optionType = 0;
    int         _valueType = 0;
    int         _minIntValue = 0;
    int         _maxIntValue = 0;
    float       _minFloatValue = 0;
    float       _maxFloatValue = 0;

    /// <summary>
    /// Multiplier used by every Apply method. It keeps its last value across calls, so after
    /// NegativeValueSign the caller must call PositiveValueSign to go back to adding.
    /// </summary>
    float       _valueSign = 1;

    public int  Group { get { return _group; } }
    public int  Grade { get { return _grade; } }
    public int  GradeStringIndex { get { return _gradeStringIndex; } }
    public int  NameIndex { get { return _nameIndex; } }
    public int  OptionGroup { get { return _optionGroup; } }
    public int  OptionType { get { return _optionType; } }
    public int  ValueType { get { return _valueType; } }
    public int  MinIntValue { get { return _minIntValue; } }
    public int  MaxIntValue { get { return _maxIntValue; } }
    public float MinFloatValue { get { return _minFloatValue; } }
    public float MaxFloatValue { get { return _maxFloatValue; } }
    /// <summary>
    /// Only value type 0 means integer, and any other number selects the float pair.
    /// </summary>
    public bool IsIntegerValue { get { return _valueType == 0 ? true : false; } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader)) return false;

        if (!IOHelper.Read<int>(reader, "TRItemOption::_group           ", ref _group)) return false;
        if (!IOHelper.Read<int>(reader, "TRItemOption::_grade           ", ref _grade)) return false;
        if (!IOHelper.Read<int>(reader, "TRItemOption::_gradeStringIndex", ref _gradeStringIndex)) return false;
        if (!IOHelper.Read<int>(reader, "TRItemOption::_nameIndex       ", ref _nameIndex)) return false;
        if (!IOHelper.Read<int>(reader, "TRItemOption::_optionGroup     ", ref _optionGroup)) return false;
        if (!IOHelper.Read<int>(reader, "TRItemOption::_optionType      ", ref _optionType)) return false;
        if (!IOHelper.Read<int>(reader, "TRItemOption::_valueType       ", ref _valueType)) return false;
        // The value type decides which pair follows in the text. The pair that is not read keeps
        // its previous values, which are 0 on a new instance.
        if (IsIntegerValue)
        {
            if (!IOHelper.Read<int>(reader, "TRItemOption::_minIntValue     ", ref _minIntValue)) return false;
            if (!IOHelper.Read<int>(reader, "TRItemOption::_maxIntValue     ", ref _maxIntValue)) return false;
        }
        else
        {
            if (!IOHelper.Read<float>(reader, "TRItemOption::_minFloatValue     ", ref _minFloatValue)) return false;
            if (!IOHelper.Read<float>(reader, "TRItemOption::_maxFloatValue     ", ref _maxFloatValue))return false;
        }
        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader)) return false;

        _group            = reader.ReadInt32();
        _grade            = reader.ReadInt32();
        _gradeStringIndex = reader.ReadInt32();
        _nameIndex        = reader.ReadInt32();
        _optionGroup      = reader.ReadInt32();
        _optionType       = reader.ReadInt32();
        _valueType        = reader.ReadInt32();
        // Same rule as Read: value type 0 reads two Int32 values, and any other value type reads
        // two Single values.
        if (IsIntegerValue)
        {
            _minIntValue = reader.ReadInt32();
            _maxIntValue = reader.ReadInt32();
        }
        else
        {
            _minFloatValue = reader.ReadSingle();
            _maxFloatValue = reader.ReadSingle();
        }
        return true;
    }

    public void PositiveValueSign()
    {
        _valueSign = 1;
    }

    public void NegativeValueSign()
    {
        _valueSign = -1;
    }

    /// <summary>
    /// Applies only to the EnemyType group. The loop works as a range check from
    /// JALRODEX.Type.Normal to Undead, and a matching type adds into index _optionType - 1. An
    /// option type outside that range leaves the array unchanged.
    /// </summary>
    public void ApplyEnemyType(float[] itemOptionType, ItemOptionInfo itemOptionInfo)
    {
        if (_optionGroup != (int)ItemOptionGroup.EnemyType) return;

        for (int i = (int)JALRODEX.Type.Normal; i <= (int)JALRODEX.Type.Undead; i++)
        {
            if (_optionType == i)
            {
                if (IsIntegerValue)
                {
                    itemOptionType[i - 1] = itemOptionType[i - 1] + (itemOptionInfo.IntValue * _valueSign);
                }
                else
                {
                    itemOptionType[i - 1] = itemOptionType[i - 1] + (itemOptionInfo.FloatValue * _valueSign);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Same pattern for the Size group, covering ItemSizeOptionType.Small through Priestess and
    /// also writing at _optionType - 1.
    /// </summary>
    public void ApplySizeType(float[] itemOptionSize, ItemOptionInfo itemOptionInfo)
    {
        if (_optionGroup != (int)ItemOptionGroup.Size) return;

        for (int i =  (int)ItemSizeOptionType.Small; i <= (int)ItemSizeOptionType.Priestess; i++)
        {
            if (_optionType == i)
            {
                if (IsIntegerValue)
                {
                    itemOptionSize[i - 1] = itemOptionSize[i - 1] + (itemOptionInfo.IntValue * _valueSign);
                }
                else
                {
                    itemOptionSize[i - 1] = itemOptionSize[i - 1] + (itemOptionInfo.FloatValue * _valueSign);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Unlike the enemy and size cases, this writes at index _optionType itself, so the array must
    /// be long enough to use OrganicResist as an index.
    /// </summary>
    public void ApplyStatusChanger(float[] itemOptionAttibute, ItemOptionInfo itemOptionInfo)
    {
        if (_optionGroup != (int)ItemOptionGroup.StatusChanger) return;

        for (int i = (int)EffectSkillValueType.IncHP; i <= (int)EffectSkillValueType.OrganicResist; i++)
        {
            if (_optionType == i)
            {
                if (IsIntegerValue)
                {
                    itemOptionAttibute[i] = itemOptionAttibute[i] + (itemOptionInfo.IntValue * _valueSign);
                }
                else
                {
                    itemOptionAttibute[i] = itemOptionAttibute[i] + (itemOptionInfo.FloatValue * _valueSign);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Every type from FireByItemRune to FireByRiskOfFinalFight matches the loop. Only
    /// FireByItemRune adds into the attack array and only FireByFeverTime adds into the defence
    /// array, so any other type in range breaks out with nothing added.
    /// </summary>
    public void ApplyForGamePlayMode(float[] itemOptionModeToAttack, float[] itemOptionModeToDefence, ItemOptionInfo itemOptionInfo)
    {
        if (_optionGroup != (int)ItemOptionGroup.GamePlayMode) return;

        for (int i = (int)GamePlayMode.FireByItemRune; i <= (int)GamePlayMode.FireByRiskOfFinalFight; i++)
        {
            if (_optionType == i)
            {
                if (IsIntegerValue)
                {
                    if (_optionType == (int)GamePlayMode.FireByItemRune)
                    {
                        itemOptionModeToAttack[i] = itemOptionModeToAttack[i] + (itemOptionInfo.IntValue * _valueSign);
                    }
                    else if (_optionType == (int)GamePlayMode.FireByFeverTime)
                    {
                        itemOptionModeToDefence[i] = itemOptionModeToDefence[i] + (itemOptionInfo.IntValue * _valueSign);
                    }
                }
                else
                {
                    if (_optionType == (int)GamePlayMode.FireByItemRune)
                    {
                        itemOptionModeToAttack[i] = itemOptionModeToAttack[i] + (itemOptionInfo.FloatValue * _valueSign);
                    }
                    else if (_optionType == (int)GamePlayMode.FireByFeverTime)
                    {
                        itemOptionModeToDefence[i] = itemOptionModeToDefence[i] + (itemOptionInfo.FloatValue * _valueSign);
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// An integer option adds a flat amount, while a float option adds a fraction of the caller's
    /// base status. With status[i] = 200, FloatValue 0.1 and sign 1, statusChanged[i] grows by 20.
    /// </summary>
    public void ApplyStatusType(float[] statusChanged, float[] status, ItemOptionInfo itemOptionInfo)
    {
        if (_optionGroup != (int)ItemOptionGroup.Status) return;

        for (int i = (int)JALRODEX.Status.STR; i <= (int)JALRODEX.Status.LUK; i++)
        {
            if (_optionType ==  i)
            {
                if (IsIntegerValue)
                {
                    statusChanged[i] = statusChanged[i] + (itemOptionInfo.IntValue * _valueSign);
                }
                else
                {
                    statusChanged[i] = statusChanged[i] + (status[i] * (itemOptionInfo.FloatValue * _valueSign));
                }

                break;
            }
        }
    }

    /// <summary>
    /// Covers UserBattleTrait.MagicAttack through Critical and writes at index _optionType.
    /// </summary>
    public void ApplyUserBattleType(float[] itemOptionAttackDetail, ItemOptionInfo itemOptionInfo)
    {
        if (_optionGroup != (int)ItemOptionGroup.UserBattle) return;

        for (int i = (int)UserBattleTrait.MagicAttack; i <= (int)UserBattleTrait.Critical; i++)
        {
            if (_optionType == i)
            {
                if (IsIntegerValue)
                {
                    itemOptionAttackDetail[i] = itemOptionAttackDetail[i] + (itemOptionInfo.IntValue * _valueSign);
                }
                else
                {
                    itemOptionAttackDetail[i] = itemOptionAttackDetail[i] + (itemOptionInfo.FloatValue * _valueSign);
                }

                break;
            }
        }
    }

	/// <summary>
	/// Every Damage-group type in range adds into the same ref total, whichever type it is.
	/// </summary>
	public void ApplyIncCriticalDamage(ref float itemOptionIncCriticalDamage, ItemOptionInfo itemOptionInfo)
    {
        if (_optionGroup != (int)ItemOptionGroup.Damage) return;

        for (int i = (int)ItemOptionDamageType.IncCriticalDamage; i <= (int)ItemOptionDamageType.DecCriticalDamageRecivedEnemy; i++)
        {
            if (_optionType == i)
            {
                if (IsIntegerValue)
                {
                    itemOptionIncCriticalDamage = itemOptionIncCriticalDamage + (itemOptionInfo.IntValue * _valueSign);
                }
                else
                {
                    itemOptionIncCriticalDamage = itemOptionIncCriticalDamage + (itemOptionInfo.FloatValue * _valueSign);
                }

                break;
            }
        }
    }

	/// <summary>
	/// Has no type check, so any Etc-group option adds its value to the ref total.
	/// </summary>
	public void ApplyBloodsuckProb(ref float itemOptionBloodsuckProb, ItemOptionInfo itemOptionInfo)
    {
        if (_optionGroup != (int)ItemOptionGroup.Etc) return;

        if (IsIntegerValue)
        {
            itemOptionBloodsuckProb = itemOptionBloodsuckProb + (itemOptionInfo.IntValue * _valueSign);
        }
        else
        {
            itemOptionBloodsuckProb = itemOptionBloodsuckProb + (itemOptionInfo.FloatValue * _valueSign);
        }
    }

    /// <summary>
    /// Reward group, ItemDropRate through UpgradePrice, written at index _optionType.
    /// </summary>
    public void ApplyReward(float[] itemOptionReward, ItemOptionInfo itemOptionInfo)
    {
        if (_optionGroup != (int)ItemOptionGroup.Reward) return;

        for (int i = (int)ItemOptionRewardType.ItemDropRate; i <= (int)ItemOptionRewardType.UpgradePrice; i++)
        {
            if (_optionType == i)
            {
                if (IsIntegerValue)
                {
                    itemOptionReward[i] = itemOptionReward[i] + (itemOptionInfo.IntValue * _valueSign);
                }
                else
                {
                    itemOptionReward[i] = itemOptionReward[i] + (itemOptionInfo.FloatValue * _valueSign);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Turns IntValue into a single-bit flag, so IntValue 3 gives 1 &lt;&lt; 3 = 8. C# masks an int
    /// shift count to its low five bits, so IntValue 33 also gives 2.
    /// </summary>
    public Infliction GetAttributeTypeEnumFlag(ItemOptionInfo itemOptionInfo)
    {
        return (Infliction)(1 << itemOptionInfo.IntValue);
    }

    /// <summary>
    /// Size, Reward and any group not listed give an empty string.
    /// </summary>
    public string GetOneOptionValueStringInt(int value)
    {
        string valueString = string.Empty;
        ItemOptionGroup optionGrpoup = (ItemOptionGroup)_optionGroup;
        switch (optionGrpoup)
        {
            case ItemOptionGroup.Status:
            case ItemOptionGroup.UserBattle:
            case ItemOptionGroup.EnemyType:
            case ItemOptionGroup.StatusChanger:
            case ItemOptionGroup.Damage:
            case ItemOptionGroup.GamePlayMode:
            case ItemOptionGroup.Etc:
                valueString = value.ToString();
                break;
        }

        return valueString;
    }

    /// <summary>
    /// Shows the float as a percentage, so 0.5 becomes "50%". Size, Reward and any group not listed
    /// give an empty string.
    /// </summary>
    public string GetOneOptionValueStringFloat(float value)
    {
        string valueString = string.Empty;
        ItemOptionGroup optionGrpoup = (ItemOptionGroup)_optionGroup;
        switch (optionGrpoup)
        {
            case ItemOptionGroup.Status:
            case ItemOptionGroup.UserBattle:
            case ItemOptionGroup.EnemyType:
            case ItemOptionGroup.StatusChanger:
            case ItemOptionGroup.Damage:
            case ItemOptionGroup.GamePlayMode:
            case ItemOptionGroup.Etc:
				valueString = (value * 100f).ToString() + "%";
                break;
        }

        return valueString;
    }

    /// <summary>
    /// Accepts the nine known groups, which are exactly the groups that have an Apply method.
    /// </summary>
    public bool CheckOptionGroup()
    {
        switch (_optionGroup)
        {
            case (int)ItemOptionGroup.Status:
            case (int)ItemOptionGroup.UserBattle:
            case (int)ItemOptionGroup.EnemyType:
            case (int)ItemOptionGroup.StatusChanger:
            case (int)ItemOptionGroup.Damage:
            case (int)ItemOptionGroup.GamePlayMode:
            case (int)ItemOptionGroup.Etc:
            case (int)ItemOptionGroup.Size:
            case (int)ItemOptionGroup.Reward:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The grade must lie between 1 and 5 inclusive.
    /// </summary>
    public bool CheckGrade()
    {
        if (_grade >= 1 && _grade <= 5)
            return true;

        return false;
    }

    /// <summary>
    /// Passes only when both the group check and the grade check pass. It does not look at the
    /// option type or the min and max values.
    /// </summary>
    public bool CheckValidation()
    {
        if (CheckOptionGroup() == false)
            return false;

        if (CheckGrade() == false)
            return false;

        return true;
    }
}
