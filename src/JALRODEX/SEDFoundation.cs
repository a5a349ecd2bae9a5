/*
 * Base for every skill event definition: it stores the event type, activation time and delegate
 * index, and its static factories turn a type code into the matching subclass. Loading runs
 * Create(TextReader), then Create(SkillEventType), then the virtual Read. Each subclass calls
 * base.Read first, so the two shared entries come before its own. After loading, LoadResource
 * preloads any particles and CreatePlayer builds the runtime player object that runs the event.
 */
using System;
using System.IO;
using UnityEngine;

namespace JALRODEX
{
    /// <summary>
    /// 스킬 이벤트의 기본 클래스
    /// </summary>
    public class SEDFoundation
    {
        /// <summary>
        /// The value -1 marks a definition with no delegate, and HasDelegateIndex compares against
        /// it.
        /// </summary>
        public const int InvalidDelegateIndex = -1;

        protected SkillEventType    _type              = default(SkillEventType);
        protected float             _activeTime        = default(float);
        protected int               _delegateIndex     = InvalidDelegateIndex;

        #region property

        public SkillEventType       Type            { get { return _type; } }
        public float                ActiveTime      { get { return _activeTime; } }
        public int                  DelegateIndex   { get { return _delegateIndex; } }

        #endregion

        /// <summary>
        /// Prefix for every key passed to IOHelper. None of the subclasses in these files override
        /// it, so their keys also start with SEDFoundation::.
        /// </summary>
        protected virtual string  ClassName { get { return "SEDFoundation"; } }

        /// <summary>
        /// Loads into the shared ParticlePool as an Effect target keyed by name. Only name and
        /// maxCount are passed on.
        /// </summary>
        public bool ParticleLoad(string bundle, string name, int maxCount)
        {
            return ParticlePool.Instance.Load(ObjectPoolHelper<ParticleHelper>.CreatePoolTarget.Effect, name, maxCount);
        }

        #region method
        /// <summary>
        /// delegate가 지정되어있는지 체크
        /// </summary>
        public bool HasDelegateIndex()
        {
            return DelegateIndex != InvalidDelegateIndex;
        }
        #endregion

        #region virtual function
        /// <summary>
        /// 텍스트 파일로부터 데이터 읽기
        /// </summary>
        public virtual bool Read(TextReader reader)
        {
            if (!IOHelper.Read(reader, ClassName + "::_activeTime", ref _activeTime))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_delegateIndex", ref _delegateIndex))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// 리소스 로드
        /// </summary>
        public virtual bool LoadResource()
        {
            return true;
        }

        /// <summary>
        /// 발동 처리
        /// </summary>
        public virtual SEPFoundation CreatePlayer()
        {
            return new SEPFoundation(this);
        }

        /// <summary>
        /// 복제
        /// </summary>
        public virtual SEDFoundation Clone()
        {
            // Builds a fresh instance of the same subclass through Create and copies only the two
            // base fields. Subclass fields keep their initializer values unless the subclass
            // overrides Clone.
            SEDFoundation definition = Create(_type);
            definition._activeTime = _activeTime;
            definition._delegateIndex = _delegateIndex;
            return definition;
        }

        #endregion

        #region static method
        /// <summary>
        /// 스킬 이벤트 생성
        /// </summary>
        public static SEDFoundation Create(SkillEventType type)
        {
            // Types not listed leave definition null, so null is returned and no _type is stamped.
            SEDFoundation definition = null;
            switch (type)
            {
                case SkillEventType.Animation: definition = new SEDAnimation(); break;
                case SkillEventType.Particle: definition = new SEDParticle(); break;
                case SkillEventType.Sound: definition = new SEDSound(); break;
                case SkillEventType.Attack: definition = new SEDAttack(); break;
                case SkillEventType.ShakeCamera: definition = new SEDShakeCamera(); break;
                case SkillEventType.LureAggro: definition = new SEDLureAggro(); break;
                case SkillEventType.Heal: definition = new SEDHeal(); break;
                case SkillEventType.DarkChange: definition = new SEDDarkChange(); break;
                case SkillEventType.ScriptDefined: definition = new SEDScriptDefined(); break;
                case SkillEventType.SelectTarget: definition = new SEDSelectTarget(); break;
                case SkillEventType.Bullet: definition = new SEDBullet(); break;
                case SkillEventType.AttackFloor: definition = new SEDAttackFloor(); break;
                case SkillEventType.ChangeStatus: definition = new SEDChangeStatus(); break;
                case SkillEventType.Gravity: definition = new SEDGravity(); break;
                case SkillEventType.CameraZoom: definition = new SEDCameraZoom(); break;
                case SkillEventType.Move: definition = new SEDMove(); break;
                case SkillEventType.Zone: definition = new SEDZone(); break;
                case SkillEventType.MultipleBullet: definition = new SEDMultipleBullet(); break;
            }

            if (definition != null)
            {
                // _type is stamped here rather than read, so Read never sets it. Clone relies on
                // it to rebuild the right subclass.
                definition._type = type; 
            }

            return definition;            
        }

        /// <summary>
        /// 스킬 이벤트 생성
        /// </summary>
        public static SEDFoundation Create(TextReader reader)
        {
            int definitionType = 0;
            // The type code is read under the fixed SEDFoundation::_type key, because no subclass
            // exists yet to supply a ClassName.
            if (!IOHelper.Read(reader, "SEDFoundation::_type", ref definitionType))
            {
                return null;
            }

            SkillEventType type = (SkillEventType)definitionType;

            SEDFoundation definition = Create(type);            
            // Returns null when the type is unknown or when Read fails partway, so a partly read
            // definition is discarded rather than returned.
            return (definition == null) ? null : definition.Read(reader) ? definition : null;
        }        
        #endregion        
    }
}
