/*
 * Fills the stage detail panel for Sharing.CurrentStageDefinition and starts the stage when the
 * player confirms. Show writes the localized labels, monster portraits, reward items with their
 * click handlers, sweep availability and event bonuses, then activates the panel.
 * SetTitleAndDescription separately sets fonts, texts, experience and gold, and compares the
 * party's summed power with the stage's recommendation. OnEnterButton routes by mode. A full
 * inventory outside PvP, raid and multiuser play is handed to the lobby, multiuser play fades to
 * the ready page, and single play needs a stage potion before StartGame runs. StartGame plays an
 * optional scenario, waits for the server's stage-start reply, fades out and loads the stage
 * scene.
 */
namespace JALRODEX
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;
    using System.Collections.Generic;


    public class UIChapterStage : MonoBehaviour
    {
        /// <summary>
        /// Width and height passed to Items.CreateItem for each reward icon.
        /// </summary>
        private const int RewardItemSize = 78;
        /// <summary>
        /// Offsets applied to each reward item's class icon and grade label after creation.
        /// </summary>
        private readonly Vector2 ItemClassIconPosition = new Vector2(-25.0f, 25.0f);
        private readonly Vector2 ItemGradePosition = new Vector2(0.0f, -25.0f);

        [SerializeField] private Text _stageTitle = null;
        [SerializeField] private Text _storyTitle = null;
        [SerializeField] private Text _story = null;
        [SerializeField] private Image[] _monsters = null;
		[SerializeField] private RectTransform _rewardRoot = null;
		[SerializeField] private ExpGold _exp = null;
        [SerializeField] private Text _gold = null;
        [SerializeField] private Button _enterButton = null;
        [SerializeField] private Button _sweepButton = null;
        [SerializeField] private Text _teamAttackPowerTitle = null;
        [SerializeField] private Text _teamAttackPowerValue = null;
        [SerializeField] private Text _recommendedAttackPowerTitle = null;
        [SerializeField] private Text _recommendedAttackPowerValue = null;
        [SerializeField] private GameObject _itemDesc = null;
        [SerializeField] private Text _apearMonster = null;
        [SerializeField] private Text _rewardListTitle = null;
        [SerializeField] private Text _startStageButtonName = null;
        [SerializeField] private Text _startSweepButtonName = null;
		[SerializeField] private Text _eventBonusGold = null;
		[SerializeField] private Text _eventBonusExp = null;

		/// <summary>
		/// Reward item objects created for the current stage; ClearRewards destroys them before
		/// each refill.
		/// </summary>
		List<GameObject> _rewards = new List<GameObject>();

        void Awake()
        {
            useGUILayout = false;
        }

        void OnEnable()
        {
            // Any open reward description is closed whenever the panel becomes active.
            _itemDesc.SetActive(false);
        }

		void OnDestroy()
		{
		}

		public Button EnterButton { get { return _enterButton; } }

		public void SetTitleAndDescription()
		{
			SetFont();
								
            TRStage stage = Sharing.CurrentStageDefinition;
			// Calls AppHelper.Quit with the chapter stage key and returns when no stage definition
			// exists, so no field below is touched.
			if (stage == null) { AppHelper.Quit("Could not find TRStage: " + Sharing.ChapterStage); return; }

			_stageTitle.text = stage.Name;
			_storyTitle.text = Tables.Instance.GetString(30128);
			_story.text = stage.Desc;
			_exp.Set(stage.Exp);
			_gold.text = stage.Gold.ToString();

			int[] levels = stage.Level;
			string recommanedLevel = string.Empty;
			if (levels.Length == 1)
			{
				recommanedLevel = levels[0].ToString();
			}
			else if (levels.Length == 2)
			{
				recommanedLevel = string.Format("{0} - {1}", levels[0], levels[1]);
			}

			_teamAttackPowerTitle.text = Tables.Instance.GetString(613);
			_recommendedAttackPowerTitle.text = Tables.Instance.GetString(612);
			int myPower = 0;
			// Team power is the sum of CalculatePower(false) over every party member.
			for (int i = 0; i < Sharing.Party.Length; ++i) { myPower += Sharing.Party[i].CalculatePower(false); }
			_teamAttackPowerValue.text = myPower.ToString();
			_recommendedAttackPowerValue.text = stage.RecommendedAttackPower.ToString();
			// Team power is judged against a band of 8 percent either side of the recommendation;
			// for 1000 the band is 920 to 1080, so 900 gets the first color, 1100 the second and
			// 1000 the third.
			double minAttackPower = (float)stage.RecommendedAttackPower - (stage.RecommendedAttackPower * 0.08);
			double maxAttackPower = (float)stage.RecommendedAttackPower + (stage.RecommendedAttackPower * 0.08);
			if (minAttackPower > myPower)
			{
				_teamAttackPowerValue.color = new Color32(228,66,14,255);
			}
			else if (maxAttackPower < myPower)
			{
				_teamAttackPowerValue.color = new Color32(129,211,0,255);
			}
			else
			{
				_teamAttackPowerValue.color = new Color32(254,179,0,255);
			}
		}
		
		void ShowEvent()
		{
			bool isGoldEvent = false;
			bool isExpEvent = false;
			
			// GOLD 이벤트가 발생하는지 체크
			TREvent trEventGold = LobbyManager.GetAvailableBonusEvent(SpecialEventType.StageGold);
			if (trEventGold != null)
			{
				isGoldEvent = true;
			}
			TREvent strEventExp = LobbyManager.GetAvailableBonusEvent(SpecialEventType.StageExp);
			// EXPERIENCE 이벤트가 발생하는지 체크
			if (strEventExp != null)
			{
				isExpEvent = true;
			}
			
			if (isGoldEvent)
			{
				// EventValue is multiplied by 100 for display, so 0.2 shows as "+20%".
				_eventBonusGold.text = "+" + ((trEventGold.EventValue) * 100.0f) + "%";
				_eventBonusGold.gameObject.SetActive(true);
			}
			else
			{
				_eventBonusGold.gameObject.SetActive(false);
			}

			if (isExpEvent)
			{
				_eventBonusExp.text = "+" + ((strEventExp.EventValue) * 100.0f) + "%";
				_eventBonusExp.gameObject.SetActive( true);
			}
			else
			{
				_eventBonusExp.gameObject.SetActive(false);
			}
		}

		void SetFont()
		{
			Font font = ControlTower.Instance.GetFont(0);

			_stageTitle.font = font;
			_storyTitle.font = font;
			_story.font = font;
			_gold.font = font;
			_apearMonster.font = font;
			_rewardListTitle.font = font;
			_startStageButtonName.font = font;
			_recommendedAttackPowerTitle.font = font;
			_teamAttackPowerTitle.font = font;
			_recommendedAttackPowerValue.font = font;
			_teamAttackPowerTitle.font = font;
		}

        void DebugText()
        {
            Sharing.DebugStageText("invalid stage");
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            _apearMonster.text = Tables.Instance.GetString(30127);
            _rewardListTitle.text = Tables.Instance.GetString(27061);
            _startStageButtonName.text = Tables.Instance.GetString(26014);
            _startSweepButtonName.text = Tables.Instance.GetString(30131);

            var stage = Sharing.CurrentStageDefinition;
            if (stage == null) { DebugText(); return; }

			int[] monsterList = stage.Monsters;
            // Portrait slots beyond the stage's monster count are hidden; the others load the
            // enemy's sprite through the asset bundle loader.
            for (int i = 0; i < _monsters.Length; ++i)
			{
				if (i >= monsterList.Length)
                {
					_monsters[i].gameObject.SetActive(false);
				}
				else
                {
					_monsters[i].gameObject.SetActive(true);
					
					TREnemy enemy = Tables.Instance.GetEnemy(monsterList[i]);
                    if (enemy == null) { DebugText(); }

					_monsters[i].GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite(enemy.Path);
				}
			}

			// Rewards from a previous Show are destroyed first so opening the panel again does not
			// stack items.
			ClearRewards();
			Items.CreateItem(stage.Items, RewardItemSize, RewardItemSize, _rewardRoot, _rewards, 5, "", -3.11f, -35.7f);
			for (int i = 0; i < _rewards.Count; ++i)
			{
				// A per-iteration copy is needed because a C# for-loop variable is shared by all
				// iterations, so capturing i directly would give every listener the final value.
				int arrayNum = i;

				// Relies on _rewards[i] having been created from stage.Items[i], so the definition
				// and the created item line up.
				TRItem itemDefinition = Tables.Instance.GetItem2(stage.Items[i]);
				UIItem uiItem = _rewards[i].GetComponent<UIItem>();
				uiItem.SetClassIconPosition(ItemClassIconPosition);
				uiItem.ShowItemGrade(itemDefinition);
				uiItem.SetItemGradePosition(ItemGradePosition);
				uiItem.Button.onClick.AddListener(() =>
				{
					OnClickRewardItem(arrayNum);
				});
            }
            
			//SweepPopup
			int stageGrade = Sharing.GetStageGradeFromPackIndex(Sharing.CurrentDifficulty, Sharing.CurrentWorld, Sharing.CurrentChapter, Sharing.CurrentAct, Sharing.Stage);
			// Sweeping is allowed only when the stage grade equals 3.
			if (stageGrade != 3)
			{
				_sweepButton.interactable = false;
			}
			else
			{
				_sweepButton.interactable = true;
			}
			
			ShowEvent();
			// Activation comes last, so OnEnable hides the item description after the content is
			// ready.
			gameObject.SetActive(true);
		}

		void ClearRewards()
		{
			for (int i = 0; i < _rewards.Count; ++i)
			{
				DestroyImmediate(_rewards[i]);
			}
			_rewards.Clear();
		}

		public void OnClickRewardItem(int arrayNum)
		{
			// Opens the description popup for the item index of the clicked reward.
			_itemDesc.GetComponent<UIWorldMapRewardDesc>().Activate(_rewards[arrayNum].GetComponent<UIItem>()._item.Index);
		}
        
		public void OnCloseButton()
        {
			// Plays the cancel sound before hiding the panel.
			SoundManager.Instance.PlaySound(eSoundCategory.UI, eUISound.Button_Cancel, 0.0f);
			gameObject.SetActive(false);
		}

        public bool CheckEnterStageToTest()
        {
            return true;
        }

		public void OnEnterButton()
		{
            if (!CheckEnterStageToTest())
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(20301));
                return;
            }
                
            SoundManager.Instance.PlaySound (eSoundCategory.UI ,eUISound.Button_Confirm, 0.0f);

			//not arena battle or pvp mode or raid
			if (!Sharing.IsPvPMode 
			    && !Sharing.IsRaidBattle
			    && !Sharing.IsMultiuser 
			    && Items.Instance.IsFullItemCnt)
			{

				LobbyManager.Instance.OnSetFullItemCnt();
			}
			else
			{
				if (Sharing.IsMultiuser)
				{
					StartCoroutine(GoToReady());
				}
				else
				{
					// Single play needs at least one stage potion; otherwise a popup shows and
					// nothing starts.
					if (UserGoodsInfo.StagePotion <= 0)
					{
						PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
						CommonPopup.Instance.SetText(Tables.Instance.GetString(29037));
						return;
					}
					
					StartCoroutine(StartGame());
				}
			}
		}
		
		public void OnSweepButton()
		{
			// Creates the sweep popup by name, then activates its singleton instance.
			PopupControl.Instance.PopupCreation("SweepPopup");
			SweepPopup.Instance.Activate();
		}

        public void OnButtonClicked()
        {
            _stageTitle.text = "OnButtonClicked()";
        }

        public void OnButtonUp()
        {
            _stageTitle.text = "OnButtonUp()";
        }

        IEnumerator GoToReady()
        {
            // Waits for the fade-out to finish before hiding the panel and the world map, then
            // fades back in.
            UIFadeInOut.Instance.FadeOut(0.2f);

            while (!UIFadeInOut.Instance.IsFadeOut)
            {
                yield return null;
            }

            //go to Multiuser ready page
			gameObject.SetActive(false);
            LobbyManager.Instance.WorldMap.gameObject.SetActive(false);

            UIFadeInOut.Instance.FadeIn(0.2f);
        }

        IEnumerator StartGame()
        {
            //get the definition for the current stage
            TRStage stage = Sharing.CurrentStageDefinition;
            if (stage == null)
            {
                yield break;
            }

            // if scenario available, play scenario
            if (stage.ScenarioIndex1 != -1)
            {
                if (ScenarioManager.Instance == null)
                {
                    yield break;
                }
                ScenarioManager.Instance.LobbyActivatedIndex = stage.ScenarioIndex1;
                ScenarioManager.Instance.Activate(true);

                while (!ScenarioManager.Instance.IsCompleted)
                {
                    yield return null;
                }
            }
            
			UIIndicator.Instance.Show(IndicatorState.Receiving);

        	// Rewards is cleared before the request so the loop below can treat a non-null value
        	// as the reply to this call.
        	Sharing.Rewards = null;
			HttpManager.Instance.CallStageStart();
            
			while (Sharing.Rewards == null)
            {
                yield return null;
            }
            
			UIIndicator.Instance.Show(IndicatorState.Length);
            
			// The scene load starts only after the fade-out completes.
			UIFadeInOut.Instance.FadeOut(0.3f);

            while (!UIFadeInOut.Instance.IsFadeOut)
            {
                yield return null;
            }
            
            
            Sharing.IsFieldBattleMode = true;
            AssetBundleLoader.Instance.LoadLevel(stage.Scene);
            
            gameObject.SetActive(false);
		}
		
		string GetStringFromTable(int index)
		{
			return Tables.Instance.GetString(index);
		}
		
		[System.Serializable]
		class ExpGold
		{
			[SerializeField] Text _value = null;

			public void Set(int value)
			{
				// "N0" formats with group separators and no decimals, so 12345 becomes "12,345"
				// under an English culture.
				_value.text = value.ToString("N0");
			}
		}
    }
}
