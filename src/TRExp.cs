/*
 * Holds one experience amount from the level table, read as a 64-bit value after the base index in
 * either text or binary form.
 */
using UnityEngine;
using System.IO;

// 레벨업 경험치 테이블 (Player & Character)
public class TRExp : TRFoundation
{
	private long _exp;
	public long Exp
	{
		get { return _exp; }
	}

	public override bool Read(TextReader reader)
	{
		if (!base.Read(reader)) return false;

		if (!IOHelper.Read(reader, "TRExp::_exp", ref _exp)) return false;

		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (!base.ReadBinary(reader)) return false;

		_exp = reader.ReadInt64();

		return true;
	}
}
