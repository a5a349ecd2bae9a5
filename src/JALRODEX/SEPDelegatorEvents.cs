/*
 * Groups the delegate events of one PlayingSkill and reports when all of them are done. AddSEP
 * pulls a pooled event for each player. OnUpdate ticks events only while the group is active and
 * returns finished ones to the pool. Once the group is empty, it decrements the skill's
 * DelegatedCount and resets itself so SEPDelegator can pool it.
 */
using UnityEngine;
using System.Collections.Generic;


namespace JALRODEX
{
    public class SEPDelegatorEvents
    {
        private PlayingSkill _playing;
        private List<SEPDelegatorEvent> _events = new List<SEPDelegatorEvent>();
        private bool _bActive = true;
        private List<SkillUser> _selectedTargets = new List<SkillUser>();


        public SEPDelegatorEvents()
        { }

        public bool IsActive
        {
            get { return _bActive; }
            set { _bActive = value; }
        }

        public List<SkillUser> SelectedTargets
        {
            get { return _selectedTargets; }
        }


        public void Initialize(PlayingSkill playing, bool isBulletDelegate)
        {
            _events.Clear();
            _selectedTargets.Clear();
            this._playing = playing;
            // Bullet delegate groups start inactive. Every other group starts active, including
            // one reset with Initialize(null, false).
            this._bActive = isBulletDelegate == false ? true : false;
        }

        public void AddSEP(SkillUser user, SEPFoundation seplayer)
        {
            SEPDelegatorEvent e = SEPDelegator.Instance.GetNewEvent();
            e.Init(user, seplayer, this);
            // Inserting at the front while OnUpdate walks backward makes events update in the
            // order they were added.
            _events.Insert(0, e);
        }

        
        public bool OnUpdate()
        {
            if (this._bActive)
            {
                for (int i = _events.Count - 1; i >= 0; i--)
                {
                    SEPDelegatorEvent Event = _events[i];
                    
                    if (Event.OnUpdate())
                    {
                        SEPDelegator.Instance.ReturnPoolEvent(Event);
                        _events.RemoveAt(i);
                    }
                }

                return DecreaseDelegateCountIfCompleted();
            }

            // An inactive group never completes here, even with no events.
            return false;
        }

        public bool DecreaseDelegateCountIfCompleted()
        {
            // 현제 딜리게이트 이벤트가 모두 수행완료 됐을 때,
            if (_events.Count == 0)
            {
                // '기다리는 스킬의 딜리게이트 플래그' 차감 시킴.
                _playing.DelegatedCount--;
                // The reset drops the skill reference, so the group must not be used again until
                // the pool hands it out and Initialize binds it.
                Initialize(null, false);
                return true; // 딜리게이트 완료, 끝남.
            }
            return false;
        }

        public void ClearEvent()
        {
            for (int i = _events.Count - 1; i >= 0; i--)
            {
                _events[i].ClearEvent();
                _events[i] = null;
                _events.RemoveAt(i);
            }
        }
    }
}
