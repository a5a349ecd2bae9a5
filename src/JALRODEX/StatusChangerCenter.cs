/*
 * Preloads status-change icons and localized name sprites through AssetBundleLoader, and keeps two
 * pools of ready-made notifier and effect objects as children of its own transform. Awake
 * publishes the singleton. Start then loads icons and text sprites, registers particle names,
 * caches the transform and builds both pools, in that order. Notify and ShowEffect take the front
 * object from a pool, and the object goes back through OnNotifierReturn or OnEffectReturn. The
 * plain getters index 43-slot arrays by the integer value of StatusChangerType, while the resist
 * and immunity getters look up dictionaries keyed by the sixteen immunity types.
 */
using UnityEngine;
using System.Collections.Generic;
using JALRODEX;

namespace JALRODEX
{
	public class StatusChangerCenter : MonoBehaviour
	{
		/// <summary>
		/// Exposed through Instance and assigned in Awake, so a caller that reads it before this
		/// component's Awake has run gets null.
		/// </summary>
		static StatusChangerCenter	_instance							= null;
		
		/// <summary>
		/// Indexed by GetColorIndex, which returns 0 to 3, so the array needs at least four fonts
		/// or GetFont throws IndexOutOfRangeException.
		/// </summary>
		[SerializeField]
		private Font[]	_font											= null;
		
		[SerializeField]
		private GameObject	_notifierPrefab								= null;
		/// <summary>
		/// Number of notifiers built at Start, which is also the most that can be on screen at
		/// once, since Notify shows nothing when the pool is empty.
		/// </summary>
		[SerializeField]
		private int _notifierCache										= 10;
		[SerializeField]
		private GameObject	_effectPrefab								= null;
		[SerializeField]
		private int _effectCache										= 10;
		
		/// <summary>
		/// Assigned in Start, not Awake, so Transform returns null until Start has run.
		/// </summary>
		private Transform	_transform									= null;
		// アクセス速度を稼ぐためメンバにする
		public Transform Transform { get { return _transform; } }
		
		/// <summary>
		/// Holds only idle objects; a handed-out object is absent from its list until the matching
		/// return method adds it back.
		/// </summary>
		List<StatusChangeNotifier> _notifierPool						= null;
		List<StatusChangerEffect>	_effectPool							= null;
		
		/// <summary>
		/// One sprite per entry of the text-name table, in the same order, read back as
		/// _names[(int)type].
		/// </summary>
		private Sprite[] _names											= null;
		
		// バトルに必要なリソースを読み込んでおく
		private Sprite[] _smallIcons									= new Sprite[43];
		private Sprite[] _largeIcons									= new Sprite[43];
		
		// ステータス異常耐性と完全耐性（無効化）はDictionaryによる読み込み
		private Dictionary<StatusChangerType, Sprite> _smallResistIcons = new Dictionary<StatusChangerType, Sprite>();
		private Dictionary<StatusChangerType, Sprite> _largeResistIcons = new Dictionary<StatusChangerType, Sprite>();
		
		private Dictionary<StatusChangerType, Sprite> _smallImmunIcons = new Dictionary<StatusChangerType, Sprite>();
		private Dictionary<StatusChangerType, Sprite> _largeImmunIcons = new Dictionary<StatusChangerType, Sprite>();
		
		/// <summary>
		/// Read by GetResistName and GetImmunName without a ContainsKey check, so a type outside
		/// the sixteen keys throws KeyNotFoundException.
		/// </summary>
		private Dictionary<StatusChangerType, Sprite> _resistNameMap = new Dictionary<StatusChangerType, Sprite>();
		private Dictionary<StatusChangerType, Sprite> _immunNameMap = new Dictionary<StatusChangerType, Sprite>();
		
		// AssetBundleにあるStatusChangerのアイコンのindexer
		private string[] _largeIconNameIndexer = new string[43];
		private string[] _smallIconNameIndexer = new string[43];
		
		public static StatusChangerCenter Instance
		{
			get
			{
				return _instance;
			}
		}
		
