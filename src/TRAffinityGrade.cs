/// <summary>
/// Holds one affinity grade row of thirteen integers, read from text or binary after TRFoundation's
/// fields. It also offers static checks that an integer is an accepted reward kind or stat kind.
/// The private instance wrappers run the same checks on this row's _rewardType and _rewardStatType,
/// so they only give a meaningful result after a read has filled those fields.
/// </summary>
public class TRAffinityGrade : TRFoundation
{
	int _affinityMaxExp;
	int _affinityBaseExp;
	/// <summary>
	/// Checked by CheckStatusRewardType against the three accepted AffinityStatusRewardType cases.
	/// </summary>
	int _rewardStatType;
	int _rewardStatValue;
	int _affinityAddHP;
	int _affinityAddATK;
	int _affinityAddDEF;
	/// <summary>
	/// Checked by CheckRewardType against the four accepted AffinityRewardType cases.
	/// </summary>
	int _rewardType;
	int _rewardValue;
	int _rewardCount;
	int _rewardSkillPoint;
	int _addSkillPoint;

	int _uView;
	
	public int AffinityMaxExp { get { return _affinityMaxExp; } }
	public int AffinityBaseExp { get { return _affinityBaseExp; } }
	public int RewardStatType { get { return _rewardStatType; } }
	public int RewardStatValue { get { return _rewardStatValue; } }
	public int AffinityAddHP { get { return _affinityAddHP; } }
	public int AffinityAddATK { get { return _affinityAddATK; } }
	public int AffinityAddDEF { get { return _affinityAddDEF; } }
	public int RewardType { get { return _rewardType; } }
	public int RewardValue { get { return _rewardValue; } }
	public int RewardCount { get { return _rewardCount; } }
	public int RewardSkillPoint { get { return _rewardSkillPoint; } }
	public int AddSkillPoint { get { return _addSkillPoint; } }
	public int UView { get { return _uView; } }

	/// <summary>
	/// Reads the thirteen values in declaration order. The first failed IOHelper.Read returns false
	/// and leaves the remaining fields as they were.
	/// </summary>
	public override bool Read(System.IO.TextReader reader)
	{
		if (false == base.Read(reader))
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_affinityMaxExp", ref _affinityMaxExp) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_affinityBaseExp", ref _affinityBaseExp) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_rewardStatType", ref _rewardStatType) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_rewardStatValue", ref _rewardStatValue) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_affinityAddHP", ref _affinityAddHP) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_affinityAddATK", ref _affinityAddATK) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_affinityAddDEF", ref _affinityAddDEF) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_rewardType", ref _rewardType) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_rewardValue", ref _rewardValue) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_rewardCount", ref _rewardCount) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_rewardSkillPoint", ref _rewardSkillPoint) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_addSkillPoint", ref _addSkillPoint) == false)
			return false;
		if (IOHelper.Read(reader, "TRAffinityGrade::_uView", ref _uView) == false)
			return false;
		return true;
	}

	/// <summary>
	/// Reads thirteen consecutive Int32 values, 52 bytes after the base fields, in the same order
	/// as Read.
	/// </summary>
	public override bool ReadBinary(System.IO.BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
			return false;
		_affinityMaxExp = reader.ReadInt32();
		_affinityBaseExp = reader.ReadInt32();
		_rewardStatType = reader.ReadInt32();
		_rewardStatValue = reader.ReadInt32();
		_affinityAddHP = reader.ReadInt32();
		_affinityAddATK = reader.ReadInt32();
		_affinityAddDEF = reader.ReadInt32();
		_rewardType = reader.ReadInt32();
		_rewardValue = reader.ReadInt32();
		_rewardCount = reader.ReadInt32();
		_rewardSkillPoint = reader.ReadInt32();
		_addSkillPoint = reader.ReadInt32();
		_uView = reader.ReadInt32();
		return true;
	}
    /// <summary>
    /// Forwards to the static overload, so the same accepted set applies to stored and passed-in
    /// values.
    /// </summary>
    bool CheckRewardType()
    {
		if (false == CheckRewardType(_rewardType))
			return false;
		return true;
    }

    /// <summary>
    /// Casting an int to the enum does not throw. Any value outside the four listed cases reaches
    /// default and returns false.
    /// </summary>
    public static bool CheckRewardType(int rewardType)
    {
		switch ((AffinityRewardType)rewardType)
		{
		    case AffinityRewardType.Gold:
		    case AffinityRewardType.Crystal:
		    case AffinityRewardType.Item:
		    case AffinityRewardType.Status:
			    break;
		    default:
			    return false;
		}
		return true;
    }

    bool CheckStatusRewardType()
    {
		if (false == CheckStatusRewardType(_rewardStatType))
			return false;
		return true;
    }

    /// <summary>
    /// Accepts only HP, ATK and DEF; any other value reaches default and returns false.
    /// </summary>
    public static bool CheckStatusRewardType(int statusRewardType)
    {
        AffinityStatusRewardType statusType = (AffinityStatusRewardType)statusRewardType;
        switch (statusType)
        {
            case AffinityStatusRewardType.HP:
            case AffinityStatusRewardType.ATK:
            case AffinityStatusRewardType.DEF:
				break;
			default:
				return false;
		}
		return true;
	}
};
