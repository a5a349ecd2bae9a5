/*
 * Holds one skill-option record loaded from a data table, either from text columns through Read or
 * from a binary stream through ReadBinary. Both paths first let the base class consume its own
 * leading fields, then fill the private fields in one fixed order, and finally call ParseEnum to
 * turn the two type strings into enum values. The properties only return what the last read stored
 * and recompute nothing on access. Because ParseEnum runs last, the two enum properties reflect a
 * read only once it has finished.
 */
using UnityEngine;
using System.IO;

public class TRSkillOption : TRFoundation
{
	private int		_skillArrayIndex;
	private int		_skillIndex;
	private string	_skillOptionType;
	private string	_changeStatusType;
	private int		_weaponType;
	/// <summary>
	/// ReadBinary reads this value too, but the value array there takes its length from its own
	/// prefix rather than from this count.
	/// </summary>
	private int		_skillOptionValueCount;
	private float[]	_skillOptionValue;
	private int		_skillOptionName;
	private int		_skillOptionDesc;
	private string	_skillOptionPath;
	private int 	_skillOptionPreLearnType;
	private int 	_skillOptionPreLearn1;
	private int 	_skillOptionPreLearn2;
	private int 	_skillOptionUseSpValue;
	private int 	_skillOptionUseGoldValue;
	private float	_skillOptionAddGold;
	
	/// <summary>
	/// Set only by ParseEnum from _skillOptionType and _changeStatusType; until a read reaches
	/// ParseEnum they hold the enum's default value.
	/// </summary>
	private SkillOptionType 	_optionTypeEnum;
	private StatusChangerType	_changeStatusTypeEnum;
	
	public TRSkillOption() : base() {}
	
	public int SkillArrayIndex
	{
		get { return _skillArrayIndex;}
	}
	
	public int SkillIndex
	{
		get { return _skillIndex;}
	}
	
	public string SkilloptionType
	{
		get { return _skillOptionType;}
	}
	
	public string ChangeStatusType
	{
		get { return _changeStatusType;}
	}
	
	public int WeaponType
	{
		get { return _weaponType;}
	}
	
	public int SkillOptionValueCount
	{
		get { return _skillOptionValueCount;}
	}
	
	public float[] SkillOptionValue
	{
		get { return _skillOptionValue;}
	}
	
	public int SkillOptionName
	{
		get { return _skillOptionName;}
	}
	
	public int SkillOptionDesc
	{
		get { return _skillOptionDesc;}
	}
	
	public string SkillOptionPath
	{
		get { return _skillOptionPath;}
	}
	
	public int SkillOptionPreLearnType
	{
		get { return _skillOptionPreLearnType; }
	}
	
	public int SkillOptionPreLearn1
	{
		get { return _skillOptionPreLearn1; }
	}
	
	public int SkillOptionPreLearn2
	{
		get { return _skillOptionPreLearn2; }
	}
	
	public int SkillOptionUseSpValue
	{
		get { return _skillOptionUseSpValue; }
	}

	public int SkillOptionUseGoldValue
	{
		get { return _skillOptionUseGoldValue; }
	}

	public float SkillOptionAddGold
	{
		get { return _skillOptionAddGold; }
	}

	public SkillOptionType SkillOptionTypeEnum
	{
		get { return _optionTypeEnum;}
	}
	
	public StatusChangerType ChangeStatusTypeEnum
	{
		get { return _changeStatusTypeEnum;}
	}
	
	/// <summary>
	/// Stops at the first column IOHelper.Read rejects and returns false. Fields read before that
	/// point keep their new values, so a failed read can leave the object partly updated, with the
	/// enums still from any earlier read.
	/// </summary>
	public override bool Read (TextReader reader)
	{
		if (false == base.Read (reader))
		{
			return false;
		}
		else
		{
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillArrayIndex", out _skillArrayIndex))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillIndex", out _skillIndex))
			{
				return false;
			}
			
			if (false == IOHelper.Read<string>(reader, "TRSkillOption::_skillOptionType", out _skillOptionType))
			{
				return false;
			}
			
