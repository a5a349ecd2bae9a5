/*
 * Holds one team-battle reward row: mode, difficulty and result type, then three int arrays
 * describing the rewarded resources. Read takes the arrays through IOHelper.ReadArray and
 * ReadBinary through IOHelper.ReadBinaryArray, both in the same order. CheckValidation is separate
 * from reading and can be called after a load to confirm that the arrays line up.
 */
using UnityEngine;
using System.IO;

public class TRTeamBattleReward : TRFoundation
{
	private int		_modeType;					// 모드 타입
	private int		_difficulty;				// 난이도
	private int		_resultType;				// 결과 타입  : 승 > 0 | 무 > 1 | 란 > 2
	private int[]	_resTypes;					// 리소스 타입
	private int[] 	_resValues;					// 리소스 값
	private int[]	_resCounts;					// 리소스 갯수

	public TRTeamBattleReward() : base ()
	{
	}
	
	public int ModeType
	{
		get { return _modeType; }
	}
	
	public int Difficulty
	{
		get { return _difficulty; }
	}
	
	public int ResultType
	{
		get { return _resultType; }
	}
	
	public int[] ResTypes
	{
		get { return _resTypes; }
	}
	
	public int[] ResValues
	{
		get { return _resValues; }
	}
	
	public int[] ResCounts
	{
		get { return _resCounts; }
	}

	/// <summary>
	/// Returns false at the first rejected column; fields already read keep their new values.
	/// </summary>
	public override bool Read (TextReader reader)
	{
		if (false == base.Read (reader))
		{
			return false;
		}

		if (false == IOHelper.Read<int>(reader, "TRTeamBattleReward::_modeType ", out _modeType))
		{
			return false;
		}

		if (false == IOHelper.Read<int>(reader, "TRTeamBattleReward::_difficulty ", out _difficulty))
		{
			return false;
		}
		
		if (false == IOHelper.Read<int>(reader, "TRTeamBattleReward::_resultType", out _resultType))
		{
			return false;
		}
		
		if (false == IOHelper.ReadArray<int>(reader, "TRTeamBattleReward::_resTypes", out _resTypes))
		{
			return false;
		}
		
		if (false == IOHelper.ReadArray<int>(reader, "TRTeamBattleReward::_resValues", out _resValues))
		{
			return false;
		}
		
		if (false == IOHelper.ReadArray<int>(reader, "TRTeamBattleReward::_resCounts", out _resCounts))
		{
			return false;
		}

		return true;
	}
	
	public override bool ReadBinary (BinaryReader reader)
	{
		
		if (false == base.ReadBinary (reader))
		{
			return false;
		}
		
		_modeType		= reader.ReadInt32 ();
		_difficulty		= reader.ReadInt32 ();
		_resultType		= reader.ReadInt32 ();
		
		IOHelper.ReadBinaryArray<int>(reader, string.Empty, out _resTypes);
		IOHelper.ReadBinaryArray<int>(reader, string.Empty, out _resValues);
		IOHelper.ReadBinaryArray<int>(reader, string.Empty, out _resCounts);

		return true;
	}

	/// <summary>
	/// Treats the three arrays as parallel, one entry per resource: lengths 2, 2 and 2 pass, while
	/// 2, 2 and 1 fail. It dereferences all three arrays, so it must run after a read has assigned
	/// them.
	/// </summary>
	public bool CheckValidation()
	{
		if (_resTypes.Length != _resValues.Length || _resCounts.Length != _resValues.Length) 
		{
			return false;
		}

		return true;
	}
}
