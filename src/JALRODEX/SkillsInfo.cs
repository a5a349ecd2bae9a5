/*
 * Keeps a unit's skill tables (one SkillInfo array per slot up to Skill.TypeMAX, with attacks in
 * the Skill.Attack1 slot and skills in Skill.Attack2) and the entry currently chosen. Initialize
 * must run first: it builds every slot through SkillUser.CreateSkillInfo and sizes the index
 * array, and most other members index these arrays without null checks. Use or UseEnemy then picks
 * an attack or a skill, storing its type, index and _current and setting the reserved flag, and
 * Activate fires that entry and clears the flag. Update ticks every entry only while BattleManager
 * is in the Battle state. Because this is a struct, copies share the two arrays but hold their own
 * type, current entry, flag and extra value.
 */
using UnityEngine;

namespace JALRODEX
{
	public struct SkillsInfo
	{
		/// <summary>
		/// The outer index is the slot. A null slot is treated as a missing table by
		/// DoesSkillExist, DoesAttackExist and Update.
		/// </summary>
		SkillInfo[][]		_skills;
		SkillInfo			_current;
		
		/// <summary>
		/// Holds one entry per slot, but only the Attack1 and Attack2 entries are read. -1 means
		/// nothing is selected in that slot.
		/// </summary>
		int[]				_currentIndices;
		
		/// <summary>
		/// Set by Use and UseEnemy. Its int value also serves directly as the slot index in
		/// Activate, CoolTimeActivate and GetSkillOrAttackToTypeToIndex.
		/// </summary>
		UserBattleType		_type;
		
		/// <summary>
		/// True from a successful Use or UseEnemy until Activate or ClearReserved runs.
		/// </summary>
		bool				_bReserved;
		
		int					_extraSkillValue;
		
	#region Access
		public SkillInfo	Current		{ get { return _current; } }
		
		/// <summary>
		/// Both properties index with the stored value unchecked, so they are valid only while that
		/// index lies inside its table; ClearSkillIndex and ClearAttackIndex set it to -1.
		/// </summary>
		public SkillInfo	CurrentSkill 	{ get { return _skills[(int)Skill.Attack2][CurrentSkillIndex]; } }
		public SkillInfo	CurrentAttack 	{ get { return _skills[(int)Skill.Attack1][CurrentAttackIndex]; } }
		
		public int			CurrentAttackIndex	
		{
			get { return _currentIndices[(int)Skill.Attack1]; }
			set { _currentIndices[(int)Skill.Attack1] = value; }
		}
		public int			CurrentSkillIndex	
		{
			get { return _currentIndices[(int)Skill.Attack2]; }
			set { _currentIndices[(int)Skill.Attack2] = value; }
		}
		public bool			IsAttack	{ get {return _type == UserBattleType.Attack; }}
		public bool			IsSkill		{ get {return _type == UserBattleType.Skill; }}

        /// <summary>
        /// Compares with the Skill.Extra constant. It is static, so it needs no initialized
        /// instance.
        /// </summary>
        public static bool IsExtraSkill(int index)
        {
            return Skill.Extra == index;
        }

		public int GetUserBattleType()
		{
			return (int)_type;
		}

		public bool			IsReserved 	
		{ 
			get { return _bReserved; }
			set { _bReserved = value; }
		}


		
		public int			ExtraSkillValue		
		{
			get { return _extraSkillValue; }
			set { _extraSkillValue = value; }
		}
		
		
	#endregion
		/// <summary>
		/// Both checks need Initialize first, since _skills stays null until then;
		/// IsSkillInitialized tests for that.
		/// </summary>
		public bool DoesSkillExist()
		{
			return _skills[(int)Skill.Attack2] != null;
		}
		public bool DoesAttackExist()
		{
			return _skills[(int)Skill.Attack1] != null;
		}
		
		#region Init
		
		public int GetSkillCount()
		{
			return _skills[(int)Skill.Attack2].Length;
		}
		public int GetAttackCount()
		{
			return _skills[(int)Skill.Attack1].Length;
		}


