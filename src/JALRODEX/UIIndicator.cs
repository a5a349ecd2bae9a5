/*
 * Runs a persistent, screen-wide loading indicator reached through a static instance: callers pass
 * a state or text to Show, which resets the visuals and starts a spinner that Update turns 10
 * degrees every 0.1 seconds. Show with an empty string, or Hide, schedules a hide after 0.2
 * seconds. Running out of timeout ticks, or passing the Fail state, runs a failure sequence that
 * swaps the animation and shows retry and reset buttons. The flags isLoading and isCoroutineRun
 * are shared by all these paths and keep a hide or fail sequence from starting twice. ResetGame
 * tears down the running objects and loads the first scene again.
 */
using System.Collections;
using System.Collections.Generic;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIIndicator : MonoBehaviour
	{
		/// <summary>
		/// Seconds of spinner ticks before a load counts as failed; _timeOut is reset to this on
		/// every show and hide.
		/// </summary>
		private const float _timeOutTime = 7f;

		[SerializeField]
		private GameObject _circle;

		[SerializeField]
		private RectTransform _circleTransform;

		[SerializeField]
		private Text _state;

		[SerializeField]
		private RectTransform _intercepterTrans;

		[SerializeField]
		private GameObject _jumpFox;

		[SerializeField]
		private GameObject _downFox;

		[SerializeField]
		private GameObject btnReset;

		[SerializeField]
		private GameObject btnRetry;

		/// <summary>
		/// True from a non-empty Show until a hide or fail sequence finishes; it gates spinning,
		/// the timeout and delayed hides.
		/// </summary>
		private bool isLoading;

		private string[] _stateStrings;

		/// <summary>
		/// Time.time at which Update may advance the spinner next.
		/// </summary>
		private float _destTime;

		private static UIIndicator _instance;

		private float _timeOut = _timeOutTime;

		/// <summary>
		/// Set while a hide or fail coroutine is pending so repeated calls do not start a second
		/// one; cleared when it ends or when a non-empty Show restarts loading.
		/// </summary>
		private bool isCoroutineRun;

		/// <summary>
		/// Handle of the pending plain hide, kept so a new non-empty Show can cancel it before it
		/// deactivates the object.
		/// </summary>
		private Coroutine _hideRoutine;

		public static UIIndicator Instance
		{
			get
			{
				return _instance;
			}
		}

		public bool IsActivated
		{
			get
			{
				return base.gameObject.activeSelf;
			}
		}

		private void Awake()
		{
			base.useGUILayout = false;
			// The object survives scene loads, so one indicator serves every scene; the latest
			// Awake sets the static instance.
			Object.DontDestroyOnLoad(base.gameObject);
			_instance = this;
		}

		private void Start()
		{
			// Without the control tower no font or strings are loaded and the object is left
			// active.
			if (!(ControlTower.Instance != null))
			{
				return;
			}
			_state.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
			_stateStrings = new string[5];
			if (_stateStrings == null)
			{
				AppHelper.Quit("Failed: _stateStrings = new string[" + 5 + "]");
				return;
			}
			// Loads five state texts from table ids 120003 to 120007; state value i shows id
			// 120003 + i, so state 2 shows 120005.
			for (int i = 0; i < _stateStrings.Length; i++)
			{
				_stateStrings[i] = Tables.Instance.GetString(120003 + i);
			}
			// Starts hidden until the first Show.
			base.gameObject.SetActive(false);
		}

		private void Update()
		{
			// A tick needs both a frame and at least 0.1 seconds since the last one, so about 70
			// ticks drain the timeout, taking longer in real time when frames are slower than 0.1
			// seconds.
			if (Time.time >= _destTime && isLoading)
			{
				Vector3 localEulerAngles = _circleTransform.localEulerAngles;
				localEulerAngles.z += 10f;
				_circleTransform.localEulerAngles = localEulerAngles;
				_destTime = Time.time + 0.1f;
				_timeOut -= 0.1f;
			}
			// This check repeats every frame while loading; the isCoroutineRun guard in
			// Show(IndicatorState) keeps the fail sequence from starting more than once.
			if (_timeOut <= 0f && isLoading)
			{
				Debug.Log("Off");
				Show(IndicatorState.Fail);
			}
		}

		public void Show(string state)
		{
			// A non-empty text restarts loading: any pending hide is cancelled, failure visuals
			// and buttons are reset and the timeout starts over.
			if (!string.IsNullOrEmpty(state))
			{
				if (_hideRoutine != null)
				{
					StopCoroutine(_hideRoutine);
					_hideRoutine = null;
				}
				_circle.SetActive(true);
				btnRetry.SetActive(false);
				btnReset.SetActive(false);
				_jumpFox.SetActive(true);
				_downFox.SetActive(false);
				_timeOut = _timeOutTime;
				_state.text = state;
				_destTime = Time.time + 0.1f;
				isLoading = true;
				isCoroutineRun = false;
				base.gameObject.SetActive(true);
			}
			else if (IsActivated && !isCoroutineRun && isLoading)
			{
				// An empty text hides only while loading, visible and not already hiding; the hide
				// itself waits 0.2 seconds.
				isCoroutineRun = true;
				_hideRoutine = StartCoroutine(HideCoroutine());
			}
		}

		private IEnumerator HideCoroutine()
		{
			// A non-empty Show arriving within these 0.2 seconds cancels this coroutine, so the
			// indicator stays up across back-to-back requests.
			yield return new WaitForSeconds(0.2f);
			isLoading = false;
			isCoroutineRun = false;
			_timeOut = _timeOutTime;
			_jumpFox.SetActive(true);
			_downFox.SetActive(false);
			base.gameObject.SetActive(false);
		}

		private IEnumerator HideWithFailCoroutine()
		{
			// The failure text appears at once; after 0.2 seconds _jumpFox and _circle are
			// replaced by _downFox, and after another 0.2 seconds the retry and reset buttons
			// appear.
			_state.text = Tables.Instance.GetString(120007);
			yield return new WaitForSeconds(0.2f);
			if (_jumpFox.activeSelf)
			{
				_jumpFox.SetActive(false);
				_circle.SetActive(false);
				_downFox.SetActive(true);
			}
			yield return new WaitForSeconds(0.2f);
			// Loading ends but the object is not deactivated, so the overlay stays visible with
			// its buttons.
			isLoading = false;
			isCoroutineRun = false;
			_timeOut = _timeOutTime;
			btnRetry.SetActive(true);
			btnReset.SetActive(true);
		}

		public void Show(IndicatorState state)
		{
			// Length acts as the hide request and Fail as the failure request; any other state
			// picks one of the loaded texts, so its value must index within the five entries.
			if (state == IndicatorState.Length || state == IndicatorState.Fail)
			{
				if (state == IndicatorState.Length)
				{
					Show(string.Empty);
					return;
				}
				if (state == IndicatorState.Fail)
				{
					// Also when nothing was loading: a failed request waits for retry.
					if (IsActivated && !isCoroutineRun)
					{
						isCoroutineRun = true;
						StartCoroutine(HideWithFailCoroutine());
					}
					return;
				}
			}
			Show(_stateStrings[(int)state]);
		}

		public void OnClickResetGame()
		{
			ResetGame();
		}

		public void OnClickRetryRequest()
		{
			Debug.Log("Retry");
			NetManager.RunRequest();
		}

		public void ResetGame()
		{
			// Object.Destroy is deferred to the end of the frame, while the DestroyImmediate calls
			// below remove the persistent managers, this indicator included, at once before the
			// first scene is loaded.
			DestroyAllGameObjects();
			Object.DestroyImmediate(ControlTower.Instance.gameObject);
			Object.DestroyImmediate(ScenarioManager.Instance.gameObject);
			Object.DestroyImmediate(Instance.gameObject);
			Object.DestroyImmediate(UIMessageBox.Instance.gameObject);
			Object.DestroyImmediate(UISystem.Instance.gameObject);
			NetManager.ClearAll();
			AssetBundleLoader.Instance.Reset();
			Application.LoadLevel("BI");
		}

		public void DestroyAllGameObjects()
		{
			// FindObjectsOfType returns only active objects; those whose names match the listed
			// plugin and service names, exactly or by substring, are kept.
			GameObject[] objects = Object.FindObjectsOfType<GameObject>();
			foreach (GameObject go in objects)
			{
				if (!go.name.Equals("UnityFacebookSDKPlugin") && !go.name.Equals("PlayGames_QueueRunner") && !go.name.Equals("GooglePlayService") && !go.name.Contains("StoreKit") && !go.name.Contains("GoogleIAB") && !go.name.Contains("SocketNetwork(Clone)") && !go.name.Contains("ResolutionPanel") && !go.name.Contains("Sharing"))
				{
					Object.Destroy(go);
				}
			}
		}

		public void Hide()
		{
			Show(IndicatorState.Length);
		}

		/// <summary>
		/// Same reset as the end of HideCoroutine, but without the 0.2-second delay.
		/// </summary>
		public void HideImmediately()
		{
			isLoading = false;
			isCoroutineRun = false;
			_timeOut = _timeOutTime;
			_jumpFox.SetActive(true);
			_downFox.SetActive(false);
			base.gameObject.SetActive(false);
		}

		public void AdjustIntercepterSize()
		{
			// Sizes _intercepterTrans to match the spinner circle; RestoreIntercepterSize sets it
			// to the screen's pixel size.
			_intercepterTrans.sizeDelta = _circleTransform.sizeDelta;
		}

		public void RestoreIntercepterSize()
		{
			_intercepterTrans.sizeDelta = new Vector2(Screen.width, Screen.height);
		}
	}
}
