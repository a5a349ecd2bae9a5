/*
 * Shows an enemy's status effects as up to BuffIconCountLimit icons in fixed slots, each with a
 * cover and a peek that show the remaining time. Add places a new effect in the next free slot
 * using the icon pool, or queues it as a NotNotifiedChanger when the slots or pooled icons run
 * out. Removal through Remove or expiry in Update frees a slot, repacks the remaining icons from
 * slot 0 and promotes the oldest queued effect. _buffIconCount is the number of shown icons and
 * picks the slot a new icon takes, so every show and every removal adjusts it. Add does nothing
 * before Initialize, and Update depends on the lists Initialize creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
    public class EnemyStatusChangers : MonoBehaviour
    {
        /// <summary>
        /// The position arrays have this length, so the inspector may hold at most ten icons;
        /// _buffIconRectTransforms, _covers and _peeks are indexed by the same slot numbers as
        /// _icons.
        /// </summary>
        private const int BuffIconCountLimit = 10;

        [SerializeField]
        private GameObject[] _icons;

        /// <summary>
        /// Size of the pool for queued changers; once all are in use, Add drops any further
        /// overflow effects.
        /// </summary>
        [SerializeField]
        int _notNotifiedCache = 10;
        
        [SerializeField]
        private Transform[] _buffIconRectTransforms;

        [SerializeField]
        private Vector3 _positionOffset;

        [SerializeField]
        private Transform[] _covers;

        [SerializeField]
        private Transform[] _peeks;

        [SerializeField]
        private float _peekFirstPositionYPivot = -0.092f;

        [SerializeField]
        private float _peekSecondPositionYPivot;

        [SerializeField]
        private float _peekHeight = 20;

        [SerializeField]
        private float _peekPositonYPivot = -20;

        /// <summary>
        /// _buffIconPositions holds each slot's local position, captured from
        /// _buffIconRectTransforms during Initialize.
        /// </summary>
        private Vector3[] _iconPositions = new Vector3[BuffIconCountLimit];
        private Vector3[] _buffIconPositions = new Vector3[BuffIconCountLimit];

        private PoolHelper<EnemyStatusChangerIcon> _statusChangerIconPool;

        private List<EnemyStatusChangerIcon> _activities;

        private PoolHelper<NotNotifiedChanger> _notNotifiedPool;
        /// <summary>
        /// First-in, first-out queue of effects waiting for a slot; entry 0 is promoted first.
        /// </summary>
        private List<NotNotifiedChanger> _notNotifiedChangers;

        private int _buffIconCount;

        private Transform _transform;

        #region [Unity]
        void Awake()
        {
            useGUILayout = false;
            _transform = GetComponent<Transform>();
        }
        
        void Start()
        {
            for (int i = 0; i < _icons.Length; i++)
            {
                _icons[i].gameObject.SetActive(false);
                _buffIconRectTransforms[i].gameObject.SetActive(false);

                _iconPositions[i] = _icons[i].GetComponent<Transform>().localPosition;
            }
        }

        void Update()
        {
            // Nothing here is ticked outside the Battle state.
            if (BattleManager.Instance.State == BattleState.Battle)
            {
                bool isFullStatus = false;
                bool isStatusRemoved = false;
                
                // Walks backwards so that RemoveAt does not skip the next entry.
                for (int i = _activities.Count - 1; i >= 0; i--)
                {
                    EnemyStatusChangerIcon icon = _activities[i];

                    bool isRemoved = icon.Update();

                    if (isRemoved)
                    {
                        // The count is checked before removal: only a list that was full this
                        // frame pulls entries from the hidden queue.
                        if (_activities.Count == _icons.Length)
                        {
                            isFullStatus = true;
                        }
                        DecreaseIconCountbyType(_activities[i].Type);

                        _activities.RemoveAt(i);
                        _statusChangerIconPool.Return(icon);
                        isStatusRemoved = true;
                    }
                }
                if (isStatusRemoved)
                {
                    // Repacking runs once after all of the frame's removals, not once per removal.
                    RearrangeIcons();
                }
                
                if (isFullStatus)
                {
                    // Queued changers are promoted until the freed slots are filled or the queue
                    // is empty.
                    for (int n = _activities.Count; n < _icons.Length; n++)
                    {
                        AddStatusChangerIconFromInvisibleList();
                    }
                }

                // Queued changers keep counting down while hidden, so a promoted effect keeps its
                // remaining time, and expired ones are dropped without ever being shown.
                for (int i = _notNotifiedChangers.Count - 1; i >= 0; i--)
                {
                    NotNotifiedChanger changer = _notNotifiedChangers[i];
                    bool isRemoved = changer.Update();

                    if (isRemoved)
                    {
                        _notNotifiedChangers.RemoveAt(i);
                        _notNotifiedPool.Return(changer);
                    }
                }
            }
        }

        #endregion

        #region [Public]

        public void Initialize()
        {
            // Slot positions are recorded first because Add and promotion read them.
            CreateEmptyStatusIcon();

            // icons pool 을 생성한다.
            _statusChangerIconPool = new PoolHelper<EnemyStatusChangerIcon>();
            if (_statusChangerIconPool == null)
            {
                AppHelper.Quit("Failed: _statusChangerIconPool = new PoolHelper<StatusChangerIcon>()");
                return;
            }

            if (_statusChangerIconPool.Initialize(_icons.Length) == false)
            {
                AppHelper.Quit();
                return;
            }

            for (int i = 0; i < _statusChangerIconPool.Pool.Count; ++i)
            {
                // Pool entry i starts bound to icon, cover and peek i; RearrangeIcons and Add
                // later rebind the cover and peek by slot.
                _statusChangerIconPool.Pool[i].Initialize(_icons[i], _covers[i], _peeks[i]);
				_statusChangerIconPool.Pool[i].SetPeekHeight(_peekHeight);
            }

            // activities 데이터 리스트를 생성한다.
            _activities = new List<EnemyStatusChangerIcon>(_icons.Length);
            if (_activities == null)
            {
                AppHelper.Quit("Failed: _activities = new List<StatusChangerIcon>(" + _icons.Length + ")");
                return;
            }


            _notNotifiedPool = new PoolHelper<NotNotifiedChanger>();
            if (_notNotifiedPool == null)
            {
                AppHelper.Quit("Failed: _notNotifiedPool = new PoolHelper<NotNotifiedChanger>()");
                return;
            }

            if (_notNotifiedPool.Initialize(_notNotifiedCache) == false)
            {
                AppHelper.Quit();
                return;
            }


            _notNotifiedChangers = new List<NotNotifiedChanger>();
            if (_notNotifiedChangers == null)
            {
                AppHelper.Quit("Failed: _notNotifiedChangers = new List<NotNotifiedChanger>()");
                return;
            }

            // Covers and peeks stay hidden until an icon's Update or RearrangeIcons shows them.
            HideAllIconCoverAndPeek();
        }

        public void ApplyPositionOffset()
        {
            // Adds to the current position, so each call shifts the panel again.
            _transform.localPosition += _positionOffset;
        }
        void CreateEmptyStatusIcon()
        {
            InitializeIconPosition();
        }
        void InitializeIconPosition()
        {
            for (int i = 0; i < _buffIconRectTransforms.Length; i++)
            {
                _buffIconPositions[i] = _buffIconRectTransforms[i].localPosition;
            }
        }
        private void AddStatusChangerIconFromInvisibleList()
        {
            // Does nothing when the queue is empty, and leaves the changer queued when the icon
            // pool has no free icon.
            if (_notNotifiedChangers.Count > 0)
            {
                EnemyStatusChangerIcon icon = _statusChangerIconPool.Get();
                if (icon != null)
                {
                    NotNotifiedChanger changer = _notNotifiedChangers[0];
                    Vector2 pos = GetStatusIconPosition(changer.Type);

                    // Takes the slot at _buffIconCount, the same slot GetStatusIconPosition
                    // returned, before IncreaseIconCountbyType moves the count on.
                    icon.SetCoverAndPeekPosition(_covers[_buffIconCount], _peeks[_buffIconCount]);
                    icon.Set(changer.Type, changer.LeftTime, changer.IsPersistent, _activities.Count, pos, true);
                    IncreaseIconCountbyType(changer.Type);
                    _activities.Add(icon);

                    // The changer goes back to its pool only after its data has been copied into
                    // the icon.
                    _notNotifiedChangers.RemoveAt(0);
                    _notNotifiedPool.Return(changer);
                }
            }
        }

		void ShowCover(int index)
		{
			_covers[index].gameObject.SetActive(true);
		}
		void HideCover(int index)
		{
			_covers[index].gameObject.SetActive(false);
		}
		void ShowPeek(int index)
		{
			_peeks[index].gameObject.SetActive(true);
		}

		void HidePeek(int index)
		{
			_peeks[index].gameObject.SetActive(false);
		}


        void HideAllIconCoverAndPeek()
        {
            for(int i = 0; i < _icons.Length; i ++)
            {
                HideCover(i);
                HidePeek(i);
            }
        }

        void ResetIconCoverAndPeek()
        {
			float fPeekPositionYPivot = _peekPositonYPivot;

            for (int i = 0; i < _icons.Length; i++)
            {
                HideCover(i);
                HidePeek(i);

				// Each peek's local y is reset to _peekHeight while hidden; the icon's next Update
				// recomputes it.
				Vector3 result = _peeks[i].localPosition;
				result.y = _peekHeight;

				_peeks[i].localPosition = result;
            }
        }
        void RearrangeIcons()
        {
            // Hides every cover and peek first, so slots freed by a removal stay hidden.
            ResetIconCoverAndPeek();

			int nIndex = 0;
            // Icon i takes slot i in list order; because SetPosition ignores an unchanged index,
            // only icons whose index shifted are moved.
            for (int i = 0; i < _activities.Count; i++)
            {
                Vector2 pos = this._buffIconPositions[nIndex];
                _activities[i].SetPosition(i, pos);

				ShowCover(nIndex);
				ShowPeek(nIndex);

				// Rebinding points the icon's fill and peek updates at this slot's cover and peek.
				_activities[i].SetCoverAndPeekPosition(_covers[nIndex], _peeks[nIndex]);

				nIndex++;
            }
        }

        void OnDestroy()
        {
            

            // Pool entries are released before the pools and lists; the null checks cover a
            // component destroyed before Initialize ran.
            if (_statusChangerIconPool != null)
            {
                for (int i = 0; i < _statusChangerIconPool.Pool.Count; ++i)
                {
                    _statusChangerIconPool.Pool[i].OnDestroy();
                }
                _statusChangerIconPool.OnDestroy();
                _statusChangerIconPool = null;
            }
            if (_activities != null)
            {
                for (int i = 0; i < _activities.Count; ++i)
                {
                    _activities[i].OnDestroy();
                }
                _activities.Clear();
                _activities = null;
            }


            if (_notNotifiedPool != null)
            {
                _notNotifiedPool.OnDestroy();
                _notNotifiedPool = null;
            }

            if (_notNotifiedChangers != null)
            {
                _notNotifiedChangers.Clear();
                _notNotifiedChangers = null;
            }
        }

        public void Add(StatusChangerType type, float leftTime, bool isPersistent)
        {

            if (_statusChangerIconPool == null)
            {
                return;
            }

            bool isShowIcon = false;
            // Icons are shown only while fewer than ten are on screen; past that, or when the icon
            // pool is empty, the effect is queued instead.
            if(_buffIconCount < BuffIconCountLimit)
            {
                isShowIcon = true;
            }

            EnemyStatusChangerIcon icon = isShowIcon ? _statusChangerIconPool.Get() : null;
            if (icon == null)
            {
                NotNotifiedChanger changer = _notNotifiedPool.Get();
                if (changer != null)
                {
                    changer.Set(type, leftTime, isPersistent);
                    _notNotifiedChangers.Add(changer);
                }
            }
            else
            {
                Vector2 pos = GetStatusIconPosition(type);

                // The new icon takes slot _buffIconCount for its cover, peek and position, and
                // takes the list index as its position index.
                icon.SetCoverAndPeekPosition(_covers[_buffIconCount], _peeks[_buffIconCount]);
                icon.Set(type, leftTime, isPersistent, _activities.Count, pos, true);
				IncreaseIconCountbyType(type);
                _activities.Add(icon);
            }
        }

        public void Remove(StatusChangerType type)
        {
            bool removed = false;

            // Only the newest matching icon is removed, even when several share the type.
            for (int i = _activities.Count - 1; i >= 0; i--)
            {
                EnemyStatusChangerIcon icon = _activities[i];
                if (icon.Type == type)
                {
                    icon.OnRemoved();
                    _activities.RemoveAt(i);
                    _statusChangerIconPool.Return(icon);
                    removed = true;
                    DecreaseIconCountbyType(type);
                    break;
                }
            }
            // Falls back to the queue only when no shown icon matched, and again drops just the
            // newest matching changer.
            if (!removed)
            {
                for (int i = _notNotifiedChangers.Count - 1; i >= 0; i--)
                {
                    NotNotifiedChanger changer = _notNotifiedChangers[i];
                    if (changer.Type == type)
                    {
                        _notNotifiedChangers.RemoveAt(i);
                        _notNotifiedPool.Return(changer);
                        break;
                    }
                }
            }
            else
            {
                // Unlike expiry in Update, a manual removal promotes one queued effect whether or
                // not all slots were full.
                RearrangeIcons();
                AddStatusChangerIconFromInvisibleList();
            }
        }

        public Vector3 GetStatusIconPosition(StatusChangerType type)
        {
            // The type is not used: the position depends only on how many icons are shown, so with
            // three shown it returns slot 3's position.
            return _buffIconPositions[_buffIconCount];
        }

        public void IncreaseIconCountbyType(StatusChangerType type)
        {
                // Counts every type alike; the type argument does not affect the count.
                _buffIconCount ++;
        }
        public void DecreaseIconCountbyType(StatusChangerType type)
        {
                _buffIconCount --;
        }
        #endregion
    }
}
