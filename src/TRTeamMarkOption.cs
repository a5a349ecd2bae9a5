using System.IO;
using UnityEngine;

/// <summary>
/// Record for one team-mark option row. Both loaders fill it field by field in file order, so the
/// table file layout must match the read order exactly.
/// </summary>
public class TRTeamMarkOption : TRFoundation
{
    int _nameIndex;
    int _descIndex;
    int _mainType;
    int _subType;
    int _valueType;
    int _valueInt;
    float _valueFloat;
    int _baseValue;
    int _incValue;
    int _levelBoundary;
    int _bonusModeType;
    int _bonusModeValue;
    int _probability;
    int _memberIndex;
    int _behavior;
    int _force;
    int _characterCount;
    int _continueTime;
    int _coolTime;
    int _alpha;
    int _columnNumber;


    public int NameIndex { get { return _nameIndex; } }				// 팀업 옵션 이름
    public int DescIndex { get { return _descIndex; } }				// 팀업 옵션 설명
    public int MainType { get { return _mainType; } }              // 주 타입
    public int SubType { get { return _subType; } }                // 전체, 멤버1, 멤버2 등등
    public int ValueType { get { return _valueType; } }              // 수치 타입 1은 float
    public int ValueInt { get { return _valueInt; } }              // 수치 int형
    public float ValueFloat { get { return _valueFloat; } }          // float 형
    public int BaseValue { get { return _baseValue; } }             // 초기 수치	
    public int IncreaseValue { get { return _incValue; } }          // 상승치
    public int LevelBoundary { get { return _levelBoundary; } }       // 레벨	기준치
    public int BonusModeType { get { return _bonusModeType; } }  // 보너스 모드
    public int BonusModeValue { get { return _bonusModeValue; } }	// 보너스 모드 value
    public int Probability { get { return _probability; } }  		// 등장 확률
    public int MemberIndex { get { return _memberIndex; } }			// 등장 캐릭터
	public int Behavior { get { return _behavior; } }  				// Behavior script file index
    public int Force { get { return _force; } }  					// 팀 마크의 경우 구분값
    public int CharacterCount { get { return _characterCount; } }	// 소환 몬스터
	public int ContinueTime { get { return _continueTime; } }		// 지속 시간
	public int CoolTime { get { return _coolTime; } }				// 쿨
	/// <summary>
	/// Each string getter looks the index up in the string table on every call; nothing is cached
	/// here.
	/// </summary>
	public string Name { get { return Tables.Instance.GetString(_nameIndex); } }	// 팀업 옵션 이름
	public string Desc{ get { return Tables.Instance.GetString(_descIndex); } }		// 팀업 옵션 설명
	/// <summary>
	/// The goal text uses the main type value itself as the string index, so main type values
	/// double as string table keys.
	/// </summary>
	public string Goal { get { return Tables.Instance.GetString(_mainType); } }		// 팀업 목표
	
	public override bool Read( TextReader reader )
    {
        if( !base.Read( reader ) )
            return false;

        if( !IOHelper.Read( reader, "TRTeamMarkOption::_nameIndex\t\t", ref _nameIndex ) )
            return false;
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_descIndex\t\t", ref _descIndex ) )
            return false;
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_mainType\t\t", ref _mainType ) )
            return false;
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_subType\t\t\t", ref _subType ) )
            return false;
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_valueType\t\t", ref _valueType ) )
            return false;
        // The value column's type depends on the value type read just before it. If the value type
        // is neither INT nor FLOAT, no value column is read and the base value follows directly.
        if( _valueType == (int)eTeamMarkOptionValueType.INT )
        {
            if( !IOHelper.Read( reader, "TRTeamMarkOption::_value\t\t\t", ref _valueInt ) )        // 수치 int형
                return false;
        }
        else if( _valueType == (int)eTeamMarkOptionValueType.FLOAT )
        {
            if( !IOHelper.Read( reader, "TRTeamMarkOption::_value\t\t\t", ref _valueFloat ) )       // 수치 float형
                return false;
        }
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_baseValue\t\t", ref _baseValue ) )
            return false;
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_incValue\t\t", ref _incValue ) )
            return false;
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_levelBoundary   ", ref _levelBoundary ) )
            return false;
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_bonusModeType\t", ref _bonusModeType ) )
            return false;
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_bonusModeValue  ", ref _bonusModeValue ) )
            return false;
        if( !IOHelper.Read( reader, "TRTeamMarkOption::_probability\t\t", ref _probability ) )
            return false;

        return true;
    }

    public override bool ReadBinary( BinaryReader reader )
    {
        if( !base.ReadBinary( reader ) )
            return false;
        
        _nameIndex = reader.ReadInt32();                // 팀업 옵션 이름
        _descIndex = reader.ReadInt32();				// 팀업 옵션 설명
        _mainType = reader.ReadInt32();                 // 주 타입
        _subType = reader.ReadInt32();                  // 전체, 멤버1, 멤버2 등등
        _valueType = reader.ReadInt32();                 // 수치 타입 1은 float

        // The binary layout has the same conditional slot: a 4-byte int, a 4-byte float, or
        // nothing. The writer must use the same rule, or every later field shifts.
        if ( _valueType == (int)eTeamMarkOptionValueType.INT)
        {
            _valueInt = reader.ReadInt32();             // 수치 int형
        }
        else if (_valueType == (int)eTeamMarkOptionValueType.FLOAT)
        {
            _valueFloat = reader.ReadSingle();          // 수치 float형
        }

        _baseValue = reader.ReadInt32();				// 초기 수치
        _incValue = reader.ReadInt32();					// 상승치
        _levelBoundary = reader.ReadInt32();			// 레벨	기준치
        _bonusModeType = reader.ReadInt32();			// 보너스 모드
        _bonusModeValue = reader.ReadInt32();			// 보너스 모드 value
        _probability = reader.ReadInt32();				// 등장 확률
        // These trailing fields come only from the binary table.
        _memberIndex = reader.ReadInt32();				// 등장 캐릭터
		_behavior = reader.ReadInt32();					// Behavior script file index
		_force = reader.ReadInt32();                    // 팀 마크의 경우 구분값
		_characterCount = reader.ReadInt32();			// 소환수
		_continueTime = reader.ReadInt32();				// 지속 시간
		_coolTime = reader.ReadInt32();					// 쿨타임

        return true;
    }



}
