/*
 * Holds the client's game data tables in one shared instance, with one Table slot per TableType
 * value below TableType.Max, and offers typed lookups over them. Initialize rebuilds the slot
 * array and loads the String table first. It then loads every other type that IsLocalTable lists
 * from the asset bundle path. Unlisted types stay null until SetServerTable builds them through an
 * adapter that InitializeAdapter registers. Lookups ask a Table for a record by index, read it
 * through the Table indexer, or scan rows with a selector, then cast the result to the record
 * type. Clear releases item icons and drops the array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 클라이언트용 테이블 데이터
public class Tables
{
  /// <summary>
  /// Converts a server-sent table into record rows. SetServerTable looks an adapter up by table
  /// type, so a type without an entry cannot be filled from the server.
  /// </summary>
  private delegate TRFoundation[] TRAdopterDelegate(JALRODEX.ServerTable table);
  private Dictionary<TableType, TRAdopterDelegate> _adopters = new Dictionary<TableType, TRAdopterDelegate>();

  /// <summary>
  /// Version string per table type, stored apart from the tables. Initialize and Clear leave it
  /// untouched, so versions outlive a reload.
  /// </summary>
  private Dictionary<TableType, string> _tableVersion = new Dictionary<TableType, string>();

  /// <summary>
  /// The private constructor leaves _instance as the only Tables object.
  /// </summary>
  private Tables() { }

  /// <summary>
  /// Built by the static field initializer, so Instance is never null, but its tables still need
  /// Initialize.
  /// </summary>
  static private Tables _instance = new Tables();
  static public Tables Instance
  {
    get
    {
      return _instance;
    }
  }

  /// <summary>
  /// Indexes by raw slot number. It throws before the array is assigned, after Clear, and for
  /// numbers outside 0 to TableType.Max - 1; a slot that was never loaded comes back as null.
  /// </summary>
  public Table this[int i]
  {
    get { return _tables[i]; }
  }

  /// <summary>
  /// Same slot lookup keyed by the enum, so each TableType value doubles as its array position.
  /// </summary>
  public Table this[TableType i]
  {
    get { return _tables[(int)i]; }
  }

  bool _didTableValidate = false;
  /// <summary>
  /// Has length TableType.Max. The array itself is null before the first load and after Clear, and
  /// each slot stays null until its table is created.
  /// </summary>
  private Table[] _tables;

  /// <summary>
  /// Only reports whether the array exists. Right after InitializeLocalStringTable it counts as
  /// non-empty even though every slot but String is still null.
  /// </summary>
  public bool IsTablesEmpty()
  {
    if (_tables == null)
      return true;

    return false;
  }

  public Table GetTable(TableType i)
  {
    return _tables[(int)i];
  }

  /// <summary>
  /// Reads the last position through the indexer: a 12-row table gives row 11, while a null slot or
  /// a zero-length table gives null instead of throwing.
  /// </summary>
  public TRFoundation GetLastRow(TableType type)
  {
    if (_tables[(int)type] != null)
    {
      int lastIndex = _tables[(int)type].Length - 1;
      if (lastIndex >= 0)
      {
        return _tables[(int)type][lastIndex];
      }
    }

    return null;
  }

  /// <summary>
  /// Null when the Shop slot is empty or holds a Table that is not a ShopTable.
  /// </summary>
  public ShopTable GetShopTable()
  {
    return _tables[(int)TableType.Shop] as ShopTable;
  }

  /// <summary>
  /// Walks every type but registers only Shop. The ContainsKey check lets this run more than once
  /// without a duplicate-key exception. It must run before SetServerTable is called for Shop.
  /// </summary>
  public void InitializeAdapter()
  {
    for (int i = 0; i < (int)TableType.Max; ++i)
    {
      TableType type = (TableType)i;

      if (type == TableType.Shop)
      {
        if (_adopters.ContainsKey(TableType.Shop))
          continue;

        _adopters.Add(TableType.Shop, TRShopAdapter.CreateTRShop);
      }
    }
  }

  /// <summary>
  /// Loads only the String table, through Table.CreateLocal, and only when no array exists yet. If
  /// one already exists it returns true without looking at the String slot.
  /// </summary>
  public bool InitializeLocalStringTable( )
  {
    if (_tables == null)
    {
      AssignTables();

      if (_tables == null)
        return false;

      DateTime start = DateTime.Now;

      _tables[(int)TableType.String] = Table.CreateLocal(
        TableType.String,
        IsLocalTable( TableType.String ) );
      if (_tables[(int)TableType.String] == null)
        return false;
    }
    
    return true;
  }

  /// <summary>
  /// Same pattern as InitializeLocalStringTable, but it loads String from the asset bundle path and
  /// logs the load time. Initialize relies on this method to create the array.
  /// </summary>
  public bool InitializeOnlyStringTable()
  {
    if (_tables == null)
    {
      AssignTables();

      if (_tables == null)
      {
        Debug.Log("Failed: _tables = new DefTable[" + (int)TableType.Max + "]");
        return false;
      }

      DateTime start = DateTime.Now;

      _tables[(int)TableType.String] = Table.CreateFromAssetBundlePath(
        TableType.String,
        IsLocalTable(TableType.String));

      if (_tables[(int)TableType.String] == null)
      {
        Debug.Log("Failed: String Table Init");
        return false;
      }

      Debug.Log(string.Format("{0}: {1}", "StringTable", (DateTime.Now - start).Milliseconds));
    }


    return true;
  }

  /// <summary>
  /// Drops any existing array first, because InitializeOnlyStringTable loads only when _tables is
  /// null; this way every call builds a fresh array and String table.
  /// </summary>
  public bool Initialize()
  {
    if( _tables != null )
    {
      _tables[(int)TableType.String] = null;
      _tables = null;
    }
    // A failed string load leaves a null String slot, so the full load stops here.
    if (!InitializeOnlyStringTable())
      return false;

    if (_tables == null)
    {
      Debug.Log("Failed: _tables = new DefTable[" + (int)TableType.Max + "]");
      return false;
    }

    // Loads every type IsLocalTable accepts, except String, which is already done, from the asset
    // bundle path; the rest stay null. The first failure returns false, leaving earlier slots
    // filled and later ones null.
    for (int i = 0; i < _tables.Length; ++i)
    {
      bool isLocalTable = IsLocalTable( (TableType)i );

      if (i != (int)TableType.String)
      {
        if (isLocalTable)
        {
          Debug.Log((TableType)i);
          _tables[i] = Table.CreateFromAssetBundlePath(
                         (TableType)i,
                         isLocalTable);
          
          if( _tables[i] == null )
          {
            Debug.Log("Failed: _tables[" + i + "] = DefTable.Create(" + (TableType)i + ")");
            return false;
          }
        }
      }
    }
    
    return true;
  }

  /// <summary>
  /// Types never set report "0" rather than null or an exception.
  /// </summary>
  public string GetTableVersion(TableType type)
  {
    if (!_tableVersion.ContainsKey(type))
      return "0";

    return _tableVersion[type];
  }

  /// <summary>
  /// Adds or overwrites, so the latest call for a type wins.
  /// </summary>
  public void SetTableVersion(TableType type, string version)
  {
    if (!_tableVersion.ContainsKey(type))
		{
      _tableVersion.Add(type, version);
		}
    else
		{
      _tableVersion[type] = version;
		}
  }

  /// <summary>
  /// Decides which types Initialize loads locally. A type not listed here, Shop among them, is left
  /// null and must come from SetServerTable. A new TableType missing from this list is never loaded
  /// by Initialize.
  /// </summary>
  public static bool IsLocalTable(TableType tableType)
  {
    switch( tableType )
    {
      case TableType.Player:
      case TableType.Enemy:
      case TableType.Boss:
      case TableType.BossAttack:
      case TableType.Exp:
      case TableType.SkillLink:
      case TableType.Item:	
      case TableType.Costume:
      case TableType.ItemDef:
      case TableType.Stage:
      case TableType.Chapter:
      case TableType.String:
      case TableType.Scenario:
      case TableType.BattleScenario:
      case TableType.LobbyScenario:
      case TableType.Trap:
      case TableType.AffinityTalk:
      case TableType.AffinityGrade:
      case TableType.Mission:
      case TableType.PlayerSound:
      case TableType.UISound:
      case TableType.BGMSound:
      case TableType.PatternEnemyAttack:
      case TableType.PatternEnemyMove:
      case TableType.PatternCondition:
      case TableType.PatternAction:
      case TableType.AffinityItem:
      case TableType.Blacksmith:
      case TableType.BlacksmithType:
      case TableType.Act:
      case TableType.World:
      case TableType.TeamMark:
      case TableType.TeamTitle:
      case TableType.ItemOption:
      case TableType.CharacterReinforceCost:
      case TableType.Skill:
      case TableType.SkillOption:
      case TableType.Quest:
      case TableType.Tip:
      case TableType.Tutorial:
      case TableType.TutorialScenario:
      case TableType.TutorialInGame:
      case TableType.Adventure:
      case TableType.Unlock:
      case TableType.DropItem:
      case TableType.VoiceSound:
      case TableType.PvPRankBonus:
      case TableType.RankType:
      case TableType.PvPRankReward:
      case TableType.ProfileIcon:
      case TableType.AchievementReward:
      case TableType.TeamBattleReward:
      case TableType.AffinityQuest:  
      case TableType.Help:
      case TableType.IAP:
      case TableType.InfinityDungeon:
			case TableType.Event:
        return true;
      default:
        break;
    }

    return false;
  }

  /// <summary>
  /// Replaces the whole array, discarding every table loaded before.
  /// </summary>
  private void AssignTables()
  { 
    _tables = new Table[(int)TableType.Max];
  }

  /// <summary>
  /// Needs the array to exist and an adapter for the type from InitializeAdapter. The slot is
  /// cleared before the adapter lookup, so a missing adapter throws and leaves that slot null.
  /// </summary>
  public void SetServerTable(TableType type, JALRODEX.ServerTable tbl)
  {
    _tables[(int)type] = null;
    _tables[(int)type] = Table.Create(type, _adopters[type](tbl));
  }

  /// <summary>
  /// Throws on an unloaded slot rather than returning zero.
  /// </summary>
  public int GetTableLength(TableType type)
  {
    return _tables[(int)type].Length;
  }

  /// <summary>
  /// The as cast turns both a missing index and a record of another type into the fixed fallback
  /// text.
  /// </summary>
  public string GetString(int index)
  {
    TRString tb = _tables[(int)TableType.String].Get(index) as TRString;
    if (tb == null)
      return "No String data";

    return tb.String;
  }

  public TRPlayer GetPlayer(int index)
  {
    return _tables[(int)TableType.Player].Get(index) as TRPlayer;
  }

  public TRPlayer GetPlayerByArrayNum(int index)
  {
    // GetByArrayNum is a third access path beside Get and the indexer; which one a caller needs
    // depends on what its number means.
    return _tables[(int)TableType.Player].GetByArrayNum(index) as TRPlayer;
  }

  public TRCharacterReinforceCost GetCharacterReinforceCost(int index)
  {
    return _tables[(int)TableType.CharacterReinforceCost].Get(index) as TRCharacterReinforceCost;
  }

  /// <summary>
  /// Row getters pass the number to the Table indexer, the same access the scanning loops here use
  /// with counters from 0. The plain getters pass it to Get instead.
  /// </summary>
  public TRCharacterReinforceCost GetCharacterReinforceCostRow(int row)
  {
    return _tables[(int)TableType.CharacterReinforceCost][row] as TRCharacterReinforceCost;
  }

  /// <summary>
  /// Returns the first row in table order for which the selector is true, or null; see
  /// GetTableRecord.
  /// </summary>
  public TRCharacterReinforceCost GetCharacterReinforceCost(Func<TRCharacterReinforceCost, bool> selector)
  {
    return GetTableRecord<TRCharacterReinforceCost>(TableType.CharacterReinforceCost, selector);
  }

  public TRCostume GetCostume(int index)
  {
    return _tables[(int)TableType.Costume].Get(index) as TRCostume;
  }

  /// <summary>
  /// Delegates the character filter to the Costume Table itself and returns its list.
  /// </summary>
  public List<TRCostume> GetCostumeByCharacterIndex( int index )
  {
    return _tables[ (int)TableType.Costume ].GetOfChacterIndex( index );
  }
  
  public TRCostume GetCostumeRow(int row)
  {
    return _tables[(int)TableType.Costume][row] as TRCostume;
  }

  public TREnemy GetEnemy(int index)
  {
    return _tables[(int)TableType.Enemy].Get(index) as TREnemy;
  }

  public TRPatternCondition GetPatternCondition(int index)
  {
    return _tables[(int)TableType.PatternCondition].Get(index) as TRPatternCondition;
  }

  public TRPatternCondition GetPatternCondition(Func<TRPatternCondition, bool> selector)
  {
    return GetTableRecord<TRPatternCondition>(TableType.PatternCondition, selector);
  }

  public TRPatternAction GetPatternAction(int index)
  {
    return _tables[(int)TableType.PatternAction].Get(index) as TRPatternAction;
  }

  public TRPatternAction GetPatternAction(Func<TRPatternAction, bool> selector)
  {
    return GetTableRecord<TRPatternAction>(TableType.PatternAction, selector);
  }

  public TRPatternEnemyAttack GetPatternEnemyAttack(int index)
  {
    return _tables[(int)TableType.PatternEnemyAttack].Get(index) as TRPatternEnemyAttack;
  }

  public TRPatternEnemyMove GetPatternEnemyMove(int index)
  {
    return _tables[(int)TableType.PatternEnemyMove].Get(index) as TRPatternEnemyMove;
  }

  public TRBoss GetBoss(int index)
  {
    return _tables[(int)TableType.Boss].Get(index) as TRBoss;
  }

  public TRBossAttack GetBossAttack(int index)
  {
    return _tables[(int)TableType.BossAttack].Get(index) as TRBossAttack;
  }

  /// <summary>
  /// Unlike the other getters, this reads a field of the record, so a level with no TRExp record
  /// throws instead of yielding null.
  /// </summary>
  public Int64 GetMaxExp(int level)
  {
    return (_tables[(int)TableType.Exp].Get(level) as TRExp).Exp;
  }

  public TRSkill GetSkill(int index)
  {
    return _tables[(int)TableType.Skill].Get(index) as TRSkill;
  }

  public TRSkillLink GetSkillLink(int index)
  {
    return _tables[(int)TableType.SkillLink].Get(index) as TRSkillLink;
  }
  
  public TRSkillOption GetSkillOption(int index)
  {
    return _tables[(int)TableType.SkillOption].Get(index) as TRSkillOption;
  }

  public TRWorld GetWorld(int index)
  {
    return _tables[(int)TableType.World].Get(index) as TRWorld;
  }

  
  public TRChapter GetChapter(int index)
  {
    return _tables[(int)TableType.Chapter].Get(index) as TRChapter;
  }

  public TRAct GetAct(int index)
  {
    return _tables[(int)TableType.Act].Get(index) as TRAct;
  }

  

  public TRStage GetStage(int index)
  {
    return _tables[(int)TableType.Stage].Get(index) as TRStage;
  }

  /// <summary>
  /// This Row variant reads by indexer position, unlike GetStage and GetNextStage, which pass the
  /// number to Get and GetNext.
  /// </summary>
  public TRStage GetStageRow(int row)
  {
    return _tables[(int)TableType.Stage][row] as TRStage;
  }

  /// <summary>
  /// 해당 인덱스의 다음 스테이지를 리턴합니다. (테이블에서 다음 행의 스테이지)
  /// </summary>
  public TRStage GetNextStage(int index)
  {
    return _tables[(int)TableType.Stage].GetNext(index) as TRStage;
  }

  public TRItemFoundation GetItem(int index)
  {
    return _tables[(int)TableType.Item].Get(index) as TRItemFoundation;
  }

  /// <summary>
  /// Narrows GetItem's result further; a record of some other TRItemFoundation type gives null.
  /// </summary>
  public TRItem GetItem2(int index)
  {
    return GetItem(index) as TRItem;
  }

  public TRItemOption GetItemOption(int index)
  {
    return _tables[(int)TableType.ItemOption].Get(index) as TRItemOption;
  }

  public TRItemOption GetItemOption(Func<TRItemOption, bool> selector)
  {
    return GetTableRecord<TRItemOption>(TableType.ItemOption, selector);
  }

  public TRItemDef GetItemDef(int index)
  {
    return _tables[(int)TableType.ItemDef].Get(index) as TRItemDef;
  }

  public TRTeamMark GetTeamMark(int index)
  {
    return _tables[(int)TableType.TeamMark].Get(index) as TRTeamMark;
  }
  public TRTeamMark GetTeamMark(Func<TRTeamMark, bool> selector)
  {
    return GetTableRecord<TRTeamMark>(TableType.TeamMark, selector);
  }

  public TRTeamTitle GetTeamTitle(int index)
  {
    return _tables[(int)TableType.TeamTitle].Get(index) as TRTeamTitle;
  }

  public TRScenario GetScenario(int index)
  {
    return _tables[(int)TableType.Scenario].Get(index) as TRScenario;
  }

  public TRTrap GetTrap( int index )
  {
    return _tables[(int)TableType.Trap].Get( index ) as TRTrap;
  }

  

  public TRAffinityTalk GetAffinityTalk( int index )
  {
    return _tables[(int)TableType.AffinityTalk].Get( index ) as TRAffinityTalk;
  }
  public TRAffinityTalk GetAffinityTalkRow(int row)
  {
    return _tables[(int)TableType.AffinityTalk][row] as TRAffinityTalk;
  }

  public TRAffinityQuest GetAffinityQuestRow(int row)
  {
    return _tables[(int)TableType.AffinityQuest][row] as TRAffinityQuest;
  }
  
  public TRAffinityGrade GetAffinityGrade(int index)
	{
    return _tables[(int)TableType.AffinityGrade].Get(index) as TRAffinityGrade;
	}
  public TRAffinityGrade GetAffinityGradeRow(int row)
	{
    return _tables[(int)TableType.AffinityGrade][row] as TRAffinityGrade;
	}

  public TRAffinityItem GetAffinityItem(int index)
  {
    return _tables[(int)TableType.AffinityItem].Get(index) as TRAffinityItem;
  }

  public TRBlacksmith GetBlacksmith(int index)
  {
    return _tables[(int)TableType.Blacksmith].Get(index) as TRBlacksmith;
  }

  public TRBlacksmith GetBlacksmithRow(int row)
  {
    return _tables[(int)TableType.Blacksmith][row] as TRBlacksmith;
  }

  public TRBlacksmithType GetBlacksmithType(int index)
  {
    return _tables[(int)TableType.BlacksmithType].Get(index) as TRBlacksmithType;
  }

  public TRBlacksmithType GetBlacksmithTypeRow(int row)
  {
    return _tables[(int)TableType.BlacksmithType][row] as TRBlacksmithType;
  }

  public TRShop GetShop(int index)
  {
    return _tables[(int)TableType.Shop].Get(index) as TRShop;
  }

  public TRShop GetShop(Func<TRShop, bool> selector)
  {
    return GetTableRecord<TRShop>(TableType.Shop, selector);
  }

  public TRTeamTitle GetTeamTitleRow(int row)
  {
    return _tables[(int)TableType.TeamTitle][row] as TRTeamTitle;
  }

  public TRAdventure GetAdventrue(int index)
  {
    return _tables[(int)TableType.Adventure].Get(index) as TRAdventure;
  }

  public TRInfinityDungeon GetInfinityDungeonRow( int row )
  {
    return _tables[(int)TableType.InfinityDungeon][row] as TRInfinityDungeon;
  }

  public TRInfinityDungeon GetInfinityDungeon( int index )
  {
    return _tables[(int)TableType.InfinityDungeon].Get( index ) as TRInfinityDungeon;
  }

  /// <summary>
  /// Scans counters 0 to Length - 1 through Get and skips any that yield no TRPlayerSound. It
  /// returns the name from the first record whose SoundType equals the enum's name and whose player
  /// and sub-index match, or an empty string.
  /// </summary>
  public string GetSoundName(PlayerSoundType type, int playerIndex, int soundIndexToType = 0)
  {
	  for (int i = 0; i < _tables[(int)TableType.PlayerSound].Length; i++)
	  {
		  TRPlayerSound tb = _tables[(int)TableType.PlayerSound].Get(i) as TRPlayerSound;
		  if (tb == null)
			  continue;

		  if (tb.SoundType == type.ToString() && tb.PlayerIndex == playerIndex && tb.SoundIndexToType == soundIndexToType)
			  return tb.Name;
	  }

    return string.Empty;
  }

	/// <summary>
	/// Uses the same match as GetSoundName. Returning 0 when nothing matches makes a missing entry
	/// look like a zero delay.
	/// </summary>
	public float GetSoundDelay(PlayerSoundType type, int playerIndex, int soundIndexToType = 0)
	{
		for (int i = 0; i < _tables[(int)TableType.PlayerSound].Length; i++)
		{
			TRPlayerSound tb = _tables[(int)TableType.PlayerSound].Get(i) as TRPlayerSound;
			if (tb == null)
				continue;

			if (tb.SoundType == type.ToString() && tb.PlayerIndex == playerIndex && tb.SoundIndexToType == soundIndexToType)
				return tb.Delay;
		}

		return 0f;
	}

  /// <summary>
  /// Unlike its neighbours, this tolerates an unloaded UISound slot by returning null.
  /// </summary>
  public TRUISound GetUISound(int index)
  {
    if (_tables[(int)TableType.UISound] != null)
      return _tables[(int)TableType.UISound].Get(index) as TRUISound;

    return null;
  }

  public TRBGMSound GetBGMSound(int index)
  {
    return _tables[(int)TableType.BGMSound].Get(index) as TRBGMSound;
  }

  public TRVoiceSound GetVoiceSound(int index)
  {
    return _tables[(int)TableType.VoiceSound].Get(index) as TRVoiceSound;
  }

  public TRMission GetMission(int index)
  {
    return _tables[(int)TableType.Mission].Get(index) as TRMission;
  }

  public TRMission GetMission(Func<TRMission, bool> selector)
  {
    return GetTableRecord<TRMission>(TableType.Mission, selector);
  }

  public TRMission GetMissionRow(int row)
  {
    return _tables[(int)TableType.Mission][row] as TRMission;
  }

  public TRQuest GetQuest(int index)
  {
    return _tables[(int)TableType.Quest].Get(index) as TRQuest;
  }

  public TRQuest GetQuest(Func<TRQuest, bool> selector)
  {
    return GetTableRecord<TRQuest>(TableType.Quest, selector);
  }

  public TRQuest GetQuestRow(int row)
  {
    return _tables[(int)TableType.Quest][row] as TRQuest;
  }

  /// <summary>
  /// Collects every quest whose PlayType equals group, in row order. No match gives an empty list,
  /// and a row that is not a TRQuest throws on the field read.
  /// </summary>
  public List<TRQuest> GetQuestGroup( int group )
  {
    List<TRQuest> ListTbrow = new List<TRQuest>();

    for( int i = 0; i < _tables[ (int)TableType.Quest ].Length; ++i )
    {
      if( ( _tables[ (int)TableType.Quest ][ i ] as TRQuest ).PlayType == group )
      {
        ListTbrow.Add( _tables[ (int)TableType.Quest ][ i ] as TRQuest );
      }
    }

    return ListTbrow;
  }


  public TRTip GetTip(int index)
  {
    return _tables[(int)TableType.Tip].Get(index) as TRTip;
  }

  public int GetTipCount()
  {
    return _tables[(int)TableType.Tip].Length;
  }

  public TRTutorialInGame GetInGameTutorialRow(int row)
  {
    return _tables[(int)TableType.TutorialInGame][row] as TRTutorialInGame;
  }

  public TRTutorial GetTutorialRow(int row)
  {
    return _tables[(int)TableType.Tutorial][row] as TRTutorial;
  }

  public TRTutorial GetTutorialByIndex(int index)
  {
    return _tables[(int)TableType.Tutorial].Get(index) as TRTutorial;
  }
  
  /// <summary>
  /// Collects the tutorial rows whose TutorialGroup equals the argument, in row order, or returns
  /// an empty list.
  /// </summary>
  public List<TRTutorial> GetTutorialListGroup(int index)
  {
    List<TRTutorial> ListTbrow = new List<TRTutorial>();
    for( int i = 0; i < _tables[ (int)TableType.Tutorial ].Length; ++i )
    {
      TRTutorial row = new TRTutorial();
      row = _tables[(int)TableType.Tutorial][i] as TRTutorial;
      if( row.TutorialGroup == index )
        ListTbrow.Add(row );
    }
    return ListTbrow;
  }

  public TRTutorialScenario GetTutorialScenarioByIndex(int index)
  {
    return _tables[(int)TableType.TutorialScenario].Get(index) as TRTutorialScenario;
  }

  /// <summary>
  /// Tries Get with counters 1 through Length and returns the first record whose Type string equals
  /// the enum's name, or null.
  /// </summary>
  public TRTutorialInGame GetTutorialInGameByType(TutorialStateInGamePlayer type)
  {
    int size = _tables[ (int)TableType.TutorialInGame ].Length;
    for ( int i = 1; i <= size; ++i )
    {
      TRTutorialInGame tb = _tables[(int)TableType.TutorialInGame].Get(i) as TRTutorialInGame;
      if ( tb != null )
        if ( tb.Type == type.ToString() )
          return tb;
    }
    return null;
  }

  public TRDropItem GetDropItemByIndex(int index)
  {
    return _tables[(int)TableType.DropItem].Get(index) as TRDropItem;
  }


  

  //업적
  public TRAchievementReward GetAchievementReward(int index)
  {
    return _tables[ ( int )TableType.AchievementReward ].Get( index ) as TRAchievementReward;
  }

  public TRAchievementReward GetAchievementReward(Func<TRAchievementReward, bool> selector)
  {
    return GetTableRecord<TRAchievementReward>(TableType.AchievementReward, selector);
  }


  // 팀배틀//////////////////////////////////////////////////////
  public TRTeamBattleReward GetTeamBattleReward(int index)
  {
    return _tables[(int)TableType.TeamBattleReward].Get(index) as TRTeamBattleReward;
  }

  public TRTeamBattleReward GetTeamBattleReward(Func<TRTeamBattleReward, bool> selector)
  {
    return GetTableRecord<TRTeamBattleReward>(TableType.TeamBattleReward, selector);
  }
  ////////////////////////////////////////////////////////////////////

  public T GetTableRecord<T>(TableType type, Func<T, bool> selector) where T : TRFoundation
  {
    Table tbl = _tables[(int)type];
    for (int i = 0; i < tbl.Length; i++)
    {
      T record = (T)tbl[i];
      if (selector(record))
        return record;
    }
    return null;
  }

  public TRUnlock GetUnlock(int index)
  {
    return _tables[(int)TableType.Unlock].Get(index) as TRUnlock;
  }

  public TRUnlock GetUnlockRow(int row)
  {
    return _tables[(int)TableType.Unlock][row] as TRUnlock;
  }

  public TRPvPRankBonus GetPvPRankBonus(int index)
  {
    return _tables[(int)TableType.PvPRankBonus].Get( index ) as TRPvPRankBonus;
  }

  public TRPvPRankBonus GetPvPRankBonusRow(int row)
  {
    return _tables[(int)TableType.PvPRankBonus][row] as TRPvPRankBonus;
  }

  public TRRankType GetRankType(int index)
  {
    return _tables[(int)TableType.RankType].Get( index ) as TRRankType;
  }

  public TRRankType GetRankTypeRow(int row)
  {
    return _tables[(int)TableType.RankType][row] as TRRankType;
  }


  public TRPvPRankReward GetPvPRankReward(int index)
  {
    return _tables[(int)TableType.PvPRankReward].Get( index ) as TRPvPRankReward;
  }

  public TRPvPRankReward GetPvPRankRewardRow(int row)
  {
    return _tables[(int)TableType.PvPRankReward][row] as TRPvPRankReward;
  }


  public TRProfileIcon GetProfileIcon(int index)
  {
    return _tables[(int)TableType.ProfileIcon].Get( index ) as TRProfileIcon;
  }

  public TRProfileIcon GetProfileIconRow(int row)
  {
    return _tables[(int)TableType.ProfileIcon][row] as TRProfileIcon;
  }

  

  public TRAffinityQuest GetAffinityQuest( int index )
  {
    return _tables[ ( int )TableType.AffinityQuest ].Get( index ) as TRAffinityQuest;
  }

  public TRIap GetIap( Func<TRIap, bool> selector )
  {
    return GetTableRecord<TRIap>( TableType.IAP, selector );
  }

	public TREvent GetEvent(int index)
	{
		return _tables[(int)TableType.Event].Get(index) as TREvent;
	}

	public TREvent GetEvent(Func<TREvent, bool> selector)
	{
		return GetTableRecord<TREvent>(TableType.Event, selector);
	}
  /// <summary>
  /// Keeps the first row seen for each MainItemIndex, then sorts those by MainItemIndex: rows with
  /// main indices 3, 1, 3, 2 yield the first rows for 1, 2 and 3. Tables.Instance is the same
  /// object as this, since it is the only instance.
  /// </summary>
  public List<TRHelp> GetHelpArrayMainItems()
  {
    List<int> indexList = new List<int>();
    List<TRHelp> returnList = new List<TRHelp>();

    Table tbl = Tables.Instance[TableType.Help];
    for (int i = 0; i < tbl.Length; i++)
    {
      TRHelp help = tbl[i] as TRHelp;
      if (indexList.Contains(help.MainItemIndex) == true)
        continue;

      indexList.Add(help.MainItemIndex);
      returnList.Add(help);
    }

    returnList = returnList.OrderBy( x => x.MainItemIndex ).ToList();

    return returnList;
  }

  /// <summary>
  /// Limits rows to one main item, keeps the first row per SubItemIndex and sorts by it. A main
  /// index without rows gives an empty list.
  /// </summary>
  public List<TRHelp> GetHelpArraySubItems(int index)
  {
    List<int> indexList = new List<int>();
    List<TRHelp> returnList = new List<TRHelp>();

    Table tbl = Tables.Instance[TableType.Help];
    for (int i = 0; i < tbl.Length; i++)
    {
      TRHelp help = tbl[i] as TRHelp;
      if (index != help.MainItemIndex ||
          indexList.Contains(help.SubItemIndex) == true
        )
        continue;

      indexList.Add(help.SubItemIndex);
      returnList.Add(help);
    }

    returnList = returnList.OrderBy(x => x.SubItemIndex).ToList();

    return returnList;
  }

  /// <summary>
  /// Returns the first row in table order that matches both indices, or null.
  /// </summary>
  public TRHelp GetHelp(int mainItemIndex, int subItemIndex)
  {
    Table tbl = Tables.Instance[TableType.Help];
    for (int i = 0; i < tbl.Length; i++)
    {
      TRHelp help = tbl[i] as TRHelp;
      if (mainItemIndex != help.MainItemIndex ||
        subItemIndex != help.SubItemIndex
        )
        continue;

      return help;
    }

    return null;
  }

  public TRHelp GetHelp(int index)
  {
    return _tables[(int)TableType.Help].Get(index) as TRHelp;
  }

  /// <summary>
  /// Does nothing when the Item table was never loaded. Otherwise every row must be a TRItem, since
  /// a row of another type makes the as cast null and ReleaseIcons throws.
  /// </summary>
  public void ReleaseItemIcons()
  {
    Table tbl = _tables[(int)TableType.Item];
    if (tbl != null)
    {
      for (int i = 0; i < tbl.Length; i++)
      {
        TRItem item = tbl[i] as TRItem;
        item.ReleaseIcons();
      }
    }
  }

  /// <summary>
  /// Icons are released first because once the array is dropped the Item rows can no longer be
  /// reached from here. Versions and adapters survive, so Initialize can follow directly.
  /// </summary>
  public void Clear()
  {
    ReleaseItemIcons();
    _tables = null;
  }
}
