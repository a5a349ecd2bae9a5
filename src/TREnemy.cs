/*
 * Extends the shared character record with monster data: a per-level growth factor, size values,
 * an attribute, movement and attack AI indices, an enemy type and a boss icon name. Both loaders
 * read these after the base character fields, in the same order. GetLevelStatus scales base stats
 * linearly with level.
 */
using UnityEngine;
using System.IO;
using System;

// 몬스터  정보
public class TREnemy : TRCharFoundation
{
	/// <summary>
	/// Growth per level above 1, used by GetLevelStatus.
	/// </summary>
	private float				_increase;			// 스탯 증감 수치
	private int					_size;				// 몬스터 사이즈	
	private int					_attribute;			// 속성
	private int					_moveAIIndex;		// 이동 AI 인덱스
	private int					_attackAIIndex;		// 공격 AI 인덱스
	private int					_sizeType;			// 몬스터 크기
	private int					_enemyType;			// 몬스터 종류
	private string				_imageIcon;			// 보스 아이콘

	public float Increase
	{
		get { return _increase; }
	}

	public int Size
	{
		get { return _size; }
	}

	public int Attribute
	{
		get { return _attribute; }
	}

	public int MoveAIIndex
	{
		get { return _moveAIIndex; }
	}

	public int AttackAIIndex
	{
		get { return _attackAIIndex; }
	}

	public int SizeType	
	{
		get{ return _sizeType; }
	}

	public int EnemyType
	{
		get { return _enemyType; }
	}

	public string ImageIcon
	{
		get { return _imageIcon; }
	}

	public override bool Read(TextReader reader)
	{
		if (!base.Read(reader)) return false;

		if (!IOHelper.Read(reader, "TREnemy::_increase"        , ref _increase       )) return false;
		if (!IOHelper.Read(reader, "TREnemy::_size"            , ref _size           )) return false;
		if (!IOHelper.Read(reader, "TREnemy::_attribute"       , ref _attribute      )) return false;
		if (!IOHelper.Read(reader, "TREnemy::_moveAIIndex"     , ref _moveAIIndex    )) return false;
		if (!IOHelper.Read(reader, "TREnemy::_attackAIIndex"   , ref _attackAIIndex  )) return false;
		if (!IOHelper.Read(reader, "TREnemy::_attackAIIndex"   , ref _sizeType  )) return false;
		if (!IOHelper.Read(reader, "TREnemy::_attackAIIndex"   , ref _enemyType  )) return false;
		if (!IOHelper.Read(reader, "TREnemy::_imageIcon"	   , ref _imageIcon  )) return false;



		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (!base.ReadBinary(reader)) return false;
		// Follows the base character fields: one float, six ints, then the icon string, matching
		// the order in Read.
		_increase = reader.ReadSingle();
		_size = reader.ReadInt32();
		_attribute = reader.ReadInt32();
		_moveAIIndex = reader.ReadInt32();
		_attackAIIndex = reader.ReadInt32();
		_sizeType = reader.ReadInt32();
		_enemyType = reader.ReadInt32();
		_imageIcon = reader.ReadString();
		return true;
	}

	public override float GetLevelStatus( StatusType type, int reinforce, int level )
	{
		// Linear growth from the base stat that ignores reinforce. For example, base 100,
		// _increase 0.1 and level 5 give 100 * (1 + 0.1 * 4) = 140, and level 1 always returns the
		// base value.
		return (GetStatus(type) * (1 + _increase * (level - 1)));
	}
}
