using System.Collections.Generic;
using UnityEngine;


namespace JALRODEX
{
	/// <summary>
	/// SEP attack floor.
	/// </summary>
	public class SEPAttackFloor
		: SEPFoundation
		, IParticleOwner
	{
		/// <summary>
		/// The _definition.
		/// </summary>
		private SEDAttackFloor		_definition	= null;

		/// <summary>
		/// The _left time.
		/// </summary>
		private float _leftTime = 0.0f;

		/// <summary>
		/// The _particle.
		/// </summary>
		private ParticleHelper _particle = null;

		/// <summary>
		/// The _user.
		/// </summary>
		private SkillUser _user;

		/// <summary>
		/// The range to FindTarget
		/// </summary>
		private SkillBoundsArc	_findTargetRange	= new SkillBoundsArc ();

		/// <summary>
		/// Starts as the definition's particle, but an enemy PvP player swaps in the enemy danger
		/// marker for rectangle and circle bounds.
		/// </summary>
		private string particleName = string.Empty;


		/// <summary>
		/// The target list
		/// </summary>
		private List<SkillUser>	_targetList	= new List<SkillUser>();






		/// <summary>
		/// Initializes a new instance of the <see cref="SEPAttackFloor"/> class.
		/// </summary>
		/// <param name='definition'>
		/// Definition.
		/// </param>
		public SEPAttackFloor(SEDAttackFloor definition)
			: base(definition)
		{
			_definition = definition;

			
		}
		
		/// <summary>
		/// Gets the definition.
		/// </summary>
		/// <value>
		/// The definition.
		/// </value>
		public SEDAttackFloor Definition
		{
			get { return _definition; }
		}
		
		/// <summary>
		/// Gets the find target range.
		/// </summary>
		/// <value>
		/// The find target range.
		/// </value>
		public SkillBoundsArc	FindTargetRange
		{
			get	{ return _findTargetRange; }
		}
		
		/// <summary>
		/// Raises the particle completed event.
		/// </summary>
		/// <param name='particle'>
		/// Particle.
		/// </param>
		public void OnParticleCompleted(ParticleHelper particle)
		{
			// Only particles registered in PrepareDoing (no delegate index) are unregistered here,
			// keeping add and remove paired.
			if(false == HasDelegateIndex)
			{
				_user.RemoveParticleToCurrentPlayingSkill(particle);
			}
			_particle = null;
			_user = null;
		}
		
		/// <summary>
		/// Prepares the doing.
		/// </summary>
		/// <param name='user'>
		/// User.
		/// </param>
		public override void PrepareDoing(SkillUser user)
		{
			// bEnable only controls whether the danger zone is shown and registered; the step
			// still runs for its full duration either way.
			bool bEnable = true;
			_user = user;
			
			Player player = user as Player;

			particleName = Definition.ParticleName;

			if(null != player)
			{
				if(null == BattleManager.Instance)
				{
					bEnable = false;
				}
				else
				{
					// Another player's floor attack shows a zone only if that player is a PvP
					// enemy, so allied players' zones stay hidden.
					if(BattleManager.Instance.GetSelectedPlayer() != player)
					{
						if(player.IsPvPEnemy())
						{
							if (Definition.Bounds.Type == SkillBoundsType.Rectangle)
							{
								particleName = "Danger_line_enemy";
							}
							else if (Definition.Bounds.Type == SkillBoundsType.Circle)
							{
								particleName = "Danger_circle_enemy";
							}
						}
						else
						{
							bEnable = false;
						}
					}
				}
			}

			_particle = GetParticle(particleName, this);

			if(null != _particle)
			{
				if (bEnable)
				{
					SkillRangeStart();
					if (false == HasDelegateIndex)
					{
						user.AddParticleToCurrentPlayingSkill(_particle);
					}
				}
				
				// The duration only counts when a particle exists; with no particle, Do finishes
				// on the next frame.
				_leftTime = _definition.Duration;
			}
			else
			{
				_leftTime = 0.0f;
			}

			// Rotation stays locked while the zone is shown, because the zone is emitted with the
			// user's facing.
			user.IsRotationLocked = true;
		}
		
		/// <summary>
		/// Do the specified user.
		/// </summary>
		/// <param name='user'>
		/// User.
		/// </param>
		public override bool Do(SkillUser user)
		{
			_leftTime -= Time.deltaTime;
			
			// The particle is destroyed once here and the field is cleared, so later frames don't
			// destroy it again.
			if (0.0f >= _leftTime && null != _particle)
			{
				_particle.DestroyParticle(false);
				_particle = null;
			}
			
			return (0.0f >= _leftTime);
		}

		/// <summary>
		//바운드에 따라 스킬 가능 거리 설정
		/// </summary>
		public virtual void SkillRangeStart()
		{
			SkillBounds skillbounds;
			float radius = 0.0f;
			Vector2 harfSize;
			Vector3 Offset;
			Vector3 center;
			SkillUser target;
			// Skills that hit everyone (IsAll) have no zone to draw, so nothing is emitted.
			if (CalcSkillRange(out skillbounds, out radius, out harfSize,out Offset, out center, out target) == false) { return; }
			EmitParticle(skillbounds.Type, center, radius, harfSize);
		}

		/// <summary>
		/// 파티클이 보여지는 최종 범위 계산
		/// </summary>
		/// <param name="skillbounds">Skillbounds.</param>
		/// <param name="radius">Radius.</param>
		/// <param name="harfSize">Harf size.</param>
		/// <param name="center">Center.</param>
		private bool CalcSkillRange(out SkillBounds skillbounds, out float radius, out Vector2 harfSize, out Vector3 Offset, out Vector3 center, out SkillUser target)
		{
			skillbounds = null;
			radius = 0.0f;
			Offset = Vector3.zero;
			harfSize = Vector2.zero;
			center = Vector3.zero;
			target = null;

			if (_definition.IsAll)
			{
				return false;
			}
			skillbounds = _definition.Bounds;
			Offset = skillbounds.Offset;
			if(skillbounds.Type == SkillBoundsType.Circle)
			{
				SkillBoundsCircle circle = skillbounds as SkillBoundsCircle;
				radius = circle.Radius;
			}
			else if(skillbounds.Type == SkillBoundsType.Rectangle)
			{
				SkillBoundsRect rect = skillbounds as SkillBoundsRect;
				harfSize = rect.HarfSize;
			}


			// Untargeted circles are centered at the user plus the offset rotated into the user's
			// local space; rectangles and arcs are centered on the user.
			if(false == _definition.IsTargeting)
			{
				if(skillbounds.Type == SkillBoundsType.Circle)
				{
					center = _user.Transform.position + _user.Transform.TransformDirection(Offset);
				}
				else if(skillbounds.Type == SkillBoundsType.Rectangle)
				{
					//본인 스킬 범위에 대한 객체 설정
					//중앙 위치 설정
					center = _user.Transform.position;
				}
				else if(skillbounds.Type == SkillBoundsType.Arc)
				{
					center = _user.Transform.position;
				}
			}
			else if(_definition.IsTargeting)
			{
				float rangeValue = 0.0f;
				// The range comes from the skill that is playing, or, when none is playing yet,
				// from the queued skill or attack.
				if (null == _user.SkillPlaying)
				{
					if (_user.Skills.IsSkill)
					{
						rangeValue = _user.Skills.CurrentSkill.Range;
					}
					else if (_user.Skills.IsAttack)
					{
						rangeValue = _user.Skills.CurrentAttack.Range;
					}
				}
				else
				{
					rangeValue = _user.SkillPlaying.Definition.Range;
				}
				// A zero SkillTargetPos means no position was chosen yet. EmitParticle stores the
				// chosen center back, so later steps reuse it.
				if (_user.SkillTargetPos == Vector3.zero)
				{
					SetFindTargetRange(_user.Transform.position, _user.Transform.rotation, rangeValue);

					//범위 안에 있는 타겟을 중심으로 스킬 위치 설정
					target = FindTargetToRange();
					if (null != target)
					{
						center = target.Transform.position;
					}
					else
					{
						// With no target in the arc, the zone is placed straight ahead at full
						// range.
						center = _user.Transform.position + _user.Transform.forward * rangeValue;
					}
				}
				else
				{
					center = _user.SkillTargetPos;
				}		
			}
			return true;
		}

		/// <summary>
		/// Emits the particle.
		/// </summary>
		/// <param name="skillbounds">Skillbounds.</param>
		/// <param name="radius">Radius.</param>
		/// <param name="harfSize">Harf size.</param>
		/// <param name="center">Center.</param>
		private void EmitParticle(SkillBoundsType type, Vector3 center, float radius, Vector2 harfSize)
		{
			if(type == SkillBoundsType.Circle)
			{
				// The particle scale is four times the radius, while the DangerHelper gets the
				// radius itself.
				_particle.ReSizeParticleToCircle(radius * 4);
				DangerHelper helper = _particle.gameObject.GetComponent<DangerHelper>();
				if (null != helper)
				{
					helper.SetSizeCircle(radius);
				}
			}
			else if(type == SkillBoundsType.Rectangle)
			{
				float fY = _user.Transform.eulerAngles.y;
				_particle.ReSizeParticleToRact(harfSize, fY);
				DangerHelper helper = _particle.gameObject.GetComponent<DangerHelper>();
				if (null != helper)
				{
					helper.SetSizeRect(harfSize, _user.Transform.rotation);
				}
			}
			else if(type == SkillBoundsType.Arc)
			{
				float fY = _user.Transform.eulerAngles.y;
				_particle.ReSizeParticleToArc(harfSize, fY);
			}

			if(null != _particle)
			{
				float yPos = 0.0f;
				// Player and enemy zones are drawn at slightly different heights above the ground.
				if (null != _user as Player)
				{
					yPos = 0.12f;
				}
				else
				{
					yPos = 0.09f;
				}
				_particle.Emit(new Vector3(center.x, yPos, center.z), _user.Transform.rotation);
				
				_user.SkillTargetPos = center;
				_user.SkillTargetRot = _user.Transform.rotation;
			}

		}

		/// <summary>
		/// Sets the find target range.
		/// </summary>
		/// <param name='center'>
		/// Center.
		/// </param>
		/// <param name='ratotion'>
		/// Ratotion.
		/// </param>
		private void SetFindTargetRange(Vector3 center, Quaternion ratotion, float radius)
		{
			// A 100 degree arc in front of the user, with the skill's range as its radius.
			_findTargetRange.Angle	= 100.0f;
			_findTargetRange.CalcBounds	(center, ratotion);
			_findTargetRange.Radius = radius;
		}

		/// <summary>
		/// Finds the target to range.
		/// </summary>
		/// <returns>
		/// The target to range.
		/// </returns>
		private SkillUser	FindTargetToRange()
		{
			//현재 타겟
			SkillUser	target	= _user.Target;
			float		range	= 0.0f;
			

			// In raid battles the boss is always the target, whatever the range.
			if (Sharing.IsRaidBattle && null != CharActivities.Boss)
			{
				target = CharActivities.Boss;
				return target;
			}

			if (null != target)
			{
				// The current target is kept if it is still in the arc; otherwise the nearest
				// enemy in the arc is picked.
				if (_findTargetRange.IsInBounds(target.Transform.position, null != target.NavAgent ? target.NavAgent.radius : 0.0f))
				{
					return target;
				}
				else
				{
					target = null;
				}
			}


			//현재 타겟이 설정 안되면 범위 안에 가장 가까운 타겟을 찾음.
			List<SkillUser> oppositeForces = CharActivities.GetOppositiveForces(_user);
			List<SkillUser> charactersInRange = new List<SkillUser>();

			//범위 안에 들어오지 않는 타겟을 제외
			for (int i = 0; i < oppositeForces.Count; i++)
			{
				if (_findTargetRange.IsInBounds(oppositeForces[i].Transform.position, null != oppositeForces[i].NavAgent ? oppositeForces[i].NavAgent.radius : 0.0f))
				{
					charactersInRange.Add(oppositeForces[i]);
				}
			}

			//범위 안에 아무도 없으면 null
			if (charactersInRange.Count > 0)
			{
				//범위 안에 있는 모든 타겟 중 가장 가까운 타겟을 굴림
				target = charactersInRange[0];
				// Distances are compared squared; this keeps the same order as the real distances
				// and skips the square root.
				range = (target.Transform.position - _user.Transform.position).sqrMagnitude;
				for (int i = 1; i < charactersInRange.Count; ++i)
				{
					float sqrDistance = (charactersInRange[i].Transform.position - _user.Transform.position).sqrMagnitude;
					if (range > sqrDistance)
					{
						target = charactersInRange[i];
						range = sqrDistance;
					}
				}
			}
			
			return target;
		}
	}
}
