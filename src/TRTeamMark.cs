/*
 * Holds one team-mark row: name and description indexes, two icon paths, type, level, two goods
 * fields, and three option slots. Each slot has a type string, a value, a bonus type string, a
 * bonus value and two description indexes. Read and ReadBinary fill these fields in the same
 * order, and both finish with ParseEnum. ParseEnum converts the six type strings into enums and
 * copies each slot's fields into three-element arrays. The array properties let callers loop over
 * the slots, and the numbered properties give direct access; after a completed read both views
 * hold the same values. CheckTeamMarkType tests a raw int against four accepted mark types.
 */
using UnityEngine;
using System.IO;
using JALRODEX;

public class TRTeamMark : TRFoundation
{
    private int _nameIndex;
    private int _descIndex;
    private string _iconPath1;
    private string _iconPath2;
    private int _type;
    private int _level;
    private int _upgradeGoods;
    private int _goodsType;
    /// <summary>
    /// First option slot. ParseEnum parses its Type string against TeamMarkOptionType and its
    /// BonusType string against GamePlayMode, so both must name members of those enums or the read
    /// throws.
    /// </summary>
    private string _option1Type;
    private float _option1Value;
    private string _option1BonusType;
    private float _option1BonusValue;
    private int _option1BaseDescIndex;
    private int _option1AdditionDescIndex;
    private string _option2Type;
    private float _option2Value;
    private string _option2BonusType;
    private float _option2BonusValue;
    private int _option2BaseDescIndex;
    private int _option2AdditionDescIndex;
    private string _option3Type;
    private float _option3Value;
    private string _option3BonusType;
    private float _option3BonusValue;
    private int _option3BaseDescIndex;
    private int _option3AdditionDescIndex;
    /// <summary>
    /// Set only by ParseEnum; before any read completes these hold default enum values and the slot
    /// arrays below are null.
    /// </summary>
    private GamePlayMode _option1BonusTypeEnum;
    private GamePlayMode _option2BonusTypeEnum;
    private GamePlayMode _option3BonusTypeEnum;
    /// <summary>
    /// Slot arrays of length 3, where index 0 is option 1, index 1 is option 2 and index 2 is
    /// option 3.
    /// </summary>
    private GamePlayMode[] _optionBonusTypeEnums;
    private TeamMarkOptionType _option1TypeEnum;
    private TeamMarkOptionType _option2TypeEnum;
    private TeamMarkOptionType _option3TypeEnum;
    private TeamMarkOptionType[] _optionTypeEnums;
    private int[] _optionBaseDescIndexes;
    private int[] _optionAdditionDescIndexes;
    private float[] _optionValues;
    private float[] _optionBonusValues;

    public TRTeamMark() : base()
    {
    }

    public int NameIndex
    {
        get { return _nameIndex; }
    }

    public int DescIndex
    {
        get { return _descIndex; }
    }

    public string IconPath1
    {
        get { return _iconPath1; }
    }

    public string IconPath2
    {
        get { return _iconPath2; }
    }

    public int Type
    {
        get { return _type; }
    }

    public int Level
    {
        get { return _level; }
    }

    public int UpgradeGoods
    {
        get { return _upgradeGoods; }
    }

    public int GoodsType
    {
        get { return _goodsType; }
    }

    public string Option1Type
    {
        get { return _option1Type; }
    }

    public float Option1Value
    {
        get { return _option1Value; }
    }

    public string Option1BonusType
    {
        get { return _option1BonusType; }
    }

    public float Option1BonusValue
    {
        get { return _option1BonusValue; }
    }

    public int Option1BaseDescIndex
    {
        get { return _option1BaseDescIndex; }
    }

    public string Option2Type
    {
        get { return _option2Type; }
    }

    public float Option2Value
    {
        get { return _option2Value; }
    }

    public string Option2BonusType
    {
        get { return _option2BonusType; }
    }

    public float Option2BonusValue
    {
        get { return _option2BonusValue; }
    }

    public int Option2BaseDescIndex
    {
        get { return _option2BaseDescIndex; }
    }

    public string Option3Type
    {
        get { return _option3Type; }
    }

    public float Option3Value
    {
        get { return _option3Value; }
    }

    public string Option3BonusType
    {
        get { return _option3BonusType; }
    }

    public float Option3BonusValue
    {
        get { return _option3BonusValue; }
    }

    public int Option3BaseDescIndex
    {
        get { return _option3BaseDescIndex; }
    }

    public GamePlayMode Option1BonusTypeEnum
    {
        get { return _option1BonusTypeEnum; }
    }

    public GamePlayMode Option2BonusTypeEnum
    {
        get { return _option2BonusTypeEnum; }
    }

    public GamePlayMode Option3BonusTypeEnum
    {
        get { return _option3BonusTypeEnum; }
    }

    public TeamMarkOptionType Option1TypeEnum
    {
        get { return _option1TypeEnum; }
    }

