using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Script Defined Skill Event Processor
	public class SEPScriptDefined : SEPFoundation
	{
		SEDScriptDefined _definition;

		public SEPScriptDefined(SEDScriptDefined definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDScriptDefined Definition {
			get { return _definition; }
		}

		public override void PrepareDoing(SkillUser user)
		{
			user.OnScriptDefinedEvent (this);
		}
	}
}
