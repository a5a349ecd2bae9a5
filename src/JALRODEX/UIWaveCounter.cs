/*
 * Draws a row of wave indicators. Init builds maxElementCount point images, 38 units apart, plus
 * one bridge between each neighbouring pair. Each bridge is a frame image with a fill image as its
 * child. Sprites come from the asset bundle loader: index 0 holds the off point and the bridge
 * frame, and index 1 holds the on point and the fill. ShowWavePoint lights the points up to a
 * boundary and ShowWaveBridge shows the fills up to a boundary, so callers show progress by
 * passing the current wave index. Init must run before either Show method, because both only walk
 * the lists it fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIWaveCounter : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _wavePointRoot;

		private int _maxElementCount;
		private Sprite[] _wavePointSprites = new Sprite[2];
		private Sprite[] _waveBrigeSprites = new Sprite[2];

		private List<Image> _wavePointList = new List<Image>();
		private Vector2 _wavePointOffset = new Vector2(38, 0f);

		private List<Image> _waveBridgeList = new List<Image>();
		private List<Image> _waveFillBridgeList = new List<Image>();
		
		public void Init(int maxElementCount)
		{	
			_maxElementCount = maxElementCount;
			LoadResource();

			// Nothing is created at i = 0, so n points get n - 1 bridges. The fill list is
			// zero-based, so the bridge just made is at i - 1, and its fill starts hidden.
			for(int i = 0; i < _maxElementCount; i++)
			{
				if(i > 0)	
				{
					CreateWaveBridge(i);
					TurnOffWaveFillBridge(i-1);
				}
			}

			for(int i = 0; i < _maxElementCount; i++)
			{
				CreateWavePoint(i);
				TurnOffWavePoint(i);
			}

			// Shifts the root left by half the row's span. With 5 points at x 0 to 152, it moves
			// by 76, so the row is centred on the root's original position.
			_wavePointRoot.localPosition -= GetCenterOffsetOfPoints();
		}

		public void ShowWavePoint(int boundary /* 0 ~ maxCount-1*/ )
		{	
			gameObject.SetActive(true);

			// A boundary of -1 turns every point off, and any boundary at or beyond the last index
			// turns them all on. The call also reactivates this object.
			for(int i = 0; i < _wavePointList.Count; i++)
			{
				if(i <= boundary)
				{
					TurnOnWavePoint(i);
				}
				else
				{
					TurnOffWavePoint(i);
				}
			}
		}

		public void ShowWaveBridge(int boundary /* 0 ~ maxCount-2 */)
		{	
			for(int i = 0; i < _waveFillBridgeList.Count; i++)
			{
				if(i <= boundary)
				{
					TurnOnWaveFillBridge(i);
				}
				else
				{
					TurnOffWaveFillBridge(i);
				}
			}
		}
		
		public void HideWaveCount()
		{
			gameObject.SetActive(false);
			// Hides both the counter object and the point root.
			_wavePointRoot.gameObject.SetActive(false);
		}

		private void CreateWavePoint(int index)
		{
			GameObject childGameObject = new GameObject("WavePoint" + index);
			
			RectTransform childRectTransform = childGameObject.AddComponent<RectTransform>();
			childRectTransform.SetParent(_wavePointRoot);
			// Assigning a Vector2 leaves z at 0.
			childRectTransform.localPosition = new Vector2(_wavePointOffset.x * index, 0);
			childRectTransform.localScale = Vector3.one;
			
			Image childRendererImage = childGameObject.AddComponent<Image>();
			_wavePointList.Add(childRendererImage);
		}

		private void CreateWaveBridge(int index)
		{
			GameObject childGameObject = AppHelper.AddUIChild(_wavePointRoot.gameObject);
			
			childGameObject.name = "WaveBridge" + index;
			
			// Places bridge i midway between points i-1 and i. For index 2 this is 38 plus 19,
			// giving 57, between 38 and 76.
			float offset = _wavePointOffset.x * (index-1) + _wavePointOffset.x * 0.5f;
			
			RectTransform childRectTransform = childGameObject.GetComponent<RectTransform>();
			childRectTransform.localPosition = new Vector2(offset, 0);
			
			GameObject fillChildGameObject = AppHelper.AddUIChild(childGameObject);
			fillChildGameObject.name = "WaveFillBridge" + index;
			
			RectTransform fillChildRectTransform = fillChildGameObject.GetComponent<RectTransform>();
			
			Image waveBridgeImage = childGameObject.AddComponent<Image>();
			waveBridgeImage.sprite = _waveBrigeSprites[0];
			// Sizes each image to its sprite's pixel size.
			waveBridgeImage.SetNativeSize();
			
			Image waveFillBridgeImage = fillChildGameObject.AddComponent<Image>();
			waveFillBridgeImage.sprite = _waveBrigeSprites[1];
			waveFillBridgeImage.SetNativeSize();
			
			_waveBridgeList.Add(waveBridgeImage);
			_waveFillBridgeList.Add(waveFillBridgeImage);
		}

		private void LoadResource()
		{	
			_wavePointSprites[0] = AssetBundleLoader.Instance.LoadSprite("uibattle_wave_off");
			_wavePointSprites[1] = AssetBundleLoader.Instance.LoadSprite("uibattle_wave_on");

			_waveBrigeSprites[0] = AssetBundleLoader.Instance.LoadSprite("uibattle_wave_gauge_frame");
			_waveBrigeSprites[1] = AssetBundleLoader.Instance.LoadSprite("uibattle_wave_gauge");
		}

		private void TurnOnWaveFillBridge(int index)
		{	
			_waveFillBridgeList[index].gameObject.SetActive(true);
		}

		private void TurnOffWaveFillBridge(int index)
		{	
			_waveFillBridgeList[index].gameObject.SetActive(false);
		}

		private void TurnOnWavePoint(int index)
		{
			_wavePointList[index].sprite = _wavePointSprites[1];
			// Resized every time, since the on and off sprites may differ in size.
			_wavePointList[index].SetNativeSize();
		}

		private void TurnOffWavePoint(int index)
		{
			_wavePointList[index].sprite = _wavePointSprites[0];
			_wavePointList[index].SetNativeSize();
		}

		private Vector3 GetCenterOffsetOfPoints()
		{
			// With no points the offset is zero, so a count of 0 leaves the root unmoved.
			if(_wavePointList == null || _wavePointList.Count == 0)
			{
				return Vector3.zero;
			}
			RectTransform lastRectTransform = _wavePointList[_wavePointList.Count - 1].GetComponent<RectTransform>();
			RectTransform firstRectTransform = _wavePointList[0].GetComponent<RectTransform>();

			return new Vector3((lastRectTransform.localPosition.x - firstRectTransform.localPosition.x) * 0.5f, 0, 0);
		}

		// Use this for initialization
		void Start()
		{
			
		}
		
		// Update is called once per frame
		void Update()
		{
			
		}
	}
} // namespace JALRODEX
