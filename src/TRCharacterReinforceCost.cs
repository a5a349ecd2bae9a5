/*
 * Holds one reinforcement cost row: affinity level, gold and crystal costs, an exchange player
 * index, a reinforcement level, reinforcement values indexed by StatusType, and a required
 * material count. Read and ReadBinary take these in the same order, with the stat array between
 * the reinforcement level and the material count.
 */
using UnityEngine;
using System.IO;

// Character Affinity Table
//
public class TRCharacterReinforceCost : TRFoundation
{
	private int		_affinityLevel;			// 호감 레벨

	private int		_costGold;				// 골드 비용
	private int		_costCrystal;			// 크리스탈 비용
	private int		_playerIndex;			// 교환 유저
	private int		_reinforcementLevel;	// 계승레벨

	private int		_materialCount;			// 요구 재료 수

	/// <summary>
	/// Indexed by (int)StatusType and filled as a whole array through IOHelper; GetReinforcedStatus
	/// returns one entry.
	/// </summary>
	private float[]	_reinforcementValues = new float[(int)StatusType.Max];

	public int AffinityLevel
	{
		get { return _affinityLevel; }
	}

	public int CostGold
	{
		get { return _costGold; }
	}
	
	public int CostCrystal
	{
		get { return _costCrystal; }
	}

	public int PlayerIndex
	{
		get { return _playerIndex; }
	}

	public int ReinforcementLevel
	{
		get { return _reinforcementLevel; }
	}

	public int RequiredMaterialCount
	{
		get { return _materialCount; }
	}

	public float GetReinforcedStatus(StatusType statusType)
	{
		// Indexes directly by the enum value, so a StatusType at or beyond Max is out of range.
		return _reinforcementValues[(int)statusType];
	}
	
	public override bool Read(TextReader reader)
	{
		if (!base.Read(reader)) return false;
		
		if (!IOHelper.Read(reader, "TRCharacterReinforceCost::_affinityLevel     ", ref _affinityLevel     )) return false;
		if (!IOHelper.Read(reader, "TRCharacterReinforceCost::_costGold          ", ref _costGold          )) return false;
		if (!IOHelper.Read(reader, "TRCharacterReinforceCost::_costCrystal       ", ref _costCrystal       )) return false;
		if (!IOHelper.Read(reader, "TRCharacterReinforceCost::_playerIndex       ", ref _playerIndex       )) return false;
		if (!IOHelper.Read(reader, "TRCharacterReinforceCost::_reinforcementLevel", ref _reinforcementLevel)) return false;

		if (!IOHelper.ReadArray(reader, "TRCharacterReinforceCost::_reinforceValues", ref _reinforcementValues)) return false;

		// Comes after the array in both formats, so moving it in one loader alone would misalign
		// that loader against the data.
		if (!IOHelper.Read(reader, "TRCharacterReinforceCost::_materialCount     ", ref _materialCount     )) return false;

		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (!base.ReadBinary(reader)) return false;
	
		_affinityLevel = reader.ReadInt32();
		
		_costGold = reader.ReadInt32();
		_costCrystal = reader.ReadInt32();
		_playerIndex = reader.ReadInt32();
		_reinforcementLevel = reader.ReadInt32();

		// Fills the stat array in place through ref, at the same position as in Read and before
		// the material count.
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _reinforcementValues);

		_materialCount = reader.ReadInt32();

		return true;
	}
}
