/*
 * Virtual joystick that claims a touch starting inside a circle around the back image, follows
 * that touch each frame, and exposes the resulting direction through Dir. Update first decides
 * whether input is allowed at all. It then either captures a new touch through TouchHelper or
 * keeps tracking the one in _touchSelector. The direction is snapped to one of 24 fixed directions
 * built by CreateRadianList, while the stick image follows the unsnapped touch and is clamped to
 * the circle edge. ClearStick is the shared reset path that recenters the stick, zeroes Dir and
 * frees the touch.
 */
using UnityEngine;
using JALRODEX;
using System.Collections.Generic;


namespace JALRODEX
{
    public class UIFixedPad : MonoBehaviour
    {
        public Vector3 Dir
        {
            get { return _dir; }
        }

        [SerializeField] RectTransform _stick;
        [SerializeField] RectTransform _back;
        [SerializeField] float _radius = 100f;

        /// <summary>
        /// Captured once in Start, so later movement of _back is not tracked.
        /// </summary>
        private Vector2 _backPosition;
        /// <summary>
        /// Serialized radius scaled by ResolutionHelper.Fixer; e.g. 100 with a ratio of 1.5 gives
        /// 150, squared to 22500, which is compared against sqrMagnitude so no square root is
        /// needed.
        /// </summary>
        private float _fixedRadius;
        private float _sqrFixedRadius;
        private bool _isLock = false;

        private Vector3 _dir;
        /// <summary>
        /// Finger id of the touch currently driving the pad, or -1 when none is held.
        /// </summary>
        private int _touchSelector = -1;

        private List<Vector2> _radianList = new List<Vector2>();

        private void Awake()
        {
            useGUILayout = false;
        }

        private void Start()
        {
            CreateRadianList();
            float ratio = ResolutionHelper.Fixer;

            _backPosition = _back.position;
            _fixedRadius = _radius * ratio;
            _sqrFixedRadius = _fixedRadius * _fixedRadius;
        }

        private void Update()
        {
            // Input is processed only when none of the blocking conditions below applies: lock,
            // own death in TeamBattle, Raid, or PvP.
            bool checkBeforeProc = true;

            // 잠금 체크
            if (_isLock)
            {
                checkBeforeProc = false;
            }

            // 대전에서 내가 죽었으면 체크
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.TeamBattle && Sharing.MyPlayerSelf.IsDead)
            {
                checkBeforeProc = false;
            }

            // 레이드 대기중이면 체크
            if (Sharing.GetCurrentGamePlayMode() == GamePlayMode.Raid)
            {
                checkBeforeProc = false;
            }

			// PVP 중이면 체크
			if( Sharing.GetCurrentGamePlayMode() == GamePlayMode.PvP)
			{
				checkBeforeProc = false;
			}

			// 조작 시작
            if (checkBeforeProc)
            {
				TouchHelper touchHelper = TouchHelper.Instance;
                bool clearStick = false;

                // Scans all touches and claims the first whose starting point lies within the
                // scaled radius of the back center, calling UseSelected(true) on it; clearStick is
                // set so the reselect below is skipped on that frame.
                if (_touchSelector == -1)
                {
                    if (touchHelper.SelectFirst())
                    {
                        do
                        {
                            if ((touchHelper.SelectedBeganPosition - _backPosition).sqrMagnitude <= _sqrFixedRadius)
                            {
                                _touchSelector = touchHelper.SelectedFingerId;
                                touchHelper.UseSelected(true);
                                clearStick = true;
                                break;
                            }
                        }
                        while (touchHelper.SelectNext());
                    }
                }

                if (_touchSelector != -1)
                {  
                    // 조작 클리어 판단
                    if (!clearStick)
                    {
                        // Reselects the held finger; a false result means it can no longer be
                        // tracked, and the pad is reset.
                        clearStick = touchHelper.Select(_touchSelector, false, true, true);
                    }

                    // 계속 조작중
                    if (clearStick)
                    {
                        if (touchHelper.IsSelectedOver)
                        {
                            ClearStick(true);
                        }
                        else
                        {
                            Vector2 touchDir = touchHelper.SelectedPosition - _backPosition;
                            _dir = touchDir.normalized;

                            // Snapping replaces _dir, but the unsnapped direction is kept to place
                            // the stick image.
                            Vector3 originalDir = _dir;
                            _dir = GetClosestDirection(_dir);

                            // Beyond the radius the stick is pinned to the circle edge along the
                            // unsnapped direction; e.g. a touch 300 units right of center with a
                            // fixed radius of 150 puts the stick 150 units right.
                            if (originalDir != Vector3Helper.zero && touchDir.sqrMagnitude > _sqrFixedRadius)
                            {
                                Vector2 targetDir = originalDir;
                                _stick.position = _backPosition + targetDir * _fixedRadius;
                            }
                            else
                            {
                                _stick.position = touchHelper.SelectedPosition;
                            }
                        }
                    }
                    else
                    {
                        ClearStick(true);
                    }
                }
            }
            else if (_touchSelector != -1)
            {
                ClearStick(true);
            }
        }

        /// <summary>
        /// Fills 24 unit vectors at 15 degree steps, starting at (1, 0) and going counterclockwise;
        /// this must run before GetClosestDirection, which Start ensures.
        /// </summary>
        void CreateRadianList()
        {
            float radian_unit = 15 * Constants.DegreesToRadians;
            float radian = 0;
            for (int i = 0; i < 24; ++i)
            {
                radian = i * radian_unit;
                _radianList.Add(new Vector2(Mathf.Cos(radian), Mathf.Sin(radian)));
            }
        }

        /// <summary>
        /// Picks the table entry with the smallest angle to dir, using Acos of the dot product;
        /// e.g. a direction at about 36.9 degrees is 6.9 degrees from the 30 degree entry and 8.1
        /// degrees from the 45 degree entry, so index 2 wins. Ties keep the earlier entry, so a
        /// zero dir, which is 90 degrees from every entry, returns (1, 0).
        /// </summary>
        Vector2 GetClosestDirection(Vector2 dir)
        {
            int closestIndex = 0;
            float minimumAngle = 100000000;
            Vector2 closesetVector = Vector2.zero;

            for (int i = 0; i < _radianList.Count; i++)
            {
                float temp = Mathf.Acos(Vector2.Dot(dir, _radianList[i]));
                if (temp < minimumAngle)
                {
                    minimumAngle = temp;
                    closesetVector = _radianList[i];
                    closestIndex = i;
                }
            }

            return closesetVector;
        }

        private void ClearStick(bool bChangeCameraInfo)
        {
            if (bChangeCameraInfo)
            {
                if (!Sharing.IsMultiuser)
                {
                }
            }

            // Recenters the stick on its anchor and releases the touch, so the next Update scans
            // for a new one.
            _stick.anchoredPosition = Vector2.zero;
            _dir = Vector3Helper.zero;
            _touchSelector = -1;
        }

        public void Show(bool bShown)
        {
            if (bShown == false)
            {
                ClearStick(false);
            }
            gameObject.SetActive(bShown);
        }

		public void SetLock(bool isLock)
		{
            // Resets the visual and the direction but leaves _touchSelector; when locking, the
            // next Update clears it through the blocked branch.
            _stick.anchoredPosition = Vector2.zero;
            _dir = Vector3Helper.zero;
            _isLock = isLock;
        }

        public bool IsPadMoved()
        {
            return Dir != Vector3Helper.zero;
        }
    }
}
