/*
 * Applies one attack to targets. For each target with hit points above zero it rolls a critical
 * hit against the user's CriticalProb status, spawns a hit particle on the target's side facing
 * the user, and calls target.OnAttacked. When OnAttacked returns nonzero, the user gets
 * OnSetBloodsucking with that amount and then OnAttackEvent. PrepareDoing does this for every
 * target from GetSelectedTargets. PrepareDoingToBullet does it for one target handed in by a
 * bullet.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// SEP attack.
	/// </summary>
	public class SEPAttack : SEPFoundation
	{
		/// <summary>
		/// The _definition.
		/// </summary>
		private SEDAttack _definition;

		/// <summary>
		/// Initializes a new instance of the <see cref="SEPAttack"/> class.
		/// </summary>
		/// <param name='definition'>
		/// Definition.
		/// </param>
		public SEPAttack(SEDAttack definition) 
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
		public SEDAttack Definition
		{
			get { return _definition; }
		}

		/// <summary>
		/// Prepares the doing.
		/// </summary>
		/// <param name='user'>
		/// User.
		/// </param>
		public override void PrepareDoing(SkillUser user)
		{
			List<SkillUser> list = GetSelectedTargets(user);
			if (list == null) { return; }
			for (int i = 0; i < list.Count; ++i)
			{
				SkillUser target = list[i];
				if (target.GetStatus(StatusType.Hitpoint) > 0.0f)
				{
					// Random.value is in [0, 1], so a CriticalProb of 0.25 makes about a quarter
					// of hits critical, and a probability of zero or less never does.
					bool bCritical = Random.value < user.GetStatus(StatusType.CriticalProb);
					string particleName = bCritical ? _definition.CriticalHitParticleName : _definition.HitParticleName;
					// A critical hit whose critical particle name is empty falls back to the
					// normal hit particle. If both names are empty, no particle is made but the
					// damage still applies.
					particleName = string.IsNullOrEmpty(particleName) ? _definition.HitParticleName : particleName;
					if (!string.IsNullOrEmpty(particleName))
					{
						// Offsets from the target toward the user by HitPositionRadius. For
						// example, user at (10,0,0), target at origin and radius 0.5 give
						// (0.5,0,0), then HitPositionHeight is added to y. If the user and target
						// share a position, the direction is zero and the particle sits on the
						// target.
						Vector3 position = (user.Transform.position - target.Transform.position).normalized * target.HitPositionRadius;
						position += target.Transform.position;
						position.y += target.HitPositionHeight;
						CreateParticle(position, target.Transform.rotation, particleName);
					}
					int attacked = target.OnAttacked(user, this, bCritical);
					if(0 != attacked)
					{
						// The reported position keeps the target's x and z but uses half the
						// NavAgent height for y, or 0 when the target has no NavAgent.
						float posY = 0.0f;
						if(null != target.NavAgent){
							posY = target.NavAgent.height * 0.5f;
						}
						user.OnSetBloodsucking(new Vector3(target.Transform.position.x, posY, target.Transform.position.z), attacked);
						user.OnAttackEvent();
					}
				}
			}
		}

		public void PrepareDoingToBullet(SkillUser user, SkillUser target)
		{
			// This checks the attacking user's flag, not the target's; a flagged user deals no
			// bullet damage at all.
			if (true == user.IsIgnoreTargetting) { return; }
			if(target.GetStatus(StatusType.Hitpoint) > 0.0f)
			{
				bool bCritical = Random.value < user.GetStatus(StatusType.CriticalProb);
				string particleName = bCritical ? _definition.CriticalHitParticleName : _definition.HitParticleName;
				particleName = string.IsNullOrEmpty(particleName) ? _definition.HitParticleName : particleName;
				if (!string.IsNullOrEmpty(particleName))
				{
					Vector3 position = (user.Transform.position - target.Transform.position).normalized * target.HitPositionRadius;
					position += target.Transform.position;
					position.y += target.HitPositionHeight;
					CreateParticle(position, target.Transform.rotation, particleName);
				}
				int attacked = target.OnAttacked(user, this, bCritical);
				if(0 != attacked)
				{
					float posY = 0.0f;
					if(null != target.NavAgent){
						posY = target.NavAgent.height * 0.5f;
					}
					user.OnSetBloodsucking(new Vector3(target.Transform.position.x, posY, target.Transform.position.z), attacked);
					user.OnAttackEvent();
				}
			}
		}
	}
}
