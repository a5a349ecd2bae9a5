/*
 * Plays keyed sets of timed changes on a TextMesh: position, scale, color and renderer visibility.
 * Initialize must run first to find the components and allocate state. AddTransformInfo stores
 * each list of TextMeshTransformInfo under an int key, and StartTransform picks one set, applying
 * entries with no delay and no duration at once and scheduling the rest by real time. Update then
 * starts each due entry, either instantly or as a coroutine that steps toward the target by the
 * real-time delta. Once every entry is done and no coroutine flag is set, Update clears the
 * current set and invokes the completion callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// TextMesh 객체를 변형시켜주는 클래스.
/// 
/// </summary>
public class TextMeshTransformer : MonoBehaviour
{
    // 딜레이를 위한 필드
    private const float TranslateDelayTime = 0.5f;
    /// <summary>
    /// Entry index that makes Translate wait TranslateDelayTime seconds before it starts moving.
    /// </summary>
    private const int ActivateDelayIndex = 4;
    

    // 변형 구조체 정보
    private struct PracticalInfo
    {
        /// <summary>
        /// Real time, on the Time.realtimeSinceStartup clock, at which the entry may begin.
        /// </summary>
        public float StartingTime;
        /// <summary>
        /// Set once the entry has been applied or its coroutine started; Update skips it after
        /// that.
        /// </summary>
        public bool IsDone;
        public TextMeshTransformInfo Info;

        public PracticalInfo(TextMeshTransformInfo info)
        {
            StartingTime = 0;
            IsDone = false;
            Info = info;
        }
    }


    // 필드
    [SerializeField]
    private Transform _transform;
    [SerializeField]
    private TextMesh _text;
    [SerializeField]
    private MeshRenderer _renderer;
    /// <summary>
    /// One busy flag per animated type, indexed by the int value of ImageTransformType. A flag
    /// stays set while that type's coroutine runs, so a later entry of the same type waits until
    /// the first one finishes.
    /// </summary>
    private bool[] _bDoings;

    private Dictionary<int, PracticalInfo[]> _transforms = null;
    /// <summary>
    /// Same array object as the one stored in _transforms, so changes to IsDone and StartingTime
    /// made here also change the stored set.
    /// </summary>
    private PracticalInfo[] _current = null;

    private OnWhateverDelegate OnCompleted;


    // 프로퍼티
    public string Text
    {
        set { _text.text = value; }
    }

    public TextMesh TextMesh
    {
        get { return _text; }
    }

    public Font Font
    {
        set
        {
            _text.font = value;
            // Keeps the renderer's material in step with the new font.
            _renderer.sharedMaterial = value.material;
        }
    }

    public MeshRenderer Renderer
    {
        get { return _renderer; }
    }

    public OnWhateverDelegate OnCompletedCallback
    {
        set { OnCompleted = value; }
    }


    // Unity 지정 함수
    void Awake()
    {
        useGUILayout = false;
    }
    
    void Update()
    {
        // 처리할 목록이 있다면
        if (_current != null)
        {
            // 모든 변형 연산이 끝났는지 확인하는 변수
            bool IsAllEnd = true;

            // 처리해야할 목록을 검사하여 처리
            for (int i = 0; i < _current.Length; ++i )
            {
                // 연산이 끝나지 않았다면
                if (!_current[i].IsDone)
                {
                    ImageTransformType type = _current[i].Info.Type;

                    // 활성화가 이미 되었다면
                    if (Time.realtimeSinceStartup >= _current[i].StartingTime)
                    {
                        // 변형이 완료된 변형은 특정 타입에서 처리하도록 한다.

                        // 단일 타입 연산이고
                        if ((_current[i].Info.Duration == 0) ||
                        // 해당 타입 연산이 없다면
                            ((int)type >= _bDoings.Length || !_bDoings[(int)type]))
                        {
                            // 연산의 시간이 0이라면
                            if (_current[i].Info.Duration == 0)
                            {
                                ApplyImmediately(i);
                            }
                            else
                            {
                                // 연산에 사용하는 코루틴 함수 작성
                                if (type == ImageTransformType.Translate)
                                {
                                    // Entries reach this point only when their type is not busy;
                                    // types whose int value lies outside the flag array have no
                                    // flag and are never held back.
                                    StartCoroutine(Translate(_current[i].Info, i));
                                }
                                else if (type == ImageTransformType.Size)
                                {
                                    StartCoroutine(Size(_current[i].Info));
                                }
                                else if (type == ImageTransformType.ChangeColor)
                                {
                                    StartCoroutine(ChangeColor(_current[i].Info));
                                }
                                else if (type == ImageTransformType.Activate)
                                {
                                    // Activate with a nonzero duration is applied without a
                                    // coroutine, so it finishes at once, like the zero-duration
                                    // case.
                                    _renderer.enabled = _current[i].Info.BoolValue;
                                }

                                // Marked done as soon as the coroutine starts; the busy flag, not
                                // IsDone, keeps the set from completing while the coroutine runs.
                                _current[i].IsDone = true;
                            }

                            continue;
                        }
                    }

                    // Reached by entries that are not yet due or whose type is busy; they are
                    // tried again next frame.
                    IsAllEnd = false;
                }
            }


            // 모든 연산이 끝났으면 목록 초기화
            if (IsAllEnd)
            {
                // Even when every entry is done, a running coroutine keeps the set alive, so
                // completion waits until all busy flags are false.
                for (int i = 0; i < _bDoings.Length; ++i )
                {
                    if(_bDoings[i])
                    {
                        IsAllEnd = false;
                        break;
                    }
                }
                if(IsAllEnd)
                {
                    // Clearing _current stops further Update work until the next StartTransform.
                    _current = null;

                    if(OnCompleted != null)
                        OnCompleted.Invoke();
                }
            }
        }
    }

    void OnDestroy()
    {
        _bDoings = null;
        if (_transforms != null)
        {
            _transforms.Clear();
            _transforms = null;
        }
        _current = null;
    }


    // 일반 함수
    private void ApplyImmediately(int index)
    {
        switch (_current[index].Info.Type)
        {
            case ImageTransformType.Translate:
                _transform.localPosition = _current[index].Info.Vector3Value;
                break;
            case ImageTransformType.Size:
                _transform.localScale = _current[index].Info.Vector3Value;
                break;
            case ImageTransformType.ChangeColor:
                _text.color = _current[index].Info.ColorValue;
                break;
            case ImageTransformType.Activate:
                _renderer.enabled = _current[index].Info.BoolValue;
                break;
        }

        _current[index].IsDone = true;
    }

    /// <summary>
    /// Advances each axis by velocity times the real-time delta, then clamps any axis that passed
    /// the destination, judged by the sign of that axis's velocity. Axes with zero velocity stay
    /// unchanged. Example: x of 0, destination 1, velocity 4 and a delta of 0.3 give 1.2, which is
    /// clamped to 1.
    /// </summary>
    private Vector3 CalcVector3(Vector3 current, Vector3 destination, Vector3 velocity)
    {
        current += velocity * JALRODEX.TimeHelper.DeltaRealTime;
        
        // X Y Z 축을 돌면서 검사
        for (int i = 0; i < 3; ++i )
        {
            if (velocity[i] > 0.0f)
            {
                current[i] = current[i] > destination[i] ? destination[i] : current[i];
            }
            else if (velocity[i] < 0.0f)
            {
                current[i] = current[i] < destination[i] ? destination[i] : current[i];
            }
        }
        
        return current;
    }


    // 공용 함수
    public bool Initialize()
    {
        if (_transform == null)
        {
            _transform = GetComponent<Transform>();
        }
        if (_text == null)
        {
            _text = GetComponent<TextMesh>();
            if (_text == null)
            {
                return false;
            }
        }
        if (_renderer == null)
        {
            _renderer = GetComponent<MeshRenderer>();
            if (_renderer == null)
            {
                return false;
            }
        }
        // The three flags are indexed by the int values of Translate, Size and ChangeColor in the
        // coroutines.
        _bDoings = new bool[3];
        if (_bDoings == null)
            return false;
        _transforms = new Dictionary<int, PracticalInfo[]>();
        if (_transforms == null)
        {
            return false;
        }

        return true;
    }

    public bool AddTransformInfo(int key, TextMeshTransformInfo[] informations)
    {
        PracticalInfo[] _informations = new PracticalInfo[informations.Length];
        if (_informations == null)
            return false;
        for (int i = 0; i < _informations.Length; ++i )
        {
            _informations[i] = new PracticalInfo(informations[i]);
        }

        // Dictionary.Add throws ArgumentException on a duplicate key, and _transforms exists only
        // after Initialize has run.
        _transforms.Add(key, _informations);
        return true;
    }

    public void StartTransform(int key)
    {
        // Throws KeyNotFoundException for an unknown key. Every entry is reset here, so the same
        // set can be played again.
        _current = _transforms[key];
        for (int i = 0; i < _current.Length; ++i )
        {
            // Only entries with no delay and no duration are applied here; a delayed entry with
            // zero duration is applied instantly by Update once it is due.
            if(_current[i].Info.ActiveTime == 0 && _current[i].Info.Duration == 0)
            {
                ApplyImmediately(i);
            }
            else
            {
                // The delay counts in real seconds from now, so timeScale does not affect it.
                _current[i].StartingTime = Time.realtimeSinceStartup + _current[i].Info.ActiveTime;
                _current[i].IsDone = false;
            }
        }
        // Coroutines still running from an earlier transform are stopped here, and the flags are
        // cleared for the new transform.
        StopAllCoroutines();
        for (int i = 0; i < _bDoings.Length; ++i )
        {
            _bDoings[i] = false;
        }
    }


    // 코루틴 함수
    private IEnumerator Translate(TextMeshTransformInfo info, int index)
    {
        _bDoings[(int)ImageTransformType.Translate] = true;

        // 기본 UI 슬라이딩인 경우
        if (index == ActivateDelayIndex)
        {
            yield return new WaitForSeconds(TranslateDelayTime);
        }

        Vector3 position = _transform.localPosition;
        // Velocity is the change per second that covers the distance in Duration real seconds. For
        // example, moving from (0,0,0) to (2,0,0) over 0.5 s gives 4 units per second on x.
        Vector3 velocity = (info.Vector3Value - position) / info.Duration;

        // Looping on the flag means that clearing the flag ends the move on the next frame.
        while (_bDoings[(int)ImageTransformType.Translate])
        {
            position = CalcVector3(position, info.Vector3Value, velocity);
            _transform.localPosition = position;

            // Exact equality can hold because CalcVector3 clamps each moving axis to the
            // destination value.
            if (position == info.Vector3Value)
            {
                break;
            }

            yield return null;
        }

        _bDoings[(int)ImageTransformType.Translate] = false;
    }

    private IEnumerator Size(TextMeshTransformInfo info)
    {
        _bDoings[(int)ImageTransformType.Size] = true;

        Vector3 size = _transform.localScale;
        Vector3 velocity = (info.Vector3Value - size) / info.Duration;

        while (_bDoings[(int)ImageTransformType.Size])
        {
            size = CalcVector3(size, info.Vector3Value, velocity);
            _transform.localScale = size;

            if (size == info.Vector3Value)
            {
                break;
            }

            yield return null;
        }

        _bDoings[(int)ImageTransformType.Size] = false;
    }

    private IEnumerator ChangeColor(TextMeshTransformInfo info)
    {
        _bDoings[(int)ImageTransformType.ChangeColor] = true;

        Color color = _text.color;
        Color velocity = (info.ColorValue - color) / info.Duration;
        
        while (_bDoings[(int)ImageTransformType.ChangeColor])
        {
            // Same per-channel step and clamp as CalcVector3, applied over r, g, b and a.
            color += velocity * JALRODEX.TimeHelper.DeltaRealTime;

            // X Y Z W 축을 돌면서 검사
            for (int i = 0; i < 4; ++i)
            {
                if (velocity[i] > 0.0f)
                {
                    color[i] = color[i] > info.ColorValue[i] ? info.ColorValue[i] : color[i];
                }
                else if (velocity[i] < 0.0f)
                {
                    color[i] = color[i] < info.ColorValue[i] ? info.ColorValue[i] : color[i];
                }
            }
            
            _text.color = color;

            if (color == info.ColorValue)
            {
                break;
            }

            yield return null;
        }

        _bDoings[(int)ImageTransformType.ChangeColor] = false;
    }
}
