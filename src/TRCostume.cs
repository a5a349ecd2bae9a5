/*
 * Holds one costume record: owner character, prefab, name and description indices, asset names,
 * sale and slot types, maximum level, a variable-length list of main effects, how the costume is
 * obtained, and attack and defence increases for PvP, team battle and raid. Read and ReadBinary
 * both start with the base index and then read the costume's own fields. The main effects are
 * stored as a count followed by that many entries, and each entry reads itself. ReadBinary fills
 * the six increase values after the obtain type and value. CheckCostumeResType maps a raw obtain
 * type to CostumeResType.
 */
using UnityEngine;
using System.IO;
using System;
using JALRODEX;


// 코스튬 정보
public class TRCostume : TRFoundation
{
	/// <summary>
	/// Declared in this class alongside the inherited index. The Index property declared here
	/// returns this field, which is read after the base index.
	/// </summary>
	private int								_index;					// 유저 Index
	private int								_characterIndex;		// 소유 캐릭터 Index
	private int								_prefabIndex;			// 프리팹 Index
	private int								_nameIndex;				// 이름 스트링 Index
	private int								_descIndex;				// 설명 스트링 Index
	private string							_path;					// 프리팹 이름
	private string							_icon;					// 아이콘 이미지 이름
	private int								_sellType;				// 획득 타입(충전, 골드 , 심볼 등)
	private int								_slot;					// 슬롯 타입
	private int								_maxLevel;				// 최대 레벨
	private JALRODEX.ItemMainEffect[]			_mainEffects;			// 메인 능력치
	private int								_resType;				// 제작 방법 (상점 or Merge)
	private int								_resValue;				// 제작 Value (상점이면 심볼개수, Merge면 일반/희귀/영웅/전설)
	private float							_increaseAttackToPvP;// 공격력 증가치 개인
	private float							_increaseAttackToTeamBattle;// 공격력 증가치 팀
	private float							_increaseAttackToRaid;// 공격력 증가치 레이드
	private float							_increaseDefenceToPvP;// 방어력 증가치 개인
	private float							_increaseDefenceToTeamBattle;// 방어력 증가치 팀
	private float							_increaseDefenceToRaid;// 방어력 증가치 레이드

	public int Index
	{
		get { return _index; }
	}

	public int CharacterIndex
	{
		get { return _characterIndex; }
	}

	public int PrefabIndex
	{
		get { return _prefabIndex; }
	}

	public int NameIndex
	{
		get { return _nameIndex; }
	}

	public int DescIndex
	{
		get { return _descIndex; }
	}

	public string Path
	{
		get { return _path; }
	}

	public string Icon
	{
		get { return _icon; }
	}

	public int SellType
	{
		get { return _sellType; }
	}

	public int Slot
	{
		get { return _slot; }
	}

	public int MaxLevel
	{
		get { return _maxLevel; }
	}

	public JALRODEX.ItemMainEffect[] MainEffects
	{
		get
		{
			return _mainEffects;
		}
	}

	public int ResType
	{
		get { return _resType; }
	}

	public int ResValue
	{
		get { return _resValue; }
	}

	public float IncreaseAttackToPvP
	{
		get { return _increaseAttackToPvP; }
	}

	public float IncreaseAttackToTeamBattle
	{
		get { return _increaseAttackToTeamBattle; }
	}

	public float IncreaseAttackToRaid
	{
		get { return _increaseAttackToRaid; }
	}

	public float IncreaseDefenceToPvP
	{
		get { return _increaseDefenceToPvP; }
	}

	public float IncreaseDefenceToTeamBattle
	{
		get { return _increaseDefenceToTeamBattle; }
	}

	public float IncreaseDefenceToRaid
	{
		get { return _increaseDefenceToRaid; }
	}

