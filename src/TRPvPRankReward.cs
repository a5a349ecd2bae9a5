/*
 * Loads one PvP rank reward row: a rank type and grade, followed by three integer arrays of reward
 * types, values and counts. The text reader reads each array as a count followed by that many
 * labelled entries. The binary reader hands each array to IOHelper.ReadBinaryArray. Both readers
 * read the base TRFoundation fields first. The text reader returns false at the first failed read
 * and keeps whatever fields it had already filled.
 */
using System.IO;
using UnityEngine;


public class TRPvPRankReward : TRFoundation
{
	private int _rankType;
	private int _rankGrade;

	private int[] _resType;
	private int[] _resValue;
	private int[] _resCount;


	public TRPvPRankReward()
	{
	}

	public int RankType { get { return _rankType; } }
	public int RankGrade { get { return _rankGrade; } }

	public int[] ResType { get { return _resType; } }
	public int[] ResValue { get { return _resValue; } }
	public int[] ResCount { get { return _resCount; } }

	public override bool Read(TextReader reader)
	{
		if (false == base.Read(reader))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRPvPRankReward::_rankType", ref _rankType)) 
			return false; 

		if (false == IOHelper.Read<int>(reader, "TRPvPRankReward::_rankGrade", ref _rankGrade)) 
			return false; 


		// Each array carries its own count, so the three arrays' lengths are not forced to match.
		// A count of 0 gives an empty array, and a negative count makes the allocation throw
		// OverflowException instead of returning false.
		int arrayLength = 0;
		if (false == IOHelper.Read<int>(reader, "TRPvPRankReward::<count>", ref arrayLength)) 
			return false;

		_resType = new int[arrayLength];
		if (null == _resType) 
			return false; 

		for (int i = 0; i < _resType.Length; ++i) 
		{ 
			if (false == IOHelper.Read<int>(reader, "TRPvPRankReward::_resType[" + i + "]", ref _resType[i])) 
				return false; 
		} 
		arrayLength = 0; 

		if (false == IOHelper.Read<int>(reader, "TRPvPRankReward::<count>", ref arrayLength)) 
			return false;

		_resValue = new int[arrayLength];
		if (null == _resValue) 
			return false; 

		for (int i = 0; i < _resValue.Length; ++i) 
		{ 
			if (false == IOHelper.Read<int>(reader, "TRPvPRankReward::_resValue[" + i + "]", ref _resValue[i])) 
				return false; 
		} 
		arrayLength = 0; 

		if (false == IOHelper.Read<int>(reader, "TRPvPRankReward::<count>", ref arrayLength)) 
			return false;

		_resCount = new int[arrayLength];
		if (null == _resCount) 
			return false; 

		for (int i = 0; i < _resCount.Length; ++i) 
		{ 
			if (false == IOHelper.Read<int>(reader, "TRPvPRankReward::_resCount[" + i + "]", ref _resCount[i])) 
				return false; 
		} 


		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
			return false;

		_rankType = reader.ReadInt32();

		_rankGrade = reader.ReadInt32();

		// The arrays are taken in the same order as in the text path: types, values, then counts.
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _resType);
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _resValue);
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _resCount);
		return true;
	}
}