			if (false == IOHelper.Read<string>(reader, "TRSkillOption::_changeStatusType", out _changeStatusType))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_weaponType", out _weaponType))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillOptionValueCount", out _skillOptionValueCount))
			{
				return false;
			}
			
			// The count is followed by that many values. A negative count throws instead of
			// returning false.
			_skillOptionValue = new float[_skillOptionValueCount];
			if (null == _skillOptionValue)
			{
				return false;
			}
			
			// Reads exactly count floats. For example, a count of 3 consumes the next three
			// columns into indexes 0, 1 and 2, while a count of 0 gives an empty array and reads
			// nothing.
			for (int i = 0; i < _skillOptionValue.Length; i++)
			{
				if (false == IOHelper.Read<float>(reader, "TRSkillOption::_skillOptionValue[" + i + "]", out _skillOptionValue[i]))
				{
					return false;
				}
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillOptionNameIndex", out _skillOptionName))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillOptionDecIndex", out _skillOptionDesc))
			{
				return false;
			}
			
			if (false == IOHelper.Read<string>(reader, "TRSkillOption::_skillOptionImagePath", out _skillOptionPath))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillOptionPreLearnType", out _skillOptionPreLearnType))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillOptionPreLearn1", out _skillOptionPreLearn1))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillOptionPreLearn2", out _skillOptionPreLearn2))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillOptionUseSpValue", out _skillOptionUseSpValue))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRSkillOption::_skillOptionUseGoldValue", out _skillOptionUseGoldValue))
			{
				return false;
			}

			if (false == IOHelper.Read<float>(reader, "TRSkillOption::_skillOptionAddGold", out _skillOptionAddGold))
			{
				return false;
			}

			// Runs only after every column has succeeded. If either type string is null or names
			// no member of its enum, Enum.Parse throws instead of this method returning false.
			ParseEnum();

			return true;
		}
	}
	
	/// <summary>
	/// The binary layout must match the text column order. One difference is that the option values
	/// are stored as an array with its own length right after the count.
	/// </summary>
	public override bool ReadBinary (BinaryReader reader)
	{
		if (false == base.ReadBinary (reader))
		{
			return false;
		}
		else
		{
			// Each call consumes bytes in sequence, so this order must mirror the writer exactly.
			// ReadInt32 takes four little-endian bytes, ReadSingle four bytes and ReadString a
			// length-prefixed string; past the end of the stream they throw rather than return
			// false.
			_skillArrayIndex 			= reader.ReadInt32 ();
			_skillIndex 				= reader.ReadInt32 ();
			_skillOptionType 			= reader.ReadString ();
			_changeStatusType 			= reader.ReadString ();
			_weaponType 				= reader.ReadInt32 ();
			_skillOptionValueCount 		= reader.ReadInt32 ();
			IOHelper.ReadBinaryArray<float>(reader, string.Empty, out _skillOptionValue);
			_skillOptionName 			= reader.ReadInt32 ();
			_skillOptionDesc 			= reader.ReadInt32 ();
			_skillOptionPath 			= reader.ReadString ();
			_skillOptionPreLearnType	= reader.ReadInt32 ();
			_skillOptionPreLearn1		= reader.ReadInt32 ();
			_skillOptionPreLearn2		= reader.ReadInt32 ();
			_skillOptionUseSpValue		= reader.ReadInt32 ();
			_skillOptionUseGoldValue	= reader.ReadInt32 ();
			_skillOptionAddGold 		= reader.ReadSingle ();

			ParseEnum ();

			return true;
		}
	}
	
	/// <summary>
	/// Enum.Parse matches member names case-sensitively. It also accepts a numeric string and
	/// yields that underlying value even when no member has it.
	/// </summary>
	private void ParseEnum()
	{
		_optionTypeEnum			= (SkillOptionType)System.Enum.Parse(typeof(SkillOptionType), _skillOptionType);
		_changeStatusTypeEnum	= (StatusChangerType)System.Enum.Parse(typeof(StatusChangerType), _changeStatusType);
	}
}
