/// <summary>
/// Holds one adventure row, filled from text by Read or from binary by ReadBinary. Each reader lets
/// TRFoundation read its own fields first, then fills the same nine scalars and three arrays in the
/// same order. Name and Desc are looked up in Tables.Instance from the stored indexes rather than
/// stored as text. CheckReward and CheckAdventureType validate a row after a read: the three reward
/// arrays must line up entry by entry, and the type must be one of two AdventureType values.
/// </summary>
public class TRAdventure : TRFoundation
{
    int _nameIndex;
    int _descIndex;
    string _itemBackgroundPath;
    int _type;
    float _emergenceRatio;
    int _levelLimit;
    int _timeLimit;
    int _timeInterval;
    int _itemAmount;

    /// <summary>
    /// Parallel to _rewardIndexes and _weights: entry i of all three arrays describes one reward,
    /// which CheckReward enforces.
    /// </summary>
    int[] _rewardTypes;

    int[] _rewardIndexes;

    float[] _weights;

    /// <summary>
    /// Resolved on each get, so it reflects the string table at the time of the call.
    /// </summary>
    public string Name { get { return Tables.Instance.GetString(_nameIndex); } }
    public int NameIndex { get { return _nameIndex; } }
    public string Desc { get { return Tables.Instance.GetString(_descIndex); } }
    public int DescIndex { get { return _descIndex; } }

    public string ItemBackgroundPath { get { return _itemBackgroundPath; } }
    public int Type { get { return _type; } }
    public int LevelLimit { get { return _levelLimit; } }
    public int TimeLimit { get { return _timeLimit; } }

    public int ConsumeItemAmount { get { return _itemAmount; } }
    public int TimeInterval { get { return _timeInterval; } }


    public int[] RewardItemTypes { get { return _rewardTypes; } }
    public int[] RewardItemIndexes { get { return _rewardIndexes; } }

    /// <summary>
    /// Returns false at the first value IOHelper cannot read, and fields read before that point
    /// keep their new values. The call order must match the order of values in the text.
    /// </summary>
    public override bool Read(System.IO.TextReader reader)
    {
        if (false == base.Read(reader))
            return false;
        if (IOHelper.Read(reader, "TRAdventure::_nameIndex     ", ref _nameIndex) == false)
            return false;
        if (IOHelper.Read(reader, "TRAdventure::_descIndex     ", ref _descIndex) == false)
            return false;
        if (IOHelper.Read(reader, "TRAdventure::_itemBackgroundPath", ref _itemBackgroundPath) == false)
            return false;
        if (IOHelper.Read(reader, "TRAdventure::_type          ", ref _type) == false)
            return false;
        if (IOHelper.Read(reader, "TRAdventure::_emergenceRatio", ref _emergenceRatio) == false)
            return false;
        if (IOHelper.Read(reader, "TRAdventure::_levelLimit    ", ref _levelLimit) == false)
            return false;
        if (IOHelper.Read(reader, "TRAdventure::_timeLimit     ", ref _timeLimit) == false)
            return false;
		if (IOHelper.Read(reader, "TRAdventure::_timeInterval  ", ref _timeInterval) == false)
			return false;
        if (IOHelper.Read(reader, "TRAdventure::_itemAmount    ", ref _itemAmount) == false)
            return false;
        if (IOHelper.ReadArray(reader, "TRAdventure::_rewardTypes", ref _rewardTypes) == false)
			return false;
        if (IOHelper.ReadArray(reader, "TRAdventure::_rewardIndexes", ref _rewardIndexes) == false)
			return false;
        if (IOHelper.ReadArray(reader, "TRAdventure::_weights", ref _weights) == false)
			return false;
		return true;
    }

    /// <summary>
    /// Reads fixed-size Int32 and Single values and one length-prefixed string, so moving any line
    /// shifts every later value. The array reads' results are not checked, so this returns true
    /// once the base read succeeds.
    /// </summary>
    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;

        _nameIndex = reader.ReadInt32();
		_descIndex = reader.ReadInt32();

        _itemBackgroundPath = reader.ReadString();
        _type = reader.ReadInt32();
        _emergenceRatio = reader.ReadSingle();
        _levelLimit = reader.ReadInt32();
        _timeLimit = reader.ReadInt32();
        _timeInterval = reader.ReadInt32();
        _itemAmount = reader.ReadInt32();

        IOHelper.ReadBinaryArray(reader, "", ref _rewardTypes);
        IOHelper.ReadBinaryArray(reader, "", ref _rewardIndexes);
        IOHelper.ReadBinaryArray(reader, "", ref _weights);

		return true;
    }


    /// <summary>
    /// Needs all three arrays set by a prior read. For example, lengths 3, 3 and 2 return false.
    /// </summary>
    public bool CheckReward()
    {
        if (_rewardTypes.Length == _rewardIndexes.Length &&
            _rewardIndexes.Length == _weights.Length)
            return true;
        return false;
    }

    /// <summary>
    /// An int that matches no listed AdventureType case falls through the switch and returns false.
    /// </summary>
    public bool CheckAdventureType()
    {
        switch ((AdventureType)_type)
        {
            case AdventureType.Normal:
            case AdventureType.Advance:
                return true;
        }
        return false;
    }
};
