/*
 * One status icon slot driven by its owner. Initialize binds the icon object and its cover and
 * peek sprites, and Set picks a sprite and starts a countdown. Each Update either hides the cover
 * and peek for a persistent effect, or advances the timer, drives the cover's _FillAmount and
 * slides the peek sprite. Update returns true once time runs out, and the timer's over action also
 * hides the icon itself.
 */
using System;
using UnityEngine;

namespace JALRODEX
{
    public class EnemyStatusChangerIcon
    {
        private const int DefaultCoverSortingOrder = 2;
        private const int DefaultPeekSortingOrder = 3;
        
        private SpriteRenderer _spriteRenderer;
        private Sprite _sprite;
        private Transform _transform;
        private StatusChangerType _type;
        private Material _material;
        /// <summary>
        /// -1 never matches a real index, so the first SetPosition always moves the icon.
        /// </summary>
        private int _posIndex = -1;
        private bool _isPersistent;
        private Timer _normalTimer = new Timer();

		private Transform _coverTransform;
		private Transform _peekTransform;

		private float _peekFirstPositionYPivot = -0.092f;
		private float _peekPixelsToUnit;
		private float _peekHeight;

		public StatusChangerType Type { get { return _type; } }

		/// <summary>
		/// Must run before Set or Update, which use the renderer and the cover material obtained
		/// here.
		/// </summary>
		public void Initialize(GameObject go, Transform cover, Transform peek)
		{
			_transform = go.GetComponent<Transform>();
			_spriteRenderer = go.GetComponent<SpriteRenderer>();

            SetCoverAndPeekPosition(cover, peek);

			cover.GetComponent<SpriteRenderer>().sortingOrder = DefaultCoverSortingOrder;
			peek.GetComponent<SpriteRenderer>().sortingOrder = DefaultPeekSortingOrder;
        }

        void SetSpriteFillAmount(float value)
        {
            _material.SetFloat("_FillAmount", value);
        }

        public void Set(StatusChangerType type, float leftTime, bool isPersistent, int posIndex, Vector2 pos, bool isSmallIcon)
        {
            _type = type;
            if (isSmallIcon)
            {
                _sprite = StatusChangerCenter.Instance.GetSmallIcon(type);
            }
            else
            {
                _sprite = StatusChangerCenter.Instance.GetLargeIcon(type);
            }
            _spriteRenderer.sprite = _sprite;
            SetPosition(posIndex, pos);

            _isPersistent = isPersistent;

            _normalTimer.SetTimer(leftTime);
            _normalTimer.SetTimeOverAction(this, OnNormalTimeOver);

            _transform.gameObject.SetActive(true);
        }

        public bool Update()
        {
            // Persistent effects skip the timer, so Update never reports them as expired.
            if (_isPersistent)
            {
                HideCoverAndPeek();
                return false;
            }
            else
            {
                ShowCoverAndPeek();

                _normalTimer.Update();

                UpdateCover();
				UpdatePeek();
            }
            return _normalTimer.LeftTime <= 0;
        }

        void UpdateCover()
        {

            SetSpriteFillAmount(_normalTimer.InverseRatio);

        }

		void UpdatePeek()
		{
			float height = _peekHeight;

			// Converts the pixel height to the peek sprite's units. Example: height 20 at 100
			// pixels per unit with an InverseRatio of 0.5 gives 0.1 * 0.5 = 0.05, so the peek sits
			// at -0.092 + 0.05 = -0.042.
			height /= _peekPixelsToUnit;

			height *= _normalTimer.InverseRatio;

			float fPosition = _peekFirstPositionYPivot + height;

			Vector3 result = _peekTransform.localPosition;
			result.y = fPosition;

			_peekTransform.localPosition = result;
		}
			
		void ShowCoverAndPeek()
		{
			_coverTransform.gameObject.SetActive(true);
			_peekTransform.gameObject.SetActive(true);
		}

		void HideCoverAndPeek()
		{
			_coverTransform.gameObject.SetActive(false);
			_peekTransform.gameObject.SetActive(false);
		}
        void OnNormalTimeOver(object sender)
        {
            OnRemoved();
        }

        public void OnRemoved()
        {
            _transform.gameObject.SetActive(false);
        }
        public void OnDestroy()
        {
            _transform = null;
        }

        public virtual void SetPosition(int posIndex, Vector3 pos)
        {
            // Repositions only when the slot index changes, so a call with the same index but a
            // new pos leaves the icon where it is.
            if (_posIndex != posIndex)
            {
                _transform.localPosition = pos;
                _posIndex = posIndex;
            }
        }

        public void SetCoverAndPeekPosition(Transform coverTransform, Transform peekTransform)
        {
            _coverTransform = coverTransform;
            _peekTransform = peekTransform;

			// Renderer.material gives this renderer its own material instance, so the fill amount
			// set later affects only this cover.
			_material = _coverTransform.GetComponent<SpriteRenderer>().material;
			_peekPixelsToUnit = _peekTransform.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
        }

		public void SetPeekHeight(float height)
		{
			_peekHeight = height;
		}


    }
}
