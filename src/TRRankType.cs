/*
 * Loads one rank type row: an integer name, a point value, the rank and honor points for a win and
 * a loss, three reward arrays and a path string. The text and binary readers use the same field
 * order, and both read the base TRFoundation fields first. The text reader returns false at the
 * first failed read and keeps whatever it had already filled.
 */
using System.IO;
using UnityEngine;



public class TRRankType : TRFoundation
{
	private int _name;
	private int _point;
	private int _winRP;
	private int _loseRP;
	private int _winHP;
	private int _loseHP;

	private int[] _resType;
	private int[] _resValue;
	private int[] _resCount;

	private string _path;

	public TRRankType()
	{
	}

	public int Name { get { return _name; } }
	public int Point { get { return _point; } }
	public int WinRP { get { return _winRP; } }
	public int LoseRP { get { return _loseRP; } }
	public int WinHP { get { return _winHP; } }
	public int LoseHP { get { return _loseHP; } }

	public int[] ResType { get { return _resType; } }
	public int[] ResValue { get { return _resValue; } }
	public int[] ResCount { get { return _resCount; } }

	public string Path { get { return _path; } }

	public override bool Read(TextReader reader)
	{
		if (false == base.Read(reader))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRRankType::_name", ref _name)) 
			return false; 

		if (false == IOHelper.Read<int>(reader, "TRRankType::_point", ref _point)) 
			return false; 

		if (false == IOHelper.Read<int>(reader, "TRRankType::_winRP", ref _winRP)) 
			return false; 

		if (false == IOHelper.Read<int>(reader, "TRRankType::_loseRP", ref _loseRP)) 
			return false; 

		if (false == IOHelper.Read<int>(reader, "TRRankType::_winHP", ref _winHP)) 
			return false; 

		if (false == IOHelper.Read<int>(reader, "TRRankType::_loseHP", ref _loseHP)) 
			return false; 


		// Each reward array is preceded by its own count, so the arrays can differ in length, and
		// code that pairs them by index has to check each length. A count of 0 gives an empty
		// array, and a negative count throws OverflowException at allocation.
		int arrayLength = 0;
		if (false == IOHelper.Read<int>(reader, "TRRankType::<count>", ref arrayLength)) 
			return false;

		_resType = new int[arrayLength];
		if (null == _resType) 
			return false; 

		for (int i = 0; i < _resType.Length; ++i) 
		{ 
			if (false == IOHelper.Read<int>(reader, "TRRankType::_resType[" + i + "]", ref _resType[i])) 
				return false; 
		} 
		arrayLength = 0; 

		if (false == IOHelper.Read<int>(reader, "TRRankType::<count>", ref arrayLength)) 
			return false;

		_resValue = new int[arrayLength];
		if (null == _resValue) 
			return false; 

		for (int i = 0; i < _resValue.Length; ++i) 
		{ 
			if (false == IOHelper.Read<int>(reader, "TRRankType::_resValue[" + i + "]", ref _resValue[i])) 
				return false; 
		} 
		arrayLength = 0; 

		if (false == IOHelper.Read<int>(reader, "TRRankType::<count>", ref arrayLength)) 
			return false;

		_resCount = new int[arrayLength];
		if (null == _resCount) 
			return false; 

		for (int i = 0; i < _resCount.Length; ++i) 
		{ 
			if (false == IOHelper.Read<int>(reader, "TRRankType::_resCount[" + i + "]", ref _resCount[i])) 
				return false; 
		} 



		// The path comes last, after the three arrays, in both readers.
		if (false == IOHelper.Read<string>(reader, "TRRankType::_path", ref _path)) 
			return false; 


		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
			return false;

		_name = reader.ReadInt32();

		_point = reader.ReadInt32();

		_winRP = reader.ReadInt32();

		_loseRP = reader.ReadInt32();

		_winHP = reader.ReadInt32();

		_loseHP = reader.ReadInt32();

		// These calls take the place of the text path's count-and-loop reads. The path after them
		// is read with BinaryReader.ReadString, which expects a length-prefixed string.
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _resType);
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _resValue);
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _resCount);

		_path = reader.ReadString();
		return true;
	}
}
