/// <summary>
/// Holds one affinity dialogue row: an icon path string and five integers. Read fills them from
/// text and ReadBinary from binary, both in the same order after TRFoundation's own fields, and
/// each getter returns the stored value unchanged.
/// </summary>
public class TRAffinityDialogue : TRFoundation
{
	string _dialogueIcon;
	int _characterIndex;
	int _affinityLimitGrade;
	int _talkDescIndex;
	int _talkIndex;
	int _notEnoughTalkIndex;

	public string DialogueIcon { get { return _dialogueIcon; } }
	public int CharacterIndex { get { return _characterIndex; } }
	public int AffinityLimitGrade { get { return _affinityLimitGrade; } }
	public int TalkDescIndex { get { return _talkDescIndex; } }
	public int TalkIndex { get { return _talkIndex; } }
	public int NotEnoughTalkIndex { get { return _notEnoughTalkIndex; } }

	/// <summary>
	/// Returns false at the first value IOHelper cannot read, leaving the fields read before it
	/// already set.
	/// </summary>
	public override bool Read(System.IO.TextReader reader)
	{
		if (false == base.Read(reader))
			return false;
		if (IOHelper.Read(reader, "TRAffinityDialogue::_dialogueIcon", ref _dialogueIcon) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityDialogue::_characterIndex", ref _characterIndex) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityDialogue::_affinityLimitGrade", ref _affinityLimitGrade) == false)
            return false;
		if (IOHelper.Read(reader, "TRAffinityDialogue::_talkDescIndex", ref _talkDescIndex) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityDialogue::_talkIndex", ref _talkIndex) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityDialogue::_notEnoughTalkIndex", ref _notEnoughTalkIndex) == false)
			return false;
		return true;
	}

    /// <summary>
    /// The layout is one length-prefixed string followed by five 4-byte Int32 values. Changing this
    /// order misreads every value after the change.
    /// </summary>
    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;

        _dialogueIcon = reader.ReadString();
        _characterIndex = reader.ReadInt32();
        _affinityLimitGrade = reader.ReadInt32();
        _talkDescIndex = reader.ReadInt32();
        _talkIndex = reader.ReadInt32();
        _notEnoughTalkIndex = reader.ReadInt32();

        return true;
    }
};
