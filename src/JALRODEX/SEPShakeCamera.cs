using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Shake Camera Skill Event Processor
	public class SEPShakeCamera : SEPFoundation
	{
		SEDShakeCamera _definition;

		public SEPShakeCamera(SEDShakeCamera definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDShakeCamera Definition {
			get { return _definition; }
		}

		public override void PrepareDoing(SkillUser user)
		{
			// Only the selected player's skills shake the camera; the last argument is fixed at
			// 0.05.
			if (BattleManager.Instance.GetSelectedPlayer() == user) {
				OffsetFollowCamera.Instance.Shake (
					_definition.Duration,
					_definition.Range, 
					(int)_definition.Level,
					_definition.Count,
					0.05f
				);
			}
		}
	}
}
