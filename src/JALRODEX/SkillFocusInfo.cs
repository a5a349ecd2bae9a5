/*
 * Decides which way a skill user faces when using a skill: toward the average position of its
 * opposing forces, or toward a given point. Callers call one Set overload, then read IsActive,
 * Rotation and Point.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
    public struct SkillFocusInfo
    {
        private bool _bActive;

        private Quaternion _rotation;
        private Vector3 _point;

        public bool IsActive { get { return _bActive; } }
        public Quaternion Rotation { get { return _rotation; } }
        public Vector3 Point { get { return _point; } }

        /// <summary>
        /// Becomes active only when no boss is present, the skill is flagged for average focusing,
        /// and there is at least one opponent. For example, opponents at (0,0,4) and (2,0,4) give a
        /// centroid of (1,0,4), and Rotation faces from the user toward it with world up. Point
        /// changes only in multiuser play.
        /// </summary>
        public void Set(SkillUser user, int skillIndex)
        {
            if (!CharActivities.IsThereBoss() && user.GetSkill(skillIndex).Definition.IsAverageFocusing)
            {
                Vector3 centroid = Vector3.zero;
                List<SkillUser> opposites = CharActivities.GetOppositiveForces(user);
                int find = 0;
                for (; find < opposites.Count; ++find)
                {
                    centroid += opposites[find].Transform.position;
                }

                if (find > 0)
                {
                    centroid /= find;
                    _rotation = Quaternion.LookRotation(centroid - user.Transform.position, Vector3.up);

                    if (Sharing.IsMultiuser)
                    {
                        _point = centroid;
                    }
                }

                _bActive = (find > 0);
            }
            else
            {
                _bActive = false;
            }
        }

        public void Set(SkillUser user, Vector3 focusPoint)
        {
            _point = focusPoint;
            _rotation = Quaternion.LookRotation(focusPoint - user.Transform.position, Vector3.up);
            _bActive = true;
        }
    }
}
