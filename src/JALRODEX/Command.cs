using UnityEngine;

namespace JALRODEX
{
	public class SetPlayerLookAtCenter : Command{
		
		public SetPlayerLookAtCenter(InputController sender, InputController receiver) : base(sender, receiver)
		{
			
        }
		
        public override bool Execute(){
			// Passes on the player's result unchanged.
			return Receiver.Player.SetPlayerLookAtCenter();
		}
	}
	
	public class AttackOrSkill : Command{

		public AttackOrSkill(InputController sender, InputController receiver) : base(sender, receiver)
		{
        }

        public override bool Execute(){
            Receiver.AttackOrSkillBasedOnCurrent();
            // Always succeeds; the attack or skill outcome is not reported.
            return true;
		}
	}

}// namespace: JALRODEX
