/*
 * Picks targets by squared distance from the list that CharActivities.GetOppositiveForces returns.
 * The FindTargetIn methods wrap a search and report through a bool and an out parameter: normal
 * mode takes the nearest enemy at any distance, manual mode limits the search to the first
 * attack's range, and PvP skips dead players. ChangeTargetUI then moves the HP gauge and the enemy
 * selector pivot to the chosen target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
  public class TargetingSystem
  {
    public static bool DoesNotCollide(Transform from, Transform to, float acceptableSqrMagnitude)
    {
      return !DoesCollide(from, to, acceptableSqrMagnitude);
    }

    /// <summary>
    /// The threshold is compared against squared distance, so pass a squared value: for a reach of
    /// 3, pass 9. A distance of exactly 3 counts as a collision, because the test is &lt;=.
    /// </summary>
    public static bool DoesCollide(Transform from, Transform to, float acceptableSqrMagnitude)
    {
      float magnitude = (from.position - to.position).sqrMagnitude;
      if (magnitude <= acceptableSqrMagnitude)
      {
        return true;
      }
      return false;
    }

    public TargetingSystem()
    {
    }

    /// <summary>
    /// The gauge follows the target when the target is the middle boss. On a middle boss stage it
    /// stays on the boss whatever is targeted. Otherwise the gauge is left alone.
    /// </summary>
    public static void ChangeTargetUI(SkillUser target)
    {
      if (target == null)
        return;

      if (CharActivities.GetMiddleBoss() == target)
        UIBattle.Instance.ChangeTargetForTargetHPGauge(target);
      else if (Sharing.IsMiddleBossStage && CharActivities.GetMiddleBoss() != null)
        UIBattle.Instance.ChangeTargetForTargetHPGauge(CharActivities.GetMiddleBoss());
      if (!Sharing.IsRaidBattle)
        BattleManager.Instance.EnemySelector.Pivot = target;
    }
    
    public static bool FindTargetInPvP(Player player, out SkillUser target)
    {
      target = FindNearPvPPlayer(player);
      if (target == null) return false;
      return true;
    }

    public static bool FindTargetInNormal(Player player, out SkillUser target)
    {
      target = SearchNearEnemy(player); // 일반 모드 양쪽 팀 중 가까운 애 찾기
      if (null == target)
        return false;
      
      return true;
    }

    /// <summary>
    /// Returns false without searching outside manual mode.
    /// </summary>
    public static bool FindTargetInManual(Player player, out SkillUser target)
    {
      target = null;
      if (!Sharing.IsManualMode) // 수동 모드일 때 가까운 적 강제 탐색
        return false;

      target = SearchNearEnemyWithRange(player); // 시전 범위 이내의 가까운 적 찾기
      if (null == target)
        return false;
      return true;
    }

    /// <summary>
    /// Each opposing unit is cast to Player. Because the test is strict, ties keep the earlier unit
    /// in the list.
    /// </summary>
    static SkillUser FindNearPvPPlayer(Player player)
    {
      float magnitude = float.MaxValue;
      SkillUser target = null;

      List<SkillUser> enemies = CharActivities.GetOppositiveForces(player);
      for (int i = 0; i < enemies.Count; ++i) {
        Player self = (Player)enemies[i];
        if (self.IsDead)
          continue;
        
        float sqrMagnitude = (player.Transform.position - self.Transform.position).sqrMagnitude;
        if (magnitude > sqrMagnitude) {
          target = self;
          magnitude = sqrMagnitude;
        }
      }

      if (target == null) {
        Debug.LogWarning("there is not pvp player alived");
      }

      return target;
    }

    ///@brief 일반 모드에서 부를 함수
    static SkillUser SearchNearEnemy(Player player)
    {
      SkillUser target = SearchNearSkillUser(player);
      return target;
    }

    ///@brief 수동 모드에서 부를 함수
    static SkillUser SearchNearEnemyWithRange(Player player)
    {
      SkillUser target = null;
      // Squares the first attack's range: a range of 5 gives a limit of 25. An enemy exactly 5
      // away is not picked, because the search uses a strict <.
      target = SearchNearSkillUser(player,player.Skills.GetFirstAttack().Range * player.Skills.GetFirstAttack().Range);
        
      return target;
    }

    ///@brief Player으로 하는 녀석이 바뀔 때 변경해주어야 할 함수
    public SkillUser GetPlayerTarget(SkillUser player)
    {
      if (player == null || player.Target == null)
        return null;
      else
        return player.Target;
    }

    ///@brief 그냥 파라미터로 받은 개체들로만 ㄱㄱ 싱글톤 파괴됨
    public static SkillUser SearchNearSkillUser(SkillUser user1, float sqrMagnitude = float.PositiveInfinity)    
    {
      SkillUser target = null;

      List<SkillUser> enemies = CharActivities.GetOppositiveForces(user1);
      for (int i = 0; i < enemies.Count; ++i)
      {
        SkillUser enemy= enemies[i];
        if (enemy.IsIgnoreTargetting) // 분신 타게팅 proc 안 되도록 임시 방편
          continue;

        float curMagnitude = (user1.Transform.position - enemy.Transform.position).sqrMagnitude;
        bool acceptable = true;
        if(curMagnitude < sqrMagnitude && acceptable)
        {
          target = enemy;
          sqrMagnitude = curMagnitude;
        }
      }
      return (target);
    }

    /// <summary>
    /// Compares the two units' facing directions, not their positions. It returns true when the
    /// forwards are within 60 degrees of each other: units facing the same way give 0, and units
    /// facing opposite ways give π, which returns false.
    /// </summary>
    public static bool CheckAspect(SkillUser user1, SkillUser user2)
    {
      Vector3 forwardAspect = user2.Transform.forward;
      float angleBetweenTwoUnits = Mathf.Acos(Vector3.Dot(user1.Transform.forward, forwardAspect));
      float halfViewAngle = Mathf.PI / 3.0f; // 120도 시야각의 절반

      if (angleBetweenTwoUnits >= -halfViewAngle && angleBetweenTwoUnits <= halfViewAngle)
      {
        return true;
      }
        
      return false;
    }
  }
}
