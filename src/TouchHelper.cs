/*
 * Tracks active touches across frames as pooled records. Each record remembers where its touch
 * began, whether it started over a UI element and whether it has moved past a threshold. Each
 * Update swaps two lists: records whose finger is still down are carried over by finger id, new
 * touches take a record from the pool, and records left in the old list return to the pool at the
 * following swap. Callers pick a touch with SelectFirst/SelectNext or Select, read it through the
 * Selected properties, and mark it with UseSelected so that later searches skip it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// 이 Behavior는 인스턴스는 싱글톤입니다.
/// 
/// _touches는 이전 프레임과 현재 프레임의 터치 정보를 번갈아 담는 2개의 리스트입니다.
/// </summary>
public class TouchHelper : MonoBehaviour 
{
    /// <summary>
    /// 터치 정보를 보유한 클래스.
    /// 이 클래스는 다른 곳에서 사용하지 마시길 바랍니다.
    /// </summary>
    private class TouchInfoFoundation
    {
        protected Vector2 _beganPosition;
        protected bool _bBeganOnUI;
        protected bool _bMoved;
        public bool IsUsing;

        public Vector2 BeganPosition
        {
            get { return _beganPosition; }
        }

        public bool IsBeganOnUI
        {
            get { return _bBeganOnUI; }
        }

        public bool IsMoved
        {
            get { return _bMoved; }
        }

        public void Clear()
        {
            IsUsing = _bMoved = false;
        }

        public void CheckMoved(Vector2 currentPosition)
        {
            if (_bMoved)
                return;

            // Compares squared distances, so ControlTower's SqrMinMove must be the threshold
            // squared. Once set, the flag stays true until Clear.
            _bMoved = (currentPosition - _beganPosition).sqrMagnitude >= ControlTower.Instance.SqrMinMove;
        }
    }

    private class TouchInfoMobile : TouchInfoFoundation
    {
        public Touch Info;
        public bool IsClicked;

        public TouchPhase Phase
        {
            get { return Info.phase; }
        }

        public void OnBegan(Touch touch)
        {
            Clear();
            Info = touch;

            _beganPosition = touch.position;
            // Checked only at the start, so a touch keeps this flag even after it leaves the UI.
            _bBeganOnUI = EventSystem.current.IsPointerOverGameObject(touch.fingerId);

			Debug.Log("OnBegan TouchInfoMobile " + _beganPosition);
        }
    }



   

    // 싱글톤
    private static TouchHelper _instance;
    public static TouchHelper Instance
    {
        get { return _instance; }
    }

    

    // 공용 컨테이너
    private List<TouchInfoMobile>[] _touches;
    /// <summary>
    /// Points at one of the two lists in _touches; the other one holds the previous frame's
    /// records.
    /// </summary>
    private List<TouchInfoMobile> _currentTouches;

    // Object Pool
    private PoolHelper<TouchInfoMobile> _pool;

    // Select함수를 통해 제공받은 터치 정보
    private TouchInfoMobile _selectedTouch;
    public TouchPhase SelectedPhase
    {
        // The Selected properties read _selectedTouch with no null check, so a successful
        // selection must come before them.
        get { return _selectedTouch.Phase; }
    }

    public bool IsSelectedOver
    {
        get 
        {
            return _selectedTouch.Phase == TouchPhase.Ended || _selectedTouch.Phase == TouchPhase.Canceled;
        }
    }

    public int SelectedFingerId
    {
        get { return _selectedTouch.Info.fingerId; }
    }

    public Vector2 SelectedPosition
    {
        get { return _selectedTouch.Info.position; }
    }

    public Vector2 SelectedBeganPosition
    {
        get { return _selectedTouch.BeganPosition; }
    }

    public bool IsSelectedMoved
    {
        get { return _selectedTouch.IsMoved; }
    }





    // 인덱싱 기능 제공
    // 현재 터치를 참조
    private int _currentTouchIndex;

    // 콜백
    private OnTouchBeganDelegate OnTouchBegan = null;

    public OnTouchBeganDelegate OnTouchBeganCallback
    {
        set { OnTouchBegan = value;  }
    }

    void Awake()
    {
        useGUILayout = false;

        // 초기화
        InitMobile();

        // InitMobile runs before the duplicate check, so a copy that is about to be destroyed
        // still allocates its lists and pool.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        // The first loaded TouchHelper becomes Instance; later copies are destroyed.
        _instance = this;
    }

    private void InitMobile()
    {
        // 컨테이너 생성
        _touches = new List<TouchInfoMobile>[2];

        if (_touches == null)
        {
            AppHelper.Quit("Failed: _touches = new List<TouchInfoMobile>[2]");
            return;
        }

        for (int i = 0;i < _touches.Length;++i)
        {
            _touches[i] = new List<TouchInfoMobile>();

            if (_touches[i] == null)
            {
                AppHelper.Quit("Failed: _touches[" + i + "] = new List<TouchInfoMobile>()");
                return;
            }
            
        }
		
		_currentTouches = _touches[0];

		// 풀 초기화
		_pool = new PoolHelper<TouchInfoMobile>();
		if (_pool == null)
		{
			AppHelper.Quit("Failed: _pool = new PoolHelper<TouchInfoMobile>()");
			return;
		}

		if (!_pool.Initialize(15))
		{
			AppHelper.Quit("Failed: _pool.Initialize(15)");
			return;
		}
    }
        
        

    void Update()
    {
        UpdateOnMobile();
    }

    private void UpdateOnMobile()
    {
        // Swap containers
        List<TouchInfoMobile> previous = _currentTouches;
        // After the swap, last frame's list becomes previous; records carried forward are removed
        // from it below.
        _currentTouches = _currentTouches == _touches[0] ? _touches[1] : _touches[0];

        // Clear current container
        for (int i = 0;i < _currentTouches.Count;++i)
        {
            // This list holds the records left behind at the last swap, meaning touches that
            // disappeared; they go back to the pool now.
            _pool.Return(_currentTouches[i]);
        }
        _currentTouches.Clear();

        // Add all touch infos
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                // T Y P E touch
                Touch touch = Input.GetTouch(i);

                // 처음 받는 입력인 경우
                if (touch.phase == TouchPhase.Began)
                {
                    // A null from the pool means this touch is not tracked, and its later phases
                    // find no record.
                    TouchInfoMobile info = _pool.Get();
                    // 컨테이너에 추가
                    if (info != null)
                    {
                        info.OnBegan(touch);
                        _currentTouches.Add(info);

						if (OnTouchBegan != null)
							OnTouchBegan(touch.position);
                    }
                }
                // 기존에 눌렀던 것인 경우
                else
                {
                    // 내가 들어있을 컨테이너에서 역순으로 인덱스 참조
                    for (int j = previous.Count - 1; j >= 0; --j)
                    {
                        // 이전에 내가 입력정보를 받았던 곳
                        if (previous[j].Info.fingerId == touch.fingerId)
                        {
                            // Matched by finger id; a touch with no record in previous, such as
                            // one not tracked at Began, is skipped.
                            TouchInfoMobile info = previous[j];
                            // Replacing Info refreshes the phase and position; the began position,
                            // UI flag and moved flag stay from the record.
                            info.Info = touch;
                            // Movement is only tested on Moved phases and only until it is first
                            // detected.
                            if (!info.IsMoved && touch.phase == TouchPhase.Moved)
                            {
                                info.CheckMoved(touch.position);
                            }
                            
                            _currentTouches.Add(info);
                            // 이전 컨테이너에서는 삭제
                            previous.RemoveAt(j);
                            break;
                        }
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        // Clear containers
        Clear();
        _touches = null;
        _currentTouches = null;

        if (_pool != null)
        {
            _pool.OnDestroy();
            _pool = null;
        }
        _selectedTouch = null;
    }

    // 알맞은 입력 정보를 검사 및 저장하는 함수
    private bool SearchPureTouch()
    {
        // Starts from _currentTouchIndex, so SelectNext continues after the last touch it found.
        int i = _currentTouchIndex;

        for (;i < _currentTouches.Count; ++i)
        {
            TouchInfoMobile touchInfo = _currentTouches[i];

            // 사용중이 아닌 경우
            if (!touchInfo.IsUsing)
            {
                _selectedTouch = touchInfo;
                _currentTouchIndex = i;
                break;
            }
        }

        // If nothing is found, _currentTouchIndex and _selectedTouch keep their previous values.
        return i < _currentTouches.Count;
    }

    // 터치 인덱스 초기화
    public bool SelectFirst()
    {
        _currentTouchIndex = 0;
        return SearchPureTouch();
    }

    // 다음 터치 찾기
    public bool SelectNext()
    {
        ++_currentTouchIndex;
        return SearchPureTouch();
    }

    // 해당 터치로 교체
    public bool Select(int fingerId, bool bMoved, bool bDontCheckMoving, bool bDontCheckUITouching = false)
    {
        for (int i = 0; i < _currentTouches.Count; ++i)
        {
            TouchInfoMobile touchInfo = _currentTouches[i];
            // With bDontCheckMoving false, the moved flag must equal bMoved. Unless
            // bDontCheckUITouching is true, touches that began over UI are excluded.
            if ((bDontCheckMoving || touchInfo.IsMoved == bMoved) && (bDontCheckUITouching || !touchInfo.IsBeganOnUI))
            {
                // && binds tighter than ||. A fingerId of -1 picks the first unused touch, while a
                // specific finger id matches even if that touch is already in use.
                if (!touchInfo.IsUsing && fingerId == -1 || fingerId == touchInfo.Info.fingerId)
                {
                    _selectedTouch = touchInfo;
                    return true;
                }
            }
        }
        return false;
    }

    // 해당 터치를 이용/이용종료 설정
    public void UseSelected(bool bUsing)
    {
        if (_selectedTouch != null)
            _selectedTouch.IsUsing = bUsing;
    }
    
    // 필요 없는 정보를 클리어하는 함수
    public void Clear()
    {
        // Returns every record in both lists to the pool and forgets the selection.
        for (int i = 0; i < _touches.Length; ++i)
        {
            for (int j = 0;j < _touches[i].Count;++j)
            {
                _pool.Return(_touches[i][j]);
            }
            _touches[i].Clear();
        }
        _selectedTouch = null;
    }
}
