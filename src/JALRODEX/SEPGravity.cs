using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Gravity Skill Event Processor
	public class SEPGravity : SEPFoundation
	{
		SEDGravity _definition;

		public SEPGravity(SEDGravity definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDGravity Definition {
			get { return _definition; }
		}

		/// <summary>
		/// Has no effect; the definition is only exposed through Definition.
		/// </summary>
		public override void PrepareDoing(SkillUser user)
		{
		}
	}
}
