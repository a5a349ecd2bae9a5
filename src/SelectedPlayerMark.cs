/*
 * Keeps a selection mark facing the camera's forward direction each LateUpdate and shifts its
 * arrow when PvP mode is enabled.
 */
using UnityEngine;

public class SelectedPlayerMark : MonoBehaviour {

    [SerializeField]
    private Vector3 _pvpModeOffset;

    [SerializeField]
    private Transform _arrow;

    Transform _camera;
    
    private bool _isPvPMode = false;
    // 연출에 대한 캐싱.
    Transform _transform;

    void Awake()
    {
        _transform = this.GetComponent<Transform>();
        if( _camera == null )
        {
            // Falls back to OffsetFollowCamera's transform when there is no main camera.
            _camera = Camera.main == null ? OffsetFollowCamera.Instance.Transform : Camera.main.transform;
        }
    }

    void LateUpdate()
    {
        _transform.rotation = Quaternion.LookRotation(_camera.forward);
    }

    public void EnablePvPMode()
    {
        _isPvPMode = true;
        if (_isPvPMode)
        {
            // The offset accumulates per call; disabling does not move the arrow back.
            _arrow.localPosition += _pvpModeOffset;
            
        }
    }
    public void DisblePvPMode()
    {
        _isPvPMode = false;
    }
}
