/// <summary>
/// Holds one battle scenario row with a start index and an end index. Both are read after
/// TRFoundation's fields, from text or binary in that order, and returned unchanged.
/// </summary>
public class TRBattleScenario : TRFoundation
{
	int _startIndex;
	int _endIndex;

	public int StartIndex { get { return _startIndex; } }
	public int EndIndex { get { return _endIndex; } }

	public override bool Read(System.IO.TextReader reader)
	{
		if (false == base.Read(reader))
			return false;

		if (IOHelper.Read(reader, "TRBattleScenario::_startIndex", ref _startIndex) == false)
			return false;
		if (IOHelper.Read(reader, "TRBattleScenario::_endIndex", ref _endIndex) == false)
			return false;
		return true;
	}

    /// <summary>
    /// Reads two Int32 values, start first, then end.
    /// </summary>
    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;

        _startIndex = reader.ReadInt32();
        _endIndex = reader.ReadInt32();
        return true;
    }
};
