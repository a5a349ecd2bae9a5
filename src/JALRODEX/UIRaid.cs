/*
 * Drives a raid detail panel. Awake sets fonts, localized button text sprites and labels on the
 * nested Finder, Desc, Reward and Timer helpers, and OnDestroy clears those sprite and font
 * references again. Activate fills every section from one server raid record and its reward set,
 * picks which action buttons show, and then activates the panel. OnButton dispatches by button
 * index: 0 starts a battle through the StartBattle coroutine, 1 requests the reward and 2 hides
 * the panel. Activate stores _hitpoint for the battle start, and a caller can stop a pending start
 * through IsCancelStart.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIRaid : MonoBehaviour
	{
		/// <summary>
		/// Write-only switch: setting it true while StartBattle waits for the start request makes
		/// the coroutine hide the start button and clear the indicator instead of loading the
		/// stage; Activate resets it to false.
		/// </summary>
		public bool IsCancelStart
		{ set { _bCancelStart = value; } }



		private void Awake()
		{
			// Disables the IMGUI layout pass Unity would otherwise run for this behaviour.
			useGUILayout = false;

			_finder.Awake();
			_desc.Awake();

			int i;
			// Each reward row gets its own index, which Reward.Awake adds to 31004 to pick its
			// label, so rows 0, 1 and 2 read strings 31004, 31005 and 31006.
			for (i = 0; i < _rewards.Length; ++i)
			{ _rewards[i].Awake( i ); }

			// Entry i names the sprite for _buttonTexts[i], such as "StartBattle_" plus the short
			// language name, so _buttonTexts may hold at most two images; a failed load quits the
			// app and skips the rest of Awake.
			string[] texts = new string[] { "StartBattle", "GetReward" };
			for (i = 0; i < _buttonTexts.Length; ++i)
			{
				_buttonTexts[i].sprite = AppHelper.LoadSprite( Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.RaidTexts, texts[i] + "_" + LangSettings.GetShortName() );
				if (_buttonTexts[i].sprite == null)
				{
					AppHelper.Quit();
					return;
				}
			}

			// The current language, cast to int, indexes the shared font list.
			Font font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
			_joiners.font = font;
			_quitText.font = font;
			_quitText.text = Tables.Instance.GetString( 31011 );

			_timer.Awake();
		}

		private void Update()
		{
			// Ticks only while the countdown is visible and not yet at zero; when Timer.Update
			// reports zero, the countdown and the start button are hidden together.
			if (_timer.GameObject.activeSelf && !_timer.IsOver)
			{ if (_timer.Update()) { _timer.GameObject.SetActive( false ); _buttons[0].SetActive( false ); } }
		}

		private void OnDestroy()
		{
			_finder.OnDestroy();
			_desc.OnDestroy();

			for (int i = 0; i < _rewards.Length; ++i)
			{ _rewards[i].OnDestroy(); }
			for (int i = 0; i < _buttonTexts.Length; ++i)
			{ _buttonTexts[i].sprite = null; }

			_timer.OnDestroy();
			_joiners.font = null;
			_quitText.font = null;
		}

		/// <summary>
		/// Scroll callback: the parameterless Set reads Raids.Instance.Ranks at the item's own
		/// index.
		/// </summary>
		private void OnSetRankingItem(UISmartScrollItem item)
		{
			UIRaidRankingItem rank = item as UIRaidRankingItem;
			rank.Set();
		}

		public void Activate(ServerOneRaidInfo oneRaid, ServerRaidReward raidReward)
		{
			// The finder section is filled only when the finder has no rank entry and is the local
			// user, with a null face so Finder.Set loads the party leader's face; otherwise it
			// keeps its previous contents.
			RaidRankFriend rank = Raids.Instance.FindRankFriend( oneRaid.userSrl );
			if (rank == null && oneRaid.userSrl == UserGoodsInfo.ServerIndex)
			{ _finder.Set( null, oneRaid.regdate, UserGoodsInfo.Nickname ); }
			else
			{  }

			// The server integer is cast directly; Desc and Face use the state to pick status
			// sprites.
			RaidState state = (RaidState)oneRaid.state;
			Raids.Instance.SetRaidState( state );	// Needed for rewards page.

			_desc.Set( oneRaid.stageIndex, oneRaid.bossLevel, oneRaid.bossRemainHp, state );
			// Row order rank, on, join matches the label strings assigned by index in Awake.
			_rewards[0].Set( raidReward.rankRewards );
			_rewards[1].Set( raidReward.onRewards );
			_rewards[2].Set( raidReward.joinRewards );

			// The countdown to limitDate is shown only in the Wait state.
			if (state == RaidState.Wait)
			{
				_timer.Initialize( oneRaid.limitDate );
				_timer.GameObject.SetActive( true );
			}
			else			
			{ _timer.GameObject.SetActive( false ); }

			// Joiner count is the number of rank entries plus a localized suffix, e.g. 5 entries
			// give "5" followed by string 31000.
			_joiners.text = Raids.Instance.Ranks.Count + Tables.Instance.GetString( 31000 );
			// Builds one scroll item per rank entry, each filled through OnSetRankingItem.
			_scroll.SetScroll<UIRaidRankingItem>( 535.0f, 71.0f, 1, 6, Raids.Instance.Ranks.Count, _rankingItemPrefab, OnSetRankingItem );

			// The local user's own row falls back to a zero-damage placeholder when the user has
			// no rank entry.
			rank = Raids.Instance.FindRankFriend( UserGoodsInfo.ServerIndex );
			if (rank == null)
			{ _myInfo.SetEmpty(); }
			else
			{ _myInfo.Set( rank ); }

			// Kept for OnButton(0), which hands it to Raids.Instance.OnRaidBattleStarted.
			_hitpoint = oneRaid.bossRemainHp;

			// Start needs the Wait state and boss HP left; the reward button shows only for
			// Success, so a Rewarded raid shows neither.
			_buttons[0].SetActive( state == RaidState.Wait && oneRaid.bossRemainHp > 0 );
			_buttons[1].SetActive( state == RaidState.Success );

			// Clears the indicator and any cancel request left from an earlier start attempt
			// before the panel appears.
			UIIndicator.Instance.Show( IndicatorState.Length );
			_bCancelStart = false;

			gameObject.SetActive( true );
		}

		public void OnButton(int index)
		{
			if (index == 0)
			{
				// Marks the next battle as a raid rather than a field battle and records the boss
				// HP before the start request is sent.
				Sharing.IsRaidBattle = true;
				Sharing.IsFieldBattleMode = false;
				Raids.Instance.OnRaidBattleStarted( _hitpoint );
				StartCoroutine( StartBattle() );
			}
			else if (index == 1)
			{
				UIIndicator.Instance.Show( IndicatorState.Receiving );
				// Uses the raid serial in Sharing.RaidInformation, not the record passed to
				// Activate.
				HttpManager.Instance.CallFriendRaidReward( Sharing.RaidInformation.srl );
			}
			else if (index == 2)
			{ gameObject.SetActive( false ); }
		}

		/// <summary>
		/// Hides only the reward button; the panel stays open.
		/// </summary>
		public void OnRewarded()
		{ _buttons[1].SetActive( false ); }

		/// <summary>
		/// Looks up the stage, sends the start request, then polls each frame until the indicator
		/// deactivates, fades out over 0.3 seconds and loads the stage scene; an unknown stage
		/// quits the app before any request is sent.
		/// </summary>
		private IEnumerator StartBattle()
		{
			TRStage stage = Tables.Instance.GetStage( Sharing.RaidInformation.stageIndex );
			if (stage == null)
			{
				AppHelper.Quit( "Could not find TRStage: " + Sharing.RaidInformation.stageIndex );
				yield break;
			}

			UIIndicator.Instance.Show( IndicatorState.Receiving );
			HttpManager.Instance.CallFriendRaidStart( Sharing.RaidInformation.srl );

			// Indicator deactivation is the only exit besides a cancel, which is checked once per
			// frame.
			while (UIIndicator.Instance.IsActivated)
			{
				if (_bCancelStart)
				{
					_buttons[0].SetActive( false );	// For getting reward from home screen, rebuilding screen each time creating UIRaid in Home is inefficiency.
					_bCancelStart = false;
					UIIndicator.Instance.Show( IndicatorState.Length );	// IndicatorState.Length indicates no state.
					yield break;
				}

				yield return null;
			}

			// The scene load waits until the fade-out reports it has finished.
			UIFadeInOut.Instance.FadeOut( 0.3f );
			while (!UIFadeInOut.Instance.IsFadeOut)
			{ yield return null; }

			Sharing.RaidCrazyInfo.Set( 60.0f, 30.0f );
			AssetBundleLoader.Instance.LoadLevel( stage.Scene );
		}



		/// <summary>
		/// Shows who found the raid: a face, the local date and time of the find, and the name in
		/// yellow followed by a localized suffix.
		/// </summary>
		[Serializable]
		private class Finder
		{
			[SerializeField]
			private Image _face;
			[SerializeField]
			private Text _date;
			[SerializeField]
			private Text _text;


			public void Awake()
			{
				Font font = ControlTower.Instance.Fonts[(int)LangSettings.Current];

				_date.font = font;
				_text.font = font;
			}

			public void OnDestroy()
			{
				_face.sprite = null;

				_date.font = null;
				_text.font = null;
			}

			public void Set(Sprite face, int timeStamp, string name)
			{
				// A null face falls back to the first party member's small face sprite.
				if (face == null)
				{ _face.sprite = AppHelper.LoadSprite( Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.PlayerSmallFaces, Sharing.Party[0].Definition.Path ); }
				else
				{ _face.sprite = face; }

				// timeStamp counts seconds since the Unix epoch; ToLocalTime treats this
				// unspecified-kind DateTime as UTC, so 0 shows "01/01 00:00" in a UTC+0 zone.
				DateTime date = new DateTime( 1970, 1, 1 );
				date = date.AddSeconds( timeStamp ).ToLocalTime();
				_date.text = string.Format("{0:00}/{1:00} {2:00}:{3:00}", date.Month, date.Day, date.Hour, date.Minute);

				_text.text = "<color=yellow>" + name + "</color>" + Tables.Instance.GetString( 31003 );
			}
		}

		/// <summary>
		/// Shows the boss of a stage's first wave: portrait, status, attribute icon, level with
		/// name, and remaining HP gauge.
		/// </summary>
		[Serializable]
		private class Desc
		{
			[SerializeField]
			private UIRaidListItem.Face _face;
			[SerializeField]
			private Image _attribute;
			[SerializeField]
			private Text _levelName;
			[SerializeField]
			private UIFillGauge _hpGauge;

			[SerializeField]
			private Sprite[] _attributeSprites;


			public void Awake()
			{
				_face.Awake();
				_levelName.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
			}

			public void OnDestroy()
			{
				_face.OnDestroy();
				_attribute.sprite = null;
				_levelName.font = null;
			}

			public void Set(int stageIndex, int bossLevel, int bossRemainHp, RaidState state)
			{
				TRStage stage = Tables.Instance.GetStage( stageIndex );
				if (stage == null)
				{
					AppHelper.Quit( "Could not find TRStage: " + stageIndex );
					return;
				}
				// -1 means the first wave yields no raid boss, which quits the app.
				int bossIndex = Wave.GetRaidBossIndex( stage.Waves[0] );
				if (bossIndex == -1)
				{
					AppHelper.Quit();
					return;
				}

				TRBoss boss = Tables.Instance.GetBoss( bossIndex );
				if (boss == null)
				{
					AppHelper.Quit( "Could not find TRBoss: " + bossIndex );
					return;
				}

				_face.SetFace( AppHelper.LoadSprite( Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.RaidBossFaces, boss.Path ) );
				_face.SetState( state );
				// boss.Attribute indexes the prefab's sprite array, so that array must cover every
				// attribute value.
				_attribute.sprite = _attributeSprites[boss.Attribute];
				_levelName.text = "Lv" + bossLevel + " " + boss.Name;

				int levelindex = 0;
				// Fill is the remaining HP over the boss's hitpoint status at bossLevel, set
				// through ImmediateRatio.
				_hpGauge.ImmediateRatio = bossRemainHp / boss.GetLevelStatus( StatusType.Hitpoint, levelindex, bossLevel );
			}
		}

		/// <summary>
		/// One reward row: a localized label and a fixed set of icon slots.
		/// </summary>
		[Serializable]
		private class Reward
		{
			[SerializeField]
			private Text _label;
			[SerializeField]
			private Image[] _icons;


			public void Awake(int type)
			{
				_label.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
				_label.text = Tables.Instance.GetString( 31004 + type );
			}

			public void OnDestroy()
			{
				_label.font = null;

				for (int i = 0; i < _icons.Length; ++i)
				{ _icons[i].sprite = null; }
			}

			public void Set(ServerReward[] rewards)
			{
				int i;
				// rewards.Length must not exceed _icons.Length; with 2 rewards and 4 icons, icons
				// 0 and 1 show and 2 and 3 are hidden.
				for (i = 0; i < rewards.Length; ++i)
				{
					_icons[i].sprite = Item.GetSmallIcon( rewards[i].value );
					_icons[i].gameObject.SetActive( true );
				}
				for (; i < _icons.Length; ++i)
				{ _icons[i].gameObject.SetActive( false ); }
			}
		}

		/// <summary>
		/// Countdown with a localized prefix (string 31001); Awake must run before Initialize so
		/// the prefix exists.
		/// </summary>
		[Serializable]
		private class Timer : UIRaidListItem.Timer
		{
			private string _label;


			protected override void SetTime()
			{
				base.SetTime();

				// The base writes "HH:MM:SS" first, and the prefix is then put in front of it.
				_time.text = _label + " " + _time.text;
			}

			public void Awake()
			{
				_time.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
				_label = Tables.Instance.GetString( 31001 );
			}

			public void OnDestroy()
			{
				_time.font = null;
				_label = null;
			}
		}

		[SerializeField]
		private Finder _finder;
		[SerializeField]
		private Desc _desc;
		[SerializeField]
		private Reward[] _rewards;
		[SerializeField]
		private GameObject[] _buttons;
		[SerializeField]
		private Image[] _buttonTexts;
		[SerializeField]
		private Text _bpConsume;
		[SerializeField]
		private Text _quitText;
		[SerializeField]
		private Timer _timer;
		[SerializeField]
		private Text _joiners;
		[SerializeField]
		private UISmartVertScroll _scroll;
		[SerializeField]
		private GameObject _rankingItemPrefab;
		[SerializeField]
		private UIRaidRankingItem _myInfo;

		/// <summary>
		/// Remaining boss HP captured by Activate for the battle start.
		/// </summary>
		private int _hitpoint;

		private bool _bCancelStart;	// This flag is for getting rewards from home screen.
	}
}
