/*
 * Shows a floating status-change label: a sign, an icon and a whole-number value rise above a
 * parent transform and turn with the camera, fade out, and then hand themselves back to
 * StatusChangerCenter. Show places the label at the given height and starts Notify, which runs the
 * animation, while Hide only deactivates the label.
 */
using UnityEngine;
using System.Collections;

namespace JALRODEX
{
	public class StatusChangerEffect : MonoBehaviour
	{
	    [SerializeField]
	    private TextMesh _prefix;
	    [SerializeField]
	    private SpriteRenderer _icon;
	    [SerializeField]
	    private TextMesh _effect;
	    [SerializeField]
	    private float _speed = 0.5f;       // [impl] 움직이는 속도
	    [SerializeField]
	    private float _duration = 0.3f;    // [impl] 효과가 사라지는 시간
	
	    private Transform _transform;
	    private Transform _parent;
		
		//--------------------------------------------------------
	    // [impl] class
		//--------------------------------------------------------
		private void Awake()
		{
			useGUILayout = false;
	        _transform = GetComponent<Transform>();
		}
		
		void Start()
		{	
		}
		#region Unity Messages

	    private void LateUpdate()
	    {
	        // Copies the camera's forward direction so the label faces the way the camera looks;
	        // LateUpdate runs after every Update call of the frame.
	        _transform.rotation = Quaternion.LookRotation(
	            OffsetFollowCamera.Instance.Transform.forward
	            );
	    }

	    private void OnDestroy()
	    {
	        _prefix.font = null;
	        _icon.sprite = null;
	        _effect.font = null;
	    }

	    #endregion

	    //--------------------------------------------------------
	    // [impl] method
	    //--------------------------------------------------------
		public void Show(StatusChangerType type, 
            float effect, 
            float y,
	        Transform parent
	        )
		{
			_parent = parent;
	        
	        Vector3 parentPosition = parent.position;
	        _transform.position = new Vector3(
	            parentPosition.x, 
	            y, 
	            parentPosition.z
	            );
            
	        gameObject.SetActive(true);

	        StartCoroutine(Notify(type, effect));
		}
		
	    public void Hide()
	    {
	        gameObject.SetActive(false);
	    }

		#region Private Methods

	    private IEnumerator Notify(StatusChangerType type, float effect)
	    {
	        Font font = StatusChangerCenter.Instance.GetFont(type);
	        _prefix.font = font;
            // Color index 3 gives "+" and any other index gives "-".
            _prefix.text = StatusChangerCenter.GetColorIndex(type) == 3 ? "+" : "-";
	        _icon.sprite = StatusChangerCenter.Instance.GetLargeIcon(type);
	        _effect.font = font;
	        // The cast truncates toward zero, so 12.7 shows as "12".
	        _effect.text = ((int) effect).ToString();

	        Color color;
	        // Resets everything to opaque white because a reused label may still hold the faded
	        // alpha from its last run.
	        color = _effect.color = Color.white;
	        _icon.color = color;
	        color = _prefix.color = color;

            float finishTime = Time.time + _duration;
	        // With _duration 0.3, fading starts 0.21 s in and alpha drops by about 4.76 per
	        // second.
	        float disappearTime = Time.time + _duration * 0.7f;
            float colorSpeed = -1 / (_duration * 0.7f);
	        
	        Vector3 position = _transform.position;
	        while (Time.time < finishTime)
	        {
                // The height keeps rising from the y given to Show, while x and z follow the
                // parent each frame.
                position.y += _speed * Time.deltaTime;

	            Vector3 parentPosition = _parent.position;
                position.x = parentPosition.x;
                position.z = parentPosition.z;

                _transform.position = position;

	            if (Time.time >= disappearTime &&
	                color.a > 0)
                {
	                color.a += colorSpeed * Time.deltaTime;
	                // Clamping keeps alpha from going below zero.
	                color.a = color.a < 0 ? 0 : color.a;
	                _effect.color = _icon.color = _prefix.color = color;
	            }

	            yield return null;
	        }

	        _transform.parent = StatusChangerCenter.Instance.Transform;
	        StatusChangerCenter.Instance.OnEffectReturn(this);
            
            gameObject.SetActive(false);
	    }

	    #endregion
	}
}
