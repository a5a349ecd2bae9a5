/*
 * Drives a third-person follow camera. In follow mode, each LateUpdate smooth-damps a position
 * offset and a look offset toward targets, eases copies of two pivot transforms toward their live
 * values, places the camera at the position pivot plus the rotated offset, and aims it at the
 * rotated look point. Setting a viewer switches to look-at mode, which copies the viewer's
 * position instead. Offset presets load in Awake from five text assets, one per OFCameraType
 * index, and the ChangeCameraInfo family picks targets from them, optionally snapping through
 * MoveImmediately. Shake coroutines write offsets into _shake, which LateUpdate adds along the
 * camera's own axes after placement.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using JALRODEX;

public class OffsetFollowCamera : MonoBehaviour
{
    /// <summary>
    /// Holds whichever instance ran Awake last; OnDestroy clears it without checking that it is
    /// still this one.
    /// </summary>
    private static OffsetFollowCamera _instance;

    // Member Variable Method.
    public static OffsetFollowCamera Instance
    {
        get { return _instance; }
    }
    public Camera Camera
    {
        get { return _camera; }
    }
    public Transform Transform
    {
        get { return _transform; }
    }

    public bool IsApplyRotation
    {
        set { _bApplyRotation = value; }
    }

    public float SmoothTime
    {
        // Writes one value into the serialized field and both damping structs, so the position and
        // look offsets always ease at the same SmoothTime.
        set { _positionMove.SmoothTime = _lookMove.SmoothTime = _smoothTime = value; }
    }
    public Transform RotationPivot
    {
        get { return _rotationPivot; }
        set { _rotationPivot = value; }
    }
    public Transform PositionPivot
    {
        get { return _positionPivot; }
        set { _positionPivot = value; }
    }
    public float PivotChangeDumping
    {
        get { return _pivotChangeDumping; }
        set { _pivotChangeDumping = value; }
    }
    public float RotationChangeDumping
    {
        get { return _rotationChangeDumping; }
        set { _rotationChangeDumping = value; }
    }

    public bool IsShake
    {
        // Each shake routine nulls its reference at its tail, and StopShake nulls it early, so
        // this reads false once a shake has finished.
        get { return _shake.Routine != null; }
    }
    public int ShakeLevel
    {
        set { _shake.Level = value; }
    }

    public int DarkChangeLayer
    {
        get { return _darkChangeLayer; }
    }
    public bool IsDarkChanged
    {
        // Exact comparison: it is true only while the mask is the lone dark-layer bit that
        // StartDark(true) sets, not when that bit is merely included.
        get { return _camera.cullingMask == _darkChangeCullingMask; }
    }
    public bool IsAnimationPlaying
    {
        get { return _cameraAnimation.isPlaying; }
    }

    // Member Variable Area.
    [SerializeField]
    private Vector3 _positionOffset = new Vector3(0, 3, -4);
    [SerializeField]
    private Vector3 _lookOffset = new Vector3(0, 0, 3);

    [SerializeField]
    private float _smoothTime = 1.5f;

    /// <summary>
    /// A multiplier on deltaTime in the pivot Lerp; at 3 and 0.016 s per frame, the copy closes
    /// about 4.8% of the remaining gap each frame.
    /// </summary>
    [SerializeField]
    private float _pivotChangeDumping = 3.0f;
    [SerializeField]
    private float _rotationChangeDumping = 2.0f;

    [SerializeField]
    private Transform _rotationPivot;
    [SerializeField]
    private Transform _positionPivot;

    [SerializeField]
    private Animation _cameraAnimation;

    [SerializeField]
    private string _darkChangeLayerName = "DarkChange";


    // Child Structure.
    public struct CameraInfo
    {
        public Vector3 PositionOffset;
        public Vector3 LookOffset;

        /// <summary>
        /// Reads the position vector, then the look vector, in that order, and returns false at the
        /// first vector that fails.
        /// </summary>
        public bool Read(TextReader reader)
        {
            if (false == Vector3Helper.Read(reader, "CameraInfo::PositionOffset", out PositionOffset))
                return false;
            if (false == Vector3Helper.Read(reader, "CameraInfo::LookOffset", out LookOffset))
                return false;
            return true;
        }
    }

    /// <summary>
    /// Keeps SmoothDamp's velocity between calls. It must stay a field mutated in place, since a
    /// copy would lose the velocity.
    /// </summary>
    private struct SmoothDampingInfo
    {
        public Vector3 Target;
        public float SmoothTime;

        private Vector3 _currentVelocity;

        public Vector3 SmoothDamping(Vector3 current, float deltaTime)
        {
            // The caller passes a scaled deltaTime, so the damping runs faster than real time; max
            // speed is unbounded.
            return Vector3.SmoothDamp(current, Target, ref _currentVelocity, SmoothTime, float.PositiveInfinity, deltaTime);
        }

        public void Clear()
        {
            _currentVelocity = Vector3.zero;
        }
    }
    private struct LookAtMode
    {
        public Transform Viewer;
        public Transform Target;
    }
    /// <summary>
    /// LateUpdate consumes the offsets; Level is reset to -1 when a shake ends.
    /// </summary>
    private struct ShakeInfo
    {
        public float offsetX;
        public float offsetY;
        public float offsetZ;

        public IEnumerator Routine;
        public int Level;
    }

    /// <summary>
    /// When false, the follow branch eases toward the identity rotation instead of the rotation
    /// pivot's rotation.
    /// </summary>
    bool _bApplyRotation = true;

    /// <summary>
    /// Indexed as [(int)OFCameraType][infoIndex]; a slot stays null when its text asset is missing.
    /// </summary>
    private CameraInfo[][] _informations;

    private Transform _transform;
    private Camera _camera;

    private SmoothDampingInfo _positionMove;
    private SmoothDampingInfo _lookMove;

    /// <summary>
    /// Smoothed copies of the pivot positions and rotation that LateUpdate actually uses, so a
    /// pivot swap glides rather than jumps.
    /// </summary>
    private Vector3 _currentPositionPivotPosition;
    private Vector3 _currentRotationPivotPosition;
    private Quaternion _currentRotation;

    private LookAtMode _lookAtInfo;
    private ShakeInfo _shake;

    private int _darkChangeLayer;
    private int _darkChangeCullingMask;

    /// <summary>
    /// Set only by DoShakeToOneTime and DoShakeWithVector, not DoShake. While true, the look-at
    /// branch is skipped, and MoveImmediately and ChangePivot leave the pivots alone.
    /// </summary>
    private bool _isShaking;
    /// <summary>
    /// Lets StopShake know that a vector shake changed the time scale and the battle time-scale
    /// state, so it can restore both.
    /// </summary>
    private bool _isVectorShaking;

    // 튜토리얼 예외처리를 위한 변수.
    private float _positionOffsetValue = 0f;
    private float _lookOffsetValue = 0f;


    // Member Function.
    private void Awake()
    {
        useGUILayout = false;

        // Both lookups must happen before SmoothTime and the pivot reads below, and before any
        // public call uses _camera.
        _transform = GetComponent<Transform>();
        _camera = GetComponent<Camera>();

        // Loads the preset tables; ChangeCameraInfo and GetCameraInfoLength index them, so they
        // are only usable after Awake.
        Read();

        // Pushes the inspector value into both damping structs through the setter.
        SmoothTime = _smoothTime;
        // Targets start equal to the current offsets, so the camera begins at rest.
        _positionMove.Target = _positionOffset;
        _lookMove.Target = _lookOffset;

        // A missing pivot starts its smoothed copy at the origin or the identity rotation.
        _currentPositionPivotPosition = (null == _positionPivot) ? Vector3.zero : _positionPivot.position;
        _currentRotationPivotPosition = (null == _rotationPivot) ? Vector3.zero : _rotationPivot.position;
        _currentRotation = (null == _rotationPivot) ? Quaternion.identity : _rotationPivot.rotation;

        _darkChangeLayer = LayerMask.NameToLayer(_darkChangeLayerName);
        // One bit per layer; for example, layer 8 gives the mask 256.
        _darkChangeCullingMask = 1 << _darkChangeLayer;

        _instance = this;
    }

    void Start()
    {
        // 2022-06-23 : 화면 비율에 따라서 FOV(시야각) 지정.
        ResetFOV();
    }

    private void Read()
    {
        // Five fixed slots; the loop casts each index to OFCameraType to build the asset name.
        _informations = new CameraInfo[5][];
        if (null == _informations)
        {
            AppHelper.Quit("Failed: _informations = new CameraInfo[" + 5 + "][]");
            return;
        }

        for (int nameSpaceIndex = 0; nameSpaceIndex < _informations.Length; ++nameSpaceIndex)
        {
            StringReader reader = IOHelper.StringReaderFromTextAsset("CameraInformations/" + ((OFCameraType)nameSpaceIndex).ToString());
            // A missing asset is skipped, leaving that type's slot null.
            if (null == reader)
                continue;
            /*     
                 ! Exported CameraInfo Files !
            Count     <- 구성하는 요소의 개수   
            Field0    <- Camera를 변경해주기 위한 정보를 담고있다. 
            Field1
            Field2

            ex) 
            3
            0, 3, -4  // PositionOffset
            0, 0, 3   // LookOffset
            2, -8, 7
            0, 0, 3
            -12, 8, -5
            0, 0, 3 
             */

            int count = 0;
            // Each asset starts with a record count; if it can't be read, the reader is closed and
            // the app quits.
            if (false == IOHelper.Read(reader, "OffsetFollowCamera::<count>", out count))
            {
                reader.Close();
                AppHelper.Quit();
                return;
            }

            // Allocates count records of two vectors each, read in file order.
            _informations[nameSpaceIndex] = new CameraInfo[count];
            if (null == _informations[nameSpaceIndex])
            {
                reader.Close();
                AppHelper.Quit("Failed: _informations[" + nameSpaceIndex + "] = new CameraInfo[" + count + "]");
                return;
            }

            // Any record that fails to read closes the reader and quits the app, so a partial
            // table is never kept.
            for (int i = 0; i < _informations[nameSpaceIndex].Length; ++i)
            {
                if (false == _informations[nameSpaceIndex][i].Read(reader))
                {
                    reader.Close();
                    AppHelper.Quit("Failed: _informations[" + nameSpaceIndex + "][" + i + "].Read(reader)");
                    return;
                }
            }

            reader.Close();
        }
    }

    void LateUpdate()
    {
        // Follow mode runs only while no viewer is set; SetLookAtMode(null, …) returns to it.
        if (null == _lookAtInfo.Viewer)
        {
            Quaternion rotation = Quaternion.identity;
            if (_bApplyRotation && (null != _rotationPivot))
            {
                rotation = _rotationPivot.rotation;
            }

            // With deltaTime 0.02 and an offset value of 0, SmoothDamp receives 0.06, which
            // triples the easing rate.
            const float DefaultPositionDumping = 3;
            const float DefaultLookDumping = 3;
            _positionOffset = _positionMove.SmoothDamping(_positionOffset, Time.deltaTime * (DefaultPositionDumping + _positionOffsetValue));
            _lookOffset = _lookMove.SmoothDamping(_lookOffset, Time.deltaTime * (DefaultLookDumping + _lookOffsetValue));

            // Pivots are eased only when both are set; otherwise the last smoothed values hold.
            if (null != _positionPivot && null != _rotationPivot)
            {
                // Lerp clamps its factor to 1, so a long frame snaps straight to the pivot.
                _currentPositionPivotPosition = Vector3.Lerp(_currentPositionPivotPosition, _positionPivot.position, Time.deltaTime * _pivotChangeDumping);
                _currentRotationPivotPosition = Vector3.Lerp(_currentRotationPivotPosition, _rotationPivot.position, Time.deltaTime * _pivotChangeDumping);
                _currentRotation = Quaternion.Slerp(_currentRotation, rotation, Time.deltaTime * _rotationChangeDumping);
            }

            // Example: a pivot at (10,0,0), identity rotation and offset (0,3,-4) place the camera
            // at (10,3,-4), and it looks at the pivot plus (0,0,3).
            _transform.position = _currentPositionPivotPosition + _currentRotation * _positionOffset;

            // 캐릭터를 보게 한다.
            _transform.LookAt(_currentRotationPivotPosition + _currentRotation * _lookOffset);
        }
        else if (false == _isShaking)
        {
            // Look-at mode copies the viewer's position outright, with no smoothing.
            _transform.position = _lookAtInfo.Viewer.position;
            
            // Outside the middle-boss cut scene the camera aims at the target; inside it, it
            // copies the viewer's rotation.
            if(!JALRODEX.CharActivities.IsThereMiddleBossCutScene()) {
                _transform.LookAt(_lookAtInfo.Target);
            } else { // 2021-12-22 : 중간 보스 콘텐츠의 경우,  
                _transform.rotation = _lookAtInfo.Viewer.rotation;  // 캐릭터와 동일한 회전 값을 부여한다.
            }
        }

        // 카메라 흔들림 : 0 이상인 값만 흔들림 요청이 이루어짐.
        if (0 != _shake.offsetY || 0 != _shake.offsetX || 0 != _shake.offsetZ)
        {
            // Offsets are added after placement and along the camera's own axes; follow mode
            // recomputes the position each frame, so there they last one frame.
            _transform.position += _transform.right * _shake.offsetX;
            _transform.position += _transform.up * _shake.offsetY;
            _transform.position += _transform.forward * _shake.offsetZ;
        }
    }
    
    void OnDestroy()
    {
        _instance = null;
    }

    // 화면 비율에 따라서 시야각 변경.
    // 3:4 기종에서 더 넓은 시야각 지정 하기 위함.
    public void SetFOV(float fov)
    {
        _camera.fieldOfView = fov;
    }

    //화면 비율 및 해상도 변경 시 호출되는 함수
    public void ResetFOV()
    {
        Debug.Log("ratio:" + ResolutionHelper.GetRatio().ToString());

        // 4:3 screens get 33 degrees; all others get 30.
        if (ResolutionHelper.IsFourByThree())
        {
            _camera.fieldOfView = 33f;
        }
        else
        {
            _camera.fieldOfView = 30f;
        }
    }

    public int GetCameraInfoLength(OFCameraType cameraType)
    {
        return _informations[(int)cameraType].Length;
    }
    public void ChangeCameraInfo(OFCameraType cameraType, int infoIndex, bool bImmediately = false)
    {
        // In field battle, the position target comes from the player-to-target distance, unless
        // the call is infoIndex 0 with bImmediately or the Victory type.
        if( JALRODEX.Sharing.IsFieldBattleMode ){
            if (false == (0 == infoIndex && true == bImmediately || OFCameraType.Victory == cameraType))
            {
                // 레이드 전투가 벌어질 시, 카메라 위치 조정해서 바꿔주기. ( 간격에 따라 카메라 서시히 바꿔주기 )
                float distance = 0;
                // Returning here also skips the look target and the snap, so the call changes
                // nothing.
                if(null == BattleManager.Instance) return ; // 레이드 씬에서 처음 시작 후 자신 턴이 올 때, Null Error 발생. 이를 방지하기 위한 로직

                if(null != BattleManager.Instance.GetSelectedPlayer() && null != BattleManager.Instance.GetSelectedPlayer().Target){
                
                    distance = Vector3.Distance( 
                        BattleManager.Instance.GetSelectedPlayer().Transform.position, 
                        BattleManager.Instance.GetSelectedPlayer().Target.Transform.position 
                    );                   
                }
                else { // 타겟이 없을 때의 예외처리.
                    // With no target, the current target's z stands in for the distance; for
                    // example, z of -10 gives a negative interval, which Lerp clamps to 0, giving
                    // (0,4,-10).
                    distance = _positionMove.Target.z;
                }


                // cameraPosition.y 수정 : 4 ~ 13
                // cameraPosition.z 수정 : 간격에 따른 카메라 위치 조정. -10 ~ -60 

                #region 카메라 등간격 보간 로직.
                    float interval = 100 * ( distance - 2.5f ) / 57.5f / 100;  // ( 현재 - 최소 ) / ( 최대 - 최소 )
                    // The interval is (distance - 2.5) / 57.5, clamped by Lerp. For example,
                    // distance 31.25 gives 0.5, so y is 8.5 and z is -35; 60 or more gives
                    // (0,13,-60).
                    float cameraPosition_Y = Mathf.Lerp(4, 13, interval);
                    float cameraPosition_Z = Mathf.Lerp(-10, -60, interval);
                #endregion

                // x is always 0 in this branch.
                _positionMove.Target = new Vector3(0, cameraPosition_Y, cameraPosition_Z);
            }
            else
            {
                _positionMove.Target = _informations[(int)cameraType][infoIndex].PositionOffset;
            }
        }
        else
        {
            _positionMove.Target = _informations[(int)cameraType][infoIndex].PositionOffset;
        }

        // The look target always comes from the table, even in the distance branch, so infoIndex
        // must be valid for cameraType.
        _lookMove.Target = _informations[(int)cameraType][infoIndex].LookOffset;

        if (true == bImmediately)
            MoveImmediately();
    }

    // 튜토리얼 시 작은 이동 처리를 못하는 문제 해결.
    public void ChangeCameraInfoToMode(OFCameraType cameraType, int infoIndex, bool bImmediately = false, float positionOffsetValue = 0f, float lookOffsetValue = 0f)
    {
        // ※ 현재 튜토리얼에서만 사용.
        if (cameraType != OFCameraType.GameView)
        {
            // Only GameView is accepted; other types return without changes.
            return;
        }

        // 레이드 중이라면 예외처리.
        if( JALRODEX.Sharing.IsRaidBattle )
        {
            return;
        }

        // Only the upper bound is checked; a negative index reaches the array access below.
        if (_informations[(int)cameraType].Length <= infoIndex)
            return;

        _positionMove.Target = _informations[(int)cameraType][infoIndex].PositionOffset;
        _lookMove.Target = _informations[(int)cameraType][infoIndex].LookOffset;
        // These speed-ups persist until ClearInitOffset or another call to this method or to
        // SetOffSetPosition.
        _positionOffsetValue = positionOffsetValue;
        _lookOffsetValue = lookOffsetValue;

        if (true == bImmediately)
            MoveImmediately();
    }

    public void SetOffSetPosition(Vector3 positionOffSet, Vector3 lookOffset, float positionOffsetValue, bool bImmediately)
    {
        _positionMove.Target = positionOffSet;
        _lookMove.Target = lookOffset;
        _positionOffsetValue = positionOffsetValue;
        // Both speed-ups receive positionOffsetValue here.
        _lookOffsetValue = positionOffsetValue;

        if (true == bImmediately)
            MoveImmediately();
    }

    public Vector3 GetPositionOffSet()
    {
        return _positionMove.Target;
    }

    public Vector3 GetLookOffset()
    {
        return _lookMove.Target;
    }

    private void MoveImmediately()
    {
        // Snaps both offsets; the pivots are snapped too unless a shake that sets _isShaking is
        // running.
        _positionOffset = _positionMove.Target;
        _lookOffset = _lookMove.Target;

        if (null != _positionPivot && null != _rotationPivot && false == _isShaking)
        {
            _currentPositionPivotPosition = _positionPivot.position;
            _currentRotationPivotPosition = _rotationPivot.position;
            if (_bApplyRotation)
            {
                _currentRotation = _rotationPivot.rotation;
            }
            else
            {
                _currentRotation = Quaternion.identity;
            }
        }

        // Zeroing the velocities keeps the next SmoothDamp from carrying old momentum past the new
        // target.
        _positionMove.Clear();
        _lookMove.Clear();
    }

    public void ClearInitOffset()
    {
        _positionOffsetValue = 0.0f;
        _lookOffsetValue = 0.0f;
    }

    public void ChangePivot(Transform positionPivot, Transform rotationPivot, OFCameraType cameraType, int infoIndex, bool bImmediately)
    {
        _positionPivot = positionPivot;
        _rotationPivot = rotationPivot;

        // When a pivot is null or a shake is running, only the pivot references change and no
        // preset is applied.
        if (null != positionPivot && null != rotationPivot && false == _isShaking)
            ChangeCameraInfo(cameraType, infoIndex, bImmediately);
    }

    public void SetLookAtMode(Transform viewer, Transform target)
    {
        // A null viewer returns the camera to follow mode on the next LateUpdate.
        _lookAtInfo.Viewer = viewer;
        _lookAtInfo.Target = target;
    }

    public void Shake(float duration, Vector3 range, int level, int count, float delayTime = 0.05f)
    {
        // Level 0 and level 7 start only when no routine is stored; otherwise, any level of 2 or
        // more starts a vector shake, and levels below 2 are ignored.
        if (null == _shake.Routine && level == 0)
        {
            _shake.Level = level;
            // DoShake uses only range.y, scaled by 0.2.
            _shake.Routine = DoShake(duration, range.y * 0.2f);
            StartCoroutine(_shake.Routine);
        }
        else if(null == _shake.Routine && level == 7)
        {
            _shake.Level = level;
            _shake.Routine = DoShakeToOneTime(range, count, delayTime);
            StartCoroutine(_shake.Routine);
        }
        else if ((null == _shake.Routine && level != 0) || (null != _shake.Routine && level >= 2))
        {
            _shake.Level = level;
            // A new vector shake replaces the stored reference; the previous coroutine is not
            // stopped here.
            _shake.Routine = DoShakeWithVector(duration, range * 0.2f, level);
            StartCoroutine(_shake.Routine);
        }
    }
    public void StopShake()
    {
        if (null != _shake.Routine)
        {
            // Ends the shake early and restores the state its tail would have reset.
            StopCoroutine(_shake.Routine);
            _shake.Routine = null;
            if (_isVectorShaking)
            {
                _isVectorShaking = false;
                TimeHelper.SetTimeScaleImmediately(1);
                if (null != BattleManager.Instance)
                    BattleManager.Instance.SetTimeScaleType(TimeScaleType.PlayingSkillEnd);
            }
            // -1 is the same idle level that each routine's tail writes.
            _shake.Level = -1;
            _isShaking = false;
            _shake.offsetX = 0f;
            _shake.offsetY = 0f;
            _shake.offsetZ = 0f;
        }
    }

    public void ChangeCullingMask(LayerMask cullingMask)
    {
        _camera.cullingMask = cullingMask.value;
    }
    public void StartDark(bool bDarkChange)
    {
        // -1 sets every bit, so all layers render again.
        _camera.cullingMask = bDarkChange ? _darkChangeCullingMask : -1;
    }

    IEnumerator DoShake(float duration, float range)
    {
        // The amplitude falls linearly to zero; for example, range 1 over 0.5 s gives an
        // acceleration of -2 per second.
        float destTime = Time.time + duration;

        float acceleration = -range / duration;

        float fixer = 1;

        while (Time.time < destTime)
        {
            range += acceleration * Time.deltaTime;
            _shake.offsetY = Random.Range(range * 0.8f, range) * fixer;

            // Flipping the sign each step alternates the offset up and down, with updates about
            // every 0.033 s.
            fixer *= -1;
            
            yield return new WaitForSeconds(0.033f);
        }

        // Only offsetY is touched, since DoShake never sets _isShaking or the other axes.
        _shake.offsetY = 0;
        _shake.Level = -1;
        _shake.Routine = null;
    }

    IEnumerator DoShakeToOneTime(Vector3 range, int count, float delayTime)
    {
        _isShaking = true;
        // Doubling gives one positive and one negative step per count; for example, 2 yields the
        // signs +,-,+,- after each decrement.
        count *= 2;


        while(count > 0)
        {
            count--;

            if(count % 2 == 1)
            {
                _shake.offsetX = range.x;
                _shake.offsetY = range.y;
                _shake.offsetZ = range.z;
            }
            else
            {
                _shake.offsetX = -range.x;
                _shake.offsetY = -range.y;
                _shake.offsetZ = -range.z;
            }

            yield return new WaitForSeconds(delayTime);
        }

        _shake.offsetX = 0f;
        _shake.offsetY = 0f;
        _shake.offsetZ = 0f;
        _shake.Level = -1;
        _shake.Routine = null;
        _isShaking = false;
    }

    IEnumerator DoShakeWithVector(float duration, Vector3 range, int level)
    {
        _isShaking = true;
        _isVectorShaking = true;

        float destTime = Time.time + duration;

        // Each axis decays linearly to zero over the duration.
        Vector3 acceleration = -range / duration;
        
        float fixer = 1;
        float ratio = duration;

        float timeScaleRatio = 0;
        float fixedTime = 0.8f;

        float lastOffsetZ = 0f;
        bool _isFirst = true;

        // Skill Face.
        // 스킬 시전시 떨림효과를 줄 때 이펙트를 추가한다.
        if (level == 1)
        {
            // Levels 1 and 2 pass false, levels 3 and 4 pass true, and level 5 does nothing.
            UIBattle.Instance.SkillFace.SetFocus(false);
        }
        else if(level == 2)
        {
            UIBattle.Instance.SkillFace.SetFocus(false);
        }
        else if (level == 3)
        {
            UIBattle.Instance.SkillFace.SetFocus(true);
        }
        else if (level == 4)
        {
            UIBattle.Instance.SkillFace.SetFocus(true);
        }
        else if (level == 5)
        {

        }

        // Skill start and end time-scale states are paired around the loop; StopShake sets the end
        // state when it stops the coroutine early.
        if(null != BattleManager.Instance)
            BattleManager.Instance.SetTimeScaleType(TimeScaleType.PlayingSkillStart);

        while (Time.time < destTime)
        {
            // ratio is the seconds remaining; timeScaleRatio falls from 1 to 0.
            ratio = destTime - Time.time;
            timeScaleRatio = ratio / duration;

            range.x += acceleration.x * Time.deltaTime;
            range.y += acceleration.y * Time.deltaTime;
            range.z += acceleration.z * Time.deltaTime;

            // Lv3 강공격        
            if (level == 3)
            {
                // During the first 20% of the duration, the time scale is tan(timeScaleRatio),
                // about 1.56 at the start and about 1.03 at 0.8.
                if (timeScaleRatio > fixedTime)
                {
                    _shake.offsetZ = range.z * timeScaleRatio;
                    TimeHelper.SetTimeScaleImmediately(Mathf.Tan(timeScaleRatio));

                    yield return new WaitForSeconds(Time.deltaTime / 15);

                    lastOffsetZ = _shake.offsetZ;
                }
                else
                {
                    // 2021-03-02 : 1프레임 들어가 있음을 강제로 보정.
                    if(_isFirst)
                    {
                        // On the first frame past 0.8, a ratio of 0.79 gives a time scale of 0.079
                        // and offsetZ of 0.78 times range.z.
                        TimeHelper.SetTimeScaleImmediately(timeScaleRatio * 0.1f);
                        _shake.offsetZ = range.z * timeScaleRatio - range.z * (fixedTime - timeScaleRatio);

                        yield return new WaitForSeconds(Time.fixedDeltaTime);

                        _isFirst = false;
                    }
                    else
                    {
                        TimeHelper.SetTimeScaleImmediately(1);
                        // The z offset reaches 0 at a ratio of 0.4 and heads toward -0.8 times
                        // range.z as the ratio nears 0, while range.z itself decays.
                        _shake.offsetZ = range.z * timeScaleRatio - range.z * (fixedTime - timeScaleRatio);

                        yield return new WaitForSeconds(Time.fixedDeltaTime);
                    }                  
                }
            }
            else
            {
                   // fixer stays 1 in this routine, so the sign comes from the range, and the
                   // amplitude shrinks with the remaining seconds.
                   TimeHelper.SetTimeScaleImmediately(1);
                // 공격이 아닌 모션 정상속도로 돌아옴.

                _shake.offsetX = Random.Range(range.x * 0.8f, range.x * 1.4f) * fixer * ratio;
                _shake.offsetY = Random.Range(range.y * 0.8f, range.y * 1.4f) * fixer * ratio;

                yield return new WaitForSeconds(0.033f);
            }
        }

        // Clears the flag and sends the skill-end state that pairs with PlayingSkillStart.
        _isVectorShaking = false;
        if (null != BattleManager.Instance)
            BattleManager.Instance.SetTimeScaleType(TimeScaleType.PlayingSkillEnd);
        
        // Zeroes all offsets so LateUpdate stops adding them.
        _shake.offsetX = 0f;
        _shake.offsetY = 0f;
        _shake.offsetZ = 0f;
        _shake.Level = -1;
        _shake.Routine = null;
        _isShaking = false;
    }
}
