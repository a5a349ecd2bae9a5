/*
 * Describes one chapter record: string-table indices for its name and description, asset names and
 * offset vectors for its images and effects, its difficulty, and a contiguous range of actor
 * indices. Read parses the text form and ReadBinary the binary form. Both start with the base
 * index and then take the fields in the same sequence, so the two loaders and the table layout
 * must change together. Name and Desc look up their text through Tables.Instance on every access
 * and do not cache it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

//  
// World & Stage
//  
// 영문 World : 챕터,   한글 장 : 스테이지, 한글 단계 : World
public class TRChapter : TRFoundation
{
	/// <summary>
	/// Equals GetChapterIndex(1, 1, 1, 1), since 1*1000 + 1*100 + 1*10 + 1 = 1111.
	/// </summary>
	public const int		StartIndex = 1111;

	/// <summary>
	/// Key into the Tables.Instance strings, resolved by Name; _descIndex feeds Desc the same way.
	/// </summary>
	private int				_nameIndex;							// 전체|가독성
	private int				_descIndex;							// 전체|가독성
	private string			_smallImage;						// 전체|속성 소형 텍스쳐
	private Vector3			_smallImageOffset;					// 전체|
	private string			_smallEffectRoot;					// 전체|속성 소형 이펙트
	private string			_smallEffect;						// 전체|
	private Vector3			_smallEffectOffset;					// 전체|
	private string			_background;						// 전체|
	private string			_image1;							// 전체|
	private string			_image2;							// 전체|
	private string			_effectRoot;						// 전체|
	private string			_effect;							// 전체|
	private Vector3			_effectOffset;						// 전체|
	private string			_effectRoot2;						// 전체|
	private string			_effect2;							// 전체|
	private Vector3			_effectOffset2;						// 전체|
	private Vector3			_nameOffset;						// 전체|
	private Vector3			_lockerOffset;						// 전체|
	private int				_difficulty;						// 전체|난이도
	/// <summary>
	/// Together with _startActorIndex, this sets the actor index range reported by StartActIndex
	/// through EndActIndex.
	/// </summary>
	private int				_actorCount;						// 전체|Actor 수
	private int				_startActorIndex;					// 전체|Actor Start Index

	public int NameIndex
	{
		get { return _nameIndex; }
	}

	/// <summary>
	/// Looks the string up on every call, so the result follows whatever Tables.Instance holds at
	/// that moment.
	/// </summary>
	public string Name
	{
		get { return Tables.Instance.GetString(_nameIndex); }
	}

	public int DescIndex
	{
		get { return _descIndex; }
	}

	public string Desc
	{
		get { return Tables.Instance.GetString(_descIndex); }
	}

	public string SmallImage
	{
		get { return _smallImage; }
	}

	public Vector3 SmallImageOffset
	{
		get { return _smallImageOffset; }
	}

	public string SmallEffectRoot
	{
		get { return _smallEffectRoot; }
	}

	public string SmallEffect
	{
		get { return _smallEffect; }
	}

	public Vector3 SmallEffectOffset
	{
		get { return _smallEffectOffset; }
	}

	public string Image1
	{
		get { return _image1; }
	}

	public string Image2
	{
		get { return _image2; }
	}

	public string EffectRoot
	{
		get { return _effectRoot; }
	}

	public string Effect
	{
		get { return _effect; }
	}

	public Vector3 EffectOffset
	{
		get { return _effectOffset; }
	}

	public string EffectRoot2
	{
		get { return _effectRoot2; }
	}

	public string Effect2
	{
		get { return _effect2; }
	}

	public Vector3 EffectOffset2
	{
		get { return _effectOffset2; }
	}

	public Vector3 NameOffset
	{
		get { return _nameOffset; }
	}

	public Vector3 LockerOffset
	{
		get { return _lockerOffset; }
	}

	public int ActCount
	{
		get { return _actorCount; }
	}

	public int StartActIndex
	{
		get { return _startActorIndex; }
	}
	
	public int EndActIndex
	{
		// Inclusive last actor index: start 5 with count 3 gives 5 + 3 - 1 = 7, and a count of 0
		// gives start - 1, an empty range.
		get { return StartActIndex + ActCount - 1; }
	}

	// (type * 1000) + (difficulty * 100) + (worldNumber * 10) +(chapterNumber) 
	public static int GetChapterIndex( int type, int difficulty, int worldNumber, int chapterNumber )
	{
		// Each argument fills one decimal digit only while it stays within 0–9; larger values
		// spill into the next digit. For example, type 1, difficulty 0, world 0, chapter 12 gives
		// 1012, which is the same result as world 1, chapter 2.
		return (type * 1000) + (difficulty * 100) + (worldNumber * 10) + (chapterNumber);
	}

	public override bool Read( TextReader reader )
	{
		if (!base.Read(reader)) return false;

		// The base call has already read the record index. Each line here reads one labelled
		// value, and the first failure returns false with the remaining fields left as they were.
		if (!IOHelper.Read(reader, "TRChapter::_nameIndex"            , ref _nameIndex            )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_descIndex"            , ref _descIndex            )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_samllImage"           , ref _smallImage           )) return false;
		// Offset fields go through Vector3Helper, which fills one whole Vector3 in place per call.
		if (!Vector3Helper.Read(reader, "TRChapter::_smallImageOffset"     , ref _smallImageOffset     )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_smallEffectRoot"      , ref _smallEffectRoot      )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_smallEffect"          , ref _smallEffect          )) return false;
		if (!Vector3Helper.Read(reader, "TRChapter::_smallEffectOffset"    , ref _smallEffectOffset    )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_background"           , ref _background           )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_image1"               , ref _image1               )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_image2"               , ref _image2               )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_effectRoot"           , ref _effectRoot           )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_effect"               , ref _effect               )) return false;
		if (!Vector3Helper.Read(reader, "TRChapter::_effectOffset"         , ref _effectOffset         )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_effectRoot2"          , ref _effectRoot2          )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_effect2"              , ref _effect2              )) return false;
		if (!Vector3Helper.Read(reader, "TRChapter::_effectOffset"         , ref _effectOffset2        )) return false;
		if (!Vector3Helper.Read(reader, "TRChapter::_nameOffset"           , ref _nameOffset           )) return false;
		if (!Vector3Helper.Read(reader, "TRChapter::_lockerOffset"         , ref _lockerOffset         )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_difficulty"           , ref _difficulty           )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_actorCount"           , ref _actorCount           )) return false;
		if (!IOHelper.Read(reader, "TRChapter::_startActorIndex"      , ref _startActorIndex      )) return false;
		
		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (!base.ReadBinary(reader)) return false;

		// Must read values in exactly the order Read uses. Strings use BinaryReader's
		// length-prefixed format and ints are four bytes each, so any change in order shifts every
		// later field.
		_nameIndex = reader.ReadInt32();
		_descIndex = reader.ReadInt32();
		_smallImage = reader.ReadString();
		Vector3Helper.ReadBinary(reader, string.Empty, ref _smallImageOffset     );
		_smallEffectRoot = reader.ReadString();
		_smallEffect = reader.ReadString();
		Vector3Helper.ReadBinary(reader, string.Empty, ref _smallEffectOffset   );
		_background = reader.ReadString();
		_image1 = reader.ReadString();
		_image2 = reader.ReadString();
		_effectRoot = reader.ReadString();
		_effect = reader.ReadString();
		Vector3Helper.ReadBinary(reader, string.Empty, ref _effectOffset        );
		_effectRoot2 = reader.ReadString();
		_effect2 = reader.ReadString();
		Vector3Helper.ReadBinary(reader, string.Empty, ref _effectOffset2       );
		Vector3Helper.ReadBinary(reader, string.Empty, ref _nameOffset          );
		Vector3Helper.ReadBinary(reader, string.Empty, ref _lockerOffset        );
		_difficulty = reader.ReadInt32();
		_actorCount = reader.ReadInt32();
		_startActorIndex = reader.ReadInt32();

		return true;
	}
}
