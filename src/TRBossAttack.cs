/*
 * Holds one boss attack record loaded from a data table. Read parses it from text and ReadBinary
 * from binary; each reads the base index first, then the same five fields in the same order. The
 * Get methods scale values the caller passes in by the stored coefficients and pass the result
 * through CharHelper.ApplyError.
 */
using UnityEngine;
using System.IO;
using System;

// Boss Attack Info
//
public class TRBossAttack : TRFoundation
{
	private int		_attackIndex;		// 유저 기본공격 Index

	private float	_attack;			// 공격력 계수
	private float	_idleDelay;			// 다음 공격까지의 대기시간
	private float	_readyTime;			// 공격을 위한 Attack Ready 시간
	private float	_shield;			// 쉴드 생성 (방어력)계수
									
	public int AttackIndex
	{
		get { return _attackIndex; }
	}

	public float Attack
	{
		get { return _attack; }
	}

	public float IdleDelay
	{
		get { return _idleDelay; }
	}
		
	public float ReadyTime
	{
		get { return _readyTime; }
	}

	public float Shield
	{
		get { return _shield; }
	}

	public override bool Read(TextReader reader)
	{
		// The field order here must match the table layout. A failed read returns false at once,
		// and the fields after it keep their old values.
		if (!base.Read(reader)) return false;
		
		if (!IOHelper.Read(reader, "TRBossAttack::_attackIndex", ref _attackIndex)) return false;
		
		if (!IOHelper.Read(reader, "TRBossAttack::_attack", ref _attack)) return false;
		if (!IOHelper.Read(reader, "TRBossAttack::_idleDelay", ref _idleDelay)) return false;
		if (!IOHelper.Read(reader, "TRBossAttack::_readyTime", ref _readyTime)) return false;
		if (!IOHelper.Read(reader, "TRBossAttack::_shield", ref _shield)) return false;

		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (!base.ReadBinary(reader)) return false;
	
		_attackIndex = reader.ReadInt32();
		
		_attack = reader.ReadSingle();
		_idleDelay = reader.ReadSingle();
		_readyTime = reader.ReadSingle();
		_shield = reader.ReadSingle();

		return true;
	}	
	
	/// <summary>
	/// Multiplies the caller's attack by the coefficient before ApplyError; for example, attack 200
	/// with _attack 1.5 gives ApplyError(300).
	/// </summary>
	public float		GetAttack( float attack ) { return CharHelper.ApplyError(attack * _attack); }
	
	public float		GetShield( float shield ) { return CharHelper.ApplyError(shield * _shield); }

	public float		GetIdleDelay() { return CharHelper.ApplyError(_idleDelay); }

	public float		GetReadyTime() { return CharHelper.ApplyError(_readyTime); }
}
