namespace JALRODEX
{
	/// <summary>
	/// Delivers telegrams to the receivers' HandleMessage (their state machines).
	/// </summary>
	public class MessageDispatcher
	{
		private static readonly MessageDispatcher _instance = new MessageDispatcher();

		public static MessageDispatcher Instance { get { return _instance; } }

		public bool Dispatch(SkillUser sender, SkillUser receiver, Telegram telegram)
		{
			return receiver != null && receiver.HandleMessage(telegram);
		}

		public void DispatchAllEnemy(SkillUser sender, Telegram telegram)
		{
			// A copy: a telegram may take its receiver out of the list.
			SkillUser[] enemies = CharActivities.Enemies.ToArray();
			for (int i = 0; i < enemies.Length; i++)
			{
				Dispatch(sender, enemies[i], telegram);
			}
		}
	}
}
