/*
 * Keeps three static rosters of PlayerInfo: the user's own players, a fixed tutorial set and the
 * current PvP enemies. Each builder clears its roster, creates and initializes one PlayerInfo per
 * record, equips items, applies mount costumes and skill option levels, and then turns a list of
 * player indices into the matching Sharing party array. The lobby methods create, show, hide or
 * destroy lobby bodies only for roster members found in Sharing.Party, so SetServerInfo or
 * SetPartyInfo must run before them. Any failed step calls AppHelper.Quit and returns early.
 */
namespace JALRODEX
{
  using System.Collections.Generic;
  using UnityEngine;

  public static class Players
  {
    /// <summary>
    /// The user's own players. GetSelf and GetIndex use positions in this list, while FindSelf
    /// matches on Definition.Index instead.
    /// </summary>
    private static List<PlayerInfo> _selfs = new List<PlayerInfo>();
    public static int Count { get { return _selfs.Count; } }

    private static List<PlayerInfo> _tutorialSelfs = new List<PlayerInfo>();

    private static List<PlayerInfo> _enemies = new List<PlayerInfo>();
    public static int EnemyCount { get { return _enemies.Count; } }
    /// <summary>
    /// Returns the live list, so callers that change it change the roster itself.
    /// </summary>
    public static List<PlayerInfo> Selfs { get { return _selfs; } }
    
    /// <summary>
    /// Destroys each lobby body before the entries are dropped, because after the list is cleared
    /// nothing here still holds a reference to call DestroyLobbyBody on.
    /// </summary>
    public static void Clear()
    {
      for (int i = 0; i < _selfs.Count; ++i) {
        if (_selfs[i].LobbyBody != null)
          _selfs[i].DestroyLobbyBody();
      }
      _selfs.Clear();
    }

    public static void TutorialPlayerClear()
    {
      for (int i = 0; i < _tutorialSelfs.Count; ++i)
      {
        if (_tutorialSelfs[i].LobbyBody != null)
          _tutorialSelfs[i].DestroyLobbyBody();
      }
      _tutorialSelfs.Clear();
    }

    /// <summary>
    /// Unlike Clear, this does not touch lobby bodies.
    /// </summary>
    public static void ClearEnemies()
    {
      _enemies.Clear();
    }

    /// <summary>
    /// Rebuilds the whole roster from the server records, then rebuilds Sharing.Party from the
    /// active team.
    /// </summary>
    public static void SetServerInfo(ServerPlayer[] players)
    {
      Clear();
      
      for (int i = 0; i < players.Length; ++i) {
        ServerPlayer selfInfo = players[i];
        Debug.Log("Set Server Info : " + selfInfo.index);
        // On failure the app quits, and the roster stays partly filled while Sharing.Party keeps
        // its old value.
        if (!AddPlayer(selfInfo.index, selfInfo.reinforce, selfInfo.level, selfInfo.levelExp, selfInfo.affinity, selfInfo.affinityExp)) {
          AppHelper.Quit();
          return;
        }

        // AddPlayer appends, so the last element is the player just created.
        var playerInfo = _selfs[_selfs.Count - 1];
        playerInfo._serverStatus = selfInfo.status;
        
        for (int j = 0; j < selfInfo.mntItemSrls.Length; ++j) {
          // Serials that do not resolve to a known item are skipped without error.
          var item = Items.Instance.FindByServerIndex(selfInfo.mntItemSrls[j]);
          if (item != null) {
            playerInfo.EquipItem(item);
          }
        }

        // Expects mntCostumeSrls to hold at least two entries: slot 0 is the costume and slot 1 is
        // the costume weapon.
        playerInfo.SetMountCostumeIndex(selfInfo.mntCostumeSrls[0]);
        playerInfo.SetMountCostumeWeaponIndex(selfInfo.mntCostumeSrls[1]);
        playerInfo.SetupCostumeEffect(1, -1);
        playerInfo.SetupCostumeEffect(2, -1);
        playerInfo.SkillOptionLevel = selfInfo.skillOptionLevel;
      }

      // Team slots holding -1 are empty. For example, a team of {3, -1, 5} gives a party of the
      // players with indices 3 and 5, in that order.
      int[] battleParty = UserGoodsInfo.team[UserGoodsInfo.mntTeamIndex];
     
      var partyMaker = new List<PlayerInfo>();
      if (battleParty == null) {
        AppHelper.Quit("Failed: partyMaker = new List<PlayerInfo>()");
        return;
      }

      for (int i = 0; i < battleParty.Length; ++i) {
        if (battleParty[i] != -1)
          partyMaker.Add(FindSelf(battleParty[i]));
      }
      Sharing.Party = partyMaker.ToArray();
    }