		public bool IsSkillInitialized()
		{
			return null != _skills;
		}
		
		public SkillInfo[] GetSkillArray()
		{
			return _skills[(int)Skill.Attack2];
		}
		public SkillInfo[] GetAttackArray()
		{
			return _skills[(int)Skill.Attack1];
		}
		
		
		public SkillInfo GetFirstAttack()
		{
			return _skills[(int)Skill.Attack1][0];
		}
		
		/// <summary>
		/// An index that is negative or at least the slot's length falls back to the first attack
		/// instead of throwing. For example, with 3 entries in the slot, index 5 or -1 returns
		/// Attack1[0].
		/// </summary>
		public SkillInfo GetSkillOrAttackToTypeToIndex(UserBattleType type, int index)
		{
			if(_skills[(int)type].Length <= index || 0 > index)
			{
				return _skills[(int)Skill.Attack1][0];
			}
			return _skills[(int)type][index];
		}
		
		/// <summary>
		/// Refills every slot from the user and sizes _currentIndices to match, all zeros. It
		/// resets the extra value and sets the attack index to -1, which leaves the skill index at
		/// 0. It always returns true.
		/// </summary>
		public bool Initialize(SkillUser user)
		{
			_skills = new SkillInfo[Skill.TypeMAX][];
			for(int i = 0; i < _skills.Length; ++i)
			{
				_skills[i] = SkillUser.CreateSkillInfo(user, Skill.GetPrefix(i));
			}
			
			_currentIndices = new int[_skills.Length];
			
			_extraSkillValue = 0;

            ClearAttackIndex();
			
			return true;
		}
		
		#endregion
		
		#region Action
		
		/// <summary>
		/// Fires the entry at the current type's index, so a Use or UseEnemy must have set an
		/// in-range index first. coolTime is passed through to SkillInfo.Activate unchanged.
		/// </summary>
		public void Activate(float coolTime = -1)
		{
			int index = IsAttack ? CurrentAttackIndex : CurrentSkillIndex;

			_skills[GetUserBattleType()][index].Activate(coolTime);
			_bReserved = false;
		}
		
		public void ClearReserved()
		{
			_bReserved = false;
		}
		
		
		/// <summary>
		/// Attacks are left untouched. For a skill, the cooldown becomes BaseCoolTime minus
		/// skillLevel × skillValue, with no lower bound: base 10, level 3 and value 0.5 give 8.5,
		/// while level 5 and value 3 give -5.
		/// </summary>
		public void CoolTimeActivate(int skillLevel, float skillValue)
		{
			
			if(IsAttack)
			{
				return;
			}

			int index = CurrentSkillIndex;

			float baseTime = _skills[GetUserBattleType()][index].BaseCoolTime;

            float fSkillPenaltyValue = skillLevel * skillValue;

            float cooltime = baseTime - fSkillPenaltyValue;
			
			_skills[GetUserBattleType()][index].CoolTime = cooltime;
		}
		
		/// <summary>
		/// Only Attack2 entries receive the global cooldown; that slot must exist or Length throws.
		/// </summary>
		public void UpdateGlobalCoolTime(float coolTime)
		{
			for(int i = 0; i < _skills[Skill.Attack2].Length; ++i)
			{
				_skills[Skill.Attack2][i].SetGlobalCoolTime(coolTime);
			}
		}

        public void Update()
        {
			// 2015년 3월 10일 이후로 여기 집어 넣지 않으면 쿨타임에 보정이 들어가지 않는 로직이라서 넣음.
			if(null != BattleManager.Instance)
			if(BattleState.Battle == BattleManager.Instance.State)
			{
				// Null slots are skipped. _current is ticked once more after the tables.
				for(int attackIndex = 0; attackIndex < _skills.Length; ++attackIndex)
				{
					if(null == _skills[attackIndex])
					{
						continue;
					}
					for(int skillIndex = 0; skillIndex < _skills[attackIndex].Length; ++skillIndex)
					{
						_skills[attackIndex][skillIndex].Update();
					}
				}
				
				_current.Update();
			}
		}
		

		
        
