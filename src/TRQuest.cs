/*
 * Defines quest rows and how they are filled. TRQuestAdapter turns a server quest table into
 * TRQuest rows through ConvertData, while the two Read overloads and ReadBinary fill a row from
 * text, binary data or another TRQuest. Every field is an integer, and the name, description and
 * goal texts are looked up in Tables.Instance by index when they are read. The check methods test
 * whether a reward type is a known CommonRewardType and, for some types, whether the count is
 * positive.
 */
using System;
using System.IO;
using UnityEngine;


public static class TRQuestAdapter
{
	/// <summary>
	/// The input is cast with as, so anything other than a ServerTableQuest throws
	/// NullReferenceException at QuestInfo. The result holds one TRQuest per QuestInfo entry in the
	/// same order, and it is empty for an empty list. It is returned as TRFoundation[] through
	/// array covariance, so storing a non-TRQuest object into it later throws
	/// ArrayTypeMismatchException.
	/// </summary>
	public static TRFoundation[] CreateTRQuest(JALRODEX.ServerTable _info)
	{
		JALRODEX.ServerTableQuest _ServerQuestTable = (_info as JALRODEX.ServerTableQuest);

		TRQuest[] _questList = new TRQuest[_ServerQuestTable.QuestInfo.Length];
		
		for (int l = 0; l < _questList.Length; l++)
		{
			_questList[l] = new TRQuest();
			_questList[l].ConvertData(_ServerQuestTable.QuestInfo[l]);
		}

		return _questList;
	}
}

//퀘스트
public class TRQuest : TRFoundation
{

	private int _nameIndex;
	private int _descIndex;
	private int _desc2Index;
	private int _questType;
	private int _order;
	private int _playType;
	private int _clearType;
	private int _clearValue;
	private int _resType;
	private int _resValue;
	private int _resCount;
	private int _moveLoc;

	public TRQuest()
	{
		
	}

	public int NameIndex
	{
		get { return _nameIndex; }
	}

	public int DescIndex
	{
		get { return _descIndex; }
	}

	public int GoalIndex
	{
		get { return _desc2Index; }
	}

	public int QuestType
	{
		get { return _questType; }
	}

	public int Order
	{
		get { return _order; }
	}

	public int PlayType
	{
		get { return _playType; }
	}

	public int ClearType
	{
		get { return _clearType; }
	}

	public int ClearValue
	{
		get { return _clearValue; }
	}

	public int QuestRewardType
	{
		get { return _resType; }
	}

	public int RewardValue
	{
		get { return _resValue; }
	}

	public int RewardCount
	{
		get { return _resCount; }
	}
	
	public int MoveLocation
	{
		get { return _moveLoc; }
	}

	/// <summary>
	/// The name is looked up in the string table on every access rather than stored, so the text
	/// follows whatever that table holds at the time of reading; Desc and Goal below work the same
	/// way.
	/// </summary>
	public string Name
	{
		get { return Tables.Instance.GetString(_nameIndex); }
	}

	public string Desc
	{
		get { 
			return Tables.Instance.GetString(_descIndex);
		}
	}

	public string Goal
	{
		get { 
			return Tables.Instance.GetString(_desc2Index);
		}
	}
	