    public TeamMarkOptionType Option2TypeEnum
    {
        get { return _option2TypeEnum; }
    }

    public TeamMarkOptionType Option3TypeEnum
    {
        get { return _option3TypeEnum; }
    }

    /// <summary>
    /// Each ParseEnum call replaces these arrays with new ones, so a reference taken before a
    /// reload keeps the old values.
    /// </summary>
    public GamePlayMode[] OptionBonusTypeEnums
    {
        get { return _optionBonusTypeEnums; }
    }

    public TeamMarkOptionType[] OptionTypeEnums
    {
        get { return _optionTypeEnums; }
    }

    public int[] OptionBaseDescIndexes
    {
        get { return _optionBaseDescIndexes; }
    }

    public int[] OptionAdditionDescIndexes
    {
        get { return _optionAdditionDescIndexes; }
    }

    public float[] OptionValues
    {
        get { return _optionValues; }
    }

    public float[] OptionBonusValues
    {
        get { return _optionBonusValues; }
    }

    public int HitPoint
    {
        get { return 0; }
    }

    public int Attack
    {
        get { return 0; }
    }

    public int Defense
    {
        get { return 0; }
    }

    public int UpgradeGold
    {
        get { return 0; }
    }

    public int UpgradeCrystal
    {
        get { return 0; }
    }

