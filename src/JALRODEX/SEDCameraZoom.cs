/*
 * Holds camera zoom settings for a skill event: an immediate flag, a zoom speed, a return-offset
 * flag, a use-skill flag and a SkillCameraType targeting option. Read takes the base values first,
 * then these five in fixed order, returning false on the first failed read; CreatePlayer hands the
 * data to an SEPCameraZoom.
 */
namespace JALRODEX
{
    using System.Xml.Serialization;
    using UnityEngine;

    public class SEDCameraZoom : SEDFoundation
    {
        private bool _bImmediately;
        private float _speed = 10f;
        private bool _bReturnOffSet = true;
        private bool _bUseSkill = true;
        private SkillCameraType _targetingOption = SkillCameraType.OneTarget;

        public SEDCameraZoom()
        {
        }

        public bool IsImmediately { get { return _bImmediately;} }
        public float Speed { get { return _speed;} }
        public bool IsReturn { get { return _bReturnOffSet; } }
        public bool IsUseSkill { get { return _bUseSkill; } }
        public SkillCameraType TargetingOpiton { get { return _targetingOption; } }

        public override bool Read(System.IO.TextReader reader)
        {
            if (!base.Read(reader))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_bImmediately", ref _bImmediately))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName+"::_speed", ref _speed))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bReturnOffSet", ref _bReturnOffSet))
            {
                return false;
            }

            if (!IOHelper.Read(reader, ClassName + "::_bUseSkill", ref _bUseSkill))
            {
                return false;
            }
            
            // Read as an int and cast to SkillCameraType without a range check; the OneTarget
            // initializer is only the value held before the read.
            int targetingOption = 0;
            if (!IOHelper.Read(reader, ClassName+"::_targetingOption", ref targetingOption))
            {
                return false;
            }
            _targetingOption = (SkillCameraType)targetingOption;

            return true;
        }

        public override SEPFoundation CreatePlayer()
        {
            return new SEPCameraZoom(this);
        }
    }
}
