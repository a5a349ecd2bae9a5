/// <summary>
/// Extends an enemy row with boss values: a shield, start and end attack references, a
/// variable-length list of range attack indexes and a groggy time. Both readers let TREnemy read
/// everything it owns first, then read these in the same order.
/// </summary>
public class TRBoss : TREnemy
{
	int _shield;
	int _attackRefStart;
	int _attackRefEnd;
	int[] _rangeAttackIndices;
	float _groggyTime;

	public int Shield { get { return _shield; } }
	public int AttackRefStart { get { return _attackRefStart; } }
	public int AttackRefEnd { get { return _attackRefEnd; } }
	public int[] RangeAttackIndices { get { return _rangeAttackIndices; } }
	public float GroggyTime { get { return _groggyTime; } }

	public override bool Read(System.IO.TextReader reader)
	{
		if (false == base.Read(reader))
			return false;
		if (IOHelper.Read(reader, "TRBoss::_shield", ref _shield) == false)
			return false;
		if (IOHelper.Read(reader, "TRBoss::_attackRefStart", ref _attackRefStart) == false)
			return false;
		if (IOHelper.Read(reader, "TRBoss::_attackRefEnd", ref _attackRefEnd) == false)
			return false;

		// The text form gives the list length first. A count of 2 reads _rangeAttackIndices[0] and
		// [1] before _groggyTime, and a negative count makes the allocation throw
		// OverflowException.
		int count = 0;
		if (IOHelper.Read(reader, "TRBoss::<count>", ref count) == false)
			return false;

        _rangeAttackIndices = new int[count];
		if (_rangeAttackIndices == null)
			return false;

		for (int i = 0; i < _rangeAttackIndices.Length; i++)
		{
			if (IOHelper.Read(reader, "TRBoss::_rangeAttackIndices[" + i + "]", ref _rangeAttackIndices[i]) == false)
				return false;
		}
		if (IOHelper.Read(reader, "TRBoss::_groggyTime", ref _groggyTime) == false)
			return false;
		return true;
	}

    public override bool ReadBinary(System.IO.BinaryReader reader)
    {
        if (false == base.ReadBinary(reader))
            return false;
        _shield = reader.ReadInt32();
        _attackRefStart = reader.ReadInt32();
        _attackRefEnd = reader.ReadInt32();
        IOHelper.ReadBinaryArray(reader, "", ref _rangeAttackIndices);
        // Read as a 4-byte Single after the array, matching the float field.
        _groggyTime = reader.ReadSingle();
        return true;
    }
};
