/*
 * Shows a floating status-change popup over a target and then hands itself back to
 * StatusChangerCenter. Show places it at the parent's x/z and a given height, activates it and
 * starts Notify. Notify picks the icon and name sprites, aligns the name, then drifts vertically
 * while tracking the parent and fades the name near the end. When time runs out it reparents to
 * the center, calls OnNotifierReturn and deactivates. LateUpdate turns it toward the follow
 * camera's facing every frame.
 */
using UnityEngine;
using System.Collections;

namespace JALRODEX
{
    public class StatusChangeNotifier : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _icon;

        [SerializeField]
        private SpriteRenderer _name;

        [SerializeField]
        private Transform _nameTransformPivot;

        [SerializeField]
        private Transform _nameTransform;

        [SerializeField]
        private float _speed = 1f;

        [SerializeField]
        private float _duration = 0.5f;

        private Transform _transform;

        private Transform _parent;

        private void Awake()
        {
            useGUILayout = false;
            _transform = gameObject.GetComponent<Transform>();
        }

        // Use this for initialization
        private void Start()
        {

        }

        private void LateUpdate()
        {
            // Copies the camera's forward direction rather than looking at the camera position, so
            // every popup shares one orientation.
            _transform.rotation = Quaternion.LookRotation(OffsetFollowCamera.Instance.Transform.forward);
        }

        private void OnDestroy()
        {
            // Clears the sprite references when the object is destroyed.
            _icon.sprite = null;
            _name.sprite = null;
        }

        public void Show(StatusChangerType type, bool bChangeAdded, float y, Transform parent, bool bResist, bool bImmun)
        {
            // Notify reads _parent every frame, so it must be set before the coroutine starts.
            _parent = parent;
            Vector3 parentPosition = parent.position;
            _transform.position = new Vector3(parentPosition.x, y, parentPosition.z);
            gameObject.SetActive(true);
            StartCoroutine(Notify(type, bChangeAdded, bResist, bImmun));
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private IEnumerator Notify(StatusChangerType type, bool bChangeAdded, bool isResist = false, bool isImmun = false)
        {
            // If both flags are true, the resist sprites win over the immune ones.
            if (isResist)
            {
                _icon.sprite = StatusChangerCenter.Instance.GetLargeResistIcon(type);
                _name.sprite = StatusChangerCenter.Instance.GetResistName(type);
            }
            else if (isImmun)
            {
                _icon.sprite = StatusChangerCenter.Instance.GetLargeImmunIcon(type);
                _name.sprite = StatusChangerCenter.Instance.GetImmunName(type);
            }
            else
            {
                _icon.sprite = StatusChangerCenter.Instance.GetLargeIcon(type);
                _name.sprite = StatusChangerCenter.Instance.GetName(type);
            }

            var rect = _name.sprite.rect;
            //Pivot Local Position Set
            var halfWidth = rect.width * 0.5f;
            halfWidth /= _name.sprite.pixelsPerUnit;
            var localPosition = _nameTransformPivot.localPosition;
            float newPositionX = localPosition.x + halfWidth;
            _nameTransform.localPosition = new Vector3(newPositionX, 0.0f, 0.0f);

            var defaultColor = Color.white;
            _name.color = defaultColor;

            var color = defaultColor;
            // With _duration 0.5, fading starts at 0.35 s, and colorSpeed is about -6.67 per
            // second, so alpha reaches 0 in roughly the last 0.15 s.
            float finishTime = Time.time + _duration;
            float disappearTime = Time.time + _duration * 0.7f;
            float colorSpeed = (-1.0f / (_duration * 0.3f));

            var position = _transform.position;
            // Resist popups move downward; all others move upward.
            bool isToDown = isResist;
            float speed = _speed * (isToDown ? -1f : 1f);

            while (Time.time < finishTime)
            {
                position.y += speed * Time.deltaTime;

                // Only y accumulates; x and z are re-read from the parent so the popup follows it
                // horizontally.
                var parentPosition = _parent.position;
                position.x = parentPosition.x;
                position.z = parentPosition.z;
                _transform.position = position;

                if (Time.time >= disappearTime && color.a > 0f)
                {
                    color.a += (colorSpeed * Time.deltaTime);
                    color.a = Mathf.Clamp01(color.a);
                    _name.color = color;
                }
                yield return null;
            }

            // Reparents under the center before handing itself back.
            _transform.parent = StatusChangerCenter.Instance.Transform;
            StatusChangerCenter.Instance.OnNotifierReturn(this);
            gameObject.SetActive(false);
        }
    }
}