        public void	ClearAttackIndex()
        {
            CurrentAttackIndex = -1;
        }
        
        public void	ClearSkillIndex()
        {
            CurrentSkillIndex = -1;
        }
		
		/// <summary>
		/// A rejected index changes nothing: the type, _current, indices and reservation stay as
		/// they were. A negative index passes the length check and
		/// then throws on access.
		/// </summary>
		public void Use(UserBattleType type, int index)
		{
			SkillInfo[] table = _skills[type == UserBattleType.Attack ? Skill.Attack1 : Skill.Attack2];
			if(null == table || table.Length <= index)
			{
				return;
			}

			// The type is set only after the table check, so the IsAttack branch below matches the
			// table just checked and its inner test always passes.
			_type = type;

			if (IsAttack)
			{
				if(null != _skills[Skill.Attack1] &&
					_skills[Skill.Attack1].Length > index)
				{
					// Setting the other slot's index to -1 leaves only the chosen slot holding a
					// selection.
					ClearSkillIndex();
					CurrentAttackIndex	= index;
					_current			= _skills[Skill.Attack1][CurrentAttackIndex];
				}
			}
			else
			{
				if(null != _skills[Skill.Attack2] &&
					_skills[Skill.Attack2].Length > index)
				{
					ClearAttackIndex();
					CurrentSkillIndex	= index;
					_current			= _skills[Skill.Attack2][CurrentSkillIndex];
				}
			}
			
			_bReserved = true;
		}
		
		/// <summary>
		/// Unlike Use, it rejects negative indices and reports success. However, _type is assigned
		/// before validation, so a rejected call still changes the type while the indices, _current
		/// and the flag keep their values.
		/// </summary>
		public bool UseEnemy(UserBattleType type, int index)
		{
			
			_type = type;
			
			if (IsAttack)
			{
				if(null != _skills[Skill.Attack1] &&
					_skills[Skill.Attack1].Length > index &&
					0 <= index)
				{
					ClearSkillIndex();
					CurrentAttackIndex	= index;
					_current			= _skills[Skill.Attack1][CurrentAttackIndex];
						
					_bReserved = true;
						
					return true;
						
				}
			}
			else
			{
				if(null != _skills[Skill.Attack2] &&
					_skills[Skill.Attack2].Length > index &&
					0 <= index)
				{
					ClearAttackIndex();
					CurrentSkillIndex	= index;
					_current			= _skills[Skill.Attack2][CurrentSkillIndex];
						
					_bReserved = true;
						
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Has no range check, so an index outside the Attack2 table throws.
		/// </summary>
		public SkillInfo GetSkillInfoForSkillWithIndex(int index)
		{
			return _skills[Skill.Attack2][index];
		}
		
		
		/// <summary>
		/// Attack1에 있는 인덱스를 순환하게 만듬.
		/// </summary>
		public int GetNextAttackIndex()
		{
			// Increments, then wraps. With 3 attacks, index 2 becomes 0, and the -1 left by
			// ClearAttackIndex becomes 0. An empty Attack1 table makes the remainder throw
			// DivideByZeroException.
			++CurrentAttackIndex;
			
			int nAttackCount = _skills[Skill.Attack1].Length;
			CurrentAttackIndex %= nAttackCount;
			
			return CurrentAttackIndex;
		}
		
		/// <summary>
		/// Attack2에 있는 인덱스가 리스트 이상의 값일경우 있는 인덱스만큼 순환하게 만듬.
		/// </summary>
		public int GetValidSkillIndex(int skillIndex)
		{
			// The C# remainder keeps the sign: with 4 skills, index 6 gives 2 but -1 stays -1. An
			// empty table throws DivideByZeroException.
			return skillIndex % _skills[Skill.Attack2].Length;
		}
		#endregion
	}
}
