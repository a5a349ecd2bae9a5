/// <summary>
/// Holds one background music row: a single name string read after TRFoundation's fields, from text
/// by Read or from binary by ReadBinary.
/// </summary>
public class TRBGMSound : TRFoundation
{
    string _bgmName;

    public string BgmName { get { return _bgmName; } }


	public override bool Read(System.IO.TextReader reader)
	{
		if (false == base.Read(reader))
            return false;
        if (IOHelper.Read(reader, "TRBGMSound::_bgmName", ref _bgmName) == false)
            return false;
        return true;
    }


    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;
        _bgmName = reader.ReadString();

        return true;
    }
};
