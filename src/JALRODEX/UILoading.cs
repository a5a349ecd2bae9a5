/*
 * Drives a loading screen: a progress gauge whose character image plays a running loop and then a
 * one-shot fall, a random tip with its background, and removal of the screen. Update reads
 * Animations.Status. A value of 0 advances the run frames one per frame and checks the gauge, 1
 * plays the down frames by elapsed time, and 2 leaves the sprite unchanged. SetAnimationSprite and
 * SelectTipMessageWithRandom fill in the sprites and the tip, and OnLoadingCompleted or
 * DestroyDelay remove the object.
 */
using UnityEngine;
using System.Collections;
using JALRODEX;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UILoading : MonoBehaviour
	{
		[System.Serializable]
		public class Animations
		{
			[SerializeField] Sprite[] _run = null;
			[SerializeField] Sprite[] _down = null;
			/// <summary>
			/// 0 selects the run frames and any other value the down frames; Sprites and Length
			/// both follow this value.
			/// </summary>
			public int Status;

			public Sprite[] Run
			{
				get { return _run; } 
			}

			public Sprite[] Down
			{
				get { return _down; }
			}

			public Sprite[] Sprites
			{
				get 
				{
					if(Status == 0)
					{
						return _run;
					}
					return _down;
				}
			}

			public int Length
			{
				get 
				{
					if(Status == 0)
					{
						return _run.Length;
					}
					return _down.Length;
				}
			}
		}

        [SerializeField] UIFillGauge _gauge = null;
		[SerializeField] public Animations _animation = null;
		[SerializeField] Image _bg = null;
		[SerializeField] Text _tipMessage = null;

		private int _animIndex = 0;
		private float _animationSpeed = 8.0f;

        public UIFillGauge Gauge
        {
            get { return _gauge; }
        }

        private void Awake()
        {
            _gauge.ImmediateRatio = 0.0f;
        }
		
		private void Update()
		{
			if(_animation.Status == 0)
			{
				// OnAnimation may switch Status to 1 here, in which case this frame already
				// indexes the down frames.
				OnAnimation();
				_animIndex++;
				int index = _animIndex%_animation.Length;
				_gauge._character.sprite = _animation.Sprites[index];
			}
			else if(_animation.Status == 1)
			{
				float time = Time.timeSinceLevelLoad;
                // Frames advance at _animationSpeed per second of level time: at 8 fps with 8 down
                // frames, a time of 2.875 s gives 23 % 8 = 7, the last frame, which sets Status to
                // 2. The first frame shown depends on level time, not on when the fall began.
                int index = (int)(time * _animationSpeed);
                index %= _animation.Length;
				_gauge._character.sprite = _animation.Sprites[index];

                if (index == _animation.Length - 1)
				{
					_animation.Status = 2;
				}
			}
		}

		public void OnAnimation()
		{
            // Switches to the fall once the gauge's last value reaches 95.
            if (_gauge._lastCurrent >= 95.0f)
			{
				_animation.Status = 1;
				return;
			}
			_animation.Status = 0;
		}
		
		public void SetAnimationSprite()
		{
			// Writes run frames 1 to 3 and down frames 1 to 8 into the serialized arrays, which
			// must already hold at least 3 and 8 slots.
			for(int i = 1; i < 4; i++)
			{
				_animation.Run[i-1] = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix
					+ "/" + Bundles.Loading, "loading_run_" + i);
			}
			for(int i = 1; i < 9; i++)
			{
				_animation.Down[i-1] = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix
					+ "/" + Bundles.Loading, "loading_down_" + i);
			}
		}

		public void SelectTipMessageWithRandom()
		{
            // Random.Range with ints excludes the upper bound, so tip ids 1 to count - 1 are
            // drawn.
            TRTip tipInfo = Tables.Instance.GetTip(UnityEngine.Random.Range(1, Tables.Instance.GetTipCount()));
            _tipMessage.text = Tables.Instance.GetString(tipInfo.MessageIndex);

            Sprite bgSprite = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.Tip, tipInfo.BackgroundPath + "_" + LangSettings.GetShortName());
            if (bgSprite == null)
            {
                // _ko를 못찾을 시, _kr로 변환해서 다시 검색, _ko가 _kr로 변경
                bgSprite = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.Tip, tipInfo.BackgroundPath + "_kr");
            }
            _bg.sprite = bgSprite;
		}
		
		public void OnLoadingCompleted()
		{
			DestroyImmediate(gameObject);
		}
		
		IEnumerator DestroyDelay()
		{
            // After 0.6 s, alpha drops by 0.025 per frame, so a fade from full opacity takes 40
            // frames; the gauge background and this object's image use the same alpha on black.
            yield return new WaitForSeconds(0.6f);
            while (_gauge._bar.GetComponent<Image>().color.a > 0.0f)
			{  
				Color temp = _gauge._bar.GetComponent<Image>().color;
				temp.a -= 0.025f;
				_gauge._bar.GetComponent<Image>().color = temp;
				_gauge._text.GetComponent<Text>().color = temp;
				_gauge._character.GetComponent<Image>().color = temp;
				temp.r = 0.0f;
				temp.g = 0.0f;
				temp.b = 0.0f;
				_gauge.GetComponent<Image>().color = temp;
				gameObject.GetComponent<Image>().color = temp;
				yield return null;
			}
			
			DestroyImmediate(gameObject);
		}
	}
}
