/*
 * Holds one stage record: scene name, string-table indexes for name, subtitle and description, exp
 * and gold amounts, and several count-prefixed int arrays such as waves, monsters, items, weights
 * and levels. Read parses them from text columns, while ReadBinary takes the same fields in the
 * same order from a binary stream, with each array read by IOHelper.ReadBinaryArray. Name, SubName
 * and Desc resolve their indexes through Tables.Instance on every access, so they depend on that
 * string table being loaded. GetStageIndex packs a stage's coordinates into one decimal id.
 */
using UnityEngine;
using System.IO;

public class TRStage : TRFoundation
{
	public const int StageDifficultyCount = 3;
	public const int InvalidRaidStageIndex = -1;
	public const int LastStatIndex = 13160505;
	
	/// <summary>
	/// Packs the parts into decimal digit positions. For example, type 1, difficulty 2, world 3,
	/// chapter 4, act 5 and stage 6 give 10000000 + 2000000 + 300000 + 40000 + 500 + 6 = 12340506.
	/// The parts stay separable only while difficulty, world and chapter are below 10 and act and
	/// stage are below 100; a stage of 100 adds the same amount as one more act. A type of 214 or
	/// more can overflow int.
	/// </summary>
	public static int GetStageIndex(int type
									, int difficulty
									, int worldNumber
									, int chapterNumber
									, int actNumber
									, int stageNumber)
	{
		return type * 10000000 + difficulty * 1000000 + worldNumber * 100000 + chapterNumber * 10000 + actNumber * 100 + stageNumber;
	}
		
	private string	_scene;
	private int		_nameIndex;
	private int		_subNameIndex;
	private int		_descIndex;
	private int[]	_waves;
	private int		_exp;
	private int		_gold;
	private int[]	_monsters;
	private int[]	_items;
	private int[]	_weights;
	private int		_scenarioIndex1;
	private int		_scenarioIndex2;
	private int[]	_levels;
	private int		_bgm;
	private int		_recommendedAttackPower;

	public TRStage() : base() {}
	
	public string Scene
	{
		get { return _scene;}
	}
	
	public int NameIndex
	{
		get { return _nameIndex;}
	}
	
	public int SubNameIndex
	{
		get { return _subNameIndex;}
	}
	
	/// <summary>
	/// Looks the string up again on every read of the property; nothing is cached.
	/// </summary>
	public string Name
	{
		get { return Tables.Instance.GetString (_nameIndex); }
	}
	
	public string SubName
	{
		get { return Tables.Instance.GetString (_subNameIndex); }
	}
	
	public int DescIndex
	{
		get { return _descIndex;}
	}
	
	public string Desc
	{
		get { return Tables.Instance.GetString (_descIndex); }
	}
	
	public int[] Waves
	{
		get { return _waves;}
	}
	
	public int Exp
	{
		get { return _exp;}
	}
	
	public int Gold
	{
		get { return _gold;}
	}
	
	public int[] Monsters
	{
		get { return _monsters;}
	}
	
	public int[] Items
	{
		get { return _items;}
	}
	
	public int[] Weights
	{
		get { return _weights;}
	}
	
	public int ScenarioIndex1
	{
		get { return _scenarioIndex1; }
	}
	
	public int ScenarioIndex2
	{
		get { return _scenarioIndex2; }
	}
	
	public int[] Level
	{
		get { return _levels;}
	}
	
	public int BGMSoundIndex
	{
		get { return _bgm;}
	}
	
	public int RecommendedAttackPower
	{
		get { return _recommendedAttackPower; }
	}
	
	/// <summary>
	/// Stops at the first failed column and returns false, leaving the fields read so far updated.
	/// Each array is a count column followed by that many value columns. For example, a waves count
	/// of 2 followed by 101 and 102 yields {101, 102}. A count of 0 yields an empty array, and a
	/// negative count makes the allocation throw instead of this method returning false.
	/// </summary>
	public override bool Read (TextReader reader)
	{
		if (false == base.Read (reader))
		{
			return false;
		}
		else
		{
			if (false == IOHelper.Read<string>(reader, "TRStage::_scene", out _scene))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRStage::_nameIndex", out _nameIndex))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRStage::_nameIndex", out _subNameIndex))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRStage::_descIndex", out _descIndex))
			{
				return false;
			}
			
			// Reused for every array count; as an out argument it is assigned by each Read before
			// it is used.
			int tempCount = 0;
			
