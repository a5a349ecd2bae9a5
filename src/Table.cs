/*
 * Holds one table's records sorted by Index and finds them by binary search, by array position, or
 * as the next higher index; it also offers typed array copies for several record kinds. Tables
 * come from three factories: Create copies server-provided records, CreateLocal reads an encrypted
 * binary resource, and CreateFromAssetBundlePath reads an encrypted .bytes file under the
 * persistent data path. The last two both go through CreateTableInternal. CreateRecord maps each
 * TableType to its record class, and every factory sorts the records before returning, which Get
 * depends on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class Table
{
	/// <summary>
	/// String table ids of the item screen's fixed texts.
	/// </summary>
	public enum IndexString
	{
		Item_Option_Effect = 27101,
		Item_Option = 29013,
		Equip = 27018,
		Get_Item = 27102,
		Craft_Item = 239,
		Sell = 30122,
		MessageCommon_ItemInfo_NoEquip = 27104,
		Item_Evolution_Item = 27105,
		Item_Reinforce_Button = 27010,
		MessageCommon_ItemInfo_CanNotEquipment = 27107,
		Item_Selling_Yell = 27108,
		SelectToItemSell_01 = 27109,
		OK = 1000,
		Cancel = 1004,
	}

	/// <summary>
	/// Used as the key for CryptoUtil.DecryptBinary when CreateTableInternal decrypts a table file.
	/// </summary>
	public static string Password
	{
		get
		{
			return "TABLE_PASSWORD_PLACEHOLDER";
		}
	}
	
	private TableType _type;
	public TableType Type
	{
		get { return _type; }
	}
	
	/// <summary>
	/// Every factory keeps this sorted ascending by Index. It is null until a factory fills it, so
	/// Length and the indexer need a built table.
	/// </summary>
	private TRFoundation[] _records;

	public int Length
	{
		get { return _records.Length; }
	}

	public TRFoundation this[int i]
	{
		get { return _records[i]; }
	}
	

	/// <summary>
	/// One key object is reused by every Get call, which overwrites its index each time. Concurrent
	/// Get calls on the same table share it.
	/// </summary>
	private TRFoundation _searchKey = new TRFoundation();
	private TableComparer _searchComparer = new TableComparer();
	/// <summary>
	/// Runs a binary search with TableComparer, which orders records the same way as SortRecords.
	/// Returns null for a missing index; with duplicate indexes, any one of the matches is
	/// returned.
	/// </summary>
	public TRFoundation Get(int index)
	{
		_searchKey.SetIndex(index);
		int i = Array.BinarySearch(_records, 0, _records.Length, _searchKey, _searchComparer);
		
		if (i >= 0)
			return _records[i];

		return null;
	}

	public TRFoundation GetByArrayNum(int num)
	{
		return _records[num];
	}

	/// <summary>
	/// Uses a linear scan. Because records are sorted, the first Index above the argument is the
	/// next one: with indexes 10, 20 and 30, GetNext(15) returns 20 and GetNext(30) returns null.
	/// </summary>
	public TRFoundation GetNext(int index)
	{
		int length = _records.Length;
		for(int i = 0; i < length; ++i)
		{
			if (_records[i].Index > index)
				return _records[i];
		}
		return null;
	}

	/// <summary>
	/// Set to true only by Create.
	/// </summary>
	private bool _isServerTable		= false;
	
	/// <summary>
	/// This method and the typed getters below return a new array of the table's length, filled
	/// with 'as' casts, so a record of another class becomes a null entry instead of throwing.
	/// </summary>
	public TRBlacksmith[] GetBlacksmithArray()
	{
		TRBlacksmith[] blackSmithArray		= new TRBlacksmith[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			blackSmithArray[i] = _records[i] as TRBlacksmith;
		}
		return blackSmithArray;
	}
	
	public TRBlacksmithType[] GetBlacksmithTypeArray()
	{
		TRBlacksmithType[] blackSmithArray		= new TRBlacksmithType[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			blackSmithArray[i] = _records[i] as TRBlacksmithType;
		}
		return blackSmithArray;
	}
	
	public TRAffinityGrade[] GetAffinityGradeArray()
	{
		TRAffinityGrade[] gradeArray		= new TRAffinityGrade[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			gradeArray[i] = _records[i] as TRAffinityGrade;
		}
		return gradeArray;
	}
	
	public TRQuest[] GetQuestArray()
	{
		TRQuest[] questArray		= new TRQuest[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			questArray[i] = _records[i] as TRQuest;
		}
		return questArray;
	}

	public TRTeamTitle[] GetTeamTitleArray()
	{
		TRTeamTitle[] teamTitleArray = new TRTeamTitle[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			teamTitleArray[i] = _records[i] as TRTeamTitle;
		}
		return teamTitleArray;
	}
	
	public TRTutorialInGame[] GetTutorialInGame()
	{
		TRTutorialInGame[] tutorialInGameArray = new TRTutorialInGame[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			tutorialInGameArray[i] = _records[i] as TRTutorialInGame;
		}
		return tutorialInGameArray;
	}
	
	public TRTutorial[] GetTutorial()
	{
		TRTutorial[] tutorialArray = new TRTutorial[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			tutorialArray[i] = _records[i] as TRTutorial;
		}
		return tutorialArray;
	}

	public TRCostume[] GetCostumeArray()
	{
		TRCostume[] costumeArray					= new TRCostume[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			costumeArray[i] = _records[i] as TRCostume;
		}
		return costumeArray;
	}

	public TRUnlock[] GetUnlockArray()
	{
		TRUnlock[] unlockArray						= new TRUnlock[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			unlockArray[i] = _records[i] as TRUnlock;
		}
		return unlockArray;
	}

	public TRPvPRankBonus[] GetPvPRankBonusArray()
	{
		var pvpRankBonusArray						= new TRPvPRankBonus[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			pvpRankBonusArray[i] = _records[i] as TRPvPRankBonus;
		}
		return pvpRankBonusArray;
	}
	
	public TRRankType[] GetRankTypeArray()
	{
		var rankTypeArray						= new TRRankType[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			rankTypeArray[i] = _records[i] as TRRankType;
		}
		return rankTypeArray;
	}

	public TRPvPRankReward[] GetPvPRankRewardArray()
	{
		var pvpRankRewardArray						= new TRPvPRankReward[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			pvpRankRewardArray[i] = _records[i] as TRPvPRankReward;
		}
		return pvpRankRewardArray;
	}

	public TRProfileIcon[] GetProfileIconArray()
	{
		TRProfileIcon[] profileArray						= new TRProfileIcon[_records.Length];
		for(int i = 0; i < _records.Length; ++i)
		{
			profileArray[i] = _records[i] as TRProfileIcon;
		}
		return profileArray;
	}

	/// <summary>
	/// Uses a direct cast, so it throws InvalidCastException unless every record is a TRCostume.
	/// The list keeps table order.
	/// </summary>
	public List<TRCostume> GetOfChacterIndex(int index)
	{
		List<TRCostume> costumeArray					= new List<TRCostume>();
		for(int i = 0, n = _records.Length; i < n; ++i)
		{
			if(((TRCostume)_records[i]).CharacterIndex == index)
			{
				costumeArray.Add(_records[i] as TRCostume);
			}
		}
		return costumeArray;
	}

	/// <summary>
	/// Returns null for a type with no case, which CreateTableInternal treats as failure.
	/// </summary>
	private static TRFoundation CreateRecord(TableType type)
	{
		switch (type)
		{
			case TableType.Player:					return new TRPlayer();
			case TableType.Enemy:					return new TREnemy();
			case TableType.Boss:					return new TRBoss();
			case TableType.BossAttack:				return new TRBossAttack();
			case TableType.Exp:						return new TRExp();
			case TableType.SkillLink:				return new TRSkillLink();
			case TableType.Item:					return new TRItem();
			case TableType.Costume:					return new TRCostume();
			case TableType.ItemDef:
			{
				return new TRItemDef();
			}
			
			case TableType.Stage:					return new TRStage();
			case TableType.Chapter:					return new TRChapter();
			case TableType.String:					return new TRString();
			case TableType.Scenario:				return new TRScenario();
			case TableType.BattleScenario:			return new TRBattleScenario();
			case TableType.LobbyScenario:			return new TRLobbyScenario();
			case TableType.Trap:					return new TRTrap();
			case TableType.AffinityTalk:			return new TRAffinityTalk();
			case TableType.AffinityGrade:			return new TRAffinityGrade();
			case TableType.Mission:					return new TRMission();
			case TableType.PlayerSound:				return new TRPlayerSound();
			case TableType.UISound:					return new TRUISound();
			case TableType.BGMSound:				return new TRBGMSound();
			case TableType.PatternEnemyAttack:		return new TRPatternEnemyAttack();
			case TableType.PatternEnemyMove:		return new TRPatternEnemyMove();
			case TableType.PatternCondition:		return new TRPatternCondition();
			case TableType.PatternAction:			return new TRPatternAction();
			case TableType.AffinityItem:			return new TRAffinityItem();
			case TableType.Blacksmith:				return new TRBlacksmith();
			case TableType.BlacksmithType:			return new TRBlacksmithType();
			case TableType.Act:						return new TRAct();
			case TableType.TeamMark:				return new TRTeamMark();
			case TableType.TeamTitle:				return new TRTeamTitle();
			case TableType.World:					return new TRWorld();
			case TableType.ItemOption:				return new TRItemOption();
			case TableType.CharacterReinforceCost:	return new TRCharacterReinforceCost();
			case TableType.Skill:					return new TRSkill();
			case TableType.SkillOption:				return new TRSkillOption();
			case TableType.Quest:					return new TRQuest();
			case TableType.Tip:						return new TRTip();
			case TableType.Tutorial:				return new TRTutorial();
			case TableType.TutorialScenario:		return new TRTutorialScenario();
			case TableType.TutorialInGame:			return new TRTutorialInGame();
			case TableType.Adventure:				return new TRAdventure();
			case TableType.Unlock:					return new TRUnlock();
			case TableType.DropItem:				return new TRDropItem();
			case TableType.VoiceSound:				return new TRVoiceSound();
			case TableType.PvPRankBonus:			return new TRPvPRankBonus();
			case TableType.RankType:				return new TRRankType();
			case TableType.PvPRankReward:			return new TRPvPRankReward();
			case TableType.ProfileIcon:				return new TRProfileIcon();
			case TableType.Shop:					return new TRShop();
			case TableType.AchievementReward:		return new TRAchievementReward();
			case TableType.TeamBattleReward:		return new TRTeamBattleReward();
			case TableType.AffinityQuest:			return new TRAffinityQuest();	
			case TableType.Help:					return new TRHelp();
			case TableType.IAP:						return new TRIap();
			case TableType.InfinityDungeon:			return new TRInfinityDungeon();
			case TableType.Event:					return new TREvent();
			default:								return null;
		}
	}

	/// <summary>
	/// Only Shop, Mission and Quest get a subclass. Only Create calls this method;
	/// CreateTableInternal always builds a plain Table.
	/// </summary>
	private static Table CreateTable(TableType type)
	{
		switch (type)
		{
		case TableType.Shop: return new ShopTable();
		case TableType.Mission: return new MissionTable();
		case TableType.Quest: return new QuestTable();
		default : return new Table();
		}
	}

	/// <summary>
	/// Creates a fresh record per input and fills it through Read from the matching input record.
	/// It then sets the type, marks the table as server-built and sorts the records.
	/// </summary>
	public static Table Create(TableType type, TRFoundation[] records)
	{
		Table table = CreateTable(type);

		table._records = new TRFoundation[records.Length];
		
		for(int i = 0; i < table._records.Length; ++i)
		{
			table._records[i] = CreateRecord(type);
			
			table._records[i].Read(records[i]);
		}
		
		table._type = type;

		table._isServerTable = true;
		
		SortRecords(table._records);
		
		return table;
	}

	public static Table CreateLocal(TableType type, bool isBinary = false)
	{
		// For example, TableType.Item gives Definitions/Tables/ItemTable; String and Scenario add
		// an underscore and the language short name.
		string textPath = "Definitions/Tables/" + type + "Table";

		if (type == TableType.String || type == TableType.Scenario)
			textPath = textPath + "_" + LangSettings.GetShortName();

		// Only the binary form is handled; isBinary false returns null.
		if (isBinary)
		{
			BinaryReader reader = IOHelper.BinaryReaderFromTextAsset(textPath);
			
			return CreateTableInternal(type, reader);
		}
		
		return null;
	}
	
	public static Table CreateFromAssetBundlePath(TableType type, bool isBinary = false)
	{
		string textPath = Application.persistentDataPath + "/tables/" + type + "Table";
		
		if (type == TableType.String || type == TableType.Scenario)
			textPath = textPath + "_" + LangSettings.GetShortName();
		
		textPath += ".bytes";
		
		// A missing file is logged and gives null. As in CreateLocal, only isBinary true builds a
		// table.
		if (!File.Exists(textPath)) 
		{
			Debug.LogError("Failed: a table file does not exist: " + textPath);
			return null;
		}
		
		if (isBinary)
		{
			BinaryReader reader = IOHelper.BinaryReaderFromFile(textPath);
			
			return CreateTableInternal(type, reader);
		}

		return null;
	}

	/// <summary>
	/// Reads the whole stream, decrypts it with Password, and parses the plain bytes as an Int32
	/// record count followed by each record's ReadBinary data. A failed decryption throws. An
	/// unknown type, a record returning false, a short stream or any other exception while parsing
	/// returns null, and exceptions are logged first.
	/// </summary>
	public static Table CreateTableInternal(TableType type, BinaryReader reader)
	{
		Table table = new Table();
		if (table == null)
			return null;

		byte[] bytes = RALRAREX.CryptoUtil.DecryptBinary(Password, reader.ReadBytes((int)reader.BaseStream.Length));

		if (bytes == null)
			throw new Exception("Failed: can't decrypt table binary: " + type.ToString());

		MemoryStream 	msStream 		= new MemoryStream(bytes);
		
		try
		{
			reader = new BinaryReader(msStream);
		}
		catch (ArgumentException)
		{
			Debug.Log("Failed: can't create table's BinaryReader: " + type.ToString());
		}

		// The first Int32 of the decrypted data is the record count.
		int repeatCount = reader.ReadInt32();
		
		table._records = new TRFoundation[repeatCount];
		if (table._records == null)
		{
			if (reader != null)
			reader.Close();
			
			return null;
		}
		
		try
		{
			for (int i = 0; i < table._records.Length; ++i)
			{
				table._records[i] = CreateRecord(type);
				if (true == (table._records[i] == null))
				{
					reader.Close();
					
					return null;
				}
				
				if (false == table._records[i].ReadBinary(reader))
				{
					reader.Close();
					return null;
				}
			}
		}
		catch (EndOfStreamException e)
		{
			Debug.Log(e.ToString());
			Debug.Log(e.StackTrace);
			
			return null;
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
			Debug.Log(e.StackTrace);
			
			return null;
		}
		
		table._type = type;
		
		reader.Close();
		
		// Sorting last keeps Get's binary search valid whatever order the file stored.
		SortRecords(table._records);
		
		return table;
	}

	/// <summary>
	/// Re-sorts this table in place for callers that change record indexes or order after
	/// construction, as Get's binary search requires.
	/// </summary>
	public void SortRecords()
	{
		SortRecords(_records);
	}

	/// <summary>
	/// Sorts ascending by Index, matching TableComparer. Array.Sort is unstable, so records sharing
	/// an Index may end up in any order.
	/// </summary>
	private static void SortRecords(TRFoundation[] tfFoundations)
	{
		Array.Sort(
			tfFoundations, 
			delegate(TRFoundation r1, TRFoundation r2) 
			{ 
				if (r1.Index < r2.Index)
					return -1;
				else if (r1.Index > r2.Index)
					return 1;
				return 0;
			}
		);
	}
}
