/*
 * Holds one achievement reward record: a difficulty, world and chapter, plus three reward tiers,
 * each made of an achievement count and a reward type, index and value. Read parses the text form
 * and ReadBinary the binary form. Both run after the base record and use the same field order. The
 * array properties regroup the three tiers so callers can loop over them by tier.
 */
using System.IO;

public class TRAchievementReward : TRFoundation
{
	public int Difficulty { get { return _difficulty; } }
	public int WorldIndex { get { return _worldIndex; } }
	public int ChapterIndex { get { return _chapterIndex; } }
	public int AchievementCount1 { get { return _achievementCount1; } }
	public int ResType1 { get { return _resType1; } }
	public int ResIndex1 { get { return _resIndex1; } }
	public int ResValue1 { get { return _resValue1; } }
	public int AchievementCount2 { get { return _achievementCount2; } }
	public int ResType2 { get { return _resType2; } }
	public int ResIndex2 { get { return _resIndex2; } }
	public int ResValue2 { get { return _resValue2; } }
	public int AchievementCount3 { get { return _achievementCount3; } }
	public int ResType3 { get { return _resType3; } }
	public int ResIndex3 { get { return _resIndex3; } }
	public int ResValue3 { get { return _resValue3; } }
	
	/// <summary>
	/// Builds a new array on every access, unlike the three cached arrays below.
	/// </summary>
	public int[] AchievementCounts{ get{ return new int[]{AchievementCount1, AchievementCount2, AchievementCount3}; }}
	int[] _rewardTypes;
	public int[] RewardTypes
	{
		get
		{
			// Built from the fields on first access and then returned as the same instance. A
			// later Read therefore does not refresh it, and writes into it are visible to later
			// callers. RewardIndexes and RewardValues work the same way.
			if (_rewardTypes == null)
				_rewardTypes = new int[]{ResType1, ResType2, ResType3}; 
			return _rewardTypes;
		}
	}
	int[] _rewardIndexes;
	public int[] RewardIndexes
	{
		get
		{
			if (_rewardIndexes == null)
				_rewardIndexes = new int[]{ResIndex1, ResIndex2, ResIndex3}; 
			return _rewardIndexes;
		}
	}
	int[] _rewardValues;
	public int[] RewardValues
	{
		get
		{
			if (_rewardValues == null)
				_rewardValues = new int[]{ResValue1, ResValue2, ResValue3}; 
			return _rewardValues;
		}
	}


	private int _difficulty;
	private int _worldIndex;
	private int _chapterIndex;
	private int _achievementCount1;
	private int _resType1;
	private int _resIndex1;
	private int _resValue1;
	private int _achievementCount2;
	private int _resType2;
	private int _resIndex2;
	private int _resValue2;
	private int _achievementCount3;
	private int _resType3;
	private int _resIndex3;
	private int _resValue3;

	/// <summary>
	/// Stops at the first field that fails and returns false, so a partly filled record can remain.
	/// The order is location first, then tiers 1, 2 and 3, each read as count, type, index, value.
	/// </summary>
	public override bool Read(TextReader reader)
	{
		if (false == base.Read(reader))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_difficulty ", ref _difficulty))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_worldIndex ", ref _worldIndex))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_chapterIndex ", ref _chapterIndex))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_achievementCount1", ref _achievementCount1))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_resType1", ref _resType1))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_resIndex1 ", ref _resIndex1))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_resValue1     ", ref _resValue1))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_achievementCount2", ref _achievementCount2))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_resType2  ", ref _resType2))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_resIndex2 ", ref _resIndex2))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_resValue2", ref _resValue2))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_achievementCount3 ", ref _achievementCount3))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_resType3   ", ref _resType3))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_resIndex3  ", ref _resIndex3))
		{
			return false;
		}
		else if (false == IOHelper.Read(reader, "TRAchievementReward::_resValue3  ", ref _resValue3))
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Reads fifteen Int32 values in the same order as Read. There are no per-field checks, so a
	/// short stream throws EndOfStreamException from ReadInt32 instead of returning false.
	/// </summary>
	public override bool ReadBinary(BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
		{
			return false;
		}
		
		_difficulty 			= reader.ReadInt32();
		_worldIndex 			= reader.ReadInt32();
		_chapterIndex 			= reader.ReadInt32();
		_achievementCount1		= reader.ReadInt32();
		_resType1 				= reader.ReadInt32();
		_resIndex1 				= reader.ReadInt32();
		_resValue1 				= reader.ReadInt32();
		_achievementCount2 		= reader.ReadInt32();
		_resType2 				= reader.ReadInt32();
		_resIndex2 				= reader.ReadInt32();
		_resValue2 				= reader.ReadInt32();
		_achievementCount3 		= reader.ReadInt32();
		_resType3	 			= reader.ReadInt32();
		_resIndex3 				= reader.ReadInt32();
		_resValue3 				= reader.ReadInt32();
		
		return true;
	}
}
