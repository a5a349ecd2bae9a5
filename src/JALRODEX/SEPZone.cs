/*
 * A timed area skill effect: PrepareDoing places bounds and a particle at the user's skill target,
 * then Do is called each frame, waits out the definition's delay, and then tests opposing units
 * against the bounds and hits those inside. Do reports it is done once the duration runs out.
 * Finish, which Cancel also reaches, drops the attack, the bounds and the owner. A target position
 * of Vector3.zero sets up nothing, so such a zone spends its duration without hitting anyone.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
    public class SEPZone : SEPFoundation
    {
        #region variables
        SEDZone _definition;
        ParticleHelper _particle;
        SEPAttack _sepAttack;

        CharType _userCharType;

        SkillBounds _bounds;

        // attack 시간체크
        float _attackTime;
        /// <summary>
        /// Counts down from Definition.Duration; Do returns true once it reaches zero.
        /// </summary>
        float _leftTime;
        
        SkillUser _owner;
        
        List<SkillUser> _users;

        #endregion
        
        #region init / close / clear
        public SEPZone(SEDZone definition) : base(definition)
        {
            _definition = definition;
        }
        #endregion

        #region Properties
        public SEDZone Definition { get { return _definition; } }
        #endregion

        #region functions
        public override void PrepareDoing(SkillUser user)
        {
            _owner = user;

            _attackTime = Definition.DelayTime;
            _leftTime = Definition.Duration;


            // Vector3.zero counts as no target: the bounds, the attack and the particle stay null,
            // and the null check on _bounds in CheckEnemy keeps the zone from hitting.
            if (user.SkillTargetPos != Vector3.zero)
            {
                _bounds = Definition.Bounds;
                _bounds.CalcBounds(user.SkillTargetPos, user.SkillTargetRot);
                
                CreateSEPAttack();
                
                _particle = GetParticle(_definition.ParticleName);
                if (_particle != null)
                {
                    _particle.Emit(user.SkillTargetPos, user.SkillTargetRot);
                }


                // The particle is handed either to the user's playing skill or to the delegator
                // event, depending on the base class's HasDelegateIndex.
                if (!HasDelegateIndex)
                {
                    user.AddParticleToCurrentPlayingSkill(_particle);
                }
                else
                {
                    _delegatorEvent.AddParticleToHasDelegateIndex(_particle);
                }                
            }
        }

        public void Finish()
        {
            _sepAttack = null;
            _bounds = null;
            _owner = null;
        }


        public override bool Do(SkillUser user)
        {
            _leftTime -= Time.deltaTime;
            _attackTime -= Time.deltaTime;

            // After the delay, _attackTime is reset to 0 but falls below it again on the next
            // frame, so CheckEnemy runs on every frame until the duration ends.
            if (_attackTime <= 0.0f)
            {
                _attackTime = 0.0f;
                CheckEnemy();
            }
                        
            // This is checked after CheckEnemy so the last frame still hits before Finish clears
            // _bounds and _sepAttack.
            if (_leftTime <= 0)
            {
                Finish();
            }


            return _leftTime <= 0;
        }

        public void CreateSEPAttack()
        {
            SEDAttack attack = new SEDAttack();
            attack.SetData(Definition.AttackWeight, Definition.HitParticleName, Definition.CriticalHitParticleName, Definition.HitParticleCacheCount, -1, 0.0f, Definition.HitColor);
            _sepAttack = new SEPAttack(attack);
        }
        public void CheckEnemy()
        {
            
            if (Definition.IsAttack)
            {
                //적
                _users = CharActivities.GetOppositiveForces(_owner);
            }
            else
            {
                //아군
                _users = CharActivities.GetOurForces(_owner);
            }
                
           
            for (int i = 0; i < _users.Count; ++i)
            {
                // Units without a NavAgent are skipped, because the bounds test needs the agent's
                // radius.
                if (_users[i].NavAgent == null)
                    continue;

                if (Definition.IsAttack && _bounds != null && _bounds.IsInBounds(_users[i].Transform.position, _users[i].NavAgent.radius))
                {
                    _users[i].OnAttacked(_owner, _sepAttack, false);
                }
            }
            
        }

        public override void Cancel(SkillUser user)
        {
            Finish();
        }

        public void DebugName()
        {
            Debug.Log(_particle.gameObject.name);

        }
        #endregion
    }
}
