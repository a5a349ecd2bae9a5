/*
 * Fills and drives the dungeon stage detail panel for the stage in Sharing.CurrentStage. Show
 * reads the stage row from Tables and sets the title, the description with team versus recommended
 * power, the monster portraits and the reward items, then activates the panel.
 * SetTitleAndDescription refreshes a different subset: title, description, exp, gold and level
 * range. The nested Description and ExpGold classes are serialized field groups whose methods the
 * panel calls from its own Awake, OnDestroy, Show and SetTitleAndDescription. OnEnterButton checks
 * the stage potion count, and while potions remain StartGame runs the optional scenario, requests
 * the dungeon start, fades out and loads the stage scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIDungeonStageInfo : MonoBehaviour
    {
        /// <summary>
        /// Passed to Items.CreateItem as both the width and the height of each reward item.
        /// </summary>
        private const int					RewardItemSize = 78;

        #region Enclosed Class
        /// <summary>
        /// Groups text fields for the inspector; its Awake and OnDestroy are plain methods rather
        /// than Unity messages, so the owning panel must call them itself.
        /// </summary>
        [System.Serializable]
        private class Description
        {
            [SerializeField] private Text   _title;
            [SerializeField] private Text   _desc;
            [SerializeField] private Text   _teamAttackPowerTitle = null;
            [SerializeField] private Text   _teamAttackPowerValue = null;
            [SerializeField] private Text   _recommendedAttackPowerTitle = null;
            [SerializeField] private Text   _recommendedAttackPowerValue = null;

            public void Awake()
            {
                // The font is picked by the integer value of the current language, so
                // ControlTower's font array must follow the order of LangSettings values.
                Font font = ControlTower.Instance.Fonts[(int)LangSettings.Current];

                if ( _title != null )
                {
                    _title.font = font;
                }
                
                if ( _desc != null )
                {
                    _desc.font = font;
                }
            }

            /// <summary>
            /// Releases the font references set in Awake; only the title and description labels are
            /// touched.
            /// </summary>
            public void OnDestroy()
            {
                if ( _title != null )
                {
                    _title.font = null;
                }

                if ( _desc != null )
                {
                    _desc.font = null;
                }
            }

            public void Set( string title, TRStage stage )
            {
                _title.text = title;
                _desc.text = stage.Desc;

                // 팀 전투력/추천 전투력
                _teamAttackPowerTitle.text = Tables.Instance.GetString( 613 );
                _recommendedAttackPowerTitle.text = Tables.Instance.GetString( 612 );
			
				// 파티 전투력
				int teamAttackPower = 0;
				// Team power is the sum of CalculatePower(false) over every party slot.
				for( int i = 0; i < Sharing.Party.Length; ++i )
				{
					teamAttackPower +=  Sharing.Party[i].CalculatePower( false );
				}

                _teamAttackPowerValue.text = teamAttackPower.ToString();

                _recommendedAttackPowerValue.text = stage.RecommendedAttackPower.ToString();

                // An 8% band around the recommended power picks the color. Example: a recommended
                // power of 1000 gives 920 and 1080, so a team of 900 takes the first color, 1100
                // takes the second, and anything from 920 to 1080 takes the third.
                double blueValue = stage.RecommendedAttackPower - (stage.RecommendedAttackPower * 0.08);
                double redValue = stage.RecommendedAttackPower + (stage.RecommendedAttackPower * 0.08);
                if (blueValue > teamAttackPower)
                    _teamAttackPowerValue.color = new Color32((byte)228, (byte)66, (byte)14, (byte)255);
                else if (redValue < teamAttackPower)
                    _teamAttackPowerValue.color = new Color32((byte)129, (byte)211, (byte)0, (byte)255);
                else
                    _teamAttackPowerValue.color = new Color32((byte)254, (byte)179, (byte)0, (byte)255);
            }

            public void SetDesc( string descText)
            {
                _desc.text = descText;
            }
        }

        [System.Serializable]
        private class ExpGold
        {
            [SerializeField] private Text _value;

            public void Set( int value )
            {
                // N0 formats with group separators and no decimals in the current culture, e.g.
                // 12345 becomes 12,345 under en-US.
                _value.text = value.ToString( "N0" );
            }
        }
        #endregion

		#region [UI Property]
		// 제목
		[SerializeField] private Text	            _stageTitle;
		// 설명
		[SerializeField] private Description	    _description;
        // 출현 몬스터 이미지
		[SerializeField] private Image[]            _monsters;
        // 경험치
		[SerializeField] private ExpGold		    _exp;
		// 골드
		[SerializeField] private Text	            _gold;
		// 권장레벨
		[SerializeField] private Text	            _level;
		// 드랍
        [SerializeField] private RectTransform      _rewardRoot;
        [SerializeField] private GameObject         ItemDesc;

        [SerializeField] private Text _apearMonsterTitle;
        [SerializeField] private Text _rewardListTitle;

        [SerializeField] private Text               _startStageButtonName;
        #endregion

        /// <summary>
        /// Reward item objects owned by this panel; ClearRewards destroys them before each refill,
        /// so repeated Show calls do not pile up items.
        /// </summary>
        private List<GameObject>			        _rewards = new List<GameObject>();

        /// <summary>
        /// Offsets applied to each reward item's class icon and grade marker.
        /// </summary>
        readonly Vector2 ItemClassIconPosition = new Vector2(-25f, 25f);
        readonly Vector2 ItemGradePosition = new Vector2(0f, -25f);

        #region MonoBehaivour
        void Awake()
        {
        	useGUILayout = false;

            _description.Awake();
        }

        /// <summary>
        /// TopBlockActive stays on while the panel is enabled and is turned off again in OnDisable.
        /// </summary>
        void OnEnable()
        {
            LobbyManager.Instance.TopInfo.TopBlockActive(true);     
        }

        void OnDisable()
        {
            LobbyManager.Instance.TopInfo.TopBlockActive(false);
        }
        void OnDestroy()
        {
            _description.OnDestroy();
        }
        #endregion

        /// <summary>
        /// Unlike Show, a missing stage here ends the app through AppHelper.Quit.
        /// </summary>
        public void SetTitleAndDescription()
        {            
            // Stage
            TRStage stage = Tables.Instance.GetStage( Sharing.CurrentStage );
            if ( stage == null )
            {
                AppHelper.Quit( "Could not find TRStage: " + Sharing.ChapterStage );
                return;
            }

            _stageTitle.text = stage.Name;
            
            _description.SetDesc( stage.Desc );

            // Exp
            _exp.Set( stage.Exp );

            // Gold
            _gold.text = stage.Gold.ToString();

            // Level
            int[] levels = stage.Level;

            // One level entry shows as "5" and two entries as "5 - 10"; any other count leaves the
            // label empty.
            string level = string.Empty;
            if ( levels.Length == 1 )
            {
                level = levels[0].ToString();
            }
            else if( levels.Length == 2 )
            {
                level = string.Format( "{0} - {1}", levels[0], levels[1] );
            }

            _level.text = level;
        }

        #region Internal Functions

        void DebugText()
        {
            Sharing.DebugStageText("invalid stage");
        }
        #endregion

        #region Button Event
        public void Hide()
        {
            gameObject.SetActive( false );
        }

        /// <summary>
        /// Labels are set before the stage lookup, so they update even when the stage is missing;
        /// in that case DebugText runs and the panel is not activated.
        /// </summary>
        public void Show()
        {
            // Stage Item
            ItemDesc.SetActive(false);
            _apearMonsterTitle.text = Tables.Instance.GetString(30127);
            _rewardListTitle.text = Tables.Instance.GetString(27061);
            _startStageButtonName.text = Tables.Instance.GetString(26014);

            TRStage stage = Tables.Instance.GetStage(Sharing.CurrentStage);
            if (stage == null )
            {
                DebugText();                
                return;
            }

            // Title
            _stageTitle.text = stage.Name;

            // Description
            _description.SetDesc( stage.Desc );
            // Set writes the description again from stage.Desc and adds the team versus
            // recommended power comparison.
            _description.Set(Tables.Instance.GetString(30129), stage);

            // Apear Monster
            string path = Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.RoundFace + "Enemies/";
            int[] monsterIndex = stage.Monsters;

            // Portrait slots beyond the stage's monster count are hidden; the rest are shown and
            // loaded from each enemy's Path.
            for ( int i = 0; i < _monsters.Length; ++i )
            {
                if ( i >= monsterIndex.Length )
                {
                    _monsters[i].gameObject.SetActive( false );
                }
                else
                {
                    _monsters[i].gameObject.SetActive( true );
                    TREnemy enemy = Tables.Instance.GetEnemy( monsterIndex[i] );
                    if ( enemy == null )
                    {
                        DebugText();
                    }
                    _monsters[i].GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite(enemy.Path);
                }
            }

            // Reward
            ClearRewards();

            // CreateItem receives _rewards, and the loop below reads it with stage.Items indexed
            // by the same i, so rewards must line up one-to-one with stage.Items.
            Items.CreateItem( stage.Items, RewardItemSize, RewardItemSize, _rewardRoot, _rewards, 5, "dailystage_gold_icon" , -3.11f , -35.7f);
            for ( int i = 0; i < _rewards.Count; i++ )
            {
                // A per-iteration copy is needed because a for-loop variable is shared across
                // iterations, so capturing i directly would give every listener the final value.
                int arrayNum = i;

                TRItem clickitem = Tables.Instance.GetItem2(stage.Items[i]);
                UIItem uiitem = _rewards[i].GetComponent<UIItem>();
                uiitem.SetClassIconPosition(ItemClassIconPosition);
                uiitem.ShowItemGrade(clickitem);
                uiitem.SetItemGradePosition(ItemGradePosition);

                // add event
                uiitem.Button.onClick.AddListener(() => OnClickRewardItem(arrayNum));
            }
            // The panel is activated only after all of its content is filled.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Opens the item description for the item index held by the reward at arrayNum.
        /// </summary>
        public void OnClickRewardItem(int arrayNum)
        {
            ItemDesc.GetComponent<UIWorldMapRewardDesc>().Activate(_rewards[arrayNum].GetComponent<UIItem>()._item.Index);
        }

        /// <summary>
        /// DestroyImmediate removes each object at once rather than at the end of the frame, so the
        /// old items are gone before CreateItem refills the list.
        /// </summary>
        private void ClearRewards()
        {
            for ( int i = 0; i < _rewards.Count; ++i )
            {
                DestroyImmediate( _rewards[i] );
            }

            _rewards.Clear();
        }

        public void OnCloseButton()
        {
            SoundManager.Instance.PlaySound(1, 13);
            gameObject.SetActive( false );
        }

        public void OnEnterButton()
        {
            SoundManager.Instance.PlaySound(1, 16);
            // Entry needs at least one stage potion; otherwise a single-button popup shows a table
            // message and nothing starts.
            if (UserGoodsInfo.StagePotion <= 0)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(29037));
            }
            else
            {
                StartCoroutine(StartGame());
            }
        }

        /// <summary>
        /// Runs its steps in order across frames: set the flags, play the optional scenario, start
        /// the dungeon on the server, fade out, then load the scene.
        /// </summary>
        private IEnumerator StartGame()
        {
            // Prepare field battle
            Sharing.IsDailyDungeon = true;
            TRStage stage = Tables.Instance.GetStage( Sharing.CurrentStage );
            if ( stage == null )
            {
                AppHelper.Quit( "Could not find TRStage: " + Sharing.ChapterStage );
                yield break;
            }

            // play scenario
            if ( stage.ScenarioIndex1 != -1 )
            {
                // A ScenarioIndex1 of -1 means there is no scenario; otherwise the coroutine waits
                // each frame until ScenarioManager reports IsCompleted.
                ScenarioManager.Instance.LobbyActivatedIndex = stage.ScenarioIndex1;
                ScenarioManager.Instance.Activate( true );

                while ( ScenarioManager.Instance.IsCompleted == false )
                {
                    yield return null;
                }
            }

            // send dungeon start
            UIIndicator.Instance.Show( IndicatorState.Receiving );
            HttpManager.Instance.CallDailyDungeonStart(Sharing.CurrentStage);

            // Polls each frame with no timeout until Sharing.Rewards becomes non-null; if it is
            // already non-null, the wait is skipped.
            while ( Sharing.Rewards == null )
            {
                yield return null;
            }

            UIIndicator.Instance.Show( IndicatorState.Length );

            UIFadeInOut.Instance.FadeOut(0.3f);
            // Waits for the 0.3 second fade to finish before switching scenes.
            while ( UIFadeInOut.Instance.IsFadeOut == false )
            {
                yield return null;
            }

            // Load battle scene
            Sharing.IsFieldBattleMode = true;
            // IsFieldBattleMode is set before LoadLevel starts loading the scene.
            AssetBundleLoader.Instance.LoadLevel( stage.Scene );
            
            // Deactivating the object stops its coroutines, so this step comes last, after the
            // scene load has been requested.
            gameObject.SetActive( false );

            yield break;
        }
        #endregion
    }
}