	/// <summary>
	/// The fields must appear in this order: name, description, goal, quest type, order, play type,
	/// clear type, clear value, reward type, reward value, reward count, then move location.
	/// </summary>
	public override bool Read(TextReader reader)
	{
		if (false == base.Read(reader))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_nameIndex ", ref _nameIndex))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_descIndex ", ref _descIndex))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_desc2Index", ref _desc2Index))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_questType ", ref _questType))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_order     ", ref _order))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_playType  ", ref _playType))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_clearType ", ref _clearType))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_clearValue", ref _clearValue))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_resType   ", ref _resType))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_resValue  ", ref _resValue))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_resCount  ", ref _resCount))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRQuest::_moveLoc  ", ref _moveLoc))
			return false;


		return true;
	}

	/// <summary>
	/// Reads the same twelve integers in the same order as the text reader, with no labels between
	/// them.
	/// </summary>
	public override bool ReadBinary(BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
			return false;

		_nameIndex = reader.ReadInt32();
		_descIndex = reader.ReadInt32();
		_desc2Index = reader.ReadInt32();
		_questType = reader.ReadInt32();
		_order = reader.ReadInt32();
		_playType = reader.ReadInt32();
		_clearType = reader.ReadInt32();
		_clearValue = reader.ReadInt32();
		_resType = reader.ReadInt32();
		_resValue = reader.ReadInt32();
		_resCount = reader.ReadInt32();
		_moveLoc = reader.ReadInt32();
		
		return true;
	}

	/// <summary>
	/// Copies every field from another TRQuest through its properties, so GoalIndex fills
	/// _desc2Index and QuestRewardType fills _resType. The argument is cast with as on each line,
	/// so a null or non-TRQuest argument throws NullReferenceException at the first copy.
	/// </summary>
	public override bool Read(TRFoundation tbl)
	{
		base.Read(tbl);

		_nameIndex = (tbl as TRQuest).NameIndex;
		_descIndex = (tbl as TRQuest).DescIndex;
		_desc2Index = (tbl as TRQuest).GoalIndex;
		_questType = (tbl as TRQuest).QuestType;
		_order = (tbl as TRQuest).Order;
		_playType = (tbl as TRQuest).PlayType;
		_clearType = (tbl as TRQuest).ClearType;
		_clearValue = (tbl as TRQuest).ClearValue;
		_resType = (tbl as TRQuest).QuestRewardType;
		_resValue = (tbl as TRQuest).RewardValue;
		_resCount = (tbl as TRQuest).RewardCount;
		_moveLoc = (tbl as TRQuest).MoveLocation;
		
		
		return true;
	}

	/// <summary>
	/// Maps server names onto this row. The row index is set through SetIndex first; Num then
	/// becomes the order, Desc2 becomes the goal index and MoveLoc becomes the move location.
	/// </summary>
	public void ConvertData(JALRODEX.QuestInfo tbl) {
		SetIndex(tbl.Index);

		_nameIndex = tbl.Name;
		_descIndex = tbl.Desc;
		_desc2Index = tbl.Desc2;
		_questType = tbl.QuestType;
		_order = tbl.Num;
		_playType = tbl.PlayType;
		_clearType = tbl.ClearType;
		_clearValue = tbl.ClearValue;
		_resType = tbl.ResType;
		_resValue = tbl.ResValue;
		_resCount = tbl.ResCount;
		_moveLoc = tbl.MoveLoc;
	}

	/// <summary>
	/// Applies the static type check to this quest's own reward type.
	/// </summary>
	private bool CheckResType()
	{
		if (CheckResType(_resType) == false) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Accepts exactly the fourteen CommonRewardType values listed, including Length and Systems.
	/// Any other integer, including one outside the enum, falls through to false.
	/// </summary>
	public static bool CheckResType(int resType)
	{
		switch ((CommonRewardType)resType)
		{
		case CommonRewardType.Gold:
				return true;

		case CommonRewardType.Crystal:
				return true;

		case CommonRewardType.HonorPoint:
				return true;

		case CommonRewardType.StagePotion:
			return true;

		case CommonRewardType.PvpPotion:
			return true;

		case CommonRewardType.AffinityPotion:
			return true;

		case CommonRewardType.Item:
				return true;

		case CommonRewardType.Gacha:
				return true;

		case CommonRewardType.CharacterIcon:
			return true;
			
		case CommonRewardType.SweepTicket:
			return true;
			
		case CommonRewardType.Exp:
			return true;
			
		case CommonRewardType.Package:
			return true;
			
		case CommonRewardType.Length:
				return true;

		case CommonRewardType.Systems:
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs the count check against this quest's stored reward type and count.
	/// </summary>
	private bool CheckResCount()
	{
		if (CheckResCount(_resType, _resCount) == false) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Only Item and Gacha put a condition on the count: it must be above zero. The other listed
	/// types pass with any count, and unknown types fail. Example: type Item with count 0 gives
	/// false, while Gold with count 0 gives true.
	/// </summary>
	public bool CheckResCount(int resType, int resCount)
	{
		switch ((CommonRewardType)resType)
		{
		case CommonRewardType.Gold:
			return true;
			
		case CommonRewardType.Crystal:
			return true;
			
		case CommonRewardType.HonorPoint:
			return true;

		case CommonRewardType.StagePotion:
			return true;
			
		case CommonRewardType.PvpPotion:
			return true;

		case CommonRewardType.AffinityPotion:
			return true;
			
		case CommonRewardType.Item:
			return (resCount > 0);
			
		case CommonRewardType.Gacha:
			return (resCount > 0);

		case CommonRewardType.CharacterIcon:
			return true;

		case CommonRewardType.SweepTicket:
			return true;
			
		case CommonRewardType.Exp:
			return true;
			
		case CommonRewardType.Package:
			return true;
			
		case CommonRewardType.Length:
			return true;

		case CommonRewardType.Systems:
			return true;
		}
		return false;
	}
}
