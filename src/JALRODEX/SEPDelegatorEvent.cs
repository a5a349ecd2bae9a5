/*
 * Pairs one skill event player with its user inside a delegate group and steps it from waiting to
 * doing. Init snapshots the user's target, position and rotation and registers this event on the
 * player. OnUpdate then calls Wait until the player can prepare and Do afterwards, reporting true
 * once Do finishes. ClearEvent cancels the player and destroys any attached particle.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
    public class SEPDelegatorEvent
    {
        private SkillUser _user;
        private SEPFoundation _player;
        private SkillUser _target;
        private bool _bWait;
        private SEPDelegatorEvents _group;
        private Vector3 _userPositionBackup;
        private Quaternion _userRotationBackup;
        private ParticleHelper _evtParticle;


        public SEPDelegatorEvent()
        {

        }

        public SkillUser Target
        {
            get { return _target; }
        }

        public List<SkillUser> SelectedTargets
        {
            get { return _group.SelectedTargets; }
        }

        public SEPDelegatorEvents Group
        {
            get { return _group; }
        }

        public Vector3 UserPositionBackup
        {
            get { return _userPositionBackup; }
        }

        public Quaternion UserRotationBackup
        {
            get { return _userRotationBackup; }
        }

        public void Init(SkillUser user, SEPFoundation player, SEPDelegatorEvents group)
        {
            this._user = user;
            this._player = player;
            this._target = user.Target;
            // In an inactive group, such as a bullet delegate group, the event always starts in
            // the wait phase; in an active group it follows the player's IsWaiting.
            this._bWait = group.IsActive ? player.IsWaiting : true;
            this._group = group;
            // Captured at Init, so the user's later movement doesn't change these backups.
            this._userPositionBackup = user.Transform.position;
            this._userRotationBackup = user.Transform.rotation;
            this._evtParticle = null;

            this._player.SetDelegatorEvent(this);
        }

        // 플레이어가 끝나면 참, 아니면 거짓.
        public bool OnUpdate()
        {
            if (_bWait == true)
            {
                _player.Wait(_user);

                if (_player.CanPrepare == true)
                {
                    _bWait = false;
                    _player.PrepareDoing(_user);
                }

                // The call that prepares still returns false; Do first runs on the next call.
                return false;
            }

            return _player.Do(_user);
        }

        public void ClearEvent()
        {
            _player.Cancel(_user);

            if (_evtParticle != null)
            {
                _evtParticle.DestroyParticle(true);
            }
            _evtParticle = null;
        }

        public void AddParticleToHasDelegateIndex(ParticleHelper particle)
        {
            _evtParticle = particle;
        }

    }
}
