/*
 * Holds a profile icon entry: an asset path, a description index, and two integers stored as get
 * type and get value. They are read after the base fields, from labelled text or binary, in that
 * same order.
 */
using UnityEngine;
using System.IO;

public class TRProfileIcon : TRFoundation
{
    private string _path;
    private int _desc;
    private int _getType;
    private int _getValue;

    public string Path { get { return _path; } }
    public int Desc { get { return _desc; } }
    public int GetType { get { return _getType; } }
    public int GetValue { get { return _getValue; } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
        {
            return false;
        }

        if (!IOHelper.Read(reader, "TRTRProfileIcon::_path", ref _path))
        {
            return false;
        }

        if (!IOHelper.Read(reader, "TRTRProfileIcon::_desc", ref _desc))
        {
            return false;
        }

        if (!IOHelper.Read(reader, "TRTRProfileIcon::_getType", ref _getType))
        {
            return false;
        }

        if (!IOHelper.Read(reader, "TRTRProfileIcon::_getValue", ref _getValue))
        {
            return false;
        }

        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
        {
            return false;
        }
        
        // The binary order is one length-prefixed string followed by three 32-bit integers; the
        // text reader returns false on the first missing field, while a short binary stream throws
        // EndOfStreamException.
        _path = reader.ReadString();
        _desc = reader.ReadInt32();
        _getType = reader.ReadInt32();
        _getValue = reader.ReadInt32();
        return true;
    }
}
