/*
 * Heals allies from the user's own forces and spawns the heal particle on each one it heals. With
 * IsAll every ally is healed; otherwise only the ally with the lowest current Hitpoint is healed.
 * In TeamBattle mode, OnHeal runs only when the user is the local player's Player, but the
 * particle is spawned either way.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Heal Skill Event Processor
	public class SEPHeal : SEPFoundation
	{
		SEDHeal _definition;

		public SEPHeal(SEDHeal definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDHeal Definition {
			get { return _definition; }
		}

		public override void PrepareDoing(SkillUser user)
		{
			// パーティを対象に回復エフェクトを発動
			List<SkillUser> ourForces = CharActivities.GetOurForces(user);
			// Stays null when IsAll is set, so the block after the loop runs only in single-target
			// mode.
			SkillUser lastSelectedTarget = null;
			for (int i = 0; i < ourForces.Count; ++i) {
				SkillUser ally = ourForces [i];

				// SkillDataのisAllを判定(自然効果と同じ処理）
				if (_definition.IsAll) {
                    // In TeamBattle mode, skipping OnHeal for other players' characters means only
                    // the local player's side applies the heal.
                    if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle) {
                        if ((user as Player) != null && (user as Player).Self == Sharing.MyPlayerSelf) {
                            ally.OnHeal(user, this);
                        }
                    } else {
                        ally.OnHeal(user, this);
                    }
					// パーティ全員にスキルエフェクトを発動
					ParticleHelper particle = CreateParticle (ally.Transform.position, ally.Transform.rotation, _definition.ParticleName);
					if (particle != null) {
						// The particle is parented to the ally so that it follows the ally.
						particle.Transform.parent = ally.Transform;
					}
				}
				// パーティの中でもっとも回復が必要な対象かどうか判定
				else if (lastSelectedTarget == null
				        || lastSelectedTarget.GetStatus (StatusType.Hitpoint) > ally.GetStatus (StatusType.Hitpoint)) {
					lastSelectedTarget = ally;
				}
			}
			// An empty force list leaves this null, so no one is healed.
			if (lastSelectedTarget != null) {
                if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle) {
                    if ((user as Player) != null && (user as Player).Self == Sharing.MyPlayerSelf) {
                        lastSelectedTarget.OnHeal(user, this);
                    }
                } else {
                    lastSelectedTarget.OnHeal(user, this);
                }
				// パーティを対象に回復エフェクトを発動
				ParticleHelper particle = CreateParticle (lastSelectedTarget.Transform.position, lastSelectedTarget.Transform.rotation, _definition.ParticleName);
				if (particle != null) {
					particle.Transform.parent = lastSelectedTarget.Transform;
				}
			}
		}
	}
}