		void Awake()
		{
			// GUILayoutを使わないようにすれば、scaleが変わってもマーカーが消えないからよろしい
			useGUILayout	= false;
			
			_instance		= this;
		}
		
		// Use this for initialization
		void Start()
		{
			// アトラス定数・テキスト・アイコン・リテラルなどすべてAssetBundleから
			LoadResources();
			
			// アトラス定数・テキスト・アイコン・リテラルなどすべてAssetBundleから
			LoadTextName();
			
			// Runs after both load steps, so icon and text sprites are already in place when
			// particle names are registered.
			StatusChanger.RegisterStatusParticleNames();
			
			// Must run before the pools are built, because each pooled object is parented to
			// _transform; a null parent would leave the objects at the scene root.
			_transform		= GetComponent<Transform>();
			
			// NotifierはStatusChangerCenterの子になるため
			CreateNotifyPool();
			
			// EffectのポリゴンのpoolもStatusChangeCenterの子になるため
			CreateEffectPool();
		}
		
		/// <summary>
		/// Only drops references; the pooled objects still in the lists are children of this
		/// GameObject and Unity destroys them together with it.
		/// </summary>
		void OnDestroy()
		{
			//アトラスconstのメモリ解放
			if (_names != null)
			{
				for (int i = 0; i < _names.Length; i++)
				{
					_names[i] = null;
				}
				_names = null;
			}
			
			if (_notifierPool != null)
			{
				_notifierPool.Clear();
				_notifierPool = null;
			}
			
			if (_effectPool != null)
			{
				_effectPool.Clear();
				_effectPool	= null;
			}
		}
		
		/// <summary>
		/// Picks the font by colour group, e.g. Slow maps to index 2 and returns _font[2].
		/// </summary>
		public Font GetFont(StatusChangerType type)
		{
			return _font[GetColorIndex(type)];
		}
		
		// 表示用
		public Sprite GetSmallIcon(StatusChangerType type)
		{
			// A type whose value is 43 or more returns null instead of throwing.
			if(_smallIcons != null && _smallIcons.Length > (int)type)
			    return _smallIcons[(int)type];
			
			return null;
		}
		public Sprite GetLargeIcon(StatusChangerType type)
		{
			if(_largeIcons != null && _largeIcons.Length > (int)type)
			    return _largeIcons[(int)type];
			
			return null;
		}
		// 表示用
		public Sprite GetSmallResistIcon(StatusChangerType type)
		{
			// Returns null for any type that is not one of the sixteen immunity keys.
			if(_smallResistIcons != null && _smallResistIcons.ContainsKey(type))
			    return _smallResistIcons[type];
			
			return null;
		}
		public Sprite GetLargeResistIcon(StatusChangerType type)
		{
			if(_largeResistIcons != null && _largeResistIcons.ContainsKey(type))
			    return _largeResistIcons[type];
			
			return null;
		}
		
		public Sprite GetSmallImmunIcon(StatusChangerType type)
		{
			if(_smallImmunIcons != null && _smallImmunIcons.ContainsKey(type))
			    return _smallImmunIcons[type];
			
			return null;
		}
		
		// アイコンの取得
		public Sprite GetLargeImmunIcon(StatusChangerType type)
		{
			if(_largeImmunIcons != null && _largeImmunIcons.ContainsKey(type))
			    return _largeImmunIcons[type];
			
			return null;
		}
		
		/// <summary>
		/// Has no bounds or null check, unlike the icon getters, so an out-of-range type or a call
		/// before Start or after OnDestroy throws.
		/// </summary>
		public Sprite GetName(StatusChangerType type)
		{
			return _names[(int)type];
		}
		
		/// <summary>
		/// Throws KeyNotFoundException for types that IsStatusChangerResistanceOrImmnuity reports
		/// as false.
		/// </summary>
		public Sprite GetResistName(StatusChangerType type)
		{
			return _resistNameMap[type];
		}
		public Sprite GetImmunName(StatusChangerType type)
		{
			return _immunNameMap[type];
		}
		
