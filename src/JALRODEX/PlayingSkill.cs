/*
 * Runs one cast of a Skill. Create builds one player per skill event, and
 * StartPlayerAndMakeDelegator starts them all and sorts them into a waiting list, a bullet
 * delegate group and spawned bullets. The repeated calls WaitNextSkillEvent, MakeDelgateGroup and
 * DoActivatedSEP then move players from waiting to active to finished. Players that share a
 * delegate index are handed to a SEPDelegatorEvents group run by SEPDelegator, and each group
 * counts in DelegatedCount until it finishes and decrements it. IsSkillCompleted reports the end
 * once both lists are empty and, for skills that wait on delegates, no group is outstanding.
 */
using UnityEngine;
using System.Collections.Generic;


namespace JALRODEX
{
    public class PlayingSkill
    {
        private Skill               _definition;
        private SEPFoundation[]     _seplayers;
        private List<SkillUser>     _selectedTargets = new List<SkillUser>();
        /// <summary>
        /// Set by Create when any player has a delegate index; IsSkillCompleted uses it to decide
        /// whether outstanding delegate groups hold the skill open.
        /// </summary>
        private bool                _bUseDelegator;
        /// <summary>
        /// Number of delegate groups opened for this cast that have not finished. It is incremented
        /// here when a group is created and decremented by SEPDelegatorEvents once all of that
        /// group's events are done.
        /// </summary>
        private int                 _delegatedCount;
        /// <summary>
        /// Particles spawned during the cast that are still tracked. OnCompleted forgets them
        /// without destroying them, while DestroyAllLeftParticles destroys them.
        /// </summary>
        private List<ParticleHelper> _leftParticles = new List<ParticleHelper>();
        private SkillEventType      _mainType;
        /// <summary>
        /// Players not yet prepared, kept in player order. An entry leaves either to _activities or
        /// to a delegate group.
        /// </summary>
        private List<SEPFoundation> _waitings;
        /// <summary>
        /// Prepared players whose Do is called on each step until it returns true.
        /// </summary>
        private List<SEPFoundation> _activities;
        /// <summary>
        /// Delegate index of the first ready delegate-indexed player found by the last
        /// WaitNextSkillEvent, or -1 if none; MakeDelgateGroup reads it.
        /// </summary>
        private int                 foundDelegateIndex = -1;

        /// <summary>
        /// Copied onto each waiting player before its Wait call.
        /// </summary>
        private bool                _isPassive;


        public PlayingSkill()
        {
            _waitings = new List<SEPFoundation>();
            _activities = new List<SEPFoundation>();
        }

        public Skill Definition
        {
            get { return _definition; }
        }

        public SEPFoundation[] Players
        {
            get { return _seplayers; }
        }

        public List<SkillUser> SelectedTargets
        {
            get { return _selectedTargets; }
        }

        public bool IsUsingDelegator
        {
            get { return _bUseDelegator; }
        }

        /// <summary>
        /// Comes from the Skill definition read from data, not from this cast's state.
        /// </summary>
        public bool IsWaitingDelegate
        {
            get { return Definition.IsWaitingDelegate; }
        }

        public int DelegatedCount
        {
            get { return _delegatedCount; }
            set { _delegatedCount = value; }
        }

        public SkillEventType MainType
        {
            get { return _mainType; }
        }

        public bool IsPassive
        {
            get { return _isPassive; }
            set { _isPassive = value; }
        }

        /// <summary>
        /// Leaves _leftParticles and _selectedTargets null, so the particle methods and anything
        /// reading SelectedTargets must not run afterwards.
        /// </summary>
        public void OnDestroy()
        {
            if (_leftParticles != null)
            {
                _leftParticles.Clear();
                _leftParticles = null;
            }

            if (_selectedTargets != null)
            {
                _selectedTargets.Clear();
                _selectedTargets = null;
            }

            _seplayers = null;
            _definition = null;
        }

        public void AddParticle(ParticleHelper particle)
        {
            _leftParticles.Add(particle);
        }

        public void RemoveParticle(ParticleHelper particle)
        {
            _leftParticles.Remove(particle);
        }

        /// <summary>
        /// Forgets the tracked particles without destroying them; IsSkillCompleted calls this when
        /// it reports the end.
        /// </summary>
        public void OnCompleted()
        {
            _leftParticles.Clear();
        }

        /// <summary>
        /// Dark mode moves every tracked particle to the camera's dark layer; otherwise each
        /// particle goes to layer 0.
        /// </summary>
        public void ChangeParticleLayers(bool bDark)
        {
            for (int i = 0; i < _leftParticles.Count; i++)
            {
                _leftParticles[i].ChangeLayer((bDark ? OffsetFollowCamera.Instance.DarkChangeLayer : 0));
            }
        }

