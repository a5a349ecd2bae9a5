using System.Collections.Generic;
using System.IO;

namespace JALRODEX
{
	/// <summary>
	/// The skills of one character, read from its definition file "Definitions/Skills/&lt;path&gt;":
	/// a count, then each Skill in the text form Skill.Read reads.
	/// </summary>
	public class SkillContainer
	{
		public const string ResourcePath = "Definitions/Skills/";
		public const string LeaderSkillName = "leader";

		private Skill[] _skills;

		public Skill[] Skills { get { return _skills; } }

		public static SkillContainer Load(string path, bool doesSkillResourceLoad)
		{
			StringReader reader = IOHelper.StringReaderFromTextAsset(ResourcePath + path);
			if (reader == null)
			{
				return null;
			}
			SkillContainer container = new SkillContainer();
			int count = 0;
			if (!IOHelper.Read(reader, "SkillContainer::<count>", ref count))
			{
				return null;
			}
			List<Skill> skills = new List<Skill>();
			for (int i = 0; i < count; i++)
			{
				Skill skill = new Skill(container, string.Empty);
				if (!skill.Read(reader, false, doesSkillResourceLoad))
				{
					return null;
				}
				skills.Add(skill);
			}
			container._skills = skills.ToArray();
			return container;
		}

		/// <summary>
		/// The status change of the party leader's leader skill (the "leader" skill of the first
		/// hero of the party), or null when it has none.
		/// </summary>
		public static SEPChangeStatus GetLeaderSkill()
		{
			if (Sharing.Party == null || Sharing.Party.Length == 0 || Sharing.Party[0] == null)
			{
				return null;
			}
			SkillContainer container = SkillDefinitions.Instance.Get(Sharing.Party[0].Definition.Path, false);
			Skill leader = (container == null) ? null : System.Array.Find(container._skills, s => s.Name == LeaderSkillName);
			if (leader == null)
			{
				return null;
			}
			foreach (SEPFoundation sep in leader.CreatePlayers())
			{
				if (sep is SEPChangeStatus)
				{
					return (SEPChangeStatus)sep;
				}
			}
			return null;
		}
	}
}
