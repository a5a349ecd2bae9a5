/*
 * Holds one sound entry for a player: a name, a sound type string, an index-to-type number, the
 * owning player index and a delay. Both readers run the base reader first and then take the five
 * values in the same order. The text reader stops with false at the first failed field.
 */
using UnityEngine;
using System.IO;

public class TRPlayerSound : TRFoundation
{
    private string _name;
    private string _soundType;
    private int _soundIndexToType;
    private int _playerIndex;
    private float _delay;

    public string Name { get { return _name; } }
    public string SoundType { get { return _soundType; } }
    public int SoundIndexToType { get { return _soundIndexToType; } }
    public int PlayerIndex { get { return _playerIndex; } }
    public float Delay { get { return _delay; } }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
        {
            return false;
        }

        if (!IOHelper.Read(reader, "TRPlayerSound::_name", ref _name))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayerSound::_soundType", ref _soundType))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayerSound::_soundIndexToType", ref _soundIndexToType))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayerSound::_playerIndex", ref _playerIndex))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayerSound::_delay", ref _delay))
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

        // The binary layout is two length-prefixed strings as BinaryReader expects them, then two
        // 32-bit integers and one 32-bit float, in declaration order.
        _name = reader.ReadString();
        _soundType = reader.ReadString();
        _soundIndexToType = reader.ReadInt32();
        _playerIndex = reader.ReadInt32();
        _delay = reader.ReadSingle();
        return true;
    }
}