        /// <summary>
        /// Destroys each tracked particle, passing false to DestroyParticle, then empties the list;
        /// StopSkill relies on this.
        /// </summary>
        public void DestroyAllLeftParticles()
        {
            for (int i = 0; i < _leftParticles.Count; i++ )
            {
                _leftParticles[i].DestroyParticle(false);
            }

            _leftParticles.Clear();
        }

        public SkillEventType GetPlayerType(int seplayerIndex)
        {
            return this.Players[seplayerIndex].Definition.Type;
        }

        public SEPFoundation GetSEP(int seplayerIndex)
        {
            return this.Players[seplayerIndex];
        }

        public int GetPlayerDelegateIndex(int seplayerIndex)
        {
            return this.Players[seplayerIndex].Definition.DelegateIndex;
        }

        public int GetPlayerCount()
        {
            return this.Players.Length;
        }


        public void StartPlayer(int sepIndex)
        {
            this.Players[sepIndex].Start();
        }

        /// <summary>
        /// Resets per-cast state. foundDelegateIndex is left alone because WaitNextSkillEvent
        /// resets it itself.
        /// </summary>
        public void ClearWaitAndActivityList()
        {
            DelegatedCount = 0;
            _waitings.Clear();
            _activities.Clear();
        }

        /// <summary>
        /// Starts every player and routes it. Players whose delegate index is BulletDelegateIndex
        /// join one shared bullet delegate group, Bullet and MultipleBullet players spawn bullet
        /// instances bound to that group, and the rest are queued in _waitings.
        /// ClearWaitAndActivityList should run first, since this appends to _waitings and
        /// increments DelegatedCount. Always returns true.
        /// </summary>
        public bool StartPlayerAndMakeDelegator(SkillUser user)
        {
            List<SEPFoundation> waitings = _waitings;
            SEPDelegatorEvents delegateEvents = null;
            SEPBullet singleBullet = null;
            SEPMultipleBullet multipleBullet = null;

            // collect wait list
            for (int i = GetPlayerCount() - 1; i >= 0; i--)
            {
                StartPlayer(i);

                // delegate event
                if (GetPlayerDelegateIndex(i) == Skill.BulletDelegateIndex)
                {
                    // The bullet group is created lazily, once per cast, so DelegatedCount rises
                    // by one however many players share BulletDelegateIndex. It starts inactive
                    // because bBulletDelegate is true.
                    if (delegateEvents == null)
                    {
                        delegateEvents = SEPDelegator.Instance.NewDelegate(this, true);
                        DelegatedCount++;
                    }

                    delegateEvents.AddSEP(user, Players[i]);
                }
                // bullet
                else if (GetPlayerType(i) == SkillEventType.Bullet)
                {
                    singleBullet = Players[i] as SEPBullet;
                }
                // multiple bullet
                else if (GetPlayerType(i) == SkillEventType.MultipleBullet)
                {
                    multipleBullet = Players[i] as SEPMultipleBullet;
                }
            }

            // waiting
            for (int i = 0; i < GetPlayerCount(); i++)
            {
                if (GetPlayerDelegateIndex(i) != Skill.BulletDelegateIndex &&
                    GetPlayerType(i) != SkillEventType.Bullet &&
                    GetPlayerType(i) != SkillEventType.MultipleBullet)
                {
                    waitings.Add(Players[i]);
                }
            }

            // delegateEvents is null here when no player used BulletDelegateIndex.
            if (singleBullet != null)
            {
                SEPDelegator.Instance.NewBullet(user, singleBullet, delegateEvents);
            }

            if (multipleBullet != null)
            {
                // Bullet i targets the i-th ally or opponent when that unit exists and its
                // Hitpoint is nonzero, otherwise null. In Raid mode with a boss present, every
                // hostile bullet targets the boss instead.
                int count = multipleBullet.GetMultipleBulletCount();
                for (int i = 0; i < count; i++)
                {
                    // With a count of 3 and two opponents where the second has 0 hitpoints,
                    // bullets 0, 1 and 2 get opponent 0, null and null.
                    SkillUser target = null;
                    
                    if (multipleBullet.Definition.MainBullet.IsOurForce)
                    {
                        List<SkillUser> users = CharActivities.GetOurForces(user);

                        if (users.Count > i && users[i].GetStatus(StatusType.Hitpoint) != 0.0f)
                        {
                            target = users[i];
                        }
                    }
                    else
                    {
                        if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Raid && CharActivities.Boss != null)
                        {
                            target = CharActivities.Boss;
                        }
                        else
                        {
                            List<SkillUser> users = CharActivities.GetOppositiveForces(user);

                            if (users.Count > i && users[i].GetStatus(StatusType.Hitpoint) != 0.0f)
                            {
                                target = users[i];
                            }
                        }
                    }
                    // SEPBullets is indexed up to GetMultipleBulletCount, so the two must agree.
                    SEPDelegator.Instance.NewBullet(user, multipleBullet.SEPBullets[i], delegateEvents, target);
                }
            }

