/*
 * Picks attack, skill or flee by weighted chance each time it is tested, and stores the pick on
 * the enemy for DoSelectedRandomAction to carry out. SetProperties reads three weights and a flee
 * limit and builds three consecutive ranges. Test draws a number in 0–1, finds its range, then
 * checks that the enemy can actually perform that action, falling back or retrying when it cannot.
 * It fails while an attack or skill behaviour is already on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
    public class RandomActionCondition : Condition
    {
        /// <summary>
        /// GetRandomActionType casts the matching range's index to EnemyActionType, so list order
        /// decides which action each weight drives.
        /// </summary>
        private List<SimpleRange<float>> _probabilityList = new List<SimpleRange<float>>();

        public RandomActionCondition() : base() { }

        public new static Condition Creator()
        {
            return new RandomActionCondition();
        }

        public override void SetProperties(Enemy enemy, ArrayList prop, string predicate)
        {
            base.SetProperties(enemy, prop, predicate);

            // 0 : weight of attack
            // 1 : weight of skill
            // 2 : weight of flee
            // 3 : max limit for flee
            var weights = new float[] { (float)prop[0], (float)prop[1], (float)prop[2] };
            // The flee limit comes from the table as a float and is truncated to an int.
            var m = (float)prop[3];

            enemy.SetFleeingCountLimit((int)m);
            CreateProbabilityRanges(weights);
        }

        public override bool Test()
        {
            return SelectRandomAction();
        }
        void CreateProbabilityRanges(float[] weights)
        {
           // Weights are fractions of 1. Example: with 0.5, 0.3 and 0.2 the points are 0, 0.5, 0.8
           // and 1.
           var probabilities = new float[] { 0f, weights[0], weights[0] + weights[1], weights[0] + weights[1] + weights[2] };

            _probabilityList.Add(new SimpleRange<float>(probabilities[0], probabilities[1]));
            _probabilityList.Add(new SimpleRange<float>(probabilities[1], probabilities[2]));
            _probabilityList.Add(new SimpleRange<float>(probabilities[2], probabilities[3]));

        }

        bool SelectRandomAction()
        {
            if (_enemy.IsBehaviorOn(EnemyBehaviour.Attack) ||
                _enemy.IsBehaviorOn(EnemyBehaviour.Skill)) {
                return false;
            }

            var probability = GetRandomActionType();
            var action = EnemyActionType.Invalid;

            switch (probability)
            {
                case EnemyActionType.Attack:
                    if(_enemy.GetIsStatusChanged(StatusChangerType.SilenceAffliction)) {
                        break;
                    }
                
                    if(_enemy.Skills.UseEnemy(UserBattleType.Attack, 0) &&
                        _enemy.IsAttackUsable()) {
                        action = EnemyActionType.Attack;
                    }
                    break;

                case EnemyActionType.Skill:
                    if(_enemy.GetIsStatusChanged(StatusChangerType.SilenceAffliction)) {
                        break;
                    }

                    // Takes the first skill index whose checks pass and records it in
                    // currentSkillIndex for UseCurrentSkill; with no usable skill it falls back to
                    // the basic attack.
                    int count = 0;
                    if(_enemy.Skills.DoesSkillExist()) {
                        count = _enemy.Skills.GetSkillCount();
                    }

                    bool exist = false;
                    for(int i = 0; i < count; ++i) {
                        if(_enemy.Skills.UseEnemy(UserBattleType.Skill, i) && _enemy.IsSkillUsable()) {
                            exist = true;
                            _enemy.currentSkillIndex = i;
                            break;
                        }
                    }

                    if(exist) { action = EnemyActionType.Skill; }
                    else if(_enemy.Skills.UseEnemy(UserBattleType.Attack, 0) &&
                        _enemy.IsAttackUsable()) {
                        action = EnemyActionType.Attack;
                    }

                    break;

                case EnemyActionType.FleeWithDistance:
                    // When fleeing is not allowed, the count is incremented and the draw repeated
                    // recursively while IsRecursiveCountOver holds; otherwise the count is reset
                    // and the test fails.
                    if(_enemy.CanFlee()) {
                        action = EnemyActionType.FleeWithDistance;
                        break;
                    }
                    else {
                        if(_enemy.IsRecursiveCountOver()) {
                            _enemy.AddRecursiveCount();
                        }
                        else {
                            _enemy.ResetRecursiveCount();
                            return false;
                        }

                        return SelectRandomAction();
                    }
                    
                default:
                    break;
            }

            // The pick is stored even when it is Invalid, replacing any earlier one.
            _enemy.SetSelectedRandomAction(action);
            _enemy.ResetRecursiveCount();

            if(action == EnemyActionType.Invalid) { return false; }
             
            return true;
        }

        EnemyActionType GetRandomActionType()
        {
            var type = EnemyActionType.Invalid;
            var random = new System.Random();
            // A new Random is made on each call; Next returns values from 0 up to int.MaxValue
            // minus one, so the division yields a value in [0, 1).
            var probability = random.Next() / (float)int.MaxValue;
            for(int i = 0; i < _probabilityList.Count; ++i) {
                if(_probabilityList[i].IsInRange(probability)) {
                    // Example with ranges 0–0.5, 0.5–0.8 and 0.8–1: a draw of 0.6 falls in the
                    // second range and returns index 1.
                    return (EnemyActionType)i;
                }
            }

            return type;
        }
    }
}