    /// <summary>
    /// Row i of both tables belongs to tutorial player index i. The loops run from 1 to 3, so row 0
    /// is never read.
    /// </summary>
    public static void SetTutorialInfo()
    {
      TutorialPlayerClear();

      int[][] tutorialItemDefinition = new[]
        {
          new[] {-1, -1, -1, -1, -1},
          new[] {1201115001, -1, -1, -1, -1},
          new[] {1201215001, -1, -1, -1, -1},
          new[] {1201245001, -1, -1, -1, -1}
        };

      int[][] mountCostumeDefinition = new[]
        {
          new[] {-1, -1},
          new[] {3001004, 2001001},
          new[] {3002004, 2002001},
          new[] {3003004, 2003001}
        };

      string tutorialSkillOptionLevels = string.Empty;
      // The items are registered first with an empty skill option string, so that the Find calls
      // below can resolve them.
      for (int i = 1; i <= 3; ++i)
      {
        for (int j = 0; j < 5; ++j)
          Items.Instance.AddTutorialItem(0, tutorialItemDefinition[i][j], tutorialSkillOptionLevels);
      }

      // All three tutorial players get the same reinforce, level, affinity and zero experience.
      for (int i = 1; i <= 3; ++i)
      {
        int index = i;
        int reinforce = 9;
        int level = 30;
        long exp = 0;
        int affinity = 50;
        long affinityExp = 0;

        AddTutorialPlayer(index, reinforce, level, exp, affinity, affinityExp);
        var playerInfo = _tutorialSelfs[_tutorialSelfs.Count - 1];
        // This is the same value that SetPlayerServerStatus assigns.
        playerInfo._serverStatus = 1;

        for (int j = 0; j < tutorialItemDefinition[i].Length; ++j)
        {
          var item = Items.Instance.Find(tutorialItemDefinition[i][j]) as Item;
          if (item != null)
            playerInfo.EquipItem(item);
        }

        playerInfo.SetMountCostumeIndex(mountCostumeDefinition[i][0]);
        playerInfo.SetMountCostumeWeaponIndex(mountCostumeDefinition[i][1]);
        // Fifteen entries, each set to 10.
        int[] skillOptionLevels = new[] {10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10};
        playerInfo.SkillOptionLevel = skillOptionLevels;
      }

      // The order here sets the slot order of Sharing.TutorialParty.
      int[] tutorialParty = new[] { 2, 1, 3 }; // 유, 켈, 새

      var partyMaker = new List<PlayerInfo>();
      for (int i = 0; i < tutorialParty.Length; ++i)
      {
        if (tutorialParty[i] != -1)
          partyMaker.Add(FindTutorialSelf(tutorialParty[i]));
      }
      Sharing.TutorialParty = partyMaker.ToArray();
    }

    /// <summary>
    /// Returns false without adding anything when Initialize fails, so the roster only ever holds
    /// initialized players.
    /// </summary>
    public static bool AddPlayer(int index, int reinforce, int level, long exp, int affinity, long affinityExp)
    {
      var self = new PlayerInfo();
      if (self == null)
        return false;

      if (!self.Initialize(index, reinforce, level, exp, affinity, affinityExp))
        return false;

      _selfs.Add(self);
      return true;
    }

