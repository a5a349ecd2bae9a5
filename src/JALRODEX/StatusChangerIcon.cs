/*
 * Shows timed status effects as icons in a fixed row of slots during battle. Each icon has a cover
 * image whose fill, and a peek marker whose height, follow the effect's remaining time.
 * UIPlayerStatusChangers owns two pools: StatusChangerIcon objects bound one-to-one to the
 * serialized icon, cover and peek arrays, and NotNotifiedChanger records for effects that cannot
 * be shown yet. Add fills the slot indexed by _buffIconCount or queues the effect. Update, only in
 * the Battle state, ticks icons and queued records, releases expired ones, compacts the row and
 * promotes queued effects. Initialize must run before Add or Update, since both use the pools and
 * lists it creates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace JALRODEX
{
    /// <summary>
    /// One displayable effect: an icon image plus a cover and peek that can be re-pointed to
    /// another slot when the row is rearranged. It counts down its own timer and reports expiry to
    /// its owner through Update.
    /// </summary>
    public class StatusChangerIcon
    {
        protected Image _image;
        protected RectTransform _transform;

        protected RectTransform _coverTransform;
        protected Image         _cover;

        protected RectTransform _peekTransform;

        protected StatusChangerType _type;
        public StatusChangerType Type { get { return _type; } }

        private bool  _isPersistent;
        private Timer _normalTimer = new Timer();

        /// <summary>
        /// Slot index the icon was last placed at; it is -1 until the first SetPosition, so that
        /// first call always moves the icon.
        /// </summary>
        protected int _posIndex = -1;

        //Pvp
        private float _coverPositionYPivot;
        /// <summary>
        /// Base y and full travel height of the peek marker, set per game mode by the owner;
        /// UpdatePeek places the peek at pivot + height × the timer's InverseRatio.
        /// </summary>
        private float _coverHeight;

        /// <summary>
        /// The cover must carry an Image, because UpdateCover drives that Image's fillAmount.
        /// </summary>
        public void Initialize(Image image, RectTransform coverTransform, RectTransform peekTransform)
        {
            _image      = image;
            _transform  = _image.GetComponent<RectTransform>();

            _coverTransform = coverTransform;
            _peekTransform  = peekTransform;

            _cover = _coverTransform.GetComponent<Image>();
        }

        /// <summary>
        /// Re-arms a pooled icon for a new effect: sprite from StatusChangerCenter by type, slot
        /// position, timer and time-over callback, then shows the icon. A persistent effect hides
        /// its cover and peek at once, since it shows no countdown. The isSmallIcon argument does
        /// not affect the result.
        /// </summary>
        public void Set(StatusChangerType type, float leftTime, bool isPersistent, int posIndex, Vector2 pos, bool isSmallIcon)
        {
            _type = type;
            _image.sprite = StatusChangerCenter.Instance.GetSmallIcon(type);
            
            SetPosition(posIndex,pos);

            _isPersistent = isPersistent;
            _normalTimer.SetTimer(leftTime);
            _normalTimer.SetTimeOverAction(this, OnNormalTimeOver);

            _transform.gameObject.SetActive(true);
            if(_isPersistent)
            {
                HideCoverAndPeek();
            }
        }

        /// <summary>
        /// Called every frame by the owner. Returns true once a non-persistent timer has run out,
        /// so the owner can release the icon. Persistent icons skip the timer and always return
        /// false, so they only leave through Remove.
        /// </summary>
        public bool Update()
        {
            if(_isPersistent)
            {
                // Only the cover and peek are hidden; the icon itself stays shown.
                HideCoverAndPeek();
                return false;
            }
            else
            {
                // Besides the cover and peek, ShowCoverAndPeek also activates the icon's own
                // object.
                ShowCoverAndPeek();
            }

            // The timer is advanced before the cover and peek read its ratio, so both show this
            // frame's remaining time.
            _normalTimer.Update();                    
            UpdateCover();
            UpdatePeek();

            return _normalTimer.LeftTime <= 0.0f;
        }

        private void ShowCoverAndPeek()
        {
            _transform.gameObject.SetActive(true);
            _coverTransform.gameObject.SetActive(true);
            _peekTransform.gameObject.SetActive(true);
        }
        private void HideCoverAndPeek()
        {
            _coverTransform.gameObject.SetActive(false);
            _peekTransform.gameObject.SetActive(false);
        }
        private void UpdateCover()
        {
            _cover.fillAmount = _normalTimer.InverseRatio;
        }
        /// <summary>
        /// Example with the normal pivot -20 and height 20: an InverseRatio of 0.5 gives y = -20 +
        /// 20 × 0.5 = -10. With the PvP pair it gives -66 + 12 × 0.5 = -60. Only y changes; the
        /// peek keeps its x.
        /// </summary>
        private void UpdatePeek()
        {
            float coverPivot    = GetCoverPivot();
            float coverHeight   = GetCoverHeight();

            float InverseRatio  = _normalTimer.InverseRatio;

            coverHeight *= InverseRatio;

            float peekPositionYPivot    = coverPivot+coverHeight;
            Vector2 pos                 = _peekTransform.anchoredPosition;
                    pos.y               = peekPositionYPivot;

            _peekTransform.anchoredPosition = pos;
        }

        /// <summary>
        /// Registered in Set as the timer's time-over callback. It only hides the icon and its
        /// cover and peek; taking the icon out of the list is left to the owner's Update.
        /// </summary>
        private void OnNormalTimeOver(object sender)
        {
            OnRemoved();
        }
        public void OnRemoved()
        {
            _transform.gameObject.SetActive(false);
            HideCoverAndPeek();
        }
        /// <summary>
        /// Clears the image's sprite and the image and transform references; the cover and peek
        /// references stay set.
        /// </summary>
        public void OnDestroy()
        {
            if (_image != null)
            {
                _image.sprite = null;
                _image = null;
            }

            _transform = null;
        }
        
        /// <summary>
        /// Moves the icon only when the slot index changes, so an icon that RearrangeIcons leaves
        /// at the same index is not moved again.
        /// </summary>
        public virtual void SetPosition(int posIndex, Vector2 pos)
        {
            if(_posIndex != posIndex)
            {
                _transform.anchoredPosition = pos;
                _posIndex                   = posIndex;
            }
        }
        //Pvp
        public float GetCoverPivot()
        {
            return _coverPositionYPivot;
        }
        public float GetCoverHeight()
        {
            return _coverHeight;
        }
        public void SetCoverPivot(float coverPositionYPivot)
        {
            _coverPositionYPivot = coverPositionYPivot;
        }
        public void SetCoverHeight(float coverHeight)
        {
            _coverHeight = coverHeight;
        }
        /// <summary>
        /// Re-points the icon at another slot's cover and peek. This happens when an icon is placed
        /// and when RearrangeIcons shifts it, so its countdown is drawn in the slot it now
        /// occupies.
        /// </summary>
        public void SetCoverAndPeekPosition(RectTransform coverTransform, RectTransform peekTransform)
        {
            _coverTransform = coverTransform;
            _cover          = _coverTransform.GetComponent<Image>();
            _peekTransform  = peekTransform;           
        }
    }

    /// <summary>
    /// Queued record of an effect that has no visible slot. It keeps counting down with
    /// Time.deltaTime, so a promoted icon starts with the time actually left.
    /// </summary>
    public class NotNotifiedChanger
    {
        private StatusChangerType   _type;
        public StatusChangerType Type { get { return _type; } }

        private float _leftTime;
        public float LeftTime { get { return _leftTime; } }

        public bool IsPersistent { get; set; }

        public void Set(StatusChangerType type, float leftTime, bool isPersistent)
        {
            _type = type;
            _leftTime = leftTime;
            IsPersistent = isPersistent;
        }

        /// <summary>
        /// Persistent records keep lowering LeftTime but never report expiry, so they wait in the
        /// queue until they are promoted or removed.
        /// </summary>
        public bool Update()
        {
            _leftTime -= Time.deltaTime;

            return !IsPersistent && _leftTime <= 0.0f;
        }
    }

    public class UIPlayerStatusChangers : MonoBehaviour
    {
        [SerializeField]
        private Image[] _icons;
        [SerializeField]
        private RectTransform[] _covers;
        [SerializeField]
        private RectTransform[] _peeks;

        private PoolHelper<StatusChangerIcon>   _statusChangerIconPool;
        /// <summary>
        /// Shown icons in slot order; after RearrangeIcons, entry k sits at _buffIconPositions[k]
        /// and uses cover k and peek k.
        /// </summary>
        private List<StatusChangerIcon>         _activities;

        [SerializeField]
        private int _notNotifiedCache = 10;
        private PoolHelper<NotNotifiedChanger> _notNotifiedPool;
        /// <summary>
        /// First-in, first-out queue of waiting effects; promotion always takes entry 0.
        /// </summary>
        private List<NotNotifiedChanger> _notNotifiedChangers;

        //버프아이콘 위치 저장용 
        [SerializeField]
        private RectTransform[] _buffIconRectTransforms = null;
        /// <summary>
        /// Add and the promotion loop in Update only place a new icon while _buffIconCount is below
        /// this limit.
        /// </summary>
        private const int BuffIconCountLimit = 7;

        /// <summary>
        /// Sized one past the limit. Start writes one entry per _icons element, so _icons may hold
        /// at most 8 images.
        /// </summary>
        private Vector2[] _iconPositions        = new Vector2[BuffIconCountLimit+1];
        /// <summary>
        /// Slot positions copied from _buffIconRectTransforms, which may hold at most 7 entries.
        /// </summary>
        private Vector2[] _buffIconPositions    = new Vector2[BuffIconCountLimit];

        /// <summary>
        /// Number of icons shown, and also the index of the next free slot. Placement takes
        /// position, cover and peek from this index before incrementing it, so it stays equal to
        /// _activities.Count.
        /// </summary>
        private int _buffIconCount = 0;

        /// <summary>
        /// Serialized peek pivot and height for normal and PvP play; Initialize picks one pair by
        /// game mode and gives it to every pooled icon.
        /// </summary>
        [SerializeField]
        private float _peekPositionYPivot = -20.0f;
        [SerializeField]
        private float _peekPositionYPivotInPvP = -66.0f;
        private const float DefaultPeekPositionYPivot   = -20.0f;
        private const float DefaultPeekPositionYPivotInPvP = -66.0f;

        [SerializeField]
        private float _peekHeight = 20.0f;
        [SerializeField]
        private float _peekHeightInPvP = 12.0f;
        private const float DefaultPeekHeight = 20.0f;
        private const float DefaultPeekHeightInPvP = 12.0f;

        /// <summary>
        /// Turns off Unity's OnGUI layout pass for this component.
        /// </summary>
        void Awake()
        {
            useGUILayout = false;
        }

        // Use this for initialization
        void Start()
        {
            // Hides every icon until an effect is added and records each icon's starting anchored
            // position.
            for (int i = 0; i < _icons.Length; ++i)
            {
                _icons[i].gameObject.SetActive(false);

                _iconPositions[i] = _icons[i].GetComponent<RectTransform>().anchoredPosition;
            }
            

        }

        // Update is called once per frame
        void Update()
        {
            // Timers only advance in the Battle state, so outside it both shown and queued effects
            // pause.
            if (BattleManager.Instance.State == BattleState.Battle)
            {

                bool shouldInvokeMove = false;
                bool toggle = false;
                // Walks backwards so RemoveAt does not shift entries that are still to be visited.
                for (int index = _activities.Count - 1; index >= 0; --index)
                {
                    StatusChangerIcon icon = _activities[index];
                    if (icon.Update())
                    {
                        // Promotion from the queue is only tried when the list held _icons.Length
                        // icons at the moment an icon expired.
                        if (_activities.Count == _icons.Length)
                            shouldInvokeMove = true;

                        // The count is lowered before the list shrinks, which keeps _buffIconCount
                        // equal to _activities.Count.
                        DecreaseIconCountbyType(_activities[index].Type);

                        _activities.RemoveAt(index);
                        _statusChangerIconPool.Return(icon);

                        toggle = true;
                    }
                }
                if (toggle)
                {
                    // A single compaction after all removals moves the remaining icons into slots
                    // 0..n-1 in list order.
                    RearrangeIcons();
                }

                if (shouldInvokeMove)
                {
                    // Tries one promotion per free pool icon until the limit is reached; once the
                    // queue is empty, each call does nothing.
                    for (int n = _activities.Count; n < _icons.Length && _buffIconCount < BuffIconCountLimit; n++)
                    {
                        AddStatusChangerIconFromInvisibleList();
                    }
                }

                // 가시화 되지 않은 아이템들을 처리한다.
                for (int index = _notNotifiedChangers.Count - 1; index >= 0; --index)
                {
                    // Queued effects tick down too; expired non-persistent ones are dropped
                    // without ever being shown.
                    NotNotifiedChanger changer = _notNotifiedChangers[index];
                    if (changer.Update())
                    {
                        _notNotifiedChangers.RemoveAt(index);
                        _notNotifiedPool.Return(changer);
                    }
                }
            }
        }

        /// <summary>
        /// Creates both pools and both lists, and binds pooled icon i to _icons[i], _covers[i] and
        /// _peeks[i], so _covers and _peeks need at least _icons.Length entries. Any failure calls
        /// AppHelper.Quit and returns early.
        /// </summary>
        public void Initialize()
        {
            InitializeIconPosition();

            _statusChangerIconPool = new PoolHelper<StatusChangerIcon>();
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
            //Pvp            
            float newPeekPositionYPivot;            
            float newPeekHeight;
            
            // PvP uses its own peek pivot and height; every other mode uses the normal pair.
            GamePlayMode gamePlayMode = Sharing.GetCurrentGamePlayMode();
            switch (gamePlayMode)
            {
                case GamePlayMode.PvP:
                    {
                        newPeekPositionYPivot = _peekPositionYPivotInPvP;
                        newPeekHeight = _peekHeightInPvP;
                        break;
                    }
                default:
                    {
                        newPeekPositionYPivot = _peekPositionYPivot;
                        newPeekHeight = _peekHeight;
                        break;
                    }
            }
            //Pvp
            for (int i = 0; i < _statusChangerIconPool.Pool.Count; ++i)
            {
                _statusChangerIconPool.Pool[i].Initialize(_icons[i], _covers[i], _peeks[i]);
                //Pvp
                _statusChangerIconPool.Pool[i].SetCoverPivot(newPeekPositionYPivot);
                _statusChangerIconPool.Pool[i].SetCoverHeight(newPeekHeight);
            }

            _activities = new List<StatusChangerIcon>(_icons.Length);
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
                AppHelper.Quit("Failed: _notNotifiedPool.Initialize()");
                return;
            }

            _notNotifiedChangers = new List<NotNotifiedChanger>();
            if (_notNotifiedChangers == null)
            {
                AppHelper.Quit("Failed: _notNotifiedChangers = new List<NotNotifiedChanger>()");
                return;
            }
            // All covers and peeks start hidden; Set and RearrangeIcons show them per slot.
            HideAllIconCoverAndPeek();
        }

        private void InitializeIconPosition()
        {
            for(int i = 0; i< _buffIconRectTransforms.Length; ++i)
            {                
                _buffIconPositions[i] = _buffIconRectTransforms[i].anchoredPosition;
            }
        }

        /// <summary>
        /// Promotes only the oldest queued effect, taking the next slot as Add does.
        /// </summary>
        private void AddStatusChangerIconFromInvisibleList()
        {
            if( _notNotifiedChangers.Count > 0 )
            {
                StatusChangerIcon icon = _statusChangerIconPool.Get();
                if (icon != null)
                {
                    NotNotifiedChanger notNotifiedChange = _notNotifiedChangers[0];

                    Vector2 pos = GetStatusIconPosition(notNotifiedChange.Type);
                    
                    // LeftTime already reflects the time spent waiting in the queue, so the icon
                    // resumes from there.
                    icon.Set(notNotifiedChange.Type, notNotifiedChange.LeftTime, notNotifiedChange.IsPersistent, _activities.Count, pos, true);

                    //Pvp
                    icon.SetCoverAndPeekPosition(_covers[_buffIconCount], _peeks[_buffIconCount]);
                    // The count is raised only after the position and the cover/peek pick, so both
                    // use the old count as the new slot index.
                    IncreaseIconCountbyType(notNotifiedChange.Type);

                    _activities.Add(icon);

                    _notNotifiedChangers.RemoveAt(0);
                    _notNotifiedPool.Return(notNotifiedChange);
                }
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
        /// Hides every cover and peek and puts each peek back at _peekPositionYPivot, the non-PvP
        /// field, before RearrangeIcons shows the occupied slots again.
        /// </summary>
        private void ResetIconCoverAndPeek()
        {
            float positionYPivot = _peekPositionYPivot;
            
            for (int i = 0; i < _icons.Length; ++i)
            {
                HideCover(i);
                HidePeek(i);

                Vector2 pos         = _peeks[i].GetComponent<RectTransform>().anchoredPosition;
                        pos.y       = positionYPivot;

                _peeks[i].GetComponent<RectTransform>().anchoredPosition = pos;
            }
        }
        /// <summary>
        /// Compacts the row: icon k goes to slot k and gets cover k and peek k shown and assigned.
        /// Example: with A, B and C in slots 0 to 2, removing B moves C to slot 1 with cover 1 and
        /// peek 1, while slot 2's cover and peek stay hidden.
        /// </summary>
        private void RearrangeIcons()
        {
            ResetIconCoverAndPeek();
            int coverIndex = 0;
            for (int index = 0; index < _activities.Count; ++index)
            {
                Vector2 pos = _buffIconPositions[coverIndex];

                _activities[index].SetPosition(index, pos);

                ShowCover(coverIndex);
                ShowPeek(coverIndex);

                _activities[index].SetCoverAndPeekPosition(_covers[coverIndex], _peeks[coverIndex]);

                ++coverIndex;                
            }
        }

        /// <summary>
        /// The null checks let this run even if Initialize returned early or was never called.
        /// </summary>
        void OnDestroy()
        {
            if (_statusChangerIconPool != null)
            {
                for (int index = 0; index < _statusChangerIconPool.Pool.Count; ++index)
                {
                    _statusChangerIconPool.Pool[index].OnDestroy();
                }
                _statusChangerIconPool.OnDestroy();
                _statusChangerIconPool = null;
            }

            if (_activities != null)
            {
                for (int index = 0; index < _activities.Count; ++index)
                {
                    _activities[index].OnDestroy();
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

        /// <summary>
        /// Shows the effect in the next slot when fewer than 7 are shown and the pool returns an
        /// icon; otherwise it queues the effect. If the queue pool also returns null, the effect is
        /// not recorded. Before Initialize has made the icon pool, Add does nothing.
        /// </summary>
        public void Add(StatusChangerType type, float leftTime, bool isPersistent)
        {
            if (_statusChangerIconPool == null)
            {
                return;
            }

            bool ableToDisplay = false;

            if(_buffIconCount< BuffIconCountLimit)
            {
                ableToDisplay = true;
            }

            StatusChangerIcon icon = (ableToDisplay) ? _statusChangerIconPool.Get() : null;
            if (icon == null)
            {
                NotNotifiedChanger currentChanger = _notNotifiedPool.Get();
                if (currentChanger != null)
                {
                    currentChanger.Set(type, leftTime, isPersistent);
                    _notNotifiedChangers.Add(currentChanger);
                }
            }
            else
            {
                Vector2 pos = GetStatusIconPosition(type);

                // Cover and peek are taken from slot _buffIconCount before Set, so a persistent
                // effect hides the cover and peek of its own slot.
                icon.SetCoverAndPeekPosition(_covers[_buffIconCount], _peeks[_buffIconCount]);
                icon.Set(type, leftTime, isPersistent, _activities.Count, pos,true );
                IncreaseIconCountbyType(type);

                _activities.Add(icon); 
            } 
        }       

        /// <summary>
        /// Removes only one entry of the given type, checking visible icons before queued ones.
        /// </summary>
        public void Remove(StatusChangerType type)
        {
            bool removed = false;
            // Searches from the end, so the most recently added matching icon is removed first.
            for (int index = _activities.Count - 1; index >= 0; --index)
            {
                StatusChangerIcon	icon = _activities[index];
                if (icon.Type == type)
                {
                    icon.OnRemoved();
                    _activities.RemoveAt(index);
                    _statusChangerIconPool.Return(icon);
                    removed = true;
                    DecreaseIconCountbyType(type);
                    break;
                }
            }
            if (removed == false)
            {
                // A queued record of the type is dropped only when no shown icon matched, again
                // starting with the newest.
                for (int index = _notNotifiedChangers.Count - 1; index >= 0; --index)
                {
                    NotNotifiedChanger changer = _notNotifiedChangers[index];
                    if (changer.Type == type)
                    {
                        _notNotifiedChangers.RemoveAt(index);
                        _notNotifiedPool.Return(changer);
                        break;
                    }
                }
            }else
            {
                // After a shown icon is removed, the row is compacted and one queued effect, if
                // there is one, takes the freed slot.
                RearrangeIcons();
                AddStatusChangerIconFromInvisibleList();
            }
        }       
                
        /// <summary>
        /// Returns the slot right after the shown icons; the type does not affect the result.
        /// Example: with 3 icons shown it returns _buffIconPositions[3].
        /// </summary>
        public Vector2 GetStatusIconPosition(StatusChangerType type)
        {
            return _buffIconPositions[_buffIconCount];
        }
        //Pvp
        public void IncreaseIconCountbyType(StatusChangerType type)
        {
            // The type is ignored; each call counts one more shown icon.
            _buffIconCount++;
        }
        //Pvp
        public void DecreaseIconCountbyType(StatusChangerType type)
        {
            _buffIconCount--;
        }
    }

}
