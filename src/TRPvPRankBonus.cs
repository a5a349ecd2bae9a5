/*
 * Holds one PvP rank bonus row of three integers. The integers are read after the base
 * TRFoundation fields, either as labelled values from text through IOHelper or as raw integers
 * from a binary stream, in the order winning, rank point, honor point.
 */
using System.IO;
using UnityEngine;

public class TRPvPRankBonus : TRFoundation
{
	private int _winning;
	private int _rankPoint;
	private int _honorPoint;

	public TRPvPRankBonus()
	{
	}

	public int Winning { get { return _winning; } }
	public int RankPoint { get { return _rankPoint; } }
	public int HonorPoint { get { return _honorPoint; } }

	public override bool Read(TextReader reader)
	{
		if (false == base.Read(reader))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRPvPRankBonus::_winning", ref _winning)) 
			return false; 

		if (false == IOHelper.Read<int>(reader, "TRPvPRankBonus::_rankPoint", ref _rankPoint)) 
			return false; 

		if (false == IOHelper.Read<int>(reader, "TRPvPRankBonus::_honorPoint", ref _honorPoint)) 
			return false; 


		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
			return false;

		// The binary layout has no labels or counts, so these three reads must stay in the same
		// order as the text reader's.
		_winning = reader.ReadInt32();

		_rankPoint = reader.ReadInt32();

		_honorPoint = reader.ReadInt32();
		return true;
	}
}
