/*
 * Holds one mission row of fifteen integers and loads it in one of four ways: labelled text,
 * another TRMission, a binary stream, or a JALRODEX.MissionInfo record. Each path first lets the
 * TRFoundation side handle its part (base Read or ReadBinary, or SetIndex for the record) and then
 * fills the mission fields in one fixed order. Text and binary sources must therefore list the
 * values in that same order. The fields stay raw ints, and nothing here maps them onto the nested
 * enums. Desc turns the stored description index into text through the shared string table, and
 * CheckRewardType is a static filter on reward kinds.
 */
using UnityEngine;
using System.IO;

public class TRMission : TRFoundation
{
    /// <summary>
    /// Numbered from 1, so a field value of 0 matches no member of this enum; the same holds for
    /// PeriodType and ClearLevelType.
    /// </summary>
    public enum GamePlayType
    {
        Battle = 1,
        Reward = 2,
        Content = 3,
        Growth = 4,
        Lenght = 5
    }

    public enum PeriodType
    {
        Daily = 1,
        Weekly = 2,
        Accum = 3
    }

    public enum ClearLevelType
    {
        GotoNextLevel = 1,
        Complete = 2,
        Repeat = 3,
    }

    /// <summary>
    /// Backing store for the loaded row; these fields are written only by the Read, ReadBinary and
    /// ConvertData methods and exposed read-only below.
    /// </summary>
    private int _levelType;
    private int _level;
    private int _missionType;
    private int _num;
    private int _playType;
    private int _clearType;
    private int _clearValue;
    private int _limitValue;
    private int _addValue;
    private int _characterIndex;
    private int _characterLevel;
    private int _resType;
    private int _resValue;
    private int _descIndex;
    private int _exp;

    public int LevelType { get { return _levelType; } }
    public int Level { get { return _level; } }
    public int MissionType { get { return _missionType; } }
    public int Num { get { return _num; } }
    public int PlayType { get { return _playType; } }
    public int ClearType { get { return _clearType; } }
    public int ClearValue { get { return _clearValue; } }
    public int LimitValue { get { return _limitValue; } }
    public int AddValue { get { return _addValue; } }
    public int CharacterIndex { get { return _characterIndex; } }
    public int CharacterLevel { get { return _characterLevel; } }
    public int ResType { get { return _resType; } }
    public int ResValue { get { return _resValue; } }
    public int DescIndex { get { return _descIndex; } }
    /// <summary>
    /// Not cached: each access calls Tables.Instance.GetString with _descIndex, so the text follows
    /// whatever that table returns at the moment of the call.
    /// </summary>
    public string Desc { get { return Tables.Instance.GetString(_descIndex); } }
    public int Exp { get { return _exp; } }

    /// <summary>
    /// The verbatim string lists all fifteen fields, one per line with its name, in the same order
    /// the readers consume them.
    /// </summary>
    public override string ToString()
    {
        return string.Format(@"
	LevelType: {0}
	Level: {1}
	MissionType: {2}
	Num: {3}
	PlayType: {4}
	ClearType: {5}
	ClearValue: {6}
	LimitValue: {7}
	AddValue: {8}
	CharacterIndex: {9}
	CharacterLevel: {10}
	ResType: {11}
	ResValue: {12}
	DescIndex: {13}
    Exp: {14}
", _levelType, _level, _missionType, _num, _playType, _clearType, _clearValue, _limitValue, _addValue,
   _characterIndex, _characterLevel, _resType, _resValue, _descIndex, _exp);
    }