    public static bool AddTutorialPlayer(int index, int reinforce, int level, long exp, int affinity, long affinityExp)
    {
      var self = new PlayerInfo();
      if (self == null)
        return false;

      if (!self.Initialize(index, reinforce, level, exp, affinity, affinityExp))
        return false;

      _tutorialSelfs.Add(self);
      return true;
    }

    /// <summary>
    /// Builds the enemy roster. Equipped items are created from the supplied ServerPvPItem records
    /// rather than looked up in the local Items registry.
    /// </summary>
    public static void SetServerPvPInfo(ServerPlayer[] players, int teamMarkIndex, int teamTitleIndex, int[] party, ServerPvPItem[] items)
    {
      ClearEnemies();

      for (int i = 0; i < players.Length; ++i) {
        var selfInfo = players[i];
        if (!AddPvPPlayer(selfInfo.index, selfInfo.reinforce, selfInfo.level, selfInfo.levelExp, selfInfo.affinity, selfInfo.affinityExp)) {
          AppHelper.Quit();
          return;
        }

        if (_enemies.Count == 0) {
          AppHelper.Quit("Failed: there is no pvp players");
          return;
        }

        // _enemies[i] matches players[i] because the list was cleared at the start and each pass
        // appends exactly one entry.
        var playerInfo = _enemies[i];
        for (int j = 0; j < selfInfo.mntItemSrls.Length; ++j) {
          // A serial of -1 marks an empty equipment slot.
          if (selfInfo.mntItemSrls[j] != -1)
            AddItem(selfInfo.mntItemSrls[j], playerInfo, items);
        }

        playerInfo.SetMountCostumeIndex(selfInfo.mntCostumeSrls[0]);
        playerInfo.SetMountCostumeWeaponIndex(selfInfo.mntCostumeSrls[1]);
        playerInfo.SetTeamMarkIndex(teamMarkIndex);
        playerInfo.SkillOptionLevel = selfInfo.skillOptionLevel;
      }

      var partyMaker = new List<PlayerInfo>();
      if (party == null) {
        AppHelper.Quit("Failed: partyMaker = new List<PlayerInfo>()");
        return;
      }

      for (int i = 0; i < party.Length; ++i) {
        if (party[i] != -1)
          partyMaker.Add(FindPvPSelf(party[i]));
      }
      Sharing.PvPEnemies = partyMaker.ToArray();
    }

    /// <summary>
    /// Finds the first record whose srl equals the serial, creates an item from its index, and
    /// copies the record's srl, level and exp into it before equipping. The app quits if the
    /// created object is not an Item.
    /// </summary>
    private static void AddItem(int index, PlayerInfo self, ServerPvPItem[] items)
    {
      ServerPvPItem item = null;
      for (int i = 0; i < items.Length; ++i) {
        if (items[i].srl == index) {
          item = items[i];
          break;
        }
      }

      var _item = ItemFoundation.Create(item.index) as Item;
      if (_item == null) {
        AppHelper.Quit(string.Format("[{0}]: {1}", index, item.index));
        return;
      }
      _item.Set(item.srl, item.level, item.exp);
      self.EquipItem(_item);
    }

    public static bool AddPvPPlayer(int index, int reinforce, int level, long exp, int affinity, long affinityExp)
    {
      var self = new PlayerInfo();
      if (self == null)
        return false;

      if (!self.Initialize(index, reinforce, level, exp, affinity, affinityExp))
        return false;

      _enemies.Add(self);
      return true;
    }

    /// <summary>
    /// Looks up by position in the roster, not by Definition.Index.
    /// </summary>
    public static PlayerInfo GetSelf(int index)
    {
      return _selfs[index];
    }

    /// <summary>
    /// Compares references and returns -1 when the player is not in the roster.
    /// </summary>
    public static int GetIndex(PlayerInfo self)
    {
      for (int i = 0; i < _selfs.Count; ++i)
        if (_selfs[i] == self)
          return i;
      return -1;
    }

    /// <summary>
    /// Returns the first player whose Definition.Index matches, or null if none does.
    /// </summary>
    public static PlayerInfo FindSelf(int index)
    {
      for (int i = 0; i < _selfs.Count; ++i)
      {
        if (_selfs[i].Definition.Index == index)
          return _selfs[i];
      }
      return null;
    }

