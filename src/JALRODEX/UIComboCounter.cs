/*
 * Shows a combo count on screen as image-font digits with a title object. Initialize parents the
 * counter, builds a pool of image fonts and hides the title, and it must run before
 * SetComboCounter, which needs the pool. Each SetComboCounter call writes the count into the
 * current font, shakes it and scales it up on multiples of ten. Update hides the title whenever
 * the stored count is zero.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UIComboCounter : MonoBehaviour 
	{
		
		private const float Multiple10ScaleSize 	= 1.5f;
		private const float Multiple100ScaleSize 	= 2.0f;
		
		[SerializeField]
		private GameObject _title;
		
		private CircleQueue<ImageFont> _fontQueue;
		private ImageFont _previousImageFont;
		private ImageFont _currentImageFont;
		/// <summary>
		/// Size of the font pool that Initialize passes to InitializeFontPool.
		/// </summary>
		private int _poolCount = 4;
		
		// 현재 콤보 수
		private int _currentComboCount;
		/// <summary>
		/// Starts false; the first SetComboCounter call takes a font from the pool and then sets
		/// this to true.
		/// </summary>
		private bool _isFirstTime;

		#region Public Methods

		public void Initialize(RectTransform parent, int fontCount)
		{
			RectTransform rectTransform = GetComponent<RectTransform>();

			rectTransform.SetParent(parent);
			rectTransform.anchoredPosition = new Vector2(460f, 109f);
			rectTransform.localScale = Vector3.one;
			
			InitializeFontPool(_poolCount, fontCount);
			_title.SetActive(false);
		}
		
		public void Show ()
		{
			gameObject.SetActive (true);
		}
		
		public void Hide ()
		{
			gameObject.SetActive (false);
		}
		
		/// <summary>
		/// Only the first call dequeues a font. Later calls reuse the same font and update its text
		/// and effects.
		/// </summary>
		public void SetComboCounter(int count)
		{
			_currentComboCount = count;
			
			if (false == _isFirstTime)
			{
				// Pop force Element
				ImageFont font = _fontQueue.Dequeue();
				font.gameObject.SetActive(true);
				font.ResetPositionAndScale();
				
				_currentImageFont = font;
				_isFirstTime = true;
			}

			// Set Combo Count
			_currentImageFont.SetText(count.ToString ());
			// Shake
			_currentImageFont.ShakePosition();
			
			if (IsFirstScaleUp())
			{
				_currentImageFont.StartChangeSize(1f, Multiple10ScaleSize);
			}
			else if (IsSecondScaleUp())
			{
				_currentImageFont.StartChangeSize(1f, Multiple100ScaleSize);
			}
			else
			{
				// 밑에 로직은 있어도 되고 없어도 되지만, 이전 스케일업 효과를 제거해주기 위함.
				iTween.StopByName(_currentImageFont.gameObject, "combo-change-size");
				_currentImageFont.ResetFontSize();
			}
			
			ChangeTitleAlpha();
			ShakeTitle();
		}
		#endregion
		
		#region Private Methods
		
		private void ChangePreviousCountAlpha()
		{
			if (null != _previousImageFont)
			{
				_previousImageFont.SetChangeAlpha();
			}
		}
		
		public void MoveComboCounter(GameObject gameObject)
		{
			iTween.ShakePosition(gameObject, iTween.Hash("y", 4.0f, "time", 0.3f));
		}
		
		private bool IsFirstScaleUp()
		{
			// True for counts of ten or more that end in zero; for 30, 30 / 10 = 3 and 30 % 10 =
			// 0. Zero and negative counts return false.
			if ((_currentComboCount / 10 > 0) && (_currentComboCount % 10 == 0))
			{
				return true;
			}
			return false;
		}
		
		private bool IsSecondScaleUp()
		{
			if ((_currentComboCount / 100 > 0) && (_currentComboCount % 100 == 0))
			{
				return true;
			}
			return false;
		}
		
		private void ChangeTitleAlpha()
		{
			_title.SetActive(true);
		}
		
		private void ShakeTitle()
		{
			iTween.ShakePosition(_title, iTween.Hash("y", 4f, "time", 0.3f));
		}
		
		/// <summary>
		/// Has an empty body, so calling it does nothing.
		/// </summary>
		private void ChangeTitleAlpha(float value)
		{
		}
		
		private void OnCompleteTitleAnimation()
		{
			
		}
		
		#endregion
		
		#region Pool

		private void InitializeFontPool(int poolCount, int fontCount)
		{
			_fontQueue = new CircleQueue<ImageFont>(poolCount);
			
			for(int index = 0; index < poolCount; index++)
			{
				Object prefab = AppHelper.LoadResource(Bundles.Battle, "ImageFont");
				
				GameObject font = (GameObject)Object.Instantiate(prefab);
				
				RectTransform fontTransform = font.GetComponent<RectTransform>();
				
				fontTransform.SetParent(GetComponent<RectTransform>());
				// Anchors and pivot at (1,1) pin each font to the counter's top-right corner.
				fontTransform.anchorMin = Vector2.one;
				fontTransform.anchorMax = Vector2.one;
				fontTransform.pivot 	= Vector2.one;
	
				ImageFont imageFont = font.GetComponent<ImageFont>();
				imageFont.Initialize(fontCount);
				imageFont.ResetPositionAndScale();
				
				_fontQueue.Enqueue(imageFont);
				// Each pooled font stays inactive until SetComboCounter takes it from the queue.
				font.SetActive(false);
			}
		}

		#endregion
		
		#region Unity Methods
		private void Start () 
		{
		}
		
		// Update is called once per frame
		private void Update () 
		{
			if(_currentComboCount == 0)
			{
				_title.SetActive(false);
			}
		}
		
		#endregion
	}
}
