/*
 * Base for queued commands, whose Execute returns true once the command is done. This default
 * returns false, and ToString names the concrete type.
 */
namespace JALRODEX
{
	public class InputCommand
	{
		public virtual bool Execute()
		{
			return false;
		}

		public override string ToString()
		{
			return string.Format(
				"cmd: {0}",
				this.GetType().FullName);
		}
	}
}
