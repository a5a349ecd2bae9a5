// 레이드 데이터를 관리하는 싱글톤 컨테이너 입니다.
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
  /// <summary>
  /// Shared store of raid lists received from the server plus one selected raid; Initialize must
  /// run before any other member, because it creates the lists.
  /// </summary>
  public class Raids
  {
    /// <summary>
    /// Snapshot of the selected raid. Both constructors read server index, stage and boss level
    /// from Sharing.RaidInformation, not from the argument. LevelName joins the level with the boss
    /// of the stage's first monster, so level 3 gives "Lv3 " followed by the boss name.
    /// </summary>
    public struct RaidShare
    {
      public long ServerIndex;
      public int  StageIndex;
      public int  Level;
      public int  Hitpoint;
      public RaidState State;
      public int Joiners;
      public string LevelName;
      
      public RaidShare(RaidInfo raid)
      {
        ServerIndex = Sharing.RaidInformation.srl;
        StageIndex = Sharing.RaidInformation.stageIndex;
        Level = Sharing.RaidInformation.bossLevel;
        Hitpoint = raid.Hitpoint;
        State = raid.State;
        Joiners = raid.Joiners;
        TRBoss trBoss = Tables.Instance.GetBoss(Tables.Instance.GetStage(StageIndex).Monsters[0]);
        LevelName = "Lv"+Level +" "+trBoss.Name;
      }

      /// <summary>
      /// Built from a victory result: state is set to Active and joiners to zero, and hitpoints
      /// come from the boss's remaining HP.
      /// </summary>
      public RaidShare(ServerVictoryRaid raid)
      {
        ServerIndex  = Sharing.RaidInformation.srl;
        StageIndex   = Sharing.RaidInformation.stageIndex;
        Level        = Sharing.RaidInformation.bossLevel;
        Hitpoint     = raid.bossRemainHp;
        State        = RaidState.Active;
        Joiners      = 0;
        TRBoss trBoss = Tables.Instance.GetBoss(Tables.Instance.GetStage(StageIndex).Monsters[0]);
        LevelName = "Lv"+Level +" "+trBoss.Name;
      }

      public void SetLevel(int _level)
      {
        Level = _level;
      }
    }

    private List<RaidInfo>       _raids;
    private List<RaidFriend>     _friends;
    private List<RaidRankFriend> _ranks;
    private RaidShare            _selectedRaid;

    private Raids() { }
    private static Raids _instance = new Raids();
    public static Raids Instance { get { return _instance; } }
    public List<RaidInfo>       Items   { get { return _raids;       } }
    public List<RaidFriend>     Friends { get { return _friends;     } }
    public List<RaidRankFriend> Ranks   { get { return _ranks;       } }
    
    public bool Initialize()
    {
      _raids = new List<RaidInfo>();
      if (_raids == null)
      {
        return false;
      }

      _friends = new List<RaidFriend>();
      if (_friends == null)
      {
        return false;
      }

      _ranks = new List<RaidRankFriend>();
      if (_ranks == null)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Raid and rank entries get OnDestroy before the lists empty; friend entries are only removed.
    /// </summary>
    public void Clear()
    {
      for (int i = 0; i < _raids.Count; ++i)
      {
        _raids[i].OnDestroy();
      }

      for (int i = 0; i < _ranks.Count; ++i)
      {
        _ranks[i].OnDestroy();
      }

      _raids.Clear();
      _friends.Clear();
      _ranks.Clear();
    }

    public RaidFriend FindFriend(long userServerIndex)
    {
      for (int i = 0; i < _friends.Count; ++i)
      {
        if (_friends[i].ServerIndex == userServerIndex)
        {
          return _friends[i];
        }
      }

      return null;
    }

    public RaidRankFriend FindRankFriend(long userServerIndex)
    {
      for (int i = 0; i < _ranks.Count; ++i)
      {
        if (_ranks[i].ServerIndex == userServerIndex)
        {
          return _ranks[i];
        }
      }

      return null;
    }
    
    // UINetworkPopup에서 레이드 메시지를 수신하면 호출됩니다.
    public void OnReceived(ServerFriend[] friends, ServerRaidInfo[] raids)
    {
      // Replaces the friend and raid lists and empties the ranks. Any entry that fails to build
      // quits the app and leaves the lists partly filled.
      Clear();
      
      for (int i = 0; i < friends.Length; ++i)
      {
        RaidFriend raidFriend = RaidFriend.Create(friends[i]);
        if (raidFriend == null)
        {
          AppHelper.Quit();
          return;
        }

        _friends.Add(raidFriend);
      }

      for (int i = 0; i < raids.Length; ++i)
      {
        RaidInfo raidInfo = RaidInfo.Create(raids[i]);
        if (raidInfo == null)
        {
          AppHelper.Quit();
          return;
        }

        _raids.Add(raidInfo);
      }
      
      UIIndicator.Instance.Show(IndicatorState.Length);
    }

    public void OnReceived(ServerFriendRaidRank[] ranks)
    {
      // Also empties the raid and friend lists, so rank data and raid data are never held
      // together.
      Clear();
      
      for (int i = 0; i < ranks.Length; ++i)
      {
        RaidRankFriend friend = RaidRankFriend.Create(ranks[i]);
        if (friend == null)
        {
          AppHelper.Quit();
          return;
        }
        
        _ranks.Add(friend);
      }
    }

    public void SetSelectedRaid(RaidInfo raid)
    {
      _selectedRaid = new RaidShare(raid);
    }
    
    public void SetSelectedRaid(ServerVictoryRaid raid)
    {
      _selectedRaid = new RaidShare(raid);
    }

    public void SetRaidState(RaidState state)
    {
      _selectedRaid.State = state;
    }

    // _selectedRaid의 체력을 변경합니다.
    public void OnRaidBattleStarted(int hitpoint)
    {
      _selectedRaid.Hitpoint = hitpoint;
    }

    // bossHitpoint가 0이면 _selectedRaid를 대기 상태로 변경합니다.
    public void OnRaidBattleResult(float bossHitpoint)
    {
      // Exact comparison: only a hitpoint of exactly zero moves the raid to Wait, and any other
      // value leaves the state unchanged.
      if (bossHitpoint == 0f)
      {
        _selectedRaid.State = RaidState.Wait;
      }
    }
    
    /// <summary>
    /// Stores the given stage and server index, but takes the level and boss name from
    /// Sharing.RaidInformation's stage, not from index.
    /// </summary>
    public void SetRaidStage(int index, long srl)
    {
      _selectedRaid.StageIndex = index;
      _selectedRaid.ServerIndex = srl;
      
      _selectedRaid.Level = Sharing.RaidInformation.bossLevel;
      TRBoss trBoss = Tables.Instance.GetBoss(Tables.Instance.GetStage(Sharing.RaidInformation.stageIndex).Monsters[0]);
      _selectedRaid.LevelName = "Lv"+_selectedRaid.Level +" "+trBoss.Name;
    }

    /// <summary>
    /// Reads the shared raid information, not _selectedRaid.
    /// </summary>
    public int GetStageIndex()
    {
      return Sharing.RaidInformation.stageIndex;
    }
  }
}