    /// <summary>
    /// Reads the base part, then each field as a labelled integer in declaration order; the first
    /// failed read returns false at once, leaving earlier fields set and later ones unchanged.
    /// </summary>
    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_levelType     ", ref _levelType))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_level         ", ref _level))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_missionType   ", ref _missionType))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_num           ", ref _num))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_playType      ", ref _playType))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_clearType     ", ref _clearType))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_clearValue    ", ref _clearValue))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_limitValue     ", ref _limitValue))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_addValue    ", ref _addValue))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_characterIndex", ref _characterIndex))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_characterLevel", ref _characterLevel))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_resType       ", ref _resType))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_resValue      ", ref _resValue))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_descIndex     ", ref _descIndex))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRMission::_exp           ", ref _exp))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Copies every field from another row, which must be a TRMission: the as cast yields null for
    /// any other type, and the first property access then throws NullReferenceException. Returns
    /// true.
    /// </summary>
    public override bool Read(TRFoundation tbl)
    {
        base.Read(tbl);

        _levelType = (tbl as TRMission).LevelType;
        _level = (tbl as TRMission).Level;
        _missionType = (tbl as TRMission).MissionType;
        _num = (tbl as TRMission).Num;
        _playType = (tbl as TRMission).PlayType;
        _clearType = (tbl as TRMission).ClearType;
        _clearValue = (tbl as TRMission).ClearValue;
        _limitValue = (tbl as TRMission).LimitValue;
        _addValue = (tbl as TRMission).AddValue;
        _characterIndex = (tbl as TRMission).CharacterIndex;
        _characterLevel = (tbl as TRMission).CharacterLevel;
        _resType = (tbl as TRMission).ResType;
        _resValue = (tbl as TRMission).ResValue;
        _descIndex = (tbl as TRMission).DescIndex;
        _exp = (tbl as TRMission).Exp;

        return true;
    }

    /// <summary>
    /// After the base part, the binary layout is fifteen 32-bit integers in the same order as the
    /// text reader, 60 bytes with no labels or lengths. A short stream throws EndOfStreamException
    /// rather than returning false.
    /// </summary>
    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
        {
            return false;
        }
        _levelType = reader.ReadInt32();
        _level = reader.ReadInt32();
        _missionType = reader.ReadInt32();
        _num = reader.ReadInt32();
        _playType = reader.ReadInt32();
        _clearType = reader.ReadInt32();
        _clearValue = reader.ReadInt32();
        _limitValue = reader.ReadInt32();
        _addValue = reader.ReadInt32();
        _characterIndex = reader.ReadInt32();
        _characterLevel = reader.ReadInt32();
        _resType = reader.ReadInt32();
        _resValue = reader.ReadInt32();
        _descIndex = reader.ReadInt32();
        _exp = reader.ReadInt32();

        return true;
    }

    /// <summary>
    /// Fills the row from a JALRODEX.MissionInfo, taking the index through SetIndex rather than a
    /// base read; the record's Desc value is stored as the description index that the Desc property
    /// looks up.
    /// </summary>
    public void ConvertData(JALRODEX.MissionInfo tbl)
    {
        SetIndex(tbl.Index);
        this._levelType = tbl.LevelType;
        this._level = tbl.Level;
        this._missionType = tbl.MissionType;
        this._num = tbl.Num;
        this._playType = tbl.PlayType;
        this._clearType = tbl.ClearType;
        this._clearValue = tbl.ClearValue;
        this._limitValue = tbl.LimitValue;
        this._addValue = tbl.AddValue;
        this._characterIndex = tbl.CharacterIndex;
        this._characterLevel = tbl.CharacterLevel;
        this._resType = tbl.ResType;
        this._resValue = tbl.ResValue;
        this._descIndex = tbl.Desc;
        this._exp = tbl.Exp;
    }

    /// <summary>
    /// Returns true for exactly nine reward kinds, Gold through SweepTicket in the case list, and
    /// false for every other value, including values outside the enum.
    /// </summary>
    public static bool CheckRewardType(CommonRewardType rewardType)
    {
        switch (rewardType)
        {
            case CommonRewardType.Gold:
            case CommonRewardType.Crystal:
            case CommonRewardType.HonorPoint:
            case CommonRewardType.StagePotion:
            case CommonRewardType.PvpPotion:
            case CommonRewardType.AffinityPotion:
            case CommonRewardType.Item:
            case CommonRewardType.Gacha:
            case CommonRewardType.SweepTicket:
                return true;
        }
        return false;
    }

}
