/*
 * Extends the shared character row with player data: level, affinity, per-status growth and
 * reinforcement arrays, weapon types, charge values, and skill and leader-skill indices. Both
 * readers call the base reader first and then fill the fields in one fixed order. The text reader
 * reads growth and reinforcement values only for statuses that hasIncreaseValue accepts, while the
 * binary reader takes both arrays whole. GetLevelStatus adds linear growth and summed
 * reinforcement bonuses to a base status, and the static helpers look those bonuses up in the
 * CharacterReinforceCost table.
 */
using UnityEngine;
using System.IO;

public class TRPlayer : TRCharFoundation
{
    private int _level;
    private int _affinity;
    private int _againstIndex;
    private PlayerType _playerType;
    private JALRODEX.WeaponType[] _weaponType;
    private int _initialWeapon;
    private Vector2 _expressionPos;
    private Vector2 _initialCostume;
    private int _attackCharge;
    private int _skill1Charge;
    private int _skill2Charge;
    private int _hitCharge;
    private int _openItemIndex;
    private int _openItemValue;
    private int _reinforceValue;
    private int _friendPlayerIndex;
    private int _friendDescription;
    private int _skillInitType;
    private int _skillInitCost;
    private int _skill1;
    private int _skill2;
    private int _skill3;
    private int _leaderSkillInfo;
    private int _leaderSkillNameIndex;
    private int _leaderSkillDecIndex;

    /// <summary>
    /// Indexed by the int value of StatusType from 0 to 4; slots whose status fails
    /// hasIncreaseValue stay 0 after a text read, because that reader skips them.
    /// </summary>
    private float[] _increases = new float[5];
    private float[] _reinforce = new float[5];

    /// <summary>
    /// The 7 is only a starting value; both Read and ReadBinary overwrite it from the data.
    /// </summary>
    private int _leaderSkillIndex = 7;

    public int Level { get { return _level; } }
    public int Affinity { get { return _affinity; } }
    public int AgainstIndex { get { return _againstIndex; } }
    public PlayerType PlayerType { get { return _playerType; } }
    public JALRODEX.WeaponType[] WeaponType { get { return _weaponType; } }
    public int InitialWeapon { get { return _initialWeapon; } }
    public Vector2 ExpressionPos { get { return _expressionPos; } }
    public Vector2 InitialCostume { get { return _initialCostume; } }
    public int AttackCharge { get { return _attackCharge; } }
    public int Skill1Charge { get { return _skill1Charge; } }
    public int Skill2Charge { get { return _skill2Charge; } }
    public int HitCharge { get { return _hitCharge; } }
    public int LeaderSkillIndex { get { return _leaderSkillIndex; } }
    public int OpenItemIndex { get { return _openItemIndex; } }
    public int OpenItemValue { get { return _openItemValue; } }
    public int FriendPlayerIndex { get { return _friendPlayerIndex; } }
    public int FriendDescription { get { return _friendDescription; } }
    public int SkillInitType { get { return _skillInitType; } }
    public int SkillInitCost { get { return _skillInitCost; } }
    public int Skill1 { get { return _skill1; } }
    public int Skill2 { get { return _skill2; } }
    public int Skill3 { get { return _skill3; } }
    public int LeaderSkillInfo { get { return _leaderSkillInfo; } }
    public int LeaderSkillNameIndex { get { return _leaderSkillNameIndex; } }
    /// <summary>
    /// LeaderSkillDecIndex and LeaderSkillDescIndex both return the same stored field.
    /// </summary>
    public int LeaderSkillDecIndex { get { return _leaderSkillDecIndex; } }
    public int LeaderSkillDescIndex { get { return _leaderSkillDecIndex; } }

