/*
 * Queued command that asks the lobby to move to the hero inventory, and finishes at once.
 */
namespace JALRODEX
{
	internal class CmdMoveToHeroLeaderInfoCommand : InputCommand
	{
		public CmdMoveToHeroLeaderInfoCommand()
		{

		}

		public override bool Execute()
		{
			LobbyManager.Instance.HeroInventoryMove();
			return true;
		}
	}
}
