/*
 * A scene singleton that owns pooled delegate groups, their per-player events and bullet
 * instances, and advances them every frame. PlayingSkill gets groups through NewDelegate and
 * bullets through NewBullet, while groups fetch events through GetNewEvent and hand them back with
 * ReturnPoolEvent. Update ticks each active group and bullet and returns it to its pool once its
 * update reports completion. Instance stays null until Awake has set up every pool, so callers
 * depend on this component having woken first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
    public class SEPDelegator : MonoBehaviour
    {
        /// <summary>
        /// Assigned only at the end of a fully successful Awake and cleared in OnDestroy.
        /// </summary>
        private static SEPDelegator _instance;     public static SEPDelegator Instance { get { return _instance; } }  
        private PoolHelper<SEPDelegatorEvent> _eventPool;
        private PoolHelper<SEPDelegatorEvents> _groupPool;
        private List<SEPDelegatorEvents> _activeGroups;

        /// <summary>
        /// Pool capacities set in the inspector. Awake reads them, so changes made after Awake have
        /// no effect.
        /// </summary>
        [SerializeField] private int _maxEventPool = 256;
        [SerializeField] private int _maxGroupPool = 32;

        private PoolHelper<SEPBulletInstance> _bulletPool;
        private List<SEPBulletInstance> _activeBullets;
        [SerializeField] private int _maxBulletPool = 32;

        void Awake()
        {
            useGUILayout = false;

            _eventPool = new PoolHelper<SEPDelegatorEvent>();
            if (_eventPool == null)
            {
                AppHelper.Quit("Failed: _eventPool = new PoolHelper<SEPDelegatorEvent>()");
                return;
            }
            // A failed Initialize returns without quitting, which leaves Instance null.
            if (_eventPool.Initialize(_maxEventPool) == false)
            {
                return;
            }

            _groupPool = new PoolHelper<SEPDelegatorEvents>();
            if (_groupPool == null)
            {
                AppHelper.Quit("Failed: _groupPool = new PoolHelper<SEPDelegatorEvents>()");
                return;
            }
            if (_groupPool.Initialize(_maxGroupPool) == false)
            {
                return;
            }

            _activeGroups = new List<SEPDelegatorEvents>();
            if (_activeGroups == null)
            {
                AppHelper.Quit("Failed: _activeGroups = new List<SEPDelegatorEvents>()");
                return;
            }

            _bulletPool = new PoolHelper<SEPBulletInstance>();
            if (_bulletPool == null)
            {
                AppHelper.Quit("Failed: _bulletPool = new PoolHelper<SEPBulletInstance>()");
                return;
            }
            if (_bulletPool.Initialize(_maxBulletPool) == false)
            {
                return;
            }

            _activeBullets = new List<SEPBulletInstance>();
            if (_activeBullets == null)
            {
                AppHelper.Quit("Failed: _activeBullets = new List<SEPBulletInstance>()");
                return;
            }

            _instance = this;
        }

        void Update()
        {
            // Walks backward so RemoveAt(i) doesn't skip entries. A group is done when OnUpdate
            // returns true, which happens once all its events have completed.
            for (int i = _activeGroups.Count - 1; i >= 0; i--)
            {
                SEPDelegatorEvents group = _activeGroups[i];

                if (group.OnUpdate())
                {
                    _groupPool.Return(group);
                    _activeGroups.RemoveAt(i);
                }
            }

            // A bullet is pooled again once Do returns true.
            for (int i = _activeBullets.Count - 1; i >= 0; i--)
            {
                SEPBulletInstance bullet = _activeBullets[i];

                if (bullet.Do())
                {
                    _bulletPool.Return(bullet);
                    _activeBullets.RemoveAt(i);
                }
            }

        }

        void OnDestroy()
        {
            if (_eventPool != null)
            {
                _eventPool.OnDestroy();
                _eventPool = null;
            }

            if (_groupPool != null)
            {
                _groupPool.OnDestroy();
                _groupPool = null;
            }

            if (_activeGroups != null)
            {
                _activeGroups.Clear();
                _activeGroups = null;
            }

            if (_bulletPool != null)
            {
                _bulletPool.OnDestroy();
                _bulletPool = null;
            }

            if (_activeBullets != null)
            {
                _activeBullets.Clear();
                _activeBullets = null;
            }
            _instance = null;
        }


        #region Create, Return
        // Group
        public void ClearActiveGroups()
        {
            // Cancels every group's events but keeps the groups listed. An active group then finds
            // no events on its next OnUpdate, decrements its skill's DelegatedCount and goes back
            // to the pool.
            for (int i = _activeGroups.Count - 1; i >= 0; i--)
            {
                _activeGroups[i].ClearEvent();
            }
        }


        /// <summary>
        /// Takes a group from the pool, binds it to the skill and registers it for Update. Bullet
        /// delegate groups start inactive.
        /// </summary>
        public SEPDelegatorEvents NewDelegate(PlayingSkill playing, bool bBulletDelegate)
        {
            SEPDelegatorEvents group = _groupPool.Get();
            group.Initialize(playing, bBulletDelegate);
            _activeGroups.Add(group);

            return group;
        }

        // Event
        public SEPDelegatorEvent GetNewEvent()
        {
            SEPDelegatorEvent evt = _eventPool.Get();

            return evt;
        }

        public void ReturnPoolEvent(SEPDelegatorEvent poolEvent)
        {
            _eventPool.Return(poolEvent);
        }

        /// <summary>
        /// Target defaults to null; PlayingSkill passes one only for multiple bullets.
        /// </summary>
        public void NewBullet(SkillUser user, SEPBullet self, SEPDelegatorEvents delegateEvents, SkillUser target = null)
        {
            SEPBulletInstance bullet = _bulletPool.Get();
            bullet.Initialize(user, self, delegateEvents);
            bullet.SetTarget(target);
            _activeBullets.Add(bullet);
        }
        #endregion
    }
}