            return true;
        }

        /// <summary>
        /// Gives each waiting player a Wait step, walking backward so RemoveAt(i) doesn't shift
        /// unvisited entries. A ready player without a delegate index is prepared and moved to
        /// _activities. A ready player with one stays waiting, and only its index is recorded for
        /// MakeDelgateGroup, which must run after this.
        /// </summary>
        public void WaitNextSkillEvent(SkillUser user)
        {
            foundDelegateIndex = -1;

            // 웨이팅 리스트 조사
            for (int i = _waitings.Count - 1; i >= 0; i--)
            {
                SEPFoundation sep = _waitings[i];
                sep.IsPassive = _isPassive;
                sep.Wait(user);
                if (sep.CanPrepare)
                {
                    if (sep.HasDelegateIndex == true)
                    {
                        // 처음으로 찾은 딜리게이트 인덱스 수행.
                        if (foundDelegateIndex == -1)
                        {
                            foundDelegateIndex = sep.Definition.DelegateIndex;
                        }
                    }
                    else
                    {
                        sep.PrepareDoing(user);

                        _activities.Add(sep);
                        if (_waitings.Count > i)
                        {
                            _waitings.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves every waiting player with foundDelegateIndex into a new active delegate group,
        /// ready or not. Those that can prepare are prepared now, and the rest keep waiting inside
        /// the group. Adds one to DelegatedCount, which the group removes when it finishes.
        /// </summary>
        public void MakeDelgateGroup(SkillUser user)
        {
            // 찾은 딜리게이트 인덱스가 없으면 패스.
            if (foundDelegateIndex == -1)
            {
                return;
            }

            DelegatedCount++;

            // 딜리게이트 그룹
            SEPDelegatorEvents delegateEvents = SEPDelegator.Instance.NewDelegate(this, false);

            for (int i = _waitings.Count - 1; i >= 0; i--)
            {
                SEPFoundation sep = _waitings[i];

                // 찾은 딜리게이트 인덱스가 하나라도 존재하면
                if (sep.Definition.DelegateIndex == foundDelegateIndex)
                {
                    delegateEvents.AddSEP(user, sep);

                    if (sep.CanPrepare == true)
                    {
                        sep.PrepareDoing(user);
                    }

                    _waitings.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Runs one Do step for each active player and drops those whose Do returns true. Backward
        /// order keeps removals from skipping entries.
        /// </summary>
        public void DoActivatedSEP(SkillUser user)
        {
            for (int i = _activities.Count - 1; i >= 0; i--)
            {
                SEPFoundation sep = _activities[i];

                if (sep.Do(user))
                {
                    _activities.RemoveAt(i);
                }
            }
        }


        /// <summary>
        /// Done when nothing is waiting or active. A skill that uses a delegator and is marked to
        /// wait for delegates also needs DelegatedCount back at 0; otherwise outstanding groups are
        /// ignored. A true result also clears the particle list.
        /// </summary>
        public bool IsSkillCompleted()
        {
            if (_waitings.Count + _activities.Count == 0)
            {
                if (IsUsingDelegator == true && IsWaitingDelegate == true)
                {
                    if (DelegatedCount == 0)
                    {
                        OnCompleted();
                        return true;
                    }
                }
                else
                {
                    OnCompleted();
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Cancels every active player and then every waiting one, then destroys the remaining
        /// particles. The lists themselves are not emptied here.
        /// </summary>
        public void StopSkill(SkillUser user)
        {
            for (int i = 0; i < _activities.Count; i++)
            {
                _activities[i].Cancel(user);
            }
            for (int i = 0; i < _waitings.Count; i++)
            {
                _waitings[i].Cancel(user);
            }

            DestroyAllLeftParticles();
        }


        //---------------------------------------------------------------------

        public static PlayingSkill Create(Skill skill)
        {
            // Builds the players and picks MainType: Animation by default, changed to Heal or
            // LureAggro by the last such player seen. The scan stops at the first player with a
            // delegate index, so later players don't affect MainType; for example, types Heal,
            // delegated, LureAggro give Heal.
            PlayingSkill playing = new PlayingSkill();
            if (playing == null)
            {
                return null;
            }

            
            playing._seplayers = skill.CreatePlayers();
            playing._definition = skill;
            playing._mainType = SkillEventType.Animation;

            for (int i = 0; i < playing._seplayers.Length; i++)
            {
                if (playing._seplayers[i].HasDelegateIndex)
                {
                    playing._bUseDelegator = true;
                    break;
                }
                if (playing._seplayers[i].Definition.Type == SkillEventType.Heal)
                {
                    playing._mainType = SkillEventType.Heal;
                }
                else if (playing._seplayers[i].Definition.Type == SkillEventType.LureAggro)
                {
                    playing._mainType = SkillEventType.LureAggro;
                }
            }

            return playing;
        }

        /// <summary>
        /// Sums positive Heal, Attack and Bullet weights, the Weight of attack, defense or
        /// critical-chance boosts, the main bullet's attack or change weight, and a LureAggro
        /// Duration. It then rounds to two decimals, so 1.234 plus 0.5 gives 1.73. Each cast relies
        /// on the definition's Type matching its class.
        /// </summary>
        public float GetDamage()
        {
            float fDamage = 0.0f;
            for (int i = 0; i < Players.Length; i++)
            {
                if (Players[i].Definition.Type == SkillEventType.Heal)
                {
                    SEDHeal data = (SEDHeal)Players[i].Definition;
                    if (data.Weight > 0.0f)
                    {
                        fDamage += data.Weight;
                    }
                }
                else if (Players[i].Definition.Type == SkillEventType.Attack)
                {
                    SEDAttack data = (SEDAttack)Players[i].Definition;
                    if (data.AttackWeight > 0.0f)
                    {
                        fDamage += data.AttackWeight;
                    }
                }
                else if (Players[i].Definition.Type == SkillEventType.Bullet)
                {
                    SEDBullet data = (SEDBullet)Players[i].Definition;
                    if (data.AttackWeight > 0.0f)
                    {
                        fDamage += data.AttackWeight;
                    }
                }
                else if (Players[i].Definition.Type == SkillEventType.ChangeStatus)
                {
                    SEDChangeStatus data = (SEDChangeStatus)Players[i].Definition;
                    if (data.ChangeType == StatusChangerType.IncreaseAttack ||
                        data.ChangeType == StatusChangerType.IncreaseDefense || 
                        data.ChangeType == StatusChangerType.IncreaseCriticalProb )
                    {
                        fDamage += data.Weight;
                    }
                }
                else if (Players[i].Definition.Type == SkillEventType.MultipleBullet)
                {
                    SEDMultipleBullet data = (SEDMultipleBullet)Players[i].Definition;
                    if (data.MainBullet.IsAttack == true)
                    {
                        fDamage += data.MainBullet.AttackWeight;
                    }
                    else if (data.MainBullet.IsChangeStatus == true)
                    {
                        fDamage += data.MainBullet.ChangeWeight;
                    }
                }
                else if (Players[i].Definition.Type == SkillEventType.LureAggro)
                {
                    SEDLureAggro data = (SEDLureAggro)Players[i].Definition;

                    fDamage += data.Duration;
                }
            }

            return (float)System.Math.Round(fDamage, 2);
        }

        /// <summary>
        /// Counts Heal, Attack and Bullet events with a positive weight; other event types never
        /// count.
        /// </summary>
        public int GetAttackCount()
        {
            int nAttackCount = 0;
            for (int i = 0; i < Players.Length; i++)
            {
                if (Players[i].Definition.Type == SkillEventType.Heal)
                {
                    SEDHeal data = (SEDHeal)Players[i].Definition;
                    if (data.Weight > 0.0f)
                    {
                        nAttackCount++;

                    }
                }
                else if (Players[i].Definition.Type == SkillEventType.Attack)
                {
                    SEDAttack data = (SEDAttack)Players[i].Definition;
                    if (data.AttackWeight > 0.0f)
                    {
                        nAttackCount++;
                    }
                }
                else if (Players[i].Definition.Type == SkillEventType.Bullet)
                {
                    SEDBullet data = (SEDBullet)Players[i].Definition;
                    if (data.AttackWeight > 0.0f)
                    {
                        nAttackCount++;
                    }
                }
            }

            return nAttackCount;
        }

        //------------------------------------------
        public float getSustainTime()
        {
            // Returns the Duration of the first Stun status change, or 1.0 if the skill has none.
            for (int i = 0; i < Players.Length; i++)
            {
                if (Players[i].Definition.Type == SkillEventType.ChangeStatus)
                {
                    SEDChangeStatus data = (SEDChangeStatus)Players[i].Definition;
                    if (data.ChangeType == StatusChangerType.Stun)
                    {
                        return data.Duration;
                    }
                }
            }

            return 1.0f;
        }

        /// <summary>
        /// True when any event is a Stun status change, which is the case where getSustainTime
        /// returns a Duration.
        /// </summary>
        public bool IsChangeState()
        {
            for (int i = 0; i < Players.Length; i++)
            {
                if (Players[i].Definition.Type == SkillEventType.ChangeStatus)
                {
                    SEDChangeStatus data = (SEDChangeStatus)Players[i].Definition;
                    if (data.ChangeType == StatusChangerType.Stun)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
