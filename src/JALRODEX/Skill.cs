/*
 * Holds one skill's settings and its ordered event definitions, read from a text stream. Read
 * fills the fields in a fixed order and, outside editor mode, creates each event definition and
 * optionally loads its resources. CreatePlayers later turns each definition into a fresh player
 * for PlayingSkill.Create. The static members map UserBattleType values to table indices and name
 * prefixes.
 */
using UnityEngine;
using System.IO;

namespace JALRODEX
{
    public class Skill
    {
        /// <summary>
        /// Delegate index whose players PlayingSkill groups with bullets rather than through
        /// MakeDelgateGroup.
        /// </summary>
        public static readonly int BulletDelegateIndex = 100;

        // SkillsInfo's tables by UserBattleType, and the skill button of the extra skill.
        public const int Attack1 = (int)UserBattleType.Attack;
        public const int Attack2 = (int)UserBattleType.Skill;
        public const int TypeMAX = 3;
        public const int Extra = 2;

        private SkillContainer      _container;
        private string               _name = string.Empty;
        private float               _coolTime = 30;
        private bool                _bAverageFocusing;
        private float               _range;
        private bool                _bWaitDelegate;
        private SEDFoundation[]     _skillEvents;
        private float               _aggroValue = 100;

        public SkillContainer Container
        {
            get { return _container; }
        }

        public string Name
        {
            get { return _name; }
        }

        public bool IsAverageFocusing
        {
            get { return _bAverageFocusing; }
        }

        public float Range
        {
            get { return _range; }
        }

        public bool IsWaitingDelegate
        {
            get { return _bWaitDelegate; }
        }

        public float CoolTime
        {
            get { return _coolTime; }
        }

        public float AggroValue
        {
            get { return _aggroValue; }
        }

        public Skill( SkillContainer container ,string name)
        {
            _container = container;
            _name = name;
        }

        /// <summary>
        /// Fields must appear in this order: name, average focusing, range, wait-delegate flag,
        /// cool time, aggro value, event count, then the events. Any failing read returns false at
        /// once and leaves the fields read so far updated. In editor mode the count is read, but no
        /// event records are consumed and _skillEvents is not assigned.
        /// </summary>
        public bool Read(TextReader reader, bool bEditor , bool doesSkillResourceLoad = true)
        {
            if (IOHelper.Read<string>(reader, "Skill::_name", ref _name) == false)
            {
                return false;
            }

            if (IOHelper.Read<bool>(reader, "Skill::_bAverageFocusing", ref _bAverageFocusing) == false)
            {
                return false;
            }
            if (IOHelper.Read<float>(reader, "Skill::_range", ref _range) == false)
            {
                return false;
            }
            if (IOHelper.Read<bool>(reader, "Skill::_bWaitDelegate", ref _bWaitDelegate) == false)
            {
                return false;
            }

            if (IOHelper.Read<float>(reader, "Skill::_coolTime", ref _coolTime) == false)
            {
                return false;
            }
            if (IOHelper.Read<float>(reader, "Skill::_aggroValue", ref _aggroValue) == false)
            {
                return false;
            }


            int nCount = 0;

            if (IOHelper.Read<int>(reader, "Skill::<count>", ref nCount) == false)
            {
                return false;
            }

            if (bEditor)
            {
            }
            else
            {
                _skillEvents = new SEDFoundation[nCount];
                if (_skillEvents == null)
                {
                    return false;
                }


                for (int i = 0; i < _skillEvents.Length; i++)
                {
                    // Each definition reads its own record from the same reader, so records must
                    // follow in sequence.
                    _skillEvents[i] = SEDFoundation.Create(reader);

                    if (_skillEvents[i] == null)
                    {
                        return false;
                    }

                    // 스킬에 연결되지 않은 리소스들은 썸네일 확인 이후에 로딩되어야 한다.
                    if(doesSkillResourceLoad)
                    {
                        if (_skillEvents[i].LoadResource() == false)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }    

        /// <summary>
        /// Any index that isn't one of the three listed types gives an empty string.
        /// </summary>
        public static string GetPrefix(int index)
        {
            switch ((UserBattleType)index)
            {
                case UserBattleType.Attack:     return "attack";
                case UserBattleType.Skill:      return "skill";
                case UserBattleType.Passive:    return "passive";
            }

            return string.Empty;
        }

        //----------------------------------
        public SEPFoundation[] CreatePlayers()
        {
            // Builds one player per event definition in the same order, so player i matches
            // definition i. If any CreatePlayer returns null, the whole result is null. This needs
            // _skillEvents from a non-editor Read.
            SEPFoundation[] sep = new SEPFoundation[_skillEvents.Length];
            if (sep == null)
            {
                return null;
            }

            for (int i = 0; i < sep.Length; i++)
            {
                sep[i] = _skillEvents[i].CreatePlayer();
                if (sep[i] == null)
                {
                    return null;
                }
            }

            return sep;
        }
    }
}
