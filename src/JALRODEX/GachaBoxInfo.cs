/*
 * Drives the visual side of one gacha box: it shows the box object, plays its fall or open
 * animation clip, and after a delay turns on an effect object raised by a set height. Initialize
 * resets the box and hides it, and ShowBox, Show or ShowSkip then show the box in different
 * animation states. Open switches to the open clip, plays it and starts the effect coroutine, and
 * the IsOpened flag stops it from running twice. OnDisable clears that flag, rewinds the
 * animation, destroys the effect objects and puts the fall clip back, so a box that is enabled
 * again starts from the fall.
 */
using System.Collections;
using UnityEngine;

namespace JALRODEX
{
	[System.Serializable]
	public class GachaBoxInfo : MonoBehaviour
	{
        private const int MaxCardGrade = 2;

		private Vector3 _position;

		// Components
		
		[SerializeField] private GameObject 	_box;

		[SerializeField] private Animation      _boxAnimation;

		[SerializeField] private AnimationClip 	_animationFallClip;

		[SerializeField] private AnimationClip 	_animationOpenClip;

		[SerializeField] private GameObject[] 	_openEffects;

		[SerializeField] private Item           _item;

		[SerializeField] private float 			_effectYOffset;
		
		// Caches

		private int 							_openEffectIndex;
		
		private float 							_openEffectStartDelay;

		private bool 							_isOpened;

		private Transform 						_transform;

		public Item Item { 
			get { 
				return _item;
			} 
			set { 
				_item = value;
			}
		}
		
	    public bool IsOpened
	    {
            get { return _isOpened; }
            set { _isOpened = value; }
	    }

	    public Transform Transform
	    {
	        get
	        {
	            return _transform;
	        }
	    }

		/// <summary>
		/// Keeps the delay for the effect coroutine; Hide deactivates this whole GameObject, so
		/// nothing shows until the caller shows it again.
		/// </summary>
		public void Initialize(Transform parent, float openEffectStartDelay = 0.0f)
		{
			IsOpened = false;
			
			_openEffectStartDelay = openEffectStartDelay;
			
			_box.SetActive(false);
			
			Hide();
			HideOpenEffects();
		}

	    public void ShowBox() 
		{
			_box.SetActive(true);
			
	        _boxAnimation.Rewind();
			_boxAnimation.Stop();
	    }
		
		/// <summary>
		/// Once opened, later calls return at once, so neither the animation nor the effect
		/// coroutine starts again until Initialize or OnDisable clears the flag.
		/// </summary>
		public void Open()
		{
			if(IsOpened)
			{
				return;
			}
			
			IsOpened = true;
			
			SetAnimationClip();
			
			_boxAnimation.Play();

            ShowGradeEffect(0);
		}

	    private void SetAnimationClip()
		{
            _boxAnimation.clip = _animationOpenClip;
	    }

        public void SetAnimationClipFall()
        {
            _boxAnimation.clip = _animationFallClip;
        }

		/// <summary>
		/// Maps grades A, B and C to 0, D to 1, E to 2, F to 3, and any other value to -1.
		/// </summary>
		private int GetEffectIndex(Item item)
		{
            int grade = item.Definition.Grade;

            switch (grade)
            {
                case (int)CardGrade.A:
                case (int)CardGrade.B:
                case (int)CardGrade.C:
                    return 0;
                case (int)CardGrade.D:
                    return 1;
                case (int)CardGrade.E:
                    return 2;
                case (int)CardGrade.F:
                    return 3;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Puts the object under this box and writes it into slot 0, the slot Open shows; OnDisable
        /// destroys it.
        /// </summary>
        public void SetGradeEffect(GameObject go)
        {
            go.transform.SetParent(transform); 
            
            _openEffects[0] = go;
        }

        public void ShowGradeEffect(int effectIndex)
        {
            _openEffectIndex = effectIndex;
            
            StartCoroutine(ShowGradeEffectInternal());
        }

        /// <summary>
        /// The offset is added to the current height on each run: an effect at y 1 with offset 0.5
        /// ends at 1.5, and a second run moves it to 2.0.
        /// </summary>
        IEnumerator ShowGradeEffectInternal()
        {
            yield return new WaitForSeconds(_openEffectStartDelay);

            if (_openEffects != null && _openEffects.Length > 0)
            {
                _openEffects[_openEffectIndex].SetActive(true);
                
                Transform effectTrans = _openEffects[_openEffectIndex].GetComponent<Transform>();
                
                Vector3 effectPosition = effectTrans.position;
                effectPosition.y += _effectYOffset;
                effectTrans.position = effectPosition;
            }
        }

		/// <summary>
		/// Samples the rewound state, so the box shows its first frame, then stops the state named
		/// "open".
		/// </summary>
		public void Show()
		{
			if(IsOpened)
			{
				return;
			}

			_box.SetActive(true);
			
			_boxAnimation.Rewind();
			_boxAnimation.Play();
			_boxAnimation.Sample();
			_boxAnimation.Stop("open");
		}
		
		/// <summary>
		/// Sets the state named "Take 001" to its end and samples it, so the box shows its final
		/// pose without playing through.
		/// </summary>
		public void ShowSkip()
		{
			if(IsOpened)
			{
				return;
			}
			
			_box.SetActive(true);
			
			_boxAnimation.Rewind();
			_boxAnimation.Play();
			_boxAnimation["Take 001"].normalizedTime = 1.0f;
			
			_boxAnimation.Sample();
		}

		public void Hide() 
		{
			gameObject.SetActive(false);
			
			_boxAnimation.Rewind();
			_boxAnimation.Stop();
			
			_box.SetActive(false);
			
			HideOpenEffects();
		}

		/// <summary>
		/// Only the first MaxCardGrade slots (two) are turned off, and empty slots are skipped.
		/// </summary>
		public void HideOpenEffects()
		{
			for(int i = 0; i < MaxCardGrade; ++i)
			{
				if(null == _openEffects[i])
				{
					continue;
				}

				_openEffects[i].SetActive(false);
			}
        }
		
		public bool IsAnimPlaying()
		{
			return _boxAnimation.isPlaying;
		}
        
        private void DeleteGradeEffect()
        {
            for (int i = 0; i < _openEffects.Length; i++)
            {
                if (null == _openEffects[i])
                    continue;

                Destroy(_openEffects[i]);
            }
        }
	    private void Awake()
	    {
	        _transform = GetComponent<Transform>();
	    }

	    private void OnEnable()
	    {
	    }

	    private void OnDisable()
	    {
            IsOpened = false;

            HideOpenEffects();

            _boxAnimation.Rewind();
            _boxAnimation.Stop();

            DeleteGradeEffect();

            _boxAnimation.clip = _animationFallClip;
	    }

	    private void OnDestroy()
	    {
            _box = null;
            _boxAnimation = null;
        }
    }
}
