/// <summary>
/// One affinity quest row. It can be filled from a text stream, a binary stream, another row, or an
/// JALRODEX.AffinityQuestInfo. All four paths set the same twelve fields.
/// </summary>
public class TRAffinityQuest : TRFoundation
{
    /// <summary>
    /// A new field has to be added to each of the four fill methods. In the two stream readers it
    /// must go at the matching position in the data.
    /// </summary>
    int _characterIndex;
    int _affinityGrade;
    int _nameIndex;
    int _talkDescIndex;
    int _talkIndex;
    int _notEnoughTalkIndex;
    int _clearType;
    int _clearValue;
    int _resType;
    int _resValue;
    int _resCount;
    int _moveLoc;

    public int CharacterIndex { get { return _characterIndex; } }
    public int AffinityGrade { get { return _affinityGrade; } }
    public int NameIndex { get { return _nameIndex; } }
    /// <summary>
    /// Looked up in Tables.Instance from _nameIndex on each get rather than stored.
    /// </summary>
    public string Name { get { return Tables.Instance.GetString(_nameIndex); } }

    public int TalkDescIndex { get { return _talkDescIndex; } }
    public int TalkIndex { get { return _talkIndex; } }
    public int NotEnoughTalkIndex { get { return _notEnoughTalkIndex; } }
    public int ClearType { get { return _clearType; } }
    public int ClearValue { get { return _clearValue; } }
    public int ResType { get { return _resType; } }
    public int ResValue { get { return _resValue; } }
    public int ResCount { get { return _resCount; } }
    public int MoveLoc { get { return _moveLoc; } }

    /// <summary>
    /// Base fields are read first. Returns false at the first value IOHelper cannot read, and
    /// fields read earlier keep their new values.
    /// </summary>
    public override bool Read(System.IO.TextReader reader)
    {
        if (false == base.Read(reader))
            return false;

        if (IOHelper.Read(reader, "TRQuest::_characterIndex ", ref _characterIndex) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_affinityGrade ", ref _affinityGrade) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_nameIndex ", ref _nameIndex) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_talkDescIndex ", ref _talkDescIndex) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_talkIndex ", ref _talkIndex) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_notEnoughTalkIndex ", ref _notEnoughTalkIndex) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_clearType ", ref _clearType) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_clearValue", ref _clearValue) == false)
			return false;
        if (IOHelper.Read(reader, "TRQuest::_resType   ", ref _resType) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_resValue  ", ref _resValue) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_resCount  ", ref _resCount) == false)
            return false;
        if (IOHelper.Read(reader, "TRQuest::_moveLoc  ", ref _moveLoc) == false)
            return false;
        return true;
    }

    /// <summary>
    /// Reads twelve consecutive Int32 values, 48 bytes after the base fields, in the same order as
    /// the text reader.
    /// </summary>
    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;

        _characterIndex = reader.ReadInt32();
        _affinityGrade = reader.ReadInt32();
        _nameIndex = reader.ReadInt32();
        _talkDescIndex = reader.ReadInt32();
        _talkIndex = reader.ReadInt32();
        _notEnoughTalkIndex = reader.ReadInt32();
        _clearType = reader.ReadInt32();
        _clearValue = reader.ReadInt32();
        _resType = reader.ReadInt32();
        _resValue = reader.ReadInt32();
        _resCount = reader.ReadInt32();
        _moveLoc = reader.ReadInt32();

        return true;
    }

    /// <summary>
    /// Copies another row field by field through its getters. tbl must actually be a
    /// TRAffinityQuest: for any other type the as cast yields null, and the first property access
    /// throws NullReferenceException. Returns true whenever the copy finishes.
    /// </summary>
    public override bool Read(TRFoundation tbl)
    {
        base.Read(tbl);

        _characterIndex = (tbl as TRAffinityQuest).CharacterIndex;
        _affinityGrade = (tbl as TRAffinityQuest).AffinityGrade;
        _nameIndex = (tbl as TRAffinityQuest).NameIndex;
        _talkDescIndex = (tbl as TRAffinityQuest).TalkDescIndex;
        _talkIndex = (tbl as TRAffinityQuest).TalkIndex;
        _notEnoughTalkIndex = (tbl as TRAffinityQuest).NotEnoughTalkIndex;
        _clearType = (tbl as TRAffinityQuest).ClearType;
        _clearValue = (tbl as TRAffinityQuest).ClearValue;
        _resType = (tbl as TRAffinityQuest).ResType;
        _resValue = (tbl as TRAffinityQuest).ResValue;
        _resCount = (tbl as TRAffinityQuest).ResCount;
        _moveLoc = (tbl as TRAffinityQuest).MoveLoc;
        return true;
    }

    /// <summary>
    /// Fills the row from a JALRODEX.AffinityQuestInfo. The index goes through SetIndex and the
    /// twelve fields are copied directly; no stream reader runs on this path.
    /// </summary>
    public void ConvertData(JALRODEX.AffinityQuestInfo tbl)
    {
        SetIndex(tbl.Index);
        _characterIndex = tbl.CharacterIndex;
        _affinityGrade = tbl.AffinityGrade;
        _nameIndex = tbl.NameIndex;
        _talkDescIndex = tbl.TalkDescIndex;
        _talkIndex = tbl.TalkIndex;
        _notEnoughTalkIndex = tbl.NotEnoughTalkIndex;
        _clearType = tbl.ClearType;
        _clearValue = tbl.ClearValue;
        _resType = tbl.ResType;
        _resValue = tbl.ResValue;
        _resCount = tbl.ResCount;
        _moveLoc = tbl.MoveLoc;
    }
};
