/// <summary>
/// Holds one affinity item row of four integers. Read fills them from text and ReadBinary from
/// binary, each after TRFoundation's fields, and getters expose them unchanged.
/// </summary>
public class TRAffinityItem : TRFoundation
{
	int _affinityLvPoint;
	int _playerAdvantage;
	int _luckyChance;
	int _jackpotPoint;

	public int AffinityLvPoint { get { return _affinityLvPoint; } }
	public int PlayerAdvantage { get { return _playerAdvantage; } }
	public int LuckyChance { get { return _luckyChance; } }
	public int JackpotPoint { get { return _jackpotPoint; } }

	/// <summary>
	/// Returns false at the first value IOHelper cannot read; earlier fields keep their new values.
	/// </summary>
	public override bool Read(System.IO.TextReader reader)
	{
		if (false == base.Read(reader))
			return false;

		if (IOHelper.Read(reader, "TRAffinityItem::_affinityLvPoint", ref _affinityLvPoint) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityItem::_playerAdvantage", ref _playerAdvantage) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityItem::_luckyChance", ref _luckyChance) == false)
			return false;
        if (IOHelper.Read(reader, "TRAffinityItem::_jackpotPoint", ref _jackpotPoint) == false)
            return false;
        return true;
	}

    /// <summary>
    /// Reads four Int32 values, 16 bytes, in the text reader's order. Swapping two lines swaps
    /// which property each value lands in.
    /// </summary>
    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;

        _affinityLvPoint = reader.ReadInt32();
        _playerAdvantage = reader.ReadInt32();
        _luckyChance = reader.ReadInt32();
        _jackpotPoint = reader.ReadInt32();
        return true;
    }
};
