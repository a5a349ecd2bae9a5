/*
 * Holds one act record: name and description string ids, an icon position, and a run of
 * consecutive stage indices given by a start and a count. Read and ReadBinary fill the fields
 * after the base record in the same order. GetActIndex packs an act's coordinates into one decimal
 * key.
 */
using System.IO;
using UnityEngine;

public class TRAct : TRFoundation
{
	public int NameIndex { get { return _nameIndex; } }
	/// <summary>
	/// Name and Desc are looked up in Tables.Instance on each access, so the string table must
	/// already be loaded.
	/// </summary>
	public string Name { get { return Tables.Instance.GetString(_nameIndex); } }
	public int DescIndex { get { return _descIndex; } }
	public string Desc { get { return Tables.Instance.GetString(_descIndex); } }

	public Vector3 IconPosition { get { return _iconPosition; } }
	public int StageCount { get { return _stageCount; } }
	public int StartStageIndex { get { return _startStageIndex; } }
	/// <summary>
	/// Gives the inclusive last stage: start 101 with 5 stages gives 105, and a count of 0 gives
	/// start - 1.
	/// </summary>
	public int EndStageIndex { get { return StartStageIndex + StageCount - 1; } }

	private int _nameIndex;
	private int _descIndex;
	private Vector3 _iconPosition;
	private int _stageCount;
	private int _startStageIndex;

	/// <summary>
	/// Gives each part its own decimal digits: type 1, difficulty 2, world 3, chapter 4 and act 5
	/// give 123405. The parts stay separable only while act is below 100 and difficulty, world and
	/// chapter are below 10.
	/// </summary>
	public static int GetActIndex(int type, int difficulty, int worldNumber, int chapterNumber, int actNumber)
	{
		return type * 100000 + difficulty * 10000 + worldNumber * 1000 + chapterNumber * 100 + actNumber;
	}

	public override bool Read(TextReader reader)
	{
		if (false == base.Read(reader))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAct::_nameIndex", ref _nameIndex))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAct::_descIndex", ref _descIndex))
		{
			return false;
		}
		else if (false == Vector3Helper.Read(reader, string.Empty, ref _iconPosition))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAct::_stageCount", ref _stageCount))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAct::_startStageIndex", ref _startStageIndex))
		{
			return false;
		}
		
		return true;
	}
	
	public override bool ReadBinary(BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
		{
			return false;
		}
		
		_nameIndex					= reader.ReadInt32();
		_descIndex					= reader.ReadInt32();
		Vector3Helper.ReadBinary(reader, string.Empty, ref _iconPosition);
		_stageCount					= reader.ReadInt32();
		_startStageIndex			= reader.ReadInt32();
		
		return true;
	}
}
