/*
 * Holds a tip record: a background path and a message index. Either a labeled text stream or a
 * binary stream fills them after the base record.
 */
using System.IO;
using UnityEngine;

public class TRTip : TRFoundation
{
    string _backgroundPath;
    int _messageIndex;

    public string BackgroundPath { get { return _backgroundPath; } }
    public int MessageIndex { get { return _messageIndex; } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
            return false;

        if (!IOHelper.Read(reader, "TRTip::_backgroundPath", ref _backgroundPath))
            return false;
        if (!IOHelper.Read(reader, "TRTip::_messageIndex", ref _messageIndex))
            return false;

        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
            return false;

        // ReadString consumes a length-prefixed string, so its prefix decides where the message
        // index starts.
        _backgroundPath = reader.ReadString();
        _messageIndex = reader.ReadInt32();

        return true;
    }
}
