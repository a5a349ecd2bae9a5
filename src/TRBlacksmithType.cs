/// <summary>
/// Holds one blacksmith type row: an item type, a factor type, an icon path string and a
/// description number. They are read after TRFoundation's fields, from text or binary in that
/// order.
/// </summary>
public class TRBlacksmithType : TRFoundation
{
	int _blacksmithItemType;
	int _factorType;
	string _factorIcon;
	/// <summary>
	/// Desc returns this integer as it is; unlike the Name properties of other rows, it is not
	/// looked up in Tables.Instance.
	/// </summary>
	int _desc;

	public int BlacksmithItemType { get { return _blacksmithItemType; } }
	public int FactorType { get { return _factorType; } }
	public string FactorIcon { get { return _factorIcon; } }
	public int Desc { get { return _desc; } }
	
	public override bool Read(System.IO.TextReader reader)
	{
		if (false == base.Read(reader))
			return false;
		if (IOHelper.Read(reader, "TRBlacksmithType::_blacksmithItemType", ref _blacksmithItemType) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmithType::_factorType", ref _factorType) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmithType::_factorIcon", ref _factorIcon) == false)
			return false;
		if (IOHelper.Read(reader, "TRBlacksmithType::_desc", ref _desc) == false)
			return false;
		return true;
	}

    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;
        _blacksmithItemType = reader.ReadInt32();
        _factorType = reader.ReadInt32();
        // The string is length-prefixed, so it takes a variable number of bytes between the
        // fixed-size Int32 values.
        _factorIcon = reader.ReadString();
        _desc = reader.ReadInt32();
        return true;
	}
};
