/*
 * Shows the stage start banner, made up of the title, the leader character and team mark panels,
 * flash objects and two lights. Activate fills fonts and texts from the shared game state and
 * shows the object. StartFade arms a 0.4 s delay, after which both alpha animations start. Both
 * delays run on Timers advanced in Update, so they only progress while the object is active. Start
 * calls ShowFlash, which arms the light delay; when that delay fires, the lights are shown and
 * tweened to their destinations unless DisableLightEffect has been called.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIStageStart : MonoBehaviour
	{
		/// <summary>
		/// Passed, together with AlphaAnimationSpeed, to both alpha animations when the fade delay
		/// ends.
		/// </summary>
		private const float AlphaAnimationTime = 3.0f;
		private const float AlphaAnimDelayTime = 0.4f;
		private const float LightDelayTime = 0.4f;
		private const float AlphaAnimationSpeed = 5f;
		[SerializeField] private Text _stageNumber;
		[SerializeField] private Text _title;
		
		[SerializeField] private Image _leaderCharacterIcon;
		[SerializeField] private Text _leaderCharacterName;
		[SerializeField] private Text _leaderSkillTitle;
		[SerializeField] private Text _leaderSkillDesc;
		[SerializeField] private Image _teamMarkIcon;
		[SerializeField] private Text _teamMarkName;
		[SerializeField] private Text _teamMarkLevel;
		[SerializeField] private GameObject _leaderInfo;
		[SerializeField] private GameObject _teamMarkInfo;

		[SerializeField] private UIAlphaAnimation _alphaAnimation;
		[SerializeField] private UIAlphaAnimation _alphaAnimation2;

		[SerializeField] private GameObject _leaderFlash;
		[SerializeField] private GameObject _teamMarkFlash;

		[SerializeField] private GameObject _leaderLight;
		[SerializeField] private GameObject _teamMarkLight;
		
		[SerializeField] private RectTransform _leaderLigthDestination;
		[SerializeField] private RectTransform _teamMarkLigthDestination;

		/// <summary>
		/// Used as the iTween time, in seconds, for both light moves.
		/// </summary>
		[SerializeField] private float _lightMoveSpeed = 0.8f;

		private Timer _alphaAnimDelayTimer = new Timer();
		private Timer _lightDelayTimer = new Timer();

		/// <summary>
		/// Read only when the light delay fires, so changing it afterwards does not affect lights
		/// that are already moving.
		/// </summary>
		private bool _doesLightEffectShow = true;

		private void Awake()
		{
			useGUILayout = false;
		}
		
		// Use this for initialization
		void Start ()
		{
			// Starts hidden with the fades off; Activate shows the object and StartFade later
			// enables the fades.
			gameObject.SetActive(false);
			_alphaAnimation.enabled = false;
			_alphaAnimation2.enabled = false;
			  
			// Registered once here; ShowFlash arms the timer so that OnDelayLightTimeOver runs 0.4
			// s later.
			_lightDelayTimer.SetTimeOverAction(this, OnDelayLightTimeOver);
			
			ShowFlash();
			HideLight();
		}

		private void Update()
		{
			_alphaAnimDelayTimer.Update();
			_lightDelayTimer.Update();
		}

		private void OnDisable()
		{
			// Runs whenever the object is disabled, including through Hide, and removes the flash
			// and lights.
			HideFlash();
			HideLight();
		}

		public void Activate()
		{
			  SetFont();
			  // StageStart UI에 리더의 캐릭터 정보를 적용시킨다.
			  SetLeadChacterInfo();

			  // StageStart UI에 팀마크 정보를 적용시킨다.
			  SetTeamMarkInfo();
			  
			 string stageNumber = string.Empty;
			 string title = string.Empty;

			 // The title depends on the play mode and stageNumber stays empty in every case; any
			 // other mode leaves the title empty.
			 switch (Sharing.GetCurrentGamePlayMode())
			 {
			  case GamePlayMode.Stage:
					stageNumber = string.Empty;
					title = GetStageName(Sharing.CurrentStage);
					break;
			  case GamePlayMode.TeamBattle:
					stageNumber = string.Empty;
					title = GetStageName(Sharing.TeamBattleStageIndex);
					break;
			  case GamePlayMode.PvP:
					stageNumber = string.Empty;
					// The PvPUserInfo name comes first, followed by the nickname from
					// UserGoodsInfo.
					title = Sharing.PvPUserInfo.name + " vs " + UserGoodsInfo.Nickname;
					break;
			  case GamePlayMode.Raid:
					stageNumber = string.Empty;
					// The raid title uses the boss row of the first monster in the raid stage; for
					// example, level 12 and boss name N give "Lv12 N".
					TRBoss bossData = Tables.Instance.GetBoss(Tables.Instance.GetStage(Sharing.RaidInformation.stageIndex).Monsters[0]);
					title = "Lv"+ Sharing.RaidInformation.bossLevel + " " + bossData.Name;
					break;
			  case GamePlayMode.DailyDungeon:
					stageNumber = string.Empty;
					title = GetStageName(Sharing.CurrentStage);
					break;
			  case GamePlayMode.Tutorial:
					title = GetStageName(Sharing.CurrentStage);
					break;
			  case GamePlayMode.InfinityDungeon:
					title = GetStageName(InfinityDungeonManager.Instance.CurrentInfinityDungeonIndex);
					break;
			 }
			 
			 _stageNumber.text = stageNumber;
			 _title.text = title;
			 
			 gameObject.SetActive(true);
		}

		public void Hide()
		{
			_alphaAnimation.enabled = false;
			_alphaAnimation2.enabled = false;
			gameObject.SetActive(false);
		}
		
		public void StartFade()
		{
			// After 0.4 s, OnDelayAnimTimeOver enables both alpha animations; every call sets the
			// delay again.
			_alphaAnimDelayTimer.SetTimer(AlphaAnimDelayTime);
			_alphaAnimDelayTimer.SetTimeOverAction(this, OnDelayAnimTimeOver);
		}

		private string GetStageName(int stageIndex)
		{
			string stageName = string.Empty;

			// Infinity dungeon indices format a string-table entry with the floor number; other
			// indices use the stage row's name, or an empty string when no row exists.
			if (StageHelper.IsInfinityDungeon(stageIndex) == true)
			{
				TRInfinityDungeon infinityDungeonData = Tables.Instance.GetInfinityDungeon(stageIndex);
				stageName = string.Format(GetStringFromTable(745001), infinityDungeonData.Floor);
			}
			else
			{
				TRStage stageData = Tables.Instance.GetStage(stageIndex);

				if (stageData != null)
				{
					if (null != _title)
					{
						stageName = stageData.Name;
					}
				}
				else
				{
					stageName = string.Empty;
				}
			}

			return stageName;
		}
		
		private void SetFont()
		{
			Font font = ControlTower.Instance.GetFont(LangSettings.Current);
			_stageNumber.font = font;
			_title.font = font;

			// When _leaderCharacterName is unset, the method stops here, so the leader and team
			// mark texts keep their fonts.
			if (null == _leaderCharacterName)
			{
				return;
			}

			_leaderCharacterName.font = font;
			_leaderSkillTitle.font = font;
			_leaderSkillDesc.font = font;
			
			_teamMarkName.font = font;
			_teamMarkLevel.font = font;
			
		}
		
		private void SetLeadChacterInfo()
		{
			// Skipped when the leader panel's name field is unset.
			if (null == _leaderCharacterName)
			{
				return;
			}

			PlayerInfo leaderInfo = Sharing.Leader;
			_leaderCharacterName.text = leaderInfo.Definition.Name;
			_leaderSkillTitle.text = GetStringFromTable(950);
			_leaderSkillDesc.text = GetStringFromTable(leaderInfo.Definition.LeaderSkillDescIndex);
			// The sprite name is the fixed prefix followed by the character definition's Path.
			_leaderCharacterIcon.sprite = AssetBundleLoader.Instance.LoadSprite("charimage_teambattle_img_" + leaderInfo.Definition.Path);
		}

		private void SetTeamMarkInfo()
		{
			// Skipped when the team mark icon is unset.
			if (null == _teamMarkIcon)
			{
				return;
			}

			int teamMarkIndex = UserGoodsInfo.GetMountedTeamMarkIndex();

			TRTeamMark teamMarkData = Tables.Instance.GetTeamMark(teamMarkIndex);

			// Without a table row, the team mark panel keeps its previous content.
			if (null != teamMarkData)
			{
				_teamMarkIcon.sprite = AssetBundleLoader.Instance.LoadSprite(teamMarkData.IconPath1);
				_teamMarkName.text = GetStringFromTable(teamMarkData.NameIndex);
				_teamMarkLevel.text = "Lv " + teamMarkData.Level;
			}
			else
			{
				// TableData가 Null임.
			}
		}

		private string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}

		private void ShowLeaderInfo()
		{
			_leaderInfo.SetActive(true);
		}

		private void HideLeaderInfo()
		{
			_leaderInfo.SetActive(false);
		}

		private void ShowTeamMarkInfo()
		{
			_teamMarkInfo.SetActive(true);
		}

		private void HideTeamMarkInfo()
		{
			_teamMarkInfo.SetActive(false);
		}

		private void ShowFlash()
		{
			_leaderFlash.SetActive(true);
			_teamMarkFlash.SetActive(true);
			
			// Arms the light delay; the lights appear only when OnDelayLightTimeOver fires.
			_lightDelayTimer.SetTimer(LightDelayTime);
		}

		private void HideFlash()
		{
			// The null checks let OnDisable run even when these references are unset.
			if (null != _leaderFlash)
			{
				_leaderFlash.SetActive(false);
			}

			if (null != _teamMarkFlash)
			{
				_teamMarkFlash.SetActive(false);
			}
			
		}

		private void ShowLight()
		{
			_leaderLight.SetActive(true);
			_teamMarkLight.SetActive(true);
		}

		private void HideLight()
		{
			if (null != _leaderLight)
			{
				_leaderLight.SetActive(false);
			}

			if (null != _teamMarkLight)
			{
				_teamMarkLight.SetActive(false);
			}

		}

		private void MoveLight()
		{
			Hashtable args = new Hashtable();
			// No islocal argument is given, so iTween moves the lights to these world positions.
			args.Add("position", _leaderLigthDestination.position);
			args.Add("time", _lightMoveSpeed);
			args.Add("easetype", iTween.EaseType.easeInSine);
			iTween.MoveTo(_leaderLight, args);

			Hashtable args2 = new Hashtable();
			args2.Add("position", _teamMarkLigthDestination.position);
			args2.Add("time", _lightMoveSpeed);
			args2.Add("easetype", iTween.EaseType.easeInSine);
			iTween.MoveTo(_teamMarkLight, args2);
		}

		private void OnDelayAnimTimeOver(object sender)
		{
			// Both fades get the same time of 3 and speed of 5.
			_alphaAnimation.SetTimer(AlphaAnimationTime, AlphaAnimationSpeed);
			_alphaAnimation.enabled = true;
			
			_alphaAnimation2.SetTimer(AlphaAnimationTime, AlphaAnimationSpeed);
			_alphaAnimation2.enabled = true;
		}

		private void OnDelayLightTimeOver(object sender)
		{
			if (true == _doesLightEffectShow)
			{
				ShowLight();
				MoveLight();
			}
		}

		public void EnableLightEffect()
		{
			_doesLightEffectShow = true;
		}

		public void DisableLightEffect()
		{
			_doesLightEffectShow = false;
		}
	}
}