		// すべてのAssetBundleからのリソース読み込み
		public void LoadResources()
		{	
			// Position i must match StatusChangerType value i, because the getters index by enum
			// value. The table has groups of 11, 16 and 16 entries, 43 in all, and some names
			// repeat (icon_poison appears twice), so those types share a sprite.
			string[]	_iconNames	= 
			{	
				"icon_poison"
					, "icon_bleed"
					, "icon_stun"
					, "icon_aggro"
					, "icon_slow"
					, "icon_weakattack"
					, "icon_weakdefense"
					, "icon_attackup"
					, "icon_defenseup"
					, "icon_resist_all"
					, "icon_critical_up"
					
					, "icon_curse"
					, "icon_weakattack"
					, "icon_weakdefense"
					, "icon_slow"
					, "icon_burn"
					, "icon_bleed"
					, "icon_poison"
					, "icon_deadlypoison"
					, "icon_stun"
					, "icon_paralysis"
					, "icon_freeze"
					, "icon_lapidification"
					, "icon_sleep"
					, "icon_blind"
					, "icon_silence"
					, "icon_restrain"
					
					, "icon_immun_curse"
					, "icon_immun_weakattack"
					, "icon_immun_weakdefence"
					, "icon_immun_slow"
					, "icon_immun_burn"
					, "icon_immun_bleed"
					, "icon_immun_poison"
					, "icon_immun_deadlypoison"
					, "icon_immun_stun"
					, "icon_immun_paralysis"
					, "icon_immun_freeze"
					, "icon_immun_lapidification"
					, "icon_immun_sleep"
					, "icon_immun_blind"
					, "icon_immun_silence"
					, "icon_immun_restrain"
			};
			
			// indexerNameを入れていく（すべてのアイコンのテクスチャは1枚(statuschangers)に格納されており、resdefeで動的に入力する）
			{
				// The literal 43 must equal _iconNames.Length and the sizes of the indexer arrays,
				// or the loop throws IndexOutOfRangeException.
				for(int i = 0; i < 43; i++)
				{
					// For example, i = 0 gives "statuschangers_small_icon_poison".
					_smallIconNameIndexer[i] = "statuschangers_small_" + _iconNames[i];
				}
			}
			{
				for(int i = 0; i < 43; i++)
				{
					_largeIconNameIndexer[i] = "statuschangers_large_" + _iconNames[i];
				}
			}
			
			// その後通常のアイコン(_smallIcons/_largeIconsに入れていく)
			{
				for(int i = 0; i < 43; i++)
				{
					// Stored without a null check, so whatever LoadSprite returns for a missing
					// asset is exactly what the getters hand out.
					_smallIcons[i] = AssetBundleLoader.Instance.LoadSprite(_smallIconNameIndexer[i]);
				}
			}
			{
				for(int i = 0; i < 43; i++)
				{
					_largeIcons[i] = AssetBundleLoader.Instance.LoadSprite(_largeIconNameIndexer[i]);
				}
			}
			
			// プレイヤーの完全耐性を表示するためのリソース
			var list = new Dictionary<StatusChangerType, string>()
			{
						{StatusChangerType.CurseImmunity			, "curse" }
					,	{StatusChangerType.WeakAttackImmunity		, "weakattack" }
					,	{StatusChangerType.WeakDefenceImmunity		, "weakdefence" }
					,	{StatusChangerType.SlowImmunity				, "slow" }
					,	{StatusChangerType.BurnImmunity				, "burn" }
					,	{StatusChangerType.BleedImmunity			, "bleed" }
					,	{StatusChangerType.PoisonImmunity			, "poison" }
					,	{StatusChangerType.DeadlyPoisonImmunity		, "deadlypoison" }
					,	{StatusChangerType.StunImmunity				, "stun" }
					,	{StatusChangerType.ParalysisImmunity		, "paralysis" }
					,	{StatusChangerType.FreezeImmunity			, "freeze" }
					,	{StatusChangerType.LapidificationImmunity	, "lapidification" }
					,	{StatusChangerType.SleepImmunity			, "sleep" }
					,	{StatusChangerType.BlindImmunity			, "blind" }
					,	{StatusChangerType.SilenceImmunity			, "silence" }
					,	{StatusChangerType.RestrainImmunity			, "restrain" }
			};
			
			// 小
			foreach(var kv in list)	_smallResistIcons.Add(kv.Key, AssetBundleLoader.Instance.LoadSprite("statuschangers_small_icon_resist_" + kv.Value));
			// 大
			foreach(var kv in list)	_largeResistIcons.Add(kv.Key, AssetBundleLoader.Instance.LoadSprite("statuschangers_large_icon_resist_" + kv.Value));
			
			// 敵の完全耐性を表示するためのリソース
			// 小
			foreach(var kv in list)	_smallImmunIcons.Add(kv.Key, AssetBundleLoader.Instance.LoadSprite("statuschangers_small_icon_immun_" + kv.Value));
			// 大
			foreach(var kv in list) _largeImmunIcons.Add(kv.Key, AssetBundleLoader.Instance.LoadSprite("statuschangers_large_icon_immun_" + kv.Value));
		}
		
