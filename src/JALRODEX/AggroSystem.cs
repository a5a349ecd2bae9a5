using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
  /// <summary>
  /// Each monster keeps its own table of accumulated threat per enemy and follows the enemy with
  /// the highest threat.
  /// </summary>
  public class AggroSystem
  {
    //Dictionary<적, 해당 적의 어그로 수치> 몬스터마다 갖고있음
    Dictionary<SkillUser, float> _enemyDic;
    SkillUser _targetEnemy;

    public AggroSystem()
    {
      _enemyDic   = new Dictionary<SkillUser, float>();
      _targetEnemy = null;
    }

    ///@brief 적을 추가하고 해당 적의 어그로 수치를 증감 시킴
    public bool AddAggroValue(SkillUser enemy, float aggroValue)
    {
      if (_enemyDic.ContainsKey(enemy))
      {
        _enemyDic[enemy] += aggroValue;
      }
      else
      {
        _enemyDic.Add(enemy, aggroValue);
      }

      if (_targetEnemy == null)
      {
        _targetEnemy = enemy;
      }
      else
      {
        // If the current target was removed, this enemy becomes the target.
        if (_enemyDic.ContainsKey(_targetEnemy) == false)
          _targetEnemy = enemy;

        // Strictly greater, so the current target keeps aggro on a tie. For example, current
        // target at 10 and enemy at 10 means no switch.
        if (_enemyDic[enemy] > _enemyDic[_targetEnemy])
        {
          _targetEnemy = enemy;
        }
      }

      return true;
    }

    public bool IsTargetEnemy(SkillUser enemy)
    {
      if (_targetEnemy == enemy)
      {
        return (true);
      }
      else
      {
        return (false);
      }
    }

    public SkillUser GetTargetEnemy()
    {
      return (_targetEnemy);
    }

    /// <summary>
    /// Removes only the threat entry. _targetEnemy is left as it is, so GetTargetEnemy can still
    /// return the removed enemy.
    /// </summary>
    public void RemoveTarget(SkillUser enemy)
    {
      _enemyDic.Remove(enemy);
    }
  }
}