    /// <summary>
    /// Maps slots 0, 1 and 2 to the first, second and third skill; any other index, negatives
    /// included, returns -1.
    /// </summary>
    public int GetSkill(int index)
    {
        switch (index)
        {
            case 0:
                return this._skill1;
            case 1:
                return this._skill2;
            case 2:
                return this._skill3;
        }

        return -1;
    }

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_level", ref _level))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_affinity", ref _affinity))
        {
            return false;
        }
        // The reader expects an entry only for statuses accepted by hasIncreaseValue, so it reads
        // between zero and five values here, each labelled with the StatusType name of its slot.
        for (int i = 0; i < 5; ++i)
        {
            if (!hasIncreaseValue((StatusType)i))
            {
                continue;
            }
            if (!IOHelper.Read(reader, "TRPlayer::_increases[" + (StatusType)i + "]", ref _increases[i]))
            {
                return false;
            }
        }
        // Uses the same filter and order as the growth loop, so the reinforcement entries follow
        // all the growth entries rather than alternating with them.
        for (int i = 0; i < 5; ++i)
        {
            if (!hasIncreaseValue((StatusType)i))
            {
                continue;
            }
            if (!IOHelper.Read(reader, "TRPlayer::_reinforce[" + (StatusType)i + "]", ref _reinforce[i]))
            {
                return false;
            }
        }
        if (!IOHelper.Read(reader, "TRPlayer::_againstIndex", ref _againstIndex))
        {
            return false;
        }
        // Read as an int and cast to PlayerType with no range check; CheckPlayerType can test the
        // result.
        int playerType = 0;
        if (!IOHelper.Read(reader, "TRPlayer::_playerType", ref playerType))
        {
            return false;
        }
        _playerType = (PlayerType)playerType;
        // The text must hold exactly two weapon entries; each is read as an int and cast to
        // JALRODEX.WeaponType.
        int[] weaponType = new int[2];

        _weaponType = new JALRODEX.WeaponType[weaponType.Length];
        for (int i = 0; i < weaponType.Length; ++i)
        {
            if (!IOHelper.Read(reader, "TRPlayer::_weaponType[" + (JALRODEX.WeaponType)i + "]", ref weaponType[i]))
            {
                return false;
            }
            _weaponType[i] = (JALRODEX.WeaponType)weaponType[i];
        }
        if (!IOHelper.Read(reader, "TRPlayer::_initialWeapon", ref _initialWeapon))
        {
            return false;
        }
        if (!Vector2Helper.Read(reader, "TRPlayer::_expressionPos", ref _expressionPos))
        {
            return false;
        }
        if (!Vector2Helper.Read(reader, "TRPlayer::_initialCostume", ref _initialCostume))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_attackCharge", ref _attackCharge))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_skill1Charge", ref _skill1Charge))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_skill2Charge", ref _skill2Charge))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_hitCharge", ref _hitCharge))
        {
            return false;
        }
        // Here the leader skill index sits between the charge values and the open item index, the
        // same position it takes in the binary order below.
        if (!IOHelper.Read(reader, "TRPlayer::_leaderSkillIndex", ref _leaderSkillIndex))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_openItemIndex", ref _openItemIndex))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_openItemValue", ref _openItemValue))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_reinforceValue", ref _reinforceValue))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_friendPlayerIndex", ref _friendPlayerIndex))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_friendDescription", ref _friendDescription))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_skillInitType", ref _skillInitType))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_skillInitCost", ref _skillInitCost))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_skill1", ref _skill1))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_skill2", ref _skill2))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_skill3", ref _skill3))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_leaderSkillInfo", ref _leaderSkillInfo))
        {
            return false;
        }
        // The value read here goes into _leaderSkillNameIndex.
        if (!IOHelper.Read(reader, "TRPlayer::_leaderSkillIndex", ref _leaderSkillNameIndex))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPlayer::_leaderSkillDecIndex", ref _leaderSkillDecIndex))
        {
            return false;
        }

        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
        {
            return false;
        }
        _level = reader.ReadInt32();
        _affinity = reader.ReadInt32();
        // Unlike the text reader, this reader takes both arrays through ReadBinaryArray with no
        // hasIncreaseValue filter, so the binary form holds the arrays as that helper lays them
        // out, not the filtered values the text form lists.
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _increases);
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _reinforce);
        _againstIndex = reader.ReadInt32();
        _playerType = (PlayerType)reader.ReadInt32();

        // The two-element array is passed by reference, so _weaponType is sized from whatever
        // array ReadBinaryArray leaves in weaponType, not fixed at two.
        int[] weaponType = new int[2];
        IOHelper.ReadBinaryArray(reader, string.Empty, ref weaponType);
        _weaponType = new JALRODEX.WeaponType[weaponType.Length];
        for (int i = 0; i < weaponType.Length; ++i )
        {
            _weaponType[i] = (JALRODEX.WeaponType)weaponType[i];
        }
        _initialWeapon = reader.ReadInt32();
        Vector2Helper.ReadBinary(reader, string.Empty, ref _expressionPos);
        Vector2Helper.ReadBinary(reader, string.Empty, ref _initialCostume);
        _attackCharge = reader.ReadInt32();
        _skill1Charge = reader.ReadInt32();
        _skill2Charge = reader.ReadInt32();
        _hitCharge = reader.ReadInt32();
        _leaderSkillIndex = reader.ReadInt32();
        _openItemIndex = reader.ReadInt32();
        _openItemValue = reader.ReadInt32();
        _reinforceValue = reader.ReadInt32();
        _friendPlayerIndex = reader.ReadInt32();
        _friendDescription = reader.ReadInt32();
        _skillInitType = reader.ReadInt32();
        _skillInitCost = reader.ReadInt32();
        _skill1 = reader.ReadInt32();
        _skill2 = reader.ReadInt32();
        _skill3 = reader.ReadInt32();
        _leaderSkillInfo = reader.ReadInt32();
        _leaderSkillNameIndex = reader.ReadInt32();
        _leaderSkillDecIndex = reader.ReadInt32();
        return true;
    }

    /// <summary>
    /// For statuses that grow, the result is base status + growth × (level - 1) + the summed
    /// reinforcement bonus for this player's Index. For example, base 100, growth 5, level 3 and a
    /// reinforcement total of 12 give 100 + 10 + 12 = 122. Level 1 adds no growth. Other statuses
    /// return the base value unchanged, ignoring level and reinforcement.
    /// </summary>
    public override float GetLevelStatus(StatusType statusType, int reinforcementLevel, int level)
    {
        if (hasIncreaseValue(statusType))
        {
            float reinforcedValue = GetTotalReinforcedStatus(reinforcementLevel, this.Index, statusType);

            return GetStatus(statusType) + _increases[(int)(statusType)] * (level - 1) + reinforcedValue;
        }
        else
        {
            return GetStatus(statusType);
        }
    }

    /// <summary>
    /// Scans every row of the CharacterReinforceCost table and adds the bonus of each row for this
    /// player whose level is at or below reinforcementLevel, so the result is cumulative. For
    /// example, rows at levels 1, 2 and 3 worth 4 each give 8 for level 2. If no row matches, the
    /// result is 0.
    /// </summary>
    public static float GetTotalReinforcedStatus(int reinforcementLevel, int playerIndex, StatusType statusType)
    {
        int CharacterReinforceCostTableLength = Tables.Instance.GetTableLength(TableType.CharacterReinforceCost);

        float reinforceValue = 0;

        for (int i = 0; i < CharacterReinforceCostTableLength; i++)
        {
            TRCharacterReinforceCost reTable = Tables.Instance.GetCharacterReinforceCostRow(i);
            if (reTable.PlayerIndex == playerIndex && reTable.ReinforcementLevel <= reinforcementLevel)
            {
                reinforceValue += reTable.GetReinforcedStatus(statusType);
            }
        }

        return reinforceValue;
    }

    /// <summary>
    /// Returns only the bonus of the single row at exactly this level, not the running total, and 0
    /// when no row matches.
    /// </summary>
    public static float GetReinforcedStatus(int reinforcementLevel, int playerIndex, StatusType statusType)
    {
        TRCharacterReinforceCost TRval = Tables.Instance.GetCharacterReinforceCost(re => (re.PlayerIndex == playerIndex && re.ReinforcementLevel == reinforcementLevel));

        if (TRval != null) return TRval.GetReinforcedStatus(statusType);

        return 0f;
    }

    /// <summary>
    /// Uses the same exact-level lookup as GetReinforcedStatus, returning that row's material
    /// count, or 0 when the player has no row at this level.
    /// </summary>
    public static int GetRequiredMaterialCount(int reinforcementLevel, int playerIndex)
    {
        TRCharacterReinforceCost TRval = Tables.Instance.GetCharacterReinforceCost(re => (re.PlayerIndex == playerIndex && re.ReinforcementLevel == reinforcementLevel));

        if (TRval != null) return TRval.RequiredMaterialCount;

        return 0;
    }
    /// <summary>
    /// Tests the stored type through the int overload.
    /// </summary>
    private bool CheckPlayerType()
    {
        if (!CheckPlayerType((int)_playerType))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Accepts only Tanker, Dealer, Healer and Tanker2; any other int, including values outside the
    /// enum, gives false.
    /// </summary>
    public bool CheckPlayerType(int type)
    {
        PlayerType playerType = (PlayerType)type;
        switch (playerType)
        {
            case PlayerType.Tanker:
            case PlayerType.Dealer:
            case PlayerType.Healer:
            case PlayerType.Tanker2:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Requires _weaponType to have been filled by a reader; returns false at the first entry the
    /// int overload rejects, and true for an empty array.
    /// </summary>
    private bool CheckWeaponType()
    {
        for (int i = 0; i < _weaponType.Length; ++i)
        {
            if (!CheckWeaponType((int)_weaponType[i]))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Accepts eight weapon kinds, Blade through Hammer in the case list, and rejects every other
    /// value.
    /// </summary>
    public bool CheckWeaponType(int type)
    {
        JALRODEX.WeaponType weaponType = (JALRODEX.WeaponType)type;
        switch (weaponType)
        {
            case JALRODEX.WeaponType.Blade:
            case JALRODEX.WeaponType.Gun:
            case JALRODEX.WeaponType.Staff:
            case JALRODEX.WeaponType.Mace:
            case JALRODEX.WeaponType.Sword:
            case JALRODEX.WeaponType.MagicGun:
            case JALRODEX.WeaponType.Broom:
            case JALRODEX.WeaponType.Hammer:
                return true;
        }
        return false;
    }
}
