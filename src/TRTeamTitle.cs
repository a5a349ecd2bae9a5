/*
 * Holds one team title record: string indices for its name and description, a clear type and clear
 * value, a title type, and seven float bonuses. Read takes these from a text stream with one
 * labeled IOHelper call per field. ReadBinary takes them from a binary stream in the same order.
 * Both run the base class reader first and return false if it fails, and the properties only
 * expose the loaded values.
 */
using System.IO;

using UnityEngine;

/// <summary>
/// 팀업 타이틀
/// </summary>
public class TRTeamTitle : TRFoundation
{
    int _nameIndex;     // 타이틀 이름
    int _descIndex;     // 타이틀 설명
    int _clearType;     // 클리어 종류
    int _clearValue;    // 클리어 수치
    int _titleType;     // 타이틀 타입

    float _hitPoint;    // 체력증가%
    float _attack;      // 공격증가%
    float _defense;     // 방어력증가%
    float _critical;    // 크리티컬확률증가
    float _itemGetUp;   // 드랍률 증가
    float _goldUp;      // 획득 골드 증가
    float _expUp;       // 획득 EXP 증가



    public int NameIndex { get { return _nameIndex; } }
    public int DescIndex { get { return _descIndex; } }
    public int ClearType { get { return _clearType; } }
    public int ClearValue { get { return _clearValue; } }
    public int TitleType { get { return _titleType; } }

    public float HitPoint { get { return _hitPoint; } }
    public float Attack { get { return _attack; } }
    public float Defense { get { return _defense; } }
    public float Critical { get { return _critical; } }
    public float ItemGetUp { get { return _itemGetUp; } }
    public float GoldUp { get { return _goldUp; } }
    public float ExpUp { get { return _expUp; } }

    /// <summary>
    /// Fields are read in declaration order and the first failing field returns false, so earlier
    /// fields keep their new values while later ones stay unchanged.
    /// </summary>
    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
            return false;

        if (!IOHelper.Read(reader, "TRTeamTitle::_nameIndex", ref _nameIndex))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_descIndex", ref _descIndex))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_clearType", ref _clearType))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_clearValue", ref _clearValue))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_titleType", ref _titleType))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_hitPoint", ref _hitPoint))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_attack", ref _attack))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_defense", ref _defense))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_critical", ref _critical))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_itemGetUp", ref _itemGetUp))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_goldUp", ref _goldUp))
            return false;
        if (!IOHelper.Read(reader, "TRTeamTitle::_expUp", ref _expUp))
            return false;

        return true;
    }

    /// <summary>
    /// The body after the base record is five Int32 values followed by seven Single values, 48
    /// bytes in all. Moving any read shifts every later value. A short stream throws from
    /// BinaryReader instead of returning false.
    /// </summary>
    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
            return false;

        _nameIndex = reader.ReadInt32();
        _descIndex = reader.ReadInt32();
        _clearType = reader.ReadInt32();
        _clearValue = reader.ReadInt32();
        _titleType = reader.ReadInt32();
        _hitPoint = reader.ReadSingle();
        _attack = reader.ReadSingle();
        _defense = reader.ReadSingle();
        _critical = reader.ReadSingle();
        _itemGetUp = reader.ReadSingle();
        _goldUp = reader.ReadSingle();
        _expUp = reader.ReadSingle();

        return true;
    }
}