	public override bool Read(TextReader reader)
	{
		if (!base.Read(reader)) return false;

		if ( !IOHelper.Read(reader, "TRPlayer::_index", ref _index) ) return false;
		if ( !IOHelper.Read(reader, "TRPlayer::_characterIndex", ref _characterIndex) ) return false;
		if ( !IOHelper.Read(reader, "TRPlayer::_prefabIndex", ref _prefabIndex) ) return false;
		if ( !IOHelper.Read(reader, "TRPlayer::_nameIndex", ref _nameIndex) ) return false;
		if ( !IOHelper.Read(reader, "TRPlayer::_descIndex", ref _descIndex) ) return false;
		if ( !IOHelper.Read(reader, "TRItemFoundation::_path", ref _path) ) return false;
		if ( !IOHelper.Read(reader, "TRItemFoundation::_icon", ref _icon) ) return false;
		if ( !IOHelper.Read(reader, "TRPlayer::_sellType", ref _sellType) ) return false;
		if ( !IOHelper.Read(reader, "TRPlayer::_equipType", ref _slot ) ) return false;
		if ( !IOHelper.Read(reader, "TRPlayer::_maxLevel", ref _maxLevel) ) return false;

		// 메인 능력치
		{
			int count = 0;
			// The count comes first and sizes the array. A count of 0 gives an empty array and no
			// effect reads; a negative count makes the array allocation throw.
			if( !IOHelper.Read( reader, "TRItem::<_mainEffects::count>",ref count ) ) return false;
			_mainEffects= new JALRODEX.ItemMainEffect[count];
			if( _mainEffects == null ) return false;
			for( int i = 0; i < _mainEffects.Length; i++ )
			{
				// Each element reads its own fields from the same reader, so the entries must
				// follow the count directly.
				if( !_mainEffects[i].Read(reader) ) 
					return false;
			}
		}

		if ( !IOHelper.Read(reader, "TRPlayer::_resType", ref _resType) ) return false;
		if ( !IOHelper.Read(reader, "TRPlayer::_resValue", ref _resValue) ) return false;

		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (!base.ReadBinary(reader)) return false;

		// For the fields the two formats share, the binary order mirrors Read; each int is four
		// bytes and each string is length-prefixed.
		_index = reader.ReadInt32();
		_characterIndex = reader.ReadInt32();
		_prefabIndex = reader.ReadInt32();
		_nameIndex = reader.ReadInt32();
		_descIndex = reader.ReadInt32();
		_path = reader.ReadString();
		_icon = reader.ReadString();
		_sellType = reader.ReadInt32();
		_slot = reader.ReadInt32();
		_maxLevel = reader.ReadInt32();

		//mainEffect
		{
			int count = 0;
			// Same count-then-entries layout as the text form, with the count read as a four-byte
			// integer.
			count = reader.ReadInt32();
			_mainEffects = new JALRODEX.ItemMainEffect[count];
			for (int i = 0; i < _mainEffects.Length; i++)
			{
				_mainEffects[i].ReadBinary(reader);
			}
		}

		_resType = reader.ReadInt32();
		_resValue = reader.ReadInt32();

		// These six floats follow the obtain value in the binary layout: attack for PvP, team and
		// raid, then defence for PvP, team and raid.
		_increaseAttackToPvP = reader.ReadSingle();
		_increaseAttackToTeamBattle = reader.ReadSingle();
		_increaseAttackToRaid = reader.ReadSingle();
		_increaseDefenceToPvP = reader.ReadSingle();
		_increaseDefenceToTeamBattle = reader.ReadSingle();
		_increaseDefenceToRaid = reader.ReadSingle();
		return true;
	}

	//코스튬을 얻을 수 있는 방법
	private bool CheckCostumeResType(int resType)
	{
		// Only Normal and Makable return true; any other value, including one outside the enum,
		// returns false.
		switch ((CostumeResType)resType)
		{
		case CostumeResType.Normal:			//일반
		case CostumeResType.Makable:		//제작
			return true;
		}
		return false;
	}
}