		// テキストAssetBundleを読み込み、ローカライズしたテキストを取得し、_namesにメモしておいていく
		private void LoadTextName()
		{
			// Follows the same order as the icon table, 43 entries, so _names[(int)type] matches
			// the icon for the same type.
			string[] nameList = new string[]
			{
					"statuschangers_text_poison"
				,	"statuschangers_text_bleed"
				,	"statuschangers_text_stun"
				,	"statuschangers_text_aggro"
				,	"statuschangers_text_slow"
				,	"statuschangers_text_weakattack"
				,	"statuschangers_text_weakdefense"
				,	"statuschangers_text_attackup"
				,	"statuschangers_text_defenseup"
				,	"statuschangers_text_resist_all"
				,	"statuschangers_text_critical_up"
				
				,	"statuschangers_text_curse"
				,	"statuschangers_text_weakattack"
				,	"statuschangers_text_weakdefense"
				,	"statuschangers_text_slow"
				,	"statuschangers_text_burn"
				,	"statuschangers_text_bleed"
				,	"statuschangers_text_poison"
				,	"statuschangers_text_deadlypoison"
				,	"statuschangers_text_stun"
				,	"statuschangers_text_paralysis"
				,	"statuschangers_text_freeze"
				,	"statuschangers_text_lapidification"
				,	"statuschangers_text_sleep"
				,	"statuschangers_text_blind"
				,	"statuschangers_text_silence"
				,	"statuschangers_text_restrain"
				
				,	"statuschangers_text_immun_curse"
				,	"statuschangers_text_immun_weakattack"
				,	"statuschangers_text_immun_weakdefence"
				,	"statuschangers_text_immun_slow"
				,	"statuschangers_text_immun_burn"
				,	"statuschangers_text_immun_bleed"
				,	"statuschangers_text_immun_poison"
				,	"statuschangers_text_immun_deadlypoison"
				,	"statuschangers_text_immun_stun"
				,	"statuschangers_text_immun_paralysis"
				,	"statuschangers_text_immun_freeze"
				,	"statuschangers_text_immun_lapidification"
				,	"statuschangers_text_immun_sleep"
				,	"statuschangers_text_immun_blind"
				,	"statuschangers_text_immun_silence"
				,	"statuschangers_text_immun_restrain"
			};
			
			_names	= new Sprite[nameList.Length];
			if (_names == null)
			{
				AppHelper.Quit("Failed: _names = new Sprite[" + nameList.Length + "]");
				return;
			}
			
			// テキストのスプライトをAssetBundleから取得してくる
			for (int i = 0; i < nameList.Length; i++)
			{
				// Appends the language short name, e.g. "statuschangers_text_poison_" plus that
				// name. The first missing sprite quits the app and returns, which leaves later
				// slots null and both maps unfilled.
				_names[i]	= AssetBundleLoader.Instance.LoadSprite(nameList[i] + "_" + LangSettings.GetShortName());
				if (_names[i] == null)
				{
					AppHelper.Quit("Failed: LoadSprite(statusTextName): " + nameList[i]);
					return;
				}
			}
			
			// プレイヤーの完全耐性を表示するためのテキストAssetBundle
			var resistDictionary = new Dictionary<StatusChangerType, string>()
			{
						{StatusChangerType.CurseImmunity			, "statuschangers_text_resist_curse" }
					,	{StatusChangerType.WeakAttackImmunity		, "statuschangers_text_resist_weakattack" }
					,	{StatusChangerType.WeakDefenceImmunity		, "statuschangers_text_resist_weakdefence" }
					,	{StatusChangerType.SlowImmunity				, "statuschangers_text_resist_slow" }
					,	{StatusChangerType.BurnImmunity				, "statuschangers_text_resist_burn" }
					,	{StatusChangerType.BleedImmunity			, "statuschangers_text_resist_bleed" }
					,	{StatusChangerType.PoisonImmunity			, "statuschangers_text_resist_poison" }
					,	{StatusChangerType.DeadlyPoisonImmunity		, "statuschangers_text_resist_deadlypoison" }
					,	{StatusChangerType.StunImmunity				, "statuschangers_text_resist_stun" }
					,	{StatusChangerType.ParalysisImmunity		, "statuschangers_text_resist_paralysis" }
					,	{StatusChangerType.FreezeImmunity			, "statuschangers_text_resist_freeze" }
					,	{StatusChangerType.LapidificationImmunity	, "statuschangers_text_resist_lapidification" }
					,	{StatusChangerType.SleepImmunity			, "statuschangers_text_resist_sleep" }
					,	{StatusChangerType.BlindImmunity			, "statuschangers_text_resist_blind" }
					,	{StatusChangerType.SilenceImmunity			, "statuschangers_text_resist_silence" }
					,	{StatusChangerType.RestrainImmunity			, "statuschangers_text_resist_restrain" }
			};
			
			// 敵の完全耐性を表示するためのテキストAssetBundle
			var immunDictionary = new Dictionary<StatusChangerType, string>()
			{
						{StatusChangerType.CurseImmunity			, "statuschangers_text_immun_curse" }
					,	{StatusChangerType.WeakAttackImmunity		, "statuschangers_text_immun_weakattack" }
					,	{StatusChangerType.WeakDefenceImmunity		, "statuschangers_text_immun_weakdefence" }
					,	{StatusChangerType.SlowImmunity				, "statuschangers_text_immun_slow" }
					,	{StatusChangerType.BurnImmunity				, "statuschangers_text_immun_burn" }
					,	{StatusChangerType.BleedImmunity			, "statuschangers_text_immun_bleed" }
					,	{StatusChangerType.PoisonImmunity			, "statuschangers_text_immun_poison" }
					,	{StatusChangerType.DeadlyPoisonImmunity		, "statuschangers_text_immun_deadlypoison" }
					,	{StatusChangerType.StunImmunity				, "statuschangers_text_immun_stun" }
					,	{StatusChangerType.ParalysisImmunity		, "statuschangers_text_immun_paralysis" }
					,	{StatusChangerType.FreezeImmunity			, "statuschangers_text_immun_freeze" }
					,	{StatusChangerType.LapidificationImmunity	, "statuschangers_text_immun_lapidification" }
					,	{StatusChangerType.SleepImmunity			, "statuschangers_text_immun_sleep" }
					,	{StatusChangerType.BlindImmunity			, "statuschangers_text_immun_blind" }
					,	{StatusChangerType.SilenceImmunity			, "statuschangers_text_immun_silence" }
					,	{StatusChangerType.RestrainImmunity			, "statuschangers_text_immun_restrain" }
			};
			
			// Like the name loop, this stops at the first missing sprite after calling
			// AppHelper.Quit, so _immunNameMap stays empty in that case.
			foreach(var kv in resistDictionary)
			{
				string _tmp = kv.Value;
				var sprite = AssetBundleLoader.Instance.LoadSprite(_tmp + "_" + LangSettings.GetShortName());
				if(sprite == null)
				{
					AppHelper.Quit("Failed: LoadSprite(statusTextResistName)" + _tmp);
					return;
				}
				_resistNameMap.Add(kv.Key, sprite);
			}
			
			foreach(var kv in immunDictionary)
			{
				string _tmp = kv.Value;
				var sprite = AssetBundleLoader.Instance.LoadSprite(_tmp + "_" + LangSettings.GetShortName());
				if(sprite == null)
				{
					AppHelper.Quit("Failed: LoadSprite(statusTextImmunName)" + _tmp);
					return;
				}
				_immunNameMap.Add(kv.Key, sprite);
			}
		}
		
