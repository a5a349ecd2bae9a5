/*
 * Abstract base for character-like records. It loads a path, name and description indices, a
 * speed, and an array of base stats indexed by StatusType, and leaves the per-level stat formula
 * to subclasses through GetLevelStatus. Both loaders fill the stat array by walking StatusType in
 * enum order, so the stored stat values appear in that order.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public abstract class TRCharFoundation : TRFoundation
{
	protected string	_path						= null;
	protected int		_nameIndex					= 0;
	protected int		_descIndex					= 0;
	protected float		_speed						= 0.0f;

	protected string	_name						= null;

	/// <summary>
	/// Indexed by (int)StatusType; any entry a loader does not fill stays at zero after
	/// construction.
	/// </summary>
	protected			float[]			_status		= new float[(int)StatusType.Max];

	public override string ToString()
	{
		return string.Format("Index:{0} Path:{1} Name:{2}", Index, Path, Name);
	}

	public string Path
	{
		get { return _path; }
	}

	public int NameIndex
	{
		get { return _nameIndex; }
	}

	public string Name
	{
		get
		{
			// Caches the looked-up name on first use; if the lookup returns an empty string, the
			// next access tries again.
			if (string.IsNullOrEmpty(_name))
			{
				_name = Tables.Instance.GetString(_nameIndex);
			}
			return _name;
		}
	}
	
	public int DescIndex
	{
		get { return _descIndex; }
	}

	public string Desc
	{
		get { return Tables.Instance.GetString(_descIndex); }
	}

	public float Speed
	{
		get { return _speed; }
	}
	
	public override bool Read(TextReader reader)
	{
		if (!base.Read(reader)) return false;
		if (!IOHelper.Read(reader, "TRCharFoundation::_path"             , ref _path)) return false;
		if (!IOHelper.Read(reader, "TRCharFoundation::_nameIndex"        , ref _nameIndex)) return false;
		if (!IOHelper.Read(reader, "TRCharFoundation::_descIndex"        , ref _descIndex)) return false;
		if (!IOHelper.Read(reader, "TRCharFoundation::_speed"            , ref _speed)) return false;

		for (int i = 0; i < (int)StatusType.Max; ++i)
		{
			StatusType type = (StatusType)i;

			// Only Hitpoint, Attack, Defense and CriticalProb come from the stream. MovementSpeed
			// copies _speed, which is why _speed must be read before this loop.
			if (hasIncreaseValue(type))
			{
				if (!IOHelper.Read(reader, "TRCharFoundation::_status[" + (StatusType)i + "]", ref _status[i])) return false;
			}
			else if (type == StatusType.MovementSpeed)
			{
				_status[i] = _speed;
			}
		}

		return true;
	}	

	public override bool ReadBinary(BinaryReader reader)
	{
		if (!base.ReadBinary(reader)) return false;
		_path = reader.ReadString();
		_nameIndex = reader.ReadInt32();
		_descIndex = reader.ReadInt32();
		_speed = reader.ReadSingle();
	
		for (int i = 0; i < (int)StatusType.Max; ++i)
		{
			StatusType type = (StatusType)i;

			if (hasIncreaseValue(type))
			{
				_status[i] = reader.ReadSingle();
			}
			else if (type == StatusType.MovementSpeed)
			{
				_status[i] = _speed;
			}
		}
		return true;
	}

	// 증가 수치를가지고 있는 경우 true
	public static bool hasIncreaseValue(StatusType type)
	{
		switch (type)
		{
		case StatusType.Hitpoint:	case StatusType.Attack:
		case StatusType.Defense:	case StatusType.CriticalProb:
			return true;
		}
		return false;
	}

	public float GetStatus(StatusType type) { return _status[(int)type]; }
	/// <summary>
	/// Subclasses define how level and reinforce scale GetStatus; TREnemy uses only level.
	/// </summary>
	public abstract float GetLevelStatus(StatusType type, int reinforce, int level);
}
