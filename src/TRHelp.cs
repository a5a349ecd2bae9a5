/*
 * Holds one help entry: a main item and a sub item, each with a string index, plus a description
 * string index for the sub item and a title icon name. Read and ReadBinary take these after the
 * base index in the same order: five integers, then the icon string.
 */
using UnityEngine;
using System.IO;

public class TRHelp : TRFoundation
{
	private int		_mainItemIndex;		// 주요 항목
	private int		_mainItemString;	// 대사 스트링
	private int		_subItemIndex;		// 세부 항목
	private int		_subItemString;		// 세부 대사 스트링
	private int		_subInfoDescString;	// 세부항목 정보 대사
	private string	_subTitleIcon;		// 세부항목 타이틀 아이콘

	public int MainItemIndex
	{
		get { return _mainItemIndex; }
	}

	public int MainItemString
	{
		get { return _mainItemString; }
	}

	public int SubItemIndex
	{
		get { return _subItemIndex; }
	}

	public int SubItemString
	{
		get { return _subItemString; }
	}
	
	public int SubInfoDescString
	{
		get { return _subInfoDescString; }
	}

	public string SubTitleIcon
	{
		get { return _subTitleIcon; }
	}

	public override bool Read(TextReader reader)
	{
		// A false from any read stops loading and leaves the later fields as they were.
		if (!base.Read(reader)) return false;

		if (!IOHelper.Read(reader, "TRHelp::_mainItemIndex", ref _mainItemIndex)) return false;
		if (!IOHelper.Read(reader, "TRHelp::_mainItemString", ref _mainItemString)) return false;
		if (!IOHelper.Read(reader, "TRHelp::_subItemIndex", ref _subItemIndex)) return false;
		if (!IOHelper.Read(reader, "TRHelp::_subItemString", ref _subItemString)) return false;
		if (!IOHelper.Read(reader, "TRHelp::_subInfoDescString", ref _subInfoDescString)) return false;
		if (!IOHelper.Read(reader, "TRHelp::_subTitleIcon", ref _subTitleIcon)) return false;

		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		// Binary order must match Read: five four-byte integers, then the length-prefixed icon
		// string.
		if (!base.ReadBinary(reader)) return false;

		_mainItemIndex = reader.ReadInt32();
		_mainItemString = reader.ReadInt32();
		_subItemIndex = reader.ReadInt32();
		_subItemString = reader.ReadInt32();
		_subInfoDescString = reader.ReadInt32();
		_subTitleIcon = reader.ReadString();
		return true;
	}
}