    public string IconName
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// Reads 26 columns after the base fields: eight general fields, then six for each of the three
    /// slots. It returns false at the first column IOHelper.Read rejects. A failure before
    /// ParseEnum leaves the enums and slot arrays from any previous read in place, even though some
    /// plain fields have already changed.
    /// </summary>
    public override bool Read(TextReader reader)
    {
        if (false == base.Read(reader))
        {
            return false;
        }

        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_nameIndex					", out _nameIndex))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_descIndex					", out _descIndex))
        {
            return false;
        }
        if (false == IOHelper.Read<string>(reader, "TRTeamMark::_iconPath1\t\t\t\t\t", out _iconPath1))
        {
            return false;
        }
        if (false == IOHelper.Read<string>(reader, "TRTeamMark::_iconPath2\t\t\t\t\t", out _iconPath2))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_type						", out _type))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_level						", out _level))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_upgradeGoods				", out _upgradeGoods))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_goodsType					", out _goodsType))
        {
            return false;
        }
        if (false == IOHelper.Read<string>(reader, "TRTeamMark::_option1Type				", out _option1Type))
        {
            return false;
        }
        if (false == IOHelper.Read<float>(reader, "TRTeamMark::_option1Value				", out _option1Value))
        {
            return false;
        }
        if (false == IOHelper.Read<string>(reader, "TRTeamMark::_option1BonusType			", out _option1BonusType))
        {
            return false;
        }
        if (false == IOHelper.Read<float>(reader, "TRTeamMark::_option1BonusValue			", out _option1BonusValue))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_option1BaseDescIndex		", out _option1BaseDescIndex))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_option1AdditionDescIndex	", out _option1AdditionDescIndex))
        {
            return false;
        }
        if (false == IOHelper.Read<string>(reader, "TRTeamMark::_option2Type				", out _option2Type))
        {
            return false;
        }
        if (false == IOHelper.Read<float>(reader, "TRTeamMark::_option2Value				", out _option2Value))
        {
            return false;
        }
        if (false == IOHelper.Read<string>(reader, "TRTeamMark::_option2BonusType			", out _option2BonusType))
        {
            return false;
        }
        if (false == IOHelper.Read<float>(reader, "TRTeamMark::_option2BonusValue			", out _option2BonusValue))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_option2BaseDescIndex		", out _option2BaseDescIndex))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_option2AdditionDescIndex	", out _option2AdditionDescIndex))
        {
            return false;
        }
        if (false == IOHelper.Read<string>(reader, "TRTeamMark::_option3Type				", out _option3Type))
        {
            return false;
        }
        if (false == IOHelper.Read<float>(reader, "TRTeamMark::_option3Value				", out _option3Value))
        {
            return false;
        }
        if (false == IOHelper.Read<string>(reader, "TRTeamMark::_option3BonusType			", out _option3BonusType))
        {
            return false;
        }
        if (false == IOHelper.Read<float>(reader, "TRTeamMark::_option3BonusValue			", out _option3BonusValue))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_option3BaseDescIndex		", out _option3BaseDescIndex))
        {
            return false;
        }
        if (false == IOHelper.Read<int>(reader, "TRTeamMark::_option3AdditionDescIndex	", out _option3AdditionDescIndex))
        {
            return false;
        }
        // This builds the enums and slot arrays from the fields just read, as ReadBinary does.
        ParseEnum();
        return true;
    }

    /// <summary>
    /// Consumes the same 26 fields in the same order as Read, with ints and floats as four bytes
    /// each and strings length-prefixed. Any change in order here must match the writer, or every
    /// later field is read from the wrong bytes.
    /// </summary>
    public override bool ReadBinary(BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
        {
            return false;
        }

        _nameIndex = reader.ReadInt32();
        _descIndex = reader.ReadInt32();
        _iconPath1 = reader.ReadString();
        _iconPath2 = reader.ReadString();
        _type = reader.ReadInt32();
        _level = reader.ReadInt32();
        _upgradeGoods = reader.ReadInt32();
        _goodsType = reader.ReadInt32();
        _option1Type = reader.ReadString();
        _option1Value = reader.ReadSingle();
        _option1BonusType = reader.ReadString();
        _option1BonusValue = reader.ReadSingle();
        _option1BaseDescIndex = reader.ReadInt32();
        _option1AdditionDescIndex = reader.ReadInt32();
        _option2Type = reader.ReadString();
        _option2Value = reader.ReadSingle();
        _option2BonusType = reader.ReadString();
        _option2BonusValue = reader.ReadSingle();
        _option2BaseDescIndex = reader.ReadInt32();
        _option2AdditionDescIndex = reader.ReadInt32();
        _option3Type = reader.ReadString();
        _option3Value = reader.ReadSingle();
        _option3BonusType = reader.ReadString();
        _option3BonusValue = reader.ReadSingle();
        _option3BaseDescIndex = reader.ReadInt32();
        _option3AdditionDescIndex = reader.ReadInt32();

        // Called last so the enums and slot arrays are built from this read's fields; calling it
        // earlier would build them from the previous values.
        ParseEnum();

        return true;
    }

    /// <summary>
    /// All six strings are parsed before any slot array is rebuilt. If a later string is null or
    /// names no member, Enum.Parse throws, leaving the enums parsed before it updated while the
    /// slot arrays still hold the previous read's contents.
    /// </summary>
    private void ParseEnum()
    {
        _option1BonusTypeEnum = (GamePlayMode)System.Enum.Parse(typeof(GamePlayMode), _option1BonusType);
        _option2BonusTypeEnum = (GamePlayMode)System.Enum.Parse(typeof(GamePlayMode), _option2BonusType);
        _option3BonusTypeEnum = (GamePlayMode)System.Enum.Parse(typeof(GamePlayMode), _option3BonusType);
        _option1TypeEnum = (TeamMarkOptionType)System.Enum.Parse(typeof(TeamMarkOptionType), _option1Type);
        _option2TypeEnum = (TeamMarkOptionType)System.Enum.Parse(typeof(TeamMarkOptionType), _option2Type);
        _option3TypeEnum = (TeamMarkOptionType)System.Enum.Parse(typeof(TeamMarkOptionType), _option3Type);

        // Index i holds slot i + 1, the same as the other slot arrays; for example,
        // _optionTypeEnums[2] is _option3TypeEnum and _optionValues[2] is _option3Value.
        _optionBonusTypeEnums = new GamePlayMode[3];
        _optionBonusTypeEnums[0] = _option1BonusTypeEnum;
        _optionBonusTypeEnums[1] = _option2BonusTypeEnum;
        _optionBonusTypeEnums[2] = _option3BonusTypeEnum;

        _optionTypeEnums = new TeamMarkOptionType[3];
        _optionTypeEnums[0] = _option1TypeEnum;
        _optionTypeEnums[1] = _option2TypeEnum;
        _optionTypeEnums[2] = _option3TypeEnum;

        _optionBaseDescIndexes = new int[3];
        _optionBaseDescIndexes[0] = _option1BaseDescIndex;
        _optionBaseDescIndexes[1] = _option2BaseDescIndex;
        _optionBaseDescIndexes[2] = _option3BaseDescIndex;

        _optionAdditionDescIndexes = new int[3];
        _optionAdditionDescIndexes[0] = _option1AdditionDescIndex;
        _optionAdditionDescIndexes[1] = _option2AdditionDescIndex;
        _optionAdditionDescIndexes[2] = _option3AdditionDescIndex;

        _optionValues = new float[3];
        _optionValues[0] = _option1Value;
        _optionValues[1] = _option2Value;
        _optionValues[2] = _option3Value;

        _optionBonusValues = new float[3];
        _optionBonusValues[0] = _option1BonusValue;
        _optionBonusValues[1] = _option2BonusValue;
        _optionBonusValues[2] = _option3BonusValue;
    }

    /// <summary>
    /// The cast accepts any int without a range check. Only values equal to Mark1 through Mark4
    /// return true; every other value returns false, including any other TeamMarkType member.
    /// </summary>
    public static bool CheckTeamMarkType(int type)
    {
        switch ((TeamMarkType)type)
        {
            case TeamMarkType.Mark1:
            case TeamMarkType.Mark2:
            case TeamMarkType.Mark3:
            case TeamMarkType.Mark4:
                return true;
            default:
                return false;
        }
    }
}
