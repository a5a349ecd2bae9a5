/*
 * Holds a single type string for an in-game tutorial record. It is read as one labeled text field
 * or one binary string after the base record.
 */
using System.IO;
using UnityEngine;




public class TRTutorialInGame : TRFoundation
{
	string _type;

	public string Type { get { return _type; } }

	public override bool Read(TextReader reader)
	{
		if( !base.Read( reader ) )
			return false;

		if( !IOHelper.Read( reader, "TRTutorialInGame::_type", ref _type ) )
			return false;

		return true;
	}

	public override bool ReadBinary( BinaryReader reader )
	{
		if( !base.ReadBinary( reader ) )
			return false;

		_type = reader.ReadString();

		return true;
	}
}