    public static PlayerInfo FindTutorialSelf(int index)
    {
      for (int i = 0; i < _tutorialSelfs.Count; ++i)
      {
        if (_tutorialSelfs[i].Definition.Index == index)
          return _tutorialSelfs[i];
      }
      return null;
    }

    public static PlayerInfo FindPvPSelf(int index)
    {
      for (int i = 0; i < _enemies.Count; ++i) {
        if (_enemies[i].Definition.Index == index)
          return _enemies[i];
      }
      return null;
    }

    /// <summary>
    /// Stops at the first failure. Players loaded before it keep their resources.
    /// </summary>
    public static bool LoadLobbyResources()
    {
      for (int i = 0; i < _selfs.Count; ++i) {
        if (!_selfs[i].LoadLobbyResources())
          return false;
      }
      return true;
    }

    public static void ReleaseLobbyResources()
    {
      for (int i = 0; i < _selfs.Count; ++i)
        _selfs[i].ReleaseLobbyResources();
    }

    /// <summary>
    /// For each roster player, index ends equal to Party.Length when the player is not in the
    /// party. When showing, an existing body is turned on only for party members, and a missing
    /// body is created only for them. When hiding, bodies are deactivated but kept.
    /// </summary>
    public static void ShowLobbyBodies(bool bShown)
    {
      for (int i = 0; i < _selfs.Count; ++i) {
        if (bShown) {
          int index = 0;
          for (; index < Sharing.Party.Length; ++index) {
            if (Sharing.Party[index] == _selfs[i])
              break;
          }
          if (_selfs[i].LobbyBody != null)
            _selfs[i].LobbyBody.gameObject.SetActive(index < Sharing.Party.Length);
          else if (index < Sharing.Party.Length)
            _selfs[i].CreateLobbyBody();
        }
        else {
          if (_selfs[i].LobbyBody != null)
            _selfs[i].LobbyBody.gameObject.SetActive(false);
        }
      }
    }

    /// <summary>
    /// Recreates bodies for party members from scratch and leaves non-members without one. Then it
    /// places each body by party slot.
    /// </summary>
    public static void ResetLobbyBodies()
    {
      for (int i = 0; i < _selfs.Count; ++i) {
        int index = 0;
        for (; index < Sharing.Party.Length; ++index) {
          if (Sharing.Party[index] == _selfs[i])
            break;
        }

        if (_selfs[i].LobbyBody != null)
          _selfs[i].DestroyLobbyBody();

        if (index < Sharing.Party.Length)
          _selfs[i].CreateLobbyBody();
      }

      // Party slot i goes to LobbyManager.PlayerPositions[i], so that array needs at least as many
      // entries as the party.
      for (int i = 0; i < Sharing.Party.Length; ++i)
        Sharing.Party[i].LobbyBody.Transform.position = LobbyManager.PlayerPositions[i];
    }

    /// <summary>
    /// Same party build as the end of SetServerInfo, but for a chosen team and without rebuilding
    /// the roster.
    /// </summary>
    public static void SetPartyInfo(int mntTeamIndex)
    {
      int[] partyStatus = UserGoodsInfo.team[mntTeamIndex];
     
      var partyMaker = new List<PlayerInfo>();
      if (partyStatus == null) {
        AppHelper.Quit("Failed: partyMaker = new List<PlayerInfo>()");
        return;
      }
      
      for (int i = 0; i < partyStatus.Length; ++i)
      {
        if (partyStatus[i] != -1)
          partyMaker.Add(FindSelf(partyStatus[i]));
      }
      Sharing.Party = partyMaker.ToArray();
    }

    /// <summary>
    /// Marks every roster entry with this index, not only the first.
    /// </summary>
    public static void SetPlayerServerStatus(int playerIndex)
    {
      for (int i = 0; i < _selfs.Count; ++i)
      {
        if (_selfs[i].Definition.Index == playerIndex)
          _selfs[i]._serverStatus = 1;
      }
    }
  }
}
