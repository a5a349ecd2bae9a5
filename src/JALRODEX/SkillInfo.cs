using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// One attack or skill of a SkillUser: its definition, its index among the user's skills
	/// (SkillUser.PlaySkill) and its cool time, which runs down in Update while the battle runs.
	/// </summary>
	public class SkillInfo
	{
		private Skill _definition;
		private int _index;
		private float _coolTime;
		private float _coolTimeLeft;

		public SkillInfo(Skill definition, int index)
		{
			_definition = definition;
			_index = index;
			_coolTime = definition.CoolTime;
		}

		public Skill Definition { get { return _definition; } }
		public int Index { get { return _index; } }
		public float Range { get { return _definition.Range; } }
		public float BaseCoolTime { get { return _definition.CoolTime; } }
		public float CoolTimeLeft { get { return _coolTimeLeft; } }
		public bool IsUsable { get { return _coolTimeLeft <= 0f; } }

		public float CoolTime
		{
			get { return _coolTime; }
			set { _coolTime = value; }
		}

		/// <summary>
		/// Starts the cool time: the given one, or the skill's own when it is negative.
		/// </summary>
		public void Activate(float coolTime)
		{
			_coolTimeLeft = (coolTime < 0f) ? _coolTime : coolTime;
		}

		// A cool time shared by the squad's skills: none ends before it.
		public void SetGlobalCoolTime(float coolTime)
		{
			_coolTimeLeft = Mathf.Max(_coolTimeLeft, coolTime);
		}

		public void Update()
		{
			if (_coolTimeLeft > 0f)
			{
				_coolTimeLeft = Mathf.Max(0f, _coolTimeLeft - Time.deltaTime);
			}
		}
	}
}
