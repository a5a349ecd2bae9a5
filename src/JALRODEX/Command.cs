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

	/// <summary>
	/// A request from one squad member's controller to another's, queued by Squad and run until
	/// Execute reports it done.
	/// </summary>
	public abstract class Command
	{
		public static readonly Command NULL = new NullCommand();

		private InputController _receiver;

		protected Command(InputController sender, InputController receiver)
		{
			_receiver = receiver;
		}

		public InputController Receiver { get { return _receiver; } }

		public virtual bool Execute()
		{
			return true;
		}

		private class NullCommand : Command
		{
			public NullCommand() : base(null, null)
			{
			}
		}
	}

}// namespace: JALRODEX
