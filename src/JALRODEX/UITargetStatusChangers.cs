/*
 * Shows the current target's status effects as a row of pooled icons and queues any that don't
 * fit. Add and OnEnemyChanged place each effect in the next free slot, while _buffIconCount stays
 * under BuffIconCountLimit and the icon pool has a free entry. Otherwise the effect goes into a
 * FIFO list of NotNotifiedChanger entries, or is dropped when that pool is also empty. During
 * battle, Update and Remove take out expired or removed icons, return them to their pool, and pack
 * the remaining icons into the slot positions captured in Start. Queued effects then move up into
 * the freed slots. _activities and _buffIconCount are kept in step, and each slot index doubles as
 * the index into _covers, _peeks and _buffIconPositions.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UITargetStatusChangers : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Caps how many visible icons _buffIconCount may reach, and sizes _buffIconPositions, so
        /// _buffIconRectTransforms must not hold more than this many entries.
        /// </summary>
        private const int BuffIconCountLimit = 7;

        [SerializeField]
        private Image[] _icons;
        [SerializeField]
        private RectTransform[] _covers;
        [SerializeField]
        private RectTransform[] _peeks;
        [SerializeField]
        private RectTransform[] _buffIconRectTransforms;

        /// <summary>
        /// Capacity of the queue pool: once this many effects wait unseen, Add drops any further
        /// overflow effect.
        /// </summary>
        [SerializeField]
        private int _notNotifiedCache = 10;

        [SerializeField]
        private float _peekPositionYPivot = DefaultPeekPositionYPivot;
        [SerializeField]
        private float _peekHeight = DefaultPeekHeight;

        /// <summary>
        /// Slot anchor positions, filled once in Start from _buffIconRectTransforms and indexed by
        /// slot order.
        /// </summary>
        private Vector2[] _buffIconPositions = new Vector2[BuffIconCountLimit];

        // 버프 아이콘 배열.
        private PoolHelper<TargetStatusChangerIcon> _statusChangerIconPool;
        /// <summary>
        /// Icons currently visible, in slot order, where index i sits at _buffIconPositions[i].
        /// </summary>
        private List<TargetStatusChangerIcon> _activities;
        private PoolHelper<NotNotifiedChanger> _notNotifiedPool;
        /// <summary>
        /// Effects waiting for a free slot, oldest at index 0.
        /// </summary>
        private List<NotNotifiedChanger> _notNotifiedChangers;

        private const float DefaultPeekPositionYPivot = -27f;
        private const float DefaultPeekHeight = 20f;
        #endregion

        #region MonoBehaviour
        private void Awake()
        {
            // Turns off the GUILayout pass for this component.
            useGUILayout = false;

            Initailize();
        }

        /// <summary>
        /// Each step quits the app on failure, so later code can assume both pools and lists exist.
        /// </summary>
        private void Initailize()
        {
            _statusChangerIconPool = new PoolHelper<TargetStatusChangerIcon>();
            if (_statusChangerIconPool == null)
            {
                AppHelper.Quit("Failed: _statusChangerIconPool = new PoolHelper<TargetStatusChangerIcon>()");
                return;
            }

            // One pooled icon per entry in _icons, bound by index to the matching cover and peek,
            // so _covers and _peeks need at least _icons.Length entries.
            if (!_statusChangerIconPool.Initialize(_icons.Length))
            {
                AppHelper.Quit("Failed: _statusChangerIconPool.Initialize()");
                return;
            }

            for (int i = 0; i < _statusChangerIconPool.Pool.Count; ++i)
            {
                _statusChangerIconPool.Pool[i].Initialize(_icons[i], _covers[i], _peeks[i]);
                _statusChangerIconPool.Pool[i].SetCoverPivot(_peekPositionYPivot);
                _statusChangerIconPool.Pool[i].SetCoverHeight(_peekHeight);
            }

            _activities = new List<TargetStatusChangerIcon>(_icons.Length);
            if (_activities == null)
            {
                AppHelper.Quit("Failed: _activities = new List<TargetStatusChangerIcon>(" + _icons.Length + ")");
                return;
            }

            _notNotifiedPool = new PoolHelper<NotNotifiedChanger>();
            if (_notNotifiedPool == null)
            {
                AppHelper.Quit("Failed: _notNotifiedPool = new PoolHelper<NotNotifiedChanger>()");
                return;
            }

            if (!_notNotifiedPool.Initialize(_notNotifiedCache))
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

            HideAllIconCoverAndPeek();
        }
        /// <summary>
        /// Runs after Awake, so the pools exist, and reads slot positions before any icon has been
        /// moved.
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < _icons.Length; ++i)
            {
                _icons[i].gameObject.SetActive(false);
            }
            InitializeIconPosition();
        }
        private void Update()
        {
            // Icons only count down during the Battle state, and otherwise stay frozen.
            if (BattleManager.Instance.State == BattleState.Battle)
            {
                bool rearrange = false;
                bool needSpawn = false;
                // Walks backwards so RemoveAt(i) doesn't shift entries that have not been visited
                // yet.
                for (int i = _activities.Count - 1; 0 <= i; --i)
                {
                    TargetStatusChangerIcon icon = _activities[i];
                    // A true result means the icon is finished, and the icon is released here.
                    if (icon.Update())
                    {
                        // Spawning is asked for only when the row was completely full before this
                        // removal, since only then can effects have been queued for lack of an
                        // icon.
                        if (_activities.Count == _icons.Length)
                        {
                            needSpawn = true;
                        }
                        DecreaseIconCountbyType(_activities[i].Type);
                        _activities.RemoveAt(i);
                        _statusChangerIconPool.Return(icon);

                        rearrange = true;
                    }
                }

                if (rearrange)
                {
                    // Runs once after all removals so the survivors close the gaps in a single
                    // pass.
                    RearrangeIcons();
                }

                if (needSpawn)
                {
                    // Fills freed slots one queued effect at a time, and stops at the icon count
                    // or the buff limit; AddStatusChangerIconFromInvisibleList returns early once
                    // the queue is empty.
                    for (int n = _activities.Count; n < _icons.Length && _buffIconCount < BuffIconCountLimit; n++)
                    {
                        AddStatusChangerIconFromInvisibleList();
                    }
                }

                // Queued effects tick too, so one that runs out while hidden leaves the queue
                // without ever being shown.
                for (int i = _notNotifiedChangers.Count - 1; 0 <= i; --i)
                {
                    NotNotifiedChanger changer = _notNotifiedChangers[i];
                    if (changer.Update())
                    {
                        _notNotifiedChangers.RemoveAt(i);
                        _notNotifiedPool.Return(changer);
                    }
                }
            }
        }

        /// <summary>
        /// Each re-enable hides all covers and peeks and puts peeks back at the pivot Y.
        /// </summary>
        private void OnEnable()
        {
            ResetIconCoverAndPeek();
        }
        /// <summary>
        /// Releases the pooled icons first, then the icons still active, then the queue pool and
        /// list; null checks keep a partly failed Initailize from throwing here.
        /// </summary>
        private void OnDestroy()
        {
            if (_statusChangerIconPool != null)
            {
                for (int i = 0; i < _statusChangerIconPool.Pool.Count; ++i )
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
        #endregion
        
        /// <summary>
        /// Places a new effect in slot _buffIconCount if the limit allows and the icon pool has one
        /// free, otherwise queues it, and drops it when the queue pool is empty.
        /// </summary>
        public void Add(StatusChangerType type, float leftTime, bool isPersistent)
        {
            // 남는 아이콘 있으면 아이콘 넣고 없으면 리스트에 넣어둔다.
            bool isMoreVisibleIcon = false;
            if (_buffIconCount < BuffIconCountLimit)
            {
                isMoreVisibleIcon = true;
            }

            TargetStatusChangerIcon icon = isMoreVisibleIcon ? _statusChangerIconPool.Get() : null;
            if (icon == null)
            {
                NotNotifiedChanger notNotified = _notNotifiedPool.Get();
                if (notNotified != null)
                {
                    notNotified.Set(type, leftTime, isPersistent);
                    _notNotifiedChangers.Add(notNotified);
                }
            }
            else
            {
                Vector2 pos = GetStatusIconPosition(type);

                // The slot index chooses both the cover and peek objects and, through
                // GetStatusIconPosition, the position; for example with three icons showing, the
                // new one uses index 3.
                icon.SetCoverAndPeekPosition(_covers[_buffIconCount], _peeks[_buffIconCount]);
                icon.Set(type, leftTime, isPersistent, _activities.Count, pos, false);
                IncreaseIconCountbyType(type);

                _activities.Add(icon);
            }
        }
        /// <summary>
        /// Removes one entry of the given type, searching visible icons from the newest first and
        /// then the queue from its newest entry.
        /// </summary>
        public void Remove(StatusChangerType type)
        {
            if (_activities == null)
            {
                return;
            }

            bool bFoundInActivities = false;
            for (int i = _activities.Count - 1; 0 <= i; --i)
            {
                TargetStatusChangerIcon icon = _activities[i];
                if (icon.Type == type)
                {
                    icon.OnRemoved();
                    _activities.RemoveAt(i);
                    _statusChangerIconPool.Return(icon);

                    bFoundInActivities = true;
                    DecreaseIconCountbyType(type);
                    // Stops at the first match, so duplicates of one type need one call each.
                    break;
                }
            }

            // When a visible icon is removed, the oldest queued effect moves into the freed slot.
            if (!bFoundInActivities)
            {
                if (_notNotifiedChangers == null)
                {
                    return;
                }
                for (int i = _notNotifiedChangers.Count - 1; 0 <= i; --i)
                {
                    NotNotifiedChanger notNotified = _notNotifiedChangers[i];
                    if (notNotified.Type == type)
                    {
                        _notNotifiedChangers.RemoveAt(i);
                        _notNotifiedPool.Return(notNotified);
                        break;
                    }
                }
            }
            else
            {
                RearrangeIcons();
                AddStatusChangerIconFromInvisibleList();
            }
        }

        /// <summary>
        /// Clears everything shown or queued for the old target and rebuilds from the new target's
        /// active effects in their list order, so the first ones fill the visible slots and the
        /// rest queue.
        /// </summary>
        public void OnEnemyChanged(SkillUser enemy)
        {
            if (_activities != null)
            {
                for (int i = 0; i < _activities.Count; i++)
                {
                    _activities[i].OnRemoved();
                    _statusChangerIconPool.Return(_activities[i]);
                }
                _activities.Clear();
                ResetIconCount();

                for (int i = 0; i < _notNotifiedChangers.Count; i++)
                {
                    _notNotifiedPool.Return(_notNotifiedChangers[i]);
                }
                _notNotifiedChangers.Clear();

                if (enemy != null)
                {
                    List<StatusChanger> changers = enemy.ActiveStatusChangers;
                    for (int i = 0; i < changers.Count; ++i)
                    {
                        StatusChanger sc = changers[i];
                        Add(sc.Type, sc.LeftTime, sc.IsPersistent);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the oldest queued effect into the next slot, and does nothing if the queue is
        /// empty or no pooled icon is free.
        /// </summary>
        private void AddStatusChangerIconFromInvisibleList()
        {
            if (_notNotifiedChangers.Count <= 0)
            {
                return;
            }

            TargetStatusChangerIcon icon = _statusChangerIconPool.Get();
            if (icon != null)
            {
                NotNotifiedChanger notNotified = _notNotifiedChangers[0];
                Vector2 pos = GetStatusIconPosition(notNotified.Type);
                icon.SetCoverAndPeekPosition(_covers[_buffIconCount], _peeks[_buffIconCount]);
                icon.Set(notNotified.Type, notNotified.LeftTime, notNotified.IsPersistent, _activities.Count, pos, false);
                IncreaseIconCountbyType(notNotified.Type);
                _activities.Add(icon);

                _notNotifiedChangers.RemoveAt(0);
                // The queued entry goes back to its pool only after its values have been copied
                // onto the icon.
                _notNotifiedPool.Return(notNotified);
            }
        }

        private void ShowCover(int index)
        {
            _covers[index].gameObject.SetActive(true);
        }
        private void HideCover(int index)
        {
            _covers[index].gameObject.SetActive(false);
        }
        private void ShowPeek(int index)
        {
            _peeks[index].gameObject.SetActive(true);
        }
        private void HidePeek(int index)
        {
            _peeks[index].gameObject.SetActive(false);
        }
        private void HideAllIconCoverAndPeek()
        {
            for (int i = 0; i < _icons.Length; ++i)
            {
                HideCover(i);
                HidePeek(i);
            }
        }

        /// <summary>
        /// Copies each slot's anchoredPosition into the cache used by GetStatusIconPosition and
        /// RearrangeIcons.
        /// </summary>
        private void InitializeIconPosition()
        {
            for (int i = 0; i < _buffIconRectTransforms.Length; ++i)
            {
                _buffIconPositions[i] = _buffIconRectTransforms[i].anchoredPosition;
            }
        }
        private void ResetIconCoverAndPeek()
        {
            float positionYPivot = _peekPositionYPivot;
            for (int i = 0; i < _icons.Length; ++i)
            {
                HideCover(i);
                HidePeek(i);
                Vector2 v = _peeks[i].anchoredPosition;
                _peeks[i].anchoredPosition = new Vector2(v.x, positionYPivot);
            }
        }
        /// <summary>
        /// Assigns the visible icons to slots 0..Count-1 in list order, which closes any gap left
        /// by a removal.
        /// </summary>
        private void RearrangeIcons()
        {
            ResetIconCoverAndPeek();

            int positionIndex = 0;
            for (int i = 0; i < _activities.Count; ++i)
            {
                Vector2 targetPosition = _buffIconPositions[positionIndex++];
                _activities[i].SetPosition(i, targetPosition);
            }
        }

        /// <summary>
        /// The type argument is not read: the result is always the position of the next free slot.
        /// </summary>
        public Vector2 GetStatusIconPosition(StatusChangerType type)
        {
            return _buffIconPositions[_buffIconCount];
        }

        #region IconCountbyType
        /// <summary>
        /// Number of occupied visible slots, kept equal to _activities.Count by each add and
        /// remove, whatever the effect type.
        /// </summary>
        private int _buffIconCount;

        private void ResetIconCount()
        {
            _buffIconCount = 0;
        }
        public void IncreaseIconCountbyType(StatusChangerType type)
        {
            _buffIconCount++;
        }
        public void DecreaseIconCountbyType(StatusChangerType type)
        {
            _buffIconCount--;
        }
        #endregion
    }
}
