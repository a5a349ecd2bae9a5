/*
 * Sends OnLureAggro to the boss alone when CharActivities has one; otherwise it sends it to every
 * member of the user's opposing forces.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Lure Aggro Skill Event Processor
	public class SEPLureAggro : SEPFoundation
	{
		SEDLureAggro _definition;

		public SEPLureAggro(SEDLureAggro definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDLureAggro Definition {
			get { return _definition; }
		}

		public override void PrepareDoing(SkillUser user)
		{
            if (CharActivities.Boss == null)
            {
				List<SkillUser> enemyForces = CharActivities.GetOppositiveForces(user);
				for (int i = 0; i < enemyForces.Count; ++i) {
					enemyForces [i].OnLureAggro(user, this);
				}
            } else
            {
                CharActivities.Boss.OnLureAggro(user, this);
            }
		}
	}
}
