/*
 * SEPBullet only carries a bullet definition and serves as the particle factory. SEPBulletInstance
 * runs one fired bullet: Initialize resets its state, then Do is called once per frame until it
 * returns true. Once ActiveTime has passed, Do builds an internal SEPAttack and/or SEPChangeStatus
 * from the definition and spawns the bullet particle at the user. It then moves the particle in
 * one mode chosen by flags, in the order Targeting, Penetration, UseDistance, else Duration. Hits
 * go through PrepareDoingToBullet, and every ending path calls Finish, which destroys the
 * particle, re-enables the delegator events and drops references.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{	
	/// <summary>
	/// Holds the bullet parameters; instances read them through Definition and call its
	/// CreateParticle.
	/// </summary>
	public class SEPBullet : SEPFoundation
	{
		private SEDBullet _definition = null;

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="definition">Definition.</param>
		public SEPBullet(SEDBullet definition) : base(definition)
		{
			_definition = definition;
		}

		/// <summary>
		/// 파라미터
		/// </summary>
		/// <value>The definition.</value>
		public SEDBullet Definition
		{
			get { return _definition; }
		}
	}

	/// <summary>
	/// Initialize must run before Do or Finish, because it allocates the two attacked-user
	/// collections that Finish clears.
	/// </summary>
	public class SEPBulletInstance
	{
		SkillUser _user;
		SEPBullet _self;
		SEPDelegatorEvents _delegatorEvents;

		ParticleHelper _particle;
		/// <summary>
		/// Counts seconds since Initialize, including the ActiveTime delay before the particle
		/// appears.
		/// </summary>
		float _accruedTime;
		/// <summary>
		/// Advanced only by MoveParticle, never by MoveParticleToFollow.
		/// </summary>
		float _accruedDistance;
		/// <summary>
		/// Travel limit for the Targeting and Penetration modes, set in Initialize or SetTarget.
		/// </summary>
		float _maxDistanceToTargeting;
		bool _bCreate;

		List<SkillUser> _attackedUser;
		/// <summary>
		/// CheckDictionary treats each value as an expiry time compared with Time.time.
		/// </summary>
		Dictionary<SkillUser, float> _attackedUserToMultiple;

		SEPAttack _sepAttack;
		SEPChangeStatus _sepChangeStatus;

		SkillUser _targetingTarget;

		/// <summary>
		/// 생성자…
		/// </summary>
		public SEPBulletInstance() {}

		/// <summary>
		/// 불렛 종료
		/// </summary>
		private void Finish()
		{
			if (null != _particle)
			{
				_particle.DestroyParticle(true);
				_particle = null;
			}
			if (null != _delegatorEvents)
			{
				// Re-activates the delegator events passed to Initialize, so they resume once the
				// bullet ends by any path.
				_delegatorEvents.IsActive = true;
			}
			_user = null;
			_self = null;
			_delegatorEvents = null;
			_targetingTarget = null;
			_bCreate = false;
			_attackedUser.Clear();
			_attackedUserToMultiple.Clear();
		}

		/// <summary>
		/// 초기화
		/// </summary>
		/// <param name="user">User.</param>
		/// <param name="self">Self.</param>
		/// <param name="delegatorEvents">Delegator events.</param>
		public void Initialize(SkillUser user, SEPBullet self, SEPDelegatorEvents delegatorEvents)
		{
			_user = user;
			_self = self;
			//관통형일 경우 목표 소지
			if (_self.Definition.IsPenetration)
			{
				//만약 … 플레이어일 경우...
				if (null != user as Player)
				{
					// A player's penetrating bullet flies 1.5 times the playing skill's range,
					// e.g. range 10 gives 15 units. Other users fly to the target's current
					// distance.
					_maxDistanceToTargeting = (user as Player).SkillPlaying.Definition.Range * 1.5f;
				}
				else
				{
					_maxDistanceToTargeting = GetDistanceToTarget();
				}
			}

			//스킬이 타겟에 도달할 경우...
			if (_self.Definition.IsTargeting)
			{
				// Runs after the penetration branch, so a bullet that is both targeting and
				// penetrating uses the target distance.
				_maxDistanceToTargeting = GetDistanceToTarget();
			}
			_delegatorEvents = delegatorEvents;
			_accruedTime = 0.0f;
			_accruedDistance = 0.0f;
			_bCreate = false;

			_attackedUser = new List<SkillUser>();
			_attackedUserToMultiple= new Dictionary<SkillUser, float>();
		}

		/// <summary>
		/// Sets the target.
		/// </summary>
		/// <param name="target">Target.</param>
		public void SetTarget(SkillUser target)
		{
			if (null != target)
			{
				_targetingTarget = target;
				// When the definition is not IsOurForce, GetDistanceToTarget replaces
				// _targetingTarget with the user's target, the raid boss or a search result. The
				// passed target then only survives for own-force bullets.
				_maxDistanceToTargeting = GetDistanceToTarget();
			}
		}

		/// <summary>
		/// 불렛이 실제 동작하는 함수
		/// </summary>
		public bool Do()
		{
			//속성 생성
			if (_accruedTime > _self.Definition.ActiveTime && _bCreate == false)
			{
				Player player = _user as Player;
				Enemy enemy = _user as Enemy;
				// The particle starts at the user's position and rotation at creation time, so its
				// travel direction is the user's facing then. Creation needs _accruedTime strictly
				// above ActiveTime, so even with ActiveTime 0 it happens on the second Do call.
				Vector3 position = _user.Transform.position;
				Quaternion rotation = _user.Transform.rotation;
				if (_self.Definition.IsAttack)
				{
					CreateSEPAttack();
				}
				if (_self.Definition.IsChangeStatus)
				{
					CreateSEPChangeStatus();
				}
				// Set before the particle check, so a missing particle finishes the bullet at once
				// and Do reports it done.
				_bCreate = true;
				string particleName = _self.Definition.ParticleName;
				_particle = _self.CreateParticle(position, rotation, particleName);
				if (null == _particle)
				{
					Finish();
					return true;
				}
			}

			//생존 시간 카운트
			_accruedTime += Time.deltaTime;

			//입력된 시간 안에 동작
			if (_bCreate)
			{
				// Only one mode runs, picked by flag priority, and each returns true on the frame
				// it calls Finish.
				if (_self.Definition.IsTargeting)
				{
					return CheckTargeting();
				}
				else if (_self.Definition.IsPenetration)
				{
					return CheckPenetration();
				}
				else if (_self.Definition.IsUseDistance)
				{
					return CheckDistance();
				}
				else
				{
					return CheckDuration();
				}
			}

			// Still waiting for ActiveTime; nothing has been spawned yet.
			return false;
		}

		/// <summary>
		/// 타겟이 설정 되어 있을 경우 타겟에 도착할 때까지
		/// </summary>
		/// <returns></returns>
		private bool CheckTargeting()
		{
			bool bCheckFinish = false;
			if (_self.Definition.IsFollowing && null != _targetingTarget)
			{
				// A following bullet ends only on reaching the target, not on distance.
				bCheckFinish = MoveParticleToFollow();
			}
			else
			{
				MoveParticle();
				// Arrival is by travelled distance. For example, max 8 at speed 20 with 0.02 s
				// frames moves 0.4 per frame and ends on the 20th moving frame.
				bCheckFinish = _maxDistanceToTargeting <= _accruedDistance ? true : false;
			}
			if (bCheckFinish)
			{
				//무기 사정거리 안에 적이 하나라도 있었을 때
				if (null != _targetingTarget)
				{
					if (null != _self)
					{
						if (_self.Definition.ChangeStatusHitParticleName != string.Empty)
						{
							ParticleHelper particle = _self.CreateParticle(_targetingTarget.Transform.position, _targetingTarget.Transform.rotation, _self.Definition.ChangeStatusHitParticleName);
						}
					}
					if (_self.Definition.IsAttack)
					{
						_sepAttack.PrepareDoingToBullet(_user, _targetingTarget);
					}
					if (_self.Definition.IsChangeStatus)
					{
						_sepChangeStatus.PrepareDoingToBullet(_user, _targetingTarget);
					}
				}
				Finish();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 관통형일 때 도착할 때까지
		/// </summary>
		/// <returns></returns>
		private bool CheckPenetration()
		{
			// Ends on the first frame CheckEnemy reports a hit, or when the travel limit is
			// reached.
			if (_maxDistanceToTargeting > _accruedDistance)
			{
				MoveParticle();
				if (CheckEnemy())
				{
					Finish();
					return true;
				}
			}
			else
			{
				Finish();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Duration에 설정된 시간 끝까지 몬스터 추적
		/// </summary>
		/// <returns></returns>
		private bool CheckDuration()
		{
			// Duration counts from the moment of creation. With ActiveTime 0.2 and Duration 1, the
			// bullet moves until _accruedTime reaches 1.2.
			if (_self.Definition.Duration + _self.Definition.ActiveTime > _accruedTime)
			{
				MoveParticle();
				// The hit result is ignored, so any enemy still inside the hit circle is hit again
				// on every frame until time runs out.
				CheckEnemy();
			}
			else
			{
				Finish();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 몬스터의 높이를 고려한 거리 계산방식, 두꺼운 벽 등에서 이동 가능 거리 계산에 사용
		/// </summary>
		/// <returns></returns>
		private bool CheckDistance()
		{
			// Same per-frame repeat hits as the duration mode, but the limit is travelled
			// distance.
			if (_self.Definition.Distance > _accruedDistance)
			{
				MoveParticle();
				CheckEnemy();
			}
			else
			{
				Finish();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 공격받은 대상 목록 정리
		/// </summary>
		private void CheckDictionary()
		{
			//리스트에서
			for (int i = 0; i < _attackedUser.Count; ++i)
			{
				if (null == _attackedUser[i])
				{
					_attackedUser.Remove(_attackedUser[i]);
				}
				if (_attackedUser[i].GetStatus(StatusType.Hitpoint) == 0)
				{
					_attackedUser.Remove(_attackedUser[i]);
				}
			}
			//딕셔너리에서…
			//Remove를 하면 요소가 삭제되어 for문을 돌 수 없으므로
			List<SkillUser> keyList = new List<SkillUser>();
			List<float> ValueList = new List<float>();
			// Keys and values are copied first because removing from a Dictionary while
			// enumerating it throws.
			foreach (KeyValuePair<SkillUser, float> kv in _attackedUserToMultiple)
			{
				keyList.Add(kv.Key);
				ValueList.Add(kv.Value);
			}
			for (int i = 0; i < keyList.Count; ++i)
			{
				if (null == keyList[i])
				{
					_attackedUserToMultiple.Remove(keyList[i]);
				}
				else if (keyList[i].GetStatus(StatusType.Hitpoint) == 0)
				{
					_attackedUserToMultiple.Remove(keyList[i]);
				}
				else if (ValueList[i] < Time.time)
				{
					// An entry stored as 12.5 is dropped once Time.time passes 12.5.
					_attackedUserToMultiple.Remove(keyList[i]);
				}
			}
		}

		/// <summary>
		/// 적 몬스터가 있을 경우
		/// </summary>
		/// <returns></returns>
		private bool CheckEnemy()
		{
			bool bAttack = false;

			// The boss is tested first with a fixed radius of 3 around it and HitSize as the
			// margin. A boss hit returns at once, so no other enemy is tested that frame.
			if(null != CharActivities.Boss)
			{
				SkillBoundsCircle circle = new SkillBoundsCircle();
				circle.CalcBounds(CharActivities.Boss.Transform);
				circle.Radius = 3.0f;

				if(circle.IsInBounds(_particle.Transform.position, _self.Definition.HitSize))
				{
					if (_self.Definition.IsAttack)
					{
						_sepAttack.PrepareDoingToBullet(_user, CharActivities.Boss);
					}
					if (_self.Definition.IsChangeStatus)
					{
						_sepChangeStatus.PrepareDoingToBullet(_user, CharActivities.Boss);
					}
					bAttack = true;
					return bAttack;
				}
			}

			List<SkillUser> oppositeForces = CharActivities.GetOppositiveForces(_user);

			// A circle of radius HitSize around the particle; every living, targetable opposing
			// unit inside is hit, so one frame can hit several.
			SkillBoundsCircle circleInside = new SkillBoundsCircle();
			circleInside.Radius = _self.Definition.HitSize;
			circleInside.CalcBounds(_particle.Transform.position, _particle.Transform.rotation);
			for (int i = 0; i < oppositeForces.Count; ++i)
			{
				if (oppositeForces[i].IsIgnoreTargetting) { continue; }
				if (oppositeForces[i].GetStatus(StatusType.Hitpoint) != 0 && circleInside.IsInBounds(oppositeForces[i].Transform.position, oppositeForces[i].NavAgent.radius))
				{
					if (_self.Definition.IsAttack)
					{
						_sepAttack.PrepareDoingToBullet(_user, oppositeForces[i]);
					}
					if (_self.Definition.IsChangeStatus)
					{
						_sepChangeStatus.PrepareDoingToBullet(_user, oppositeForces[i]);
					}
					bAttack = true;
				}
			}
			return bAttack;
		}

		/// <summary>
		/// 불렛을 이동 시킨다.
		/// </summary>
		private void MoveParticle()
		{
			Vector3 position = _particle.Transform.position;
			Vector3 rotation = _particle.Transform.forward;
			// The step is forward times speed times frame time, e.g. speed 20 at 0.02 s gives 0.4
			// units.
			position += rotation * (_self.Definition.Speed * Time.deltaTime);
			// Measured before the new position is assigned, so it adds exactly this frame's step.
			_accruedDistance += (_particle.Transform.position - position).magnitude;
			_particle.Transform.position = position;
		}

		/// <summary>
		/// 타겟을 따라가는 불렛일 경우 타겟 추적
		/// </summary>
		/// <returns></returns>
		private bool MoveParticleToFollow()
		{
			_particle.Transform.LookAt(_targetingTarget.Transform.position);
			Vector3 position = _particle.Transform.position;
			Vector3 rotation = _particle.Transform.forward;
			position += rotation * (_self.Definition.Speed * Time.deltaTime);
			_particle.Transform.position = position;

			// Arrival when the squared distance is under 0.1, i.e. within about 0.32 units.
			return (_targetingTarget.Transform.position - _particle.Transform.position).sqrMagnitude < 0.1f;
		}

		/// <summary>
		/// 공격 동작 생성
		/// </summary>
		private void CreateSEPAttack()
		{
			SEDAttack sedAttack = new SEDAttack();
			// Wraps the bullet's hit fields in an SEDAttack, so bullet hits share SEPAttack's
			// critical roll, hit particle and damage path.
			sedAttack.SetData(
				_self.Definition.AttackWeight,
				_self.Definition.HitParticleName,
				_self.Definition.CriticalHitParticleName,
				_self.Definition.HitParticleCacheCount,
				0,
				0.0f,
				_self.Definition.HitColor
				);
			_sepAttack = new SEPAttack(sedAttack);
		}

		private void CreateSEPChangeStatus()
		{
			SEDChangeStatus sedChangeStatus = new SEDChangeStatus();
			sedChangeStatus.SetData(
				_self.Definition.ChangeRatio,
				_self.Definition.ChangeType,
				_self.Definition.ChangeWeight,
				_self.Definition.ChangeDuration,
				_self.Definition.ChangeParticleName,
				_self.Definition.ChangeCacheCount,
				_self.Definition.ChangePartIndex,
				_self.Definition.ChangeDotDamageInteval,
				_self.Definition.ChangeIsPersistent,
				_self.Definition.ChangeInfliction,
				_self.Definition.ChangeImmunity,
				_self.Definition.IsInfliction,
				_self.Definition.IsImmunity,
				_self.Definition.IsSelfBuff
				);
			// Likewise, status changes from the bullet reuse SEPChangeStatus.
			_sepChangeStatus = new SEPChangeStatus(sedChangeStatus);
		}

		/// <summary>
		/// 타겟까지의 거리 반환, 타겟이 없으면 스킬 사정거리 반환
		/// </summary>
		/// <returns></returns>
		private float GetDistanceToTarget()
		{
			float distance = 0.0f;
			// Own-force bullets skip the enemy search and keep whatever target is already stored.
			if (false == _self.Definition.IsOurForce)
			{

				_targetingTarget = _user.Target;

				// Raid mode always aims at the boss, even when the user has another target.
				if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Raid)
				{
					_targetingTarget = CharActivities.Boss;
				}
				else if(null == _targetingTarget || (null != _targetingTarget && false == CheckTargetToArcRange(_targetingTarget)))
				{
					_targetingTarget = FindTargetToArcRange();
				}
			}
			if (null == _targetingTarget)
			{
				// With no target, the bullet flies the playing skill's full range.
				distance = _user.SkillPlaying.Definition.Range;
			}
			else
			{
				distance = (_targetingTarget.Transform.position - _user.Transform.position).magnitude;
			}

			return distance;
		}

		/// <summary>
		/// 타겟이 Arc Range 안에 있는지 확인
		/// </summary>
		/// <param name="target"></param>
		/// <returns></returns>
		private bool CheckTargetToArcRange(SkillUser target)
		{
			SkillBoundsArc skillBoundsArc = new SkillBoundsArc();
			skillBoundsArc.CalcBounds(_user.Transform);
			// The arc reaches 1.5 times the skill range, e.g. 15 units for range 10, at a 45
			// angle.
			skillBoundsArc.Radius = _user.SkillPlaying.Definition.Range * 1.5f;
			skillBoundsArc.Angle = 45.0f;
			if (skillBoundsArc.IsInBounds(target.Transform.position, target.NavAgent.radius))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Arc Range 안에 있는 타겟 찾기
		/// </summary>
		/// <returns></returns>
		private SkillUser FindTargetToArcRange()
		{
			SkillUser target = null;
			List<SkillUser> oppositeForces = CharActivities.GetOppositiveForces(_user);
			// Starts as the squared range, e.g. 100 for range 10, so only enemies nearer than the
			// range qualify.
			float range = _user.SkillPlaying.Definition.Range * _user.SkillPlaying.Definition.Range;
			SkillBoundsArc skillBoundsArc = new SkillBoundsArc();
			skillBoundsArc.CalcBounds(_user.Transform);
			skillBoundsArc.Radius = _user.SkillPlaying.Definition.Range * 1.5f;
			skillBoundsArc.Angle = 45.0f;

			for (int i = 0; i < oppositeForces.Count; i++)
			{
				// The nearest enemy within the range (squared distances on both sides).
				if (range > (oppositeForces[i].Transform.position - _user.Transform.position).sqrMagnitude)
				{
					target = oppositeForces[i];
					// Tightens the bound to the current best, so the loop ends holding the nearest
					// enemy.
					range = (target.Transform.position - _user.Transform.position).sqrMagnitude;
				}
			}
			return target;
		}
	}
}
