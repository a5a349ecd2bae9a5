/*
 * Runs the mission-failure panel. Awake applies the language font, fills the labels from the
 * string table and hides the panel. Show then sets up the play-time block, the subtitle and the
 * retry/continue buttons, and makes the panel visible. Navigation handlers write a scene code into
 * Sharing.SceneParameter, then fade out and load the "lobby" level. Retry and continue ask
 * BattleManager for a restart or a revival instead, and each has a flag that blocks repeat
 * requests once one has been accepted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace JALRODEX
{
	public class UIMissionFail : MonoBehaviour
	{
		#region Serialize Variables

		[SerializeField]
		private Button _retryButton;
		[SerializeField]
		private Button _continueButton;
		[SerializeField]
		private Text _stageName;
		[SerializeField]
		private Text _failTitle;
		[SerializeField]
		private Text _failSubtitle;
		[SerializeField]
		private Text _continueButtonName;
		[SerializeField]
		private Text _mainLobbyButtonName;
		[SerializeField]
		private Text _worldMapButtonName;
		[SerializeField]
		private Text _retryButtonName;
		[SerializeField]
		private Text _upgradeButtonName;
		[SerializeField]
		private Text _gachaButtonName;
		[SerializeField]
		private Text _affinityButtonName;
		[SerializeField]
		private RectTransform _playTimeInfo;			// root
		[SerializeField]
		private Text _playTimeTitle;
		[SerializeField]
		private Text _playTimeDesc;
		[SerializeField]
		private RectTransform _titlePosition;
		[SerializeField]
		private RectTransform _subtitlePosition;
		[SerializeField]
		private RectTransform _playTimeInfoPosition;
				
		#endregion
		#region Private Variables

		/// <summary>
		/// Becomes true once BattleManager accepts a revival request, and while it is true
		/// ContinueStage sends no more requests; Awake resets it to false.
		/// </summary>
		bool _bBlockContinue = false;
		/// <summary>
		/// Guards restart requests the same way; in this class only the public setter can turn it
		/// back to false once a request has succeeded.
		/// </summary>
		bool _wasRestartBlocked = false;
		#endregion

		public bool IsBlockContinue
		{
			get { return _bBlockContinue; }
			set { _bBlockContinue = value; }
		}
		
		public bool WasRestartBlocked
		{
			get { return _wasRestartBlocked; }
			set { _wasRestartBlocked = value; }
		}

		private void Awake()
		{
			// Turning off useGUILayout skips Unity's immediate-mode GUI layout pass for this
			// behaviour.
			useGUILayout = false;
			
			IsBlockContinue = false;
			
			SetFont ();
			
			_failTitle.text = GetStringFromTable (29080);
			_failSubtitle.text = GetStringFromTable (29081);
			_continueButtonName.text = GetStringFromTable (29303);
			_mainLobbyButtonName.text = GetStringFromTable (29026);
			_worldMapButtonName.text = GetStringFromTable (100007);
			_retryButtonName.text = GetStringFromTable (29048);
			_upgradeButtonName.text = GetStringFromTable (29051);
			_gachaButtonName.text = GetStringFromTable (29052);
			_affinityButtonName.text = GetStringFromTable (29053);

			// The labels are filled once here and the panel stays hidden until Show activates it.
			gameObject.SetActive (false);
		}
		
		private void OnDestroy()
		{
		}

		public void Show(string stageName, string playTime, bool doesPlayTimeShow, bool doesRetryButtonShow)
		{
			if(doesPlayTimeShow)
			{
				_playTimeInfo.gameObject.SetActive (true);
				_playTimeTitle.gameObject.SetActive (true);
				_playTimeDesc.gameObject.SetActive (true);

				_playTimeTitle.text = GetStringFromTable (110004);
				_playTimeDesc.text = playTime;

				// The play-time block, title and subtitle are moved onto the anchor transforms
				// only in this branch; the else branch leaves their positions untouched, so a
				// layout applied by an earlier call stays in place.
				_playTimeInfo.localPosition = _playTimeInfoPosition.localPosition;
				_failTitle.GetComponent<RectTransform>().localPosition = _titlePosition.localPosition;
				_failSubtitle.GetComponent<RectTransform>().localPosition = _subtitlePosition.localPosition;
			}
			else
			{
				_playTimeInfo.gameObject.SetActive (false);
				_playTimeTitle.gameObject.SetActive (false);
				_playTimeDesc.gameObject.SetActive (false);
			}

			// The subtitle is rewritten on every call because the two cases use different strings,
			// and one flag shows or hides both the retry and the continue buttons.
			if(doesRetryButtonShow)
			{
				_failSubtitle.text = GetStringFromTable (29081);
				_retryButton.gameObject.SetActive (true);
				_continueButton.gameObject.SetActive (true);
			}
			else
			{
				_failSubtitle.text = GetStringFromTable (29086);
				_retryButton.gameObject.SetActive (false);
				_continueButton.gameObject.SetActive (false);
			}

			SetStageName(stageName);

			gameObject.SetActive (true);
		}

		public void Hide()
		{
			gameObject.SetActive (false);
		}
		
		// BattleTutorial의 경우 WorldMapScene이 따로 없기 때문에 버튼 텍스트를 다르게 합니다.
		public void SetMapButtonName (string name) {
			_worldMapButtonName.text = name;
		}
		
		private void SetStageName(string stageName)
		{
			_stageName.text = stageName;
		}

		private void SetSceneParameter(SceneParameter sceneParameter)
		{
			Sharing.SceneParameter = (int)sceneParameter;
		}

		public void OnButton(int index)
		{
			// An int that matches no MissionFailButtonType member, such as a wrongly set button
			// index, returns early so the cast below never produces an undefined value.
			if (false == System.Enum.IsDefined(typeof(MissionFailButtonType), index))
				return;

			MissionFailButtonType type = (MissionFailButtonType)index;

			switch(type)
			{
			case MissionFailButtonType.Lobby:
				SetSceneParameter(SceneParameter.Lobby);
				StartCoroutine(GoToLobby());
				break;
			// WorldMap loads the same lobby level as Lobby; only the scene parameter written
			// beforehand tells the two apart.
			case MissionFailButtonType.WorldMap:
				SetSceneParameter(SceneParameter.WorldMapChapter);
				StartCoroutine(GoToLobby());
				break;
			case MissionFailButtonType.Retry:
				RestartStage();
				break;
			case MissionFailButtonType.Continue:
				ContinueStage();
			break;
			}
		}

		public void OnUpgradeButton()
		{
			SetSceneParameter(SceneParameter.Hero);
			StartCoroutine(GoToLobby());
		}

		public void OnGachaButton()
		{
			SetSceneParameter(SceneParameter.Shop);
			StartCoroutine(GoToLobby());
		}
		
		public void OnAffinityButton()
		{
			SetSceneParameter(SceneParameter.Affinity);
			StartCoroutine(GoToLobby());
		}

		private void RestartStage()
		{
			if(false == WasRestartBlocked)
			{
				// The flag copies the request's result, so only an accepted restart blocks further
				// presses and a refused one can be tried again.
				if(BattleManager.Instance.RequestRestart())
					WasRestartBlocked = true;
				else
					WasRestartBlocked = false;
			}
		}
		
		private void ContinueStage()
		{
			if(false == IsBlockContinue)
			{
				if(BattleManager.Instance.RequestRevival())
					IsBlockContinue = true;
				else
					IsBlockContinue = false;
			}
		}

		private IEnumerator GoToLobby()
		{
			UIFadeInOut.Instance.FadeOut (0.3f);
			// IsFadeOut is checked once per frame, and the level load waits until it reports true.
			while(false == UIFadeInOut.Instance.IsFadeOut)
			{
				yield return null;
			}
		
			AssetBundleLoader.Instance.LoadLevel ("lobby");
		}

		private void RestartGame()
		{
			gameObject.SetActive (false);
		}
		
		private void SetFont()
		{
			// One font, chosen for the current language setting, is given to every label,
			// including the play-time texts that Show may hide.
			Font font = ControlTower.Instance.GetFont (LangSettings.Current);
			
			_stageName.font = font;
			_failTitle.font = font;
			_failSubtitle.font = font;
			_continueButtonName.font = font;
			_mainLobbyButtonName.font = font;
			_worldMapButtonName.font = font;
			_retryButtonName.font = font;
			_upgradeButtonName.font = font;
			_gachaButtonName.font = font;
			_affinityButtonName.font = font;
			
			_playTimeTitle.font = font;
			_playTimeDesc.font = font;
		}
		
		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString (index);
		}
	}
}