			if (false == IOHelper.Read<int>(reader, "TRStage::<_waves::count>", out tempCount))
			{
				return false;
			}
			else
			{
				_waves = new int[tempCount];
				if (null == _waves)
				{
					return false;
				}
				
				for (int i = 0; i < _waves.Length; ++i)
				{
					if (false == IOHelper.Read<int>(reader, "TRStage::_waves[" + i + "]", out _waves[i]))
					{
						return false;
					}
				}
			}
			
			if (false == IOHelper.Read<int>(reader, "TRStage::_exp", out _exp))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRStage::_gold", out _gold))
			{
				return false;
			}
			
			tempCount = 0;
			if (false == IOHelper.Read<int>(reader, "TRStage::<_monsters::count>", out tempCount))
			{
				return false;
			}
			else
			{
				_monsters = new int[tempCount];
				if (null == _monsters)
				{
					return false;
				}
				
				for (int i = 0; i < _monsters.Length; ++i)
				{
					if (false == IOHelper.Read<int>(reader, "TRStage::_monsters[" + i + "]", out _monsters[i]))
					{
						return false;
					}
				}
			}
			
			tempCount = 0;
			if (false == IOHelper.Read<int>(reader, "TRStage::<_items::count>", out tempCount))
			{
				return false;
			}
			else
			{
				_items = new int[tempCount];
				if (null == _items)
				{
					return false;
				}
				
				for (int i = 0; i < _items.Length; ++i)
				{
					if (false == IOHelper.Read<int>(reader, "TRStage::_items[" + i + "]", out _items[i]))
					{
						return false;
					}
				}
			}

			tempCount = 0;
			if (false == IOHelper.Read<int>(reader, "TRStage::<_weights::count>", out tempCount))
			{
				return false;
			}
			else
			{
				_weights = new int[tempCount];
				if (null == _weights)
				{
					return false;
				}
				
				for (int i = 0; i < _weights.Length; ++i)
				{
					if (false == IOHelper.Read<int>(reader, "TRStage::_weights[" + i + "]", out _weights[i]))
					{
						return false;
					}
				}
			}
			
			if (false == IOHelper.Read<int>(reader, "TRStage::_scenarioIndex1", out _scenarioIndex1))
			{
				return false;
			}
			
			if (false == IOHelper.Read<int>(reader, "TRStage::_scenarioIndex2", out _scenarioIndex2))
			{
				return false;
			}
			
			// The level list is the last array in the row and comes after both scenario indexes,
			// so moving it would shift the bgm and attack power columns.
			tempCount = 0;
			
			if (false == IOHelper.Read<int>(reader, "TRStage::<_items::count>", out tempCount))
			{
				return false;
			}
			else
			{
				_levels = new int[tempCount];
				if (null == Level)
				{
					return false;
				}
				
				for (int i = 0; i < _levels.Length; ++i)
				{
					if (false == IOHelper.Read<int>(reader, "TRStage::_items[" + i + "]", out _levels[i]))
					{
						return false;
					}
				}
			}
			
			if (false == IOHelper.Read<int>(reader, "TRStage::_bgm", out _bgm))
			{
				return false;
			}

			if (false == IOHelper.Read<int>(reader, "TRStage::_recommendedAttackPower", out _recommendedAttackPower))
			{
				return false;
			}
			
			return true;
		}
	}
	
	/// <summary>
	/// The field order mirrors the text columns, with each array read whole by
	/// IOHelper.ReadBinaryArray. Past the end of the stream BinaryReader throws
	/// EndOfStreamException instead of this method returning false.
	/// </summary>
	public override bool ReadBinary (BinaryReader reader)
	{
		if (false == base.ReadBinary (reader))
		{
			return false;
		}
		else
		{
			_scene				= reader.ReadString ();
			_nameIndex			= reader.ReadInt32 ();
			_subNameIndex		= reader.ReadInt32 ();
			_descIndex			= reader.ReadInt32 ();
			IOHelper.ReadBinaryArray<int>(reader, string.Empty, out _waves);
			_exp				= reader.ReadInt32 ();
			_gold 				= reader.ReadInt32 ();
			IOHelper.ReadBinaryArray<int>(reader, string.Empty, out _monsters);
			IOHelper.ReadBinaryArray<int>(reader, string.Empty, out _items);
			IOHelper.ReadBinaryArray<int>(reader, string.Empty, out _weights);
			_scenarioIndex1		= reader.ReadInt32 ();
			_scenarioIndex2		= reader.ReadInt32 ();
			IOHelper.ReadBinaryArray<int>(reader, string.Empty, out _levels);
			_bgm				= reader.ReadInt32 ();
			_recommendedAttackPower = reader.ReadInt32();

			return true;
		}		
	}
}
