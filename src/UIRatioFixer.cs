/*
 * Rescales a canvas child to the device aspect ratio whenever it is enabled or the app regains
 * focus. ResetResolution compares the parent CanvasScaler's reference ratio with the real pixel
 * size from ControlTower and scales from the scale cached in Awake, so repeated calls do not
 * compound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRatioFixer : MonoBehaviour
{
	[SerializeField]
	public Transform _frameCamera;

	public RectTransform _parentObj;

	private Vector3 _parentScale;

	[SerializeField]
	private float _allowedError = 0.1f;

	private void Awake()
	{
		base.useGUILayout = false;
		_parentObj = GetComponent<RectTransform>();
		if (_parentObj == null)
		{
			AppHelper.Quit("Failed: _parentObj = GetComponent<RectTransform>()");
		}
		else
		{
			_parentScale = _parentObj.localScale;
		}
	}

	private void OnEnable()
	{
		ResetResolution();
	}

	public void ResetResolution()
	{
		CanvasScaler scaler = _parentObj.parent.GetComponent<CanvasScaler>();
		if (scaler == null)
		{
			AppHelper.Quit("Failed: scaler = t.parent.GetComponent<CanvasScaler>()");
			return;
		}
		Vector2 referenceResolution = scaler.referenceResolution;
		float referenceRatio = referenceResolution.x / referenceResolution.y;
		Screen.SetResolution(ControlTower.WidthRealPixels, ControlTower.HeightRealPixels, false);
		float screenRatio = (float)ControlTower.WidthRealPixels / (float)ControlTower.HeightRealPixels;
		if (referenceRatio != screenRatio)
		{
			Vector3 localScale = _parentScale;
			// Both axes take x times screenRatio / referenceRatio: a 720×1280 reference (0.5625)
			// on a 1080×2160 screen (0.5) gives a factor of about 0.889; z is unchanged.
			localScale.x *= screenRatio / referenceRatio;
			localScale.y = localScale.x;
			_parentObj.localScale = localScale;
			if (_frameCamera != null)
			{
				_frameCamera.localScale = localScale;
			}
		}
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
			ResetResolution();
		}
	}
}
