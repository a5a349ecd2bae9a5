/// <summary>
/// Holds one affinity talk row whose grade list has a variable length. The text reader reads an
/// explicit count before the list entries. The binary reader leaves the list's length encoding to
/// IOHelper.ReadBinaryArray.
/// </summary>
public class TRAffinityTalk : TRFoundation
{
	int _num;
	int _characterIndex;
	int[] _affinityGrade;
	int _talkType;
	int _talkIndex;

	public int Num { get { return _num; } }
	public int CharacterIndex { get { return _characterIndex; } }
	public int[] AffinityGrade { get { return _affinityGrade; } }
	public int TalkType { get { return _talkType; } }
	public int TalkIndex { get { return _talkIndex; } }

	public override bool Read(System.IO.TextReader reader)
	{
		if (false == base.Read(reader))
			return false;
		if (IOHelper.Read(reader, "TRAffinityTalk::_num", ref _num) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityTalk::_characterIndex", ref _characterIndex) == false)
			return false;

		// The count sizes the array. For a count of 3, the loop reads entries labelled
		// _affinityGrade[0] to [2] before _talkType. A negative count makes new int[count] throw
		// OverflowException.
		int count = 0;
		if (IOHelper.Read(reader, "TRAffinityTalk::<count>", ref count) == false)
			return false;

        _affinityGrade = new int[count];
		if (_affinityGrade == null)
			return false;

		for (int i = 0; i < _affinityGrade.Length; i++)
		{
			if (IOHelper.Read(reader, "TRAffinityTalk::_affinityGrade[" + i + "]", ref _affinityGrade[i]) == false)
				return false;
		}
		if (IOHelper.Read(reader, "TRAffinityTalk::_talkType", ref _talkType) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityTalk::_talkIndex", ref _talkIndex) == false)
			return false;
		return true;
	}

    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;
        _num = reader.ReadInt32();
        _characterIndex = reader.ReadInt32();
        // Sits between _characterIndex and _talkType in the binary layout, matching the text
        // order.
        IOHelper.ReadBinaryArray(reader, "", ref _affinityGrade);
        _talkType = reader.ReadInt32();
        _talkIndex = reader.ReadInt32();
        return true;
    }
};