		#region Pool

		/// <summary>
		/// Builds every notifier up front: it instantiates the prefab, requires a
		/// StatusChangeNotifier component, parents the object under this transform, hides it and
		/// pools it. On any failure it quits midway, and the pool keeps the objects made so far.
		/// </summary>
		private void CreateNotifyPool()
		{
			// List's capacity constructor throws ArgumentOutOfRangeException for a negative
			// _notifierCache; a value of zero gives an empty pool.
			_notifierPool			= new List<StatusChangeNotifier>(_notifierCache);
			if (_notifierPool == null)
			{
				AppHelper.Quit("Failed: _notifierPool = new List<StatusChangeNotifier>(" + _notifierCache + ")");
				return;
			}
			
			for (int i = 0; i < _notifierCache; i++)
			{
				// インスタンスを生成してGameObject化
				GameObject	go			= Instantiate(_notifierPrefab) as GameObject;
				if (go == null)
				{
					AppHelper.Quit("Failed: go = Instantiate(" + _notifierPrefab.name + ") as GameObject");
					return;
				}
				
				// pool生成は初期化時に、最初全部作っておいて、非表示にしておき、再利用性の向上のためにコンポーネントを参照していれる
				
				StatusChangeNotifier	notifier = go.GetComponent<StatusChangeNotifier>();
				if (notifier == null)
				{
					AppHelper.Quit("Failed: notifier = go.GetComponent<StatusChangeNotifier>()");
					return;
				}
				
				// 親はstatuschangecenterになる
				notifier.GetComponent<Transform>().parent = _transform;
				// Hidden before pooling so that idle notifiers are not visible.
				notifier.Hide();
				
				_notifierPool.Add(notifier);
			}
		}
		
