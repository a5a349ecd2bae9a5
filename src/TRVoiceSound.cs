/*
 * Holds a single voice sound name, read as one labeled text field or one length-prefixed binary
 * string after the base record succeeds.
 */
using System.IO;
using UnityEngine;

public class TRVoiceSound : TRFoundation
{
    string _name;
    public string Name { get { return _name; } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
            return false;

        if (!IOHelper.Read(reader, "TRVoiceSound::_name", ref _name))
            return false;

        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
            return false;

        _name = reader.ReadString();

        return true;
    }
}
