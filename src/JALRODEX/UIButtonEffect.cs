/*
 * Plays a sprite sequence on an Image at intervals driven from Update. Work happens only on every
 * speed-th Update call. Each such tick may start a run, end its start delay, and advance one frame
 * through animateEffect. In loop mode with a non-zero period, a run starts on ticks where the
 * whole seconds of Time.timeSinceLevelLoad are a multiple of period. With period 0 a run restarts
 * as soon as the last one ends. Without looping it plays once, because _isLoopComplete then blocks
 * further starts.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIButtonEffect : MonoBehaviour 
	{
		private float nextFire = -1;

		[SerializeField]
		private int period = 5;	// 몇초에 한번씩 코루틴이 돌 것인가
		[SerializeField]
		private Sprite[] _animSprite;
		[SerializeField]
		private float speed = 30;
		[SerializeField]
		private bool _isLoop = true;
		[SerializeField]
		private UnityEngine.UI.Image _image;
		[SerializeField]
		private float delayTime;

		private RectTransform _transform;
		private bool _isAnimating;
		private bool _isBegan;
		private bool _isDelay;
		private bool _isLoopComplete;
		
        private float _startDelayZeroTime;
		
        private int _frame;

		private int index = 0;
		//For sorting sprites on editor
		[ContextMenu("Sort Frames by Name")]
		void DoSortFrames() {
			Array.Sort(_animSprite, delegate(Sprite a, Sprite b) { return a.name.CompareTo(b.name) ;});
		}
		public RectTransform Transform {
			get {
				return _transform;
			}
		}
		void Awake() {
			useGUILayout = false;
		}

		void Start()
		{
		
		}

		/// <summary>
		/// The Transform property stays null until this is called.
		/// </summary>
		public void Initialize() {
			_transform = GetComponent<RectTransform>();
		}

		void Update()
		{
			_frame++;
			if (_frame == speed) 
			{
                _frame = 0;
				if (_isLoop) 
				{
					if (period != 0)
					{
                        if (Time.timeSinceLevelLoad > period && ((int) Time.timeSinceLevelLoad % period) == 0 && !_isAnimating)
						{
							// The first frame of the run waits until delayTime seconds after this
							// tick.
							_startDelayZeroTime = Time.timeSinceLevelLoad + delayTime;
						   _isAnimating = true;
						   _isBegan = true;
						   _isDelay = true;
						}
					}
					else
					{
						if (!_isAnimating)
						{
						   _startDelayZeroTime = Time.timeSinceLevelLoad + delayTime;
						   _isAnimating = true;
						   _isBegan = true;
						   _isDelay = true;
						}
					}
				} 
				else
				{
					if (!_isLoopComplete && !_isAnimating)
					{
	                   _startDelayZeroTime = Time.timeSinceLevelLoad + delayTime;
	                   _isAnimating = true;
	                   _isBegan = true;
	                   _isDelay = true;
					}
				}
	            if (_isDelay && Time.timeSinceLevelLoad >= _startDelayZeroTime)
	            {
	            	_isDelay = false;
	            }
				if (_isLoop) 
				{
					if (period != 0)
					{
						// Frames advance only on ticks whose whole second is not a multiple of
						// period. For example, with period 5 a run started at 10.2 s stalls until
						// 11 s and then shows one sprite per tick.
						if (!_isDelay && _isAnimating && ((int)Time.timeSinceLevelLoad % period != 0))
						{
							animateEffect();
						}
					}
					else
					{
						if (!_isDelay && _isAnimating)
						{
							animateEffect();
						}
					}
				} 
				else {
					if (!_isDelay && _isAnimating && !_isLoopComplete)
					{
						animateEffect();
					}
				}
			}
		}

		void animateEffect() 
		{
			float speedByFrame = speed;
			// _isBegan only holds back a fresh run while index is mid-sequence; normally index is
			// 0 here, so the first call shows the first sprite.
			if (_isBegan && index != 0)
	        {
	            return;
	        }
			_isBegan = false;
			// Resets on the call after the last sprite has been shown, before index can run
			// past the array.
			if (index >= _animSprite.Length)
			{
				index = 0;
				_image.sprite = _animSprite[index];
				_isAnimating = false;
				_isDelay = true;
				_isLoopComplete = true;
				return;
			}
			_image.sprite = _animSprite[index++];
		}

		IEnumerator WaitSec(float waitTime)
		{
			
			yield return new WaitForSeconds(waitTime);
		}
	}
}