		// 生成方法は通知と同じなので省略
		private void CreateEffectPool()
		{
			_effectPool			= new List<StatusChangerEffect>(_effectCache);
			if (_effectPool == null)
			{
				AppHelper.Quit("Failed: _effectPool = new List<StatusChangerEffect>(" + _effectCache + ")");
				return;
			}
			
			for (int i = 0; i < _effectCache; i++)
			{
				// Same steps as the notifier pool, using _effectPrefab and StatusChangerEffect,
				// parented to _transform.
				GameObject				go		= Instantiate(_effectPrefab) as GameObject;
				if (go == null)
				{
					AppHelper.Quit("Failed: go = Instantiate(" + _effectPrefab.name + ") as GameObject");
					return;
				}
				
				StatusChangerEffect		effect	= go.GetComponent<StatusChangerEffect>();
				if (effect == null)
				{
					AppHelper.Quit("Failed: effect = go.GetComponent<StatusChangerEffect>()");
					return;
				}
				
				effect.GetComponent<Transform>().parent = _transform;
				effect.Hide();
				
				_effectPool.Add(effect);
			}	
		}
		
		#endregion
	
		#region Notify
		
		// ここで必要なリソースをあらかじめ読み込んでおれば、戦闘中に初回ロードする時間をなくせる
	
