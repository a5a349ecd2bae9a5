/*
 * Turns a row of equally wide items into an endless carousel. Each frame it moves any item that
 * drifts too far from a centre marker to the opposite end of the row. It also tracks which item is
 * closest to the centre. When the user is not dragging, it eases the content root so that item, or
 * a forced index, settles on the centre. Initialize must be called first, and the scroll view's
 * drag events set IsDragging through OnBeginDrag and OnEndDrag.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    public class UIScrollCircular : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _scrollCenter = null;

        private RectTransform[] _contentsList = null;

        private float[] _distanceFromCenter = null;
        private float[] _distanceFromCenterAbs = null;

        private RectTransform _contentsRoot = null;

        private int _contentsCount = 0;

        private int _mininumIndexFromCenter = 0;

        private bool _isInit = false;

        private Action _onBeginDrag = null;
        private Action _onEndDrag = null;

        private float _leftLimitX = -800f;
        private float _rightLimitX = 800f;

        private float _contentWidth = 360f;

        public bool IsDragging { get; set; }

        public int CenterIndex { get { return _mininumIndexFromCenter; } }

        public int ForeceCenterIndex { get; set; }

        public bool DoesPositionForce { get; set; }

        /// <summary>
        /// Only the first contentsCount children are stored, so contentsCount must not exceed the
        /// root's child count. The list array still takes the child count as its length.
        /// </summary>
        public void Initialize(int contentsCount, RectTransform contentsRoot, float contentWidth, Action onBeginDrag, Action onEndDrag)
        {
            _contentWidth = contentWidth;
            _onBeginDrag = onBeginDrag;
            _onEndDrag = onEndDrag;

            _contentsRoot = contentsRoot;
            _contentsCount = contentsCount;

            _contentsList = new RectTransform[contentsRoot.childCount];

            for (int i = 0; i < _contentsCount; i++)
            {
                _contentsList[i] = (RectTransform)contentsRoot.GetChild(i);
            }

            _distanceFromCenter = new float[contentsCount];
            _distanceFromCenterAbs = new float[contentsCount];

            _isInit = true;
        }

        public void OnBeginDrag()
        {
            IsDragging = true;

            if (_onBeginDrag != null)
                _onBeginDrag();
        }

        public void OnEndDrag()
        {
            IsDragging = false;

            if (_onEndDrag != null)
                _onEndDrag();
        }

        void Start()
        {
        }

        void Update()
        {
            // The list length equals the root's child count, so a root with no children also stops
            // here.
            if (_isInit == false || _contentsList == null || _contentsList.Length == 0)
                return;

            float scrollCenterPositionX = _scrollCenter.position.x;

            for (int i = 0; i < _contentsCount; i++)
            {
                _distanceFromCenter[i] = scrollCenterPositionX - _contentsList[i].position.x;
                _distanceFromCenterAbs[i] = Mathf.Abs(_distanceFromCenter[i]);

                // Distance is centre x minus item x in world space, so a positive value means the
                // item lies left of the centre. With 5 items 360 wide, an item 850 left of centre
                // passes the 800 limit and moves 1800 to the right, landing at the right end of
                // the row.
                if (_distanceFromCenter[i] > _rightLimitX)
                {
                    float x = _contentsList[i].anchoredPosition.x;
                    float y = _contentsList[i].anchoredPosition.y;

                    Vector2 replacement = new Vector2(x + (_contentsCount * _contentWidth), y);

                    _contentsList[i].anchoredPosition = replacement;
                }
                else if (_distanceFromCenter[i] < _leftLimitX)
                {
                    float x = _contentsList[i].anchoredPosition.x;
                    float y = _contentsList[i].anchoredPosition.y;

                    Vector2 replacement = new Vector2(x - (_contentsCount * _contentWidth), y);

                    _contentsList[i].anchoredPosition = replacement;
                }
            }

            float minDistanceFromCenter = Mathf.Min(_distanceFromCenterAbs);

            _mininumIndexFromCenter = 0;

            // When several distances match within 0.001, the highest index wins, because later
            // matches overwrite earlier ones.
            for (int i = 0; i < _contentsCount; i++)
            {
                if (Mathf.Abs(minDistanceFromCenter - _distanceFromCenterAbs[i]) < 0.001f)
                {
                    _mininumIndexFromCenter = i;
                }
            }

            // A forced index takes effect even while dragging, and ForeceCenterIndex must be a
            // valid item index. Negating the item's anchored x moves the root so that item sits at
            // the root's origin.
            if (IsDragging == false || DoesPositionForce == true)
            {
                if (DoesPositionForce)
                    LerpContentPosition(-_contentsList[ForeceCenterIndex].anchoredPosition.x);
                else
                    LerpContentPosition(-_contentsList[_mininumIndexFromCenter].anchoredPosition.x);
            }
        }

        /// <summary>
        /// Each call closes a fraction of the remaining gap equal to deltaTime times 10, about a
        /// sixth per frame at 60 fps, so the motion slows as it nears the target.
        /// </summary>
        private void LerpContentPosition(float positionX)
        {
            float x = Mathf.Lerp(_contentsRoot.anchoredPosition.x, positionX, Time.deltaTime * 10f);
            _contentsRoot.anchoredPosition = new Vector2(x, _contentsRoot.anchoredPosition.y);
        }
	}
}
