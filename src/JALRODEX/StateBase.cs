/*
 * Base for enemy states: every hook is an empty default, and OnHandleMessage returns false to mean
 * the telegram was not handled.
 */
namespace JALRODEX
{
    public class StateBase
    {
        public Enemy _enemy;
        public StateBase(Enemy enemy)
        {
            _enemy = enemy;
        }
        
	
        public virtual void EnterState()
        {

        }
        public virtual void OnUpdate()
        {

        }

        public virtual void ExitState() {

        }

        public virtual bool OnHandleMessage(Telegram telegram)
        {
            return false;
        }
    }
}
