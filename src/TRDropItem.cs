/*
 * Describes where a dropped item can be sought: arrays of move types, menus and menu strings, plus
 * a flag for moving to the blacksmith. It loads only from binary. CheckValidation reports whether
 * every move type is one of the destinations this class accepts.
 */
using UnityEngine;
using System.IO;
using JALRODEX;

// 
// 드랍 아이템
public class TRDropItem : TRFoundation
{
	private int[]	_moveType;		// 이동타입
	private int[]	_moveMenu;		// 주요메뉴
	private int[]	_moveString;	// 메뉴문자
	private int		_moveBlacksmith;// 대장간 이동(0:이동불가, 1:이동가능)

	public int[] MoveType
	{
		get { return _moveType; }
	}

	public int[] MoveMenu
	{
		get { return _moveMenu; }
	}

	public int[] MoveString
	{
		get { return _moveString; }
	}
	
	public int MoveBlacksmith
	{
		get { return _moveBlacksmith; }
	}
	

	public override bool ReadBinary(BinaryReader reader)
	{
		if (!base.ReadBinary(reader)) return false;

		// Each array is filled in place through ref in the order type, menu, string, before the
		// blacksmith flag.
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _moveType);
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _moveMenu);
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _moveString);
		_moveBlacksmith = reader.ReadInt32();

		return true;
	}

	public bool CheckValidation( )
	{
		// 이동 체크
		if (!CheckMoveType()) return false;

		return true;
	}

	public bool CheckMoveType( )
	{
		// Returns false at the first unsupported entry; an empty array passes.
		for ( int i = 0; i < _moveType.Length; ++i )
		{
			if( !CheckMoveType(_moveType[i]) ) return false;
		}
		return true;
	}

	public bool CheckMoveType(int type)
	{
		LocationPrefab.LocationMoveType moveType = (LocationPrefab.LocationMoveType)type;
		// Seven LocationMoveType values are accepted; any other value, including an undefined one,
		// returns false.
		switch ( moveType )
		{
		case LocationPrefab.LocationMoveType.Stage:
		case LocationPrefab.LocationMoveType.DailyDungeon:
		case LocationPrefab.LocationMoveType.Raid:
		case LocationPrefab.LocationMoveType.TeamBattle:
		case LocationPrefab.LocationMoveType.PVP:
		case LocationPrefab.LocationMoveType.Blacksmith:
		case LocationPrefab.LocationMoveType.Shop:
			return true;
		}
		return false;
	}
}
