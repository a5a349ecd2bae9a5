using System.Collections.Generic;

namespace JALRODEX
{
	/// <summary>
	/// The skill containers read so far, by character path; OnDestroy lets them go when a battle or
	/// the skill screen closes.
	/// </summary>
	public class SkillDefinitions
	{
		private static readonly SkillDefinitions _instance = new SkillDefinitions();

		private Dictionary<string, SkillContainer> _containers = new Dictionary<string, SkillContainer>();

		public static SkillDefinitions Instance { get { return _instance; } }

		public SkillContainer Get(string path, bool doesSkillResourceLoad)
		{
			SkillContainer container;
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			if (!_containers.TryGetValue(path, out container))
			{
				container = SkillContainer.Load(path, doesSkillResourceLoad);
				if (container != null)
				{
					_containers.Add(path, container);
				}
			}
			return container;
		}

		public void OnDestroy()
		{
			_containers.Clear();
		}
	}
}
