/// <summary>
/// Holds one blacksmith recipe row: a type, four material slots of index, type and amount, a result
/// index, type and grade, and a cost type and cost. Read fills them from text and ReadBinary from
/// binary, both after TRFoundation's fields and in declaration order, and the getters return them
/// unchanged. The nested enum gives a name to one result kind number.
/// </summary>
public class TRBlacksmith : TRFoundation
{
	// The result kinds, numbered as UIBlacksmith.FactorState.
	public enum ResultItemType
	{
		/// <summary>
		/// ResultType is a plain int, so comparing it with this member needs a cast.
		/// </summary>
		COSTUME = 5,
	}

	int _blacksmithType;
	/// <summary>
	/// Each material slot is three fields sharing a number. Slots 1 to 4 are read one after
	/// another, index, then type, then amount.
	/// </summary>
	int _material1Index;
	int _material1Type;
	int _material1Amount;
	int _material2Index;
	int _material2Type;
	int _material2Amount;
	int _material3Index;
	int _material3Type;
	int _material3Amount;
	int _material4Index;
	int _material4Type;
	int _material4Amount;
	/// <summary>
	/// The result fields follow the four material slots in both readers.
	/// </summary>
	int _resultIndex;
	int _resultType;
	int _resultGrade;
	/// <summary>
	/// Cost type and cost are the last two values in both streams.
	/// </summary>
	int _blacksmithCostType;
	int _blacksmithCost;

	public int BlacksmithType { get { return _blacksmithType; } }
	public int Material1Index { get { return _material1Index; } }
	public int Material1Type { get { return _material1Type; } }
	public int Material1Amount { get { return _material1Amount; } }
	public int Material2Index { get { return _material2Index; } }
	public int Material2Type { get { return _material2Type; } }
	public int Material2Amount { get { return _material2Amount; } }
	public int Material3Index { get { return _material3Index; } }
	public int Material3Type { get { return _material3Type; } }
	public int Material3Amount { get { return _material3Amount; } }
	public int Material4Index { get { return _material4Index; } }
	public int Material4Type { get { return _material4Type; } }
	public int Material4Amount { get { return _material4Amount; } }
	public int ResultIndex { get { return _resultIndex; } }
	public int ResultType { get { return _resultType; } }
    public int ResultGrade { get { return _resultGrade; } }
    public int BlacksmithCostType { get { return _blacksmithCostType; } }
    public int BlacksmithCost { get { return _blacksmithCost; } }

	/// <summary>
	/// Reads eighteen values in order. The first IOHelper.Read that fails returns false, and the
	/// fields after it keep their previous values.
	/// </summary>
	public override bool Read(System.IO.TextReader reader)
	{
		if (false == base.Read(reader))
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_blacksmithType", ref _blacksmithType) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material1Index", ref _material1Index) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material1Type", ref _material1Type) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material1Amount", ref _material1Amount) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material2Index", ref _material2Index) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material2Type", ref _material2Type) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material2Amount", ref _material2Amount) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material3Index", ref _material3Index) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material3Type", ref _material3Type) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material3Amount", ref _material3Amount) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material4Index", ref _material4Index) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material4Type", ref _material4Type) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_material4Amount", ref _material4Amount) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_resultIndex", ref _resultIndex) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_resultType", ref _resultType) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmith::_resultGrade", ref _resultGrade) == false)
            return false;
        if (IOHelper.Read(reader, "TRBlacksmith::_blacksmithCostType", ref _blacksmithCostType) == false)
            return false;
        if (IOHelper.Read(reader, "TRBlacksmith::_blacksmithCost", ref _blacksmithCost) == false)
            return false;
        return true;
	}

    /// <summary>
    /// Reads eighteen Int32 values, 72 bytes after the base fields, in the same order as Read. Any
    /// reorder here has to match the binary data.
    /// </summary>
    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;
        _blacksmithType = reader.ReadInt32();
        _material1Index = reader.ReadInt32();
        _material1Type = reader.ReadInt32();
        _material1Amount = reader.ReadInt32();
        _material2Index = reader.ReadInt32();
        _material2Type = reader.ReadInt32();
        _material2Amount = reader.ReadInt32();
        _material3Index = reader.ReadInt32();
        _material3Type = reader.ReadInt32();
        _material3Amount = reader.ReadInt32();
        _material4Index = reader.ReadInt32();
        _material4Type = reader.ReadInt32();
        _material4Amount = reader.ReadInt32();
        _resultIndex = reader.ReadInt32();
        _resultType = reader.ReadInt32();
        _resultGrade = reader.ReadInt32();
        _blacksmithCostType = reader.ReadInt32();
        _blacksmithCost = reader.ReadInt32();
        return true;
	}
};
