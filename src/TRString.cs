/*
 * Holds one localized text entry, read after the base fields either from a text column or from a
 * length-prefixed binary string. Both paths pass the raw text through ParseString, so String
 * returns the processed form whichever format was loaded.
 */
using UnityEngine;
using System.IO;

public class TRString : TRFoundation
{
	public const string NoStringData = "No String data";
	
	private string _string;			// 언어 데이터
	
	public TRString() : base()
	{
		
	}
	
	public string String
	{
		get { return _string; }
	}
	
	public override bool Read (TextReader reader)
	{
		if (false == base.Read (reader))
		{
			return false;
		}
		
		if (false == IOHelper.Read<string>(reader, "TRString::_string", out _string))
		{
			return false;
		}

		_string = ParseString (_string);

		return true;
	}
	
	public override bool ReadBinary (BinaryReader reader)
	{
		if (false == base.ReadBinary (reader))
		{
			return false;
		}

		_string	= reader.ReadString ();
		_string = ParseString (_string);

		return true;
	}
}