		public void Notify(StatusChangerType type, bool bChangeAdded, float y, Transform parent, bool bResist, bool bImmun)
		{
			// When the pool is empty this returns null and the notification is dropped without any
			// error.
			StatusChangeNotifier	notifier	= GetNewNotifier();
			if (notifier != null)
			{
				notifier.Show(type, bChangeAdded, y, parent, bResist, bImmun);
			}
		}
		
		public void ShowEffect(StatusChangerType type, float effect, float y, Transform parent)
		{
			StatusChangerEffect e = GetNewEffect();
			// Uses UnityEngine.Object's bool conversion, which is false both for null and for a
			// destroyed object.
			if (e)
			{
				e.Show(type, effect, y, parent);
			}
		}	
		
		#endregion
		
		#region Private
				
		/// <summary>
		/// Takes from the front while returns append to the back, so the object reused is the one
		/// returned longest ago; RemoveAt(0) shifts the remaining items.
		/// </summary>
		private StatusChangeNotifier GetNewNotifier()
		{
			// .Countは残り物があるか確認する
			if (_notifierPool.Count > 0)
			{
				StatusChangeNotifier notifier = _notifierPool[0];
				_notifierPool.RemoveAt(0);
				return notifier;
			}
			
			return null;
		}

		private StatusChangerEffect GetNewEffect()
		{
			// .Countは残り物があるか確認する
			if (_effectPool.Count > 0)
			{
				StatusChangerEffect effect = _effectPool[0];
				_effectPool.RemoveAt(0);
				return effect;
			}
			
			return null;
		}

		
		/// <summary>
		/// Adds without checking for duplicates, so returning the same notifier twice would let two
		/// Notify calls receive it.
		/// </summary>
		public void OnNotifierReturn(StatusChangeNotifier notifier)
		{
			_notifierPool.Add(notifier);
		}
		public void OnEffectReturn(StatusChangerEffect effect)
		{
			_effectPool.Add(effect);
		}
		
		#endregion
		
		// フォントの色のインデックス
		public static int GetColorIndex(StatusChangerType type)
		{
			// Groups types by font colour: Stun and Aggro give 1, Slow and the two decreases give
			// 2, the two increases and AbsoluteDefence give 3, and all other types give 0.
			int ret;
			
			switch (type)
			{
				case StatusChangerType.Stun:
				case StatusChangerType.Aggro:
					ret	= 1;
					break;
				case StatusChangerType.Slow:
				case StatusChangerType.DecreaseAttack:
				case StatusChangerType.DecreaseDefense:
					ret	= 2;
					break;
				case StatusChangerType.IncreaseAttack:
				case StatusChangerType.IncreaseDefense:
				case StatusChangerType.AbsoluteDefence:
					ret	= 3;
					break;
				default:
					ret	= 0;
					break;
			}
			
			return ret;
		}
		
		// 耐：耐性　完：完全耐性
		// StatusChangerのタイプが耐性or完全耐性かどうか
		public static bool IsStatusChangerResistanceOrImmnuity(StatusChangerType type)
		{
			// True for exactly the sixteen keys used by the resist and immunity dictionaries, so a
			// true result means GetResistName and GetImmunName will find the type.
			switch(type)
			{
				case StatusChangerType.CurseImmunity		:
				case StatusChangerType.WeakAttackImmunity	:
				case StatusChangerType.WeakDefenceImmunity	:
				case StatusChangerType.SlowImmunity			:
				case StatusChangerType.BurnImmunity			:
				case StatusChangerType.BleedImmunity		:
				case StatusChangerType.PoisonImmunity		:
				case StatusChangerType.DeadlyPoisonImmunity	:
				case StatusChangerType.StunImmunity			:
				case StatusChangerType.ParalysisImmunity	:
				case StatusChangerType.FreezeImmunity		:
				case StatusChangerType.LapidificationImmunity:
				case StatusChangerType.SleepImmunity		:
				case StatusChangerType.BlindImmunity		:
				case StatusChangerType.SilenceImmunity		:
				case StatusChangerType.RestrainImmunity		:
					return true;
				default:
					return false;
			}
		}
	}
}
