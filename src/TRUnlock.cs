/*
 * Holds one unlock entry: a button identifier, a required level, an icon name, and string indices
 * for a title and subtitle. Text and binary readers fill these in the same order after the base
 * record.
 */
using System.IO;
using UnityEngine;




public class TRUnlock : TRFoundation
{
	/// <summary>
	/// The button identifier is stored as a string, not an integer, so the binary reader uses
	/// ReadString for it.
	/// </summary>
	string _buttonIndex;
    int _unlockLevel;
    string _unlockIcon;
    int _titleString;
    int _subtitleString;

    public string ButtonIndex { get { return _buttonIndex; } }
    public int UnlockLevel { get { return _unlockLevel; } }
    public string UnlockIcon { get { return _unlockIcon; } }
    public int TitleString { get { return _titleString; } }
    public int SubtitleString { get { return _subtitleString; } }

    public override bool Read( TextReader reader )
    {
        if( !base.Read( reader ) )
            return false;

        if( !IOHelper.Read( reader, "TRUnlock::_buttonIndex", ref _buttonIndex ) )
            return false;
        if( !IOHelper.Read( reader, "TRUnlock::_unlockLevel", ref _unlockLevel ) )
            return false;
        if( !IOHelper.Read( reader, "TRUnlock::_unlockIcon", ref _unlockIcon ) )
            return false;
        if( !IOHelper.Read( reader, "TRUnlock::_titleString", ref _titleString ) )
            return false;
        if( !IOHelper.Read( reader, "TRUnlock::_subtitleString", ref _subtitleString ) )
            return false;

        return true;
    }

    public override bool ReadBinary( BinaryReader reader )
    {
        if( !base.ReadBinary( reader ) )
            return false;

        // The binary layout alternates length-prefixed strings and Int32 values, so each read must
        // stay in this order.
        _buttonIndex = reader.ReadString();
        _unlockLevel = reader.ReadInt32();
        _unlockIcon = reader.ReadString();
        _titleString = reader.ReadInt32();
        _subtitleString = reader.ReadInt32();

        return true;
    }
}
