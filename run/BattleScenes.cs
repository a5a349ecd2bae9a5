// The stage scenes the Stage table names: BattleManager and what it finds in its scene (waves, pools, skill
// delegator, battle UI, follow camera), with the values their inspectors would set, and the battle's prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JALRODEX;
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		// Battle prefabs named otherwise than the component they hold.
		private static readonly Dictionary<string, System.Type> BattlePrefabs = new Dictionary<string, System.Type>
		{
			{ "TargetChange", typeof(UIButtonTarget) }, { "EmojiUI", typeof(UIEmoji) }, { "TeamBattleSurviorPlayTimer", typeof(UITeamBattlePlayTimer) },
			{ "PopupManagerIngame", typeof(PopupControl) }, { "HPGaugeEnemy2", typeof(HPGaugeOnHead) }, { "EnemyStatusChanger", typeof(EnemyStatusChangers) },
			{ "Damage", typeof(Damage) }, { "UIEmojiButton", typeof(UIEmojiButton) },
		};

		// Inspector values of the battle UI's parts, set before their references are filled.
		private static readonly Dictionary<System.Type, Action<Component>> BattleInspectors = new Dictionary<System.Type, Action<Component>>
		{
			{ typeof(UILoading), c => ((UILoading)c)._animation = Serialized(new UILoading.Animations(), "_run", new Sprite[3], "_down", new Sprite[8]) },
			{ typeof(UIPlayerStatusChangers), c => StatusIcons(c) },
			{ typeof(UITargetStatusChangers), c => StatusIcons(c) },
			{ typeof(EnemyStatusChangers), c => StatusIcons(c, 10) },
			{ typeof(UIPvPHPGauge), c => c.gameObject.SetActive(false) },
			{ typeof(UIBattle), c => Serialized((UIBattle)c, "_uiPvPPlayerPrefab", BattlePrefab(Bundles.Battle + "UIPlayerController")) },
			{ typeof(UIPvPResult), c => ((UIPvPResult)c)._result = ((Component)MakeChild(c.gameObject, "_result", typeof(UnityEngine.UI.Image))).gameObject },
			{ typeof(UITeamBattleResult), c => ((UITeamBattleResult)c)._result = ((Component)MakeChild(c.gameObject, "_result", typeof(UnityEngine.UI.Image))).gameObject },
			// The target gauge's looks, one a mode (boss, named enemy, normal enemy).
			{ typeof(UITargetHPGauge), c => Serialized((UITargetHPGauge)c, "_backgrounds", new[] { BlankSprite(), BlankSprite(), BlankSprite() }, "_bars", new[] { BlankSprite(), BlankSprite(), BlankSprite() }) },
			// The raid result's title is an image its animation shows.
			{ typeof(UIRaidResult), c => Serialized((UIRaidResult)c, "_result", Child(c.gameObject, "_result").AddComponent<UnityEngine.UI.Image>().gameObject) },
			// The result's grade stars are images the victory lights.
			{ typeof(UIBattleResult), c => ((UIBattleResult)c).Star = Enumerable.Range(0, 3).Select(i => Child(c.gameObject, "Star" + i).AddComponent<UnityEngine.UI.Image>().gameObject).ToArray() },
			{ typeof(Damage), c => Serialized((Damage)c, "_fonts", new[] { new Font(), new Font(), new Font(), new Font() }, "_criticalFont", new Font()) },
			{ typeof(StatusChangerCenter), c => Serialized((StatusChangerCenter)c, "_font", new[] { new Font(), new Font(), new Font(), new Font() },
				"_notifierPrefab", Resources.Load(Bundles.Battle + "StatusChangeNotifier"), "_effectPrefab", Resources.Load(Bundles.Battle + "StatusChangerEffect")) },
		};

		private static void RegisterBattle()
		{
			Func<string, UnityEngine.Object> next = EngineHost.ResourceResolver;
			EngineHost.ResourceResolver = path => BattlePrefab(path) ?? next(path);
			// In the interface's folder, so before any resolver of the lobby's.
			EngineHost.RegisterResource("Prefabs/UIs/Damage", BattlePrefab("Prefabs/UIs/Damage"));
			EngineHost.RegisterScene("Stage_Tutorial", Stage);
			EngineHost.RegisterScene("Stage_01", Stage);
		}

		// The start's own run (Main) only: its headless player skips the in-battle lesson.
		public static void RegisterLessonSkipper()
		{
			EngineHost.RegisterScene("Stage_Tutorial", () => { Stage(); new GameObject("TutorialSkipper").AddComponent<TutorialSkipper>(); });
		}

		private static void Stage()
		{
			GameObject camera = new GameObject("OffsetFollowCamera");
			camera.AddComponent<Camera>();
			Add<OffsetFollowCamera>(camera);
			Managers(typeof(Waves), typeof(EnemyPool), typeof(DamagePool), typeof(ParticlePool), typeof(SEPDelegator), typeof(TrapMarkerPool));
			Part(new GameObject("StatusChangerCenter"), typeof(StatusChangerCenter), 1);
			GameObject canvas = new GameObject("Canvas");
			canvas.AddComponent<RectTransform>();
			UIBattle ui = (UIBattle)Part(Child(canvas, "UIBattle"), typeof(UIBattle), 3);
			ui._pauseButton.AddComponent<UnityEngine.UI.Button>();
			foreach (UIPlayerController pvp in (UIPlayerController[])FindField(typeof(UIBattle), "PvPPlayerControllers").GetValue(ui))
				pvp.gameObject.SetActive(false);
			Part(Child(canvas, "UIFadeInOut"), typeof(UIFadeInOut), 1);
			Part(Child(canvas, "UIWindFadeInOut"), typeof(UIWindFadeInOut), 1);
			GameObject root = new GameObject("BattleManager");
			EnemyManager enemies = Add<EnemyManager>(Child(root, "EnemyManager"));
			BattleManager manager = Add<BattleManager>(root, "_enemyMan", enemies);
			Deep(manager, root, 3);
		}

		// The battle's prefabs under Prefabs/Ingame and Prefabs/Battle, their parts held by the game's own components.
		private static UnityEngine.Object BattlePrefab(string path)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			System.Type type;
			if (path.StartsWith("Bundles/Units/"))
				return Unit(path.Substring("Bundles/Units/".Length));
			if (path.StartsWith("Bundles/Effects/"))
				return Effect(name);
			if (path == "Prefabs/Tutorial/Circle" || path == "Prefabs/Tutorial/Arrow")
			{
				GameObject mark = new GameObject(name);
				mark.SetActive(false);
				mark.AddComponent<RectTransform>();
				mark.AddComponent<UnityEngine.UI.Image>();
				mark.AddComponent<UnityEngine.UI.Button>();
				Finish(mark, true);
				return mark;
			}
			if (!BattlePrefabs.TryGetValue(name, out type) && (path.StartsWith(Bundles.Ingame) || path.StartsWith(Bundles.Battle)))
				type = typeof(HttpManager).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract).Where(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase) || t.Name.Equals("UI" + name, StringComparison.OrdinalIgnoreCase))
					.OrderBy(t => t.Name.Length).FirstOrDefault();
			if (!path.StartsWith("Prefabs/"))
				return null;
			if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type))
				return null;
			GameObject prefab = new GameObject(name);
			prefab.SetActive(false);
			prefab.AddComponent<RectTransform>();
			Part(prefab, type, 3);
			return prefab;
		}

		// A character's model: its clips (the loops and one-shots the states and skills play), the animator over
		// them, the gauge's place above the head, and the battle body's component (weapons and lobby models have none).
		private static GameObject Unit(string path)
		{
			GameObject unit = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			unit.SetActive(false);
			GameObject model = Child(unit, "Model");
			model.AddComponent<SkinnedMeshRenderer>().rootBone = Child(model, "Root").transform;
			Animation animation = model.AddComponent<Animation>();
			foreach (string clip in new[] { "idle", "run", "attack1", "skill1", "skill2", "skill3", "damage", "dead", "victory", "appear", "stun" })
				animation.AddClip(new AnimationClip { name = clip, length = 1f, wrapMode = clip == "idle" || clip == "run" ? WrapMode.Loop : WrapMode.Once }, clip);
			Child(unit, "HPGage").transform.localPosition = new Vector3(0f, 2f, 0f);
			unit.AddComponent<SimpleAnimator>();
			unit.AddComponent<NavMeshAgent>();
			string kind = path.Substring(0, path.IndexOf('/') + 1);
			System.Type body = kind == "Enemy/" ? typeof(Enemy) : kind == "Boss/" ? typeof(Boss) : kind == "Found_Boss/" ? typeof(FoundRaidBoss) : (kind == "Player/" || kind == "Costume/") && !path.Contains("_Weapon") ? typeof(Player) : null;
			// A found raid's boss plays its model's clips.
			if (body != null)
				Fill(body == typeof(FoundRaidBoss) ? Serialized(unit.AddComponent<FoundRaidBoss>(), "_animation", animation) : unit.AddComponent(body));
			if (body == typeof(Player))
				Fill(Serialized(Child(unit, "HPGauge").AddComponent<HPGaugePlayerOnHead>(), "_barSprites", new[] { BlankSprite(), BlankSprite() }));
			Finish(unit, false);
			return unit;
		}

		// An effect: a particle system that plays for a second, in the pool's wrapper.
		private static GameObject Effect(string name)
		{
			GameObject effect = new GameObject(name);
			effect.SetActive(false);
			effect.AddComponent<ParticleSystem>().duration = 1f;
			effect.AddComponent<ParticleHelper>();
			return effect;
		}

		private static Component Part(GameObject go, System.Type type, int depth)
		{
			if (go.GetComponent<RectTransform>() == null)
				go.AddComponent<RectTransform>();
			Component part = go.AddComponent(type);
			Action<Component> inspector;
			if (BattleInspectors.TryGetValue(type, out inspector))
				inspector(part);
			Fill(part);
			Deep(part, go, depth);
			Finish(go, true);
			return part;
		}

		// What a prefab's parts carry besides their references: a button's image, a renderer's material and, in the
		// interface, a rect on every child.
		private static void Finish(GameObject go, bool isInterface)
		{
			foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
			{
				if (isInterface && child.GetComponent<RectTransform>() == null)
					child.gameObject.AddComponent<RectTransform>();
			}
			foreach (UnityEngine.UI.Selectable selectable in go.GetComponentsInChildren<UnityEngine.UI.Selectable>(true))
			{
				if (selectable.targetGraphic == null)
					selectable.targetGraphic = selectable.GetComponent<UnityEngine.UI.Image>() ?? selectable.gameObject.AddComponent<UnityEngine.UI.Image>();
			}
			foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
			{
				if (renderer.sharedMaterial == null)
					renderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
			}
		}

		// The icon slots of a status changer row: seven on the screen, or the given count of sprites over an enemy.
		private static void StatusIcons(Component c, int sprites = 0)
		{
			foreach (string name in new[] { "_icons", "_covers", "_peeks", "_buffIconRectTransforms" })
			{
				FieldInfo field = FindField(c.GetType(), name);
				Array array = Array.CreateInstance(field.FieldType.GetElementType(), sprites > 0 ? sprites : 7);
				for (int i = 0; i < array.Length; ++i)
				{
					object slot = MakeChild(c.gameObject, name + i, field.FieldType.GetElementType());
					if (sprites > 0)
						((slot as GameObject) ?? ((Component)slot).gameObject).AddComponent<SpriteRenderer>().sprite = BlankSprite();
					array.SetValue(slot, i);
				}
				field.SetValue(c, array);
			}
		}

		private static Sprite BlankSprite()
		{
			return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
		}

		// Gives each empty serialized reference to one of the game's components (an array: one a party member) a
		// child holding it, filled the same way, down to the given depth: the nested parts of a prefab. The
		// game's [Serializable] classes that Fill made are gone through the same way.
		private static void Deep(object target, GameObject host, int depth)
		{
			if (depth == 0)
				return;
			for (System.Type type = target.GetType(); type != typeof(MonoBehaviour) && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					System.Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
					object value = field.GetValue(target);
					if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || element.Assembly != typeof(HttpManager).Assembly)
						continue;
					if (value != null && element.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(element))
					{
						foreach (object item in field.FieldType.IsArray ? (Array)value : new[] { value })
							Deep(item, host, depth - 1);
					}
					if (value != null || !typeof(MonoBehaviour).IsAssignableFrom(element) || element.IsAbstract)
						continue;
					Array array = Array.CreateInstance(element, field.FieldType.IsArray ? GameSettings.MaxParty : 1);
					for (int i = 0; i < array.Length; ++i)
						array.SetValue(Part(Child(host, field.Name + i), element, depth - 1), i);
					field.SetValue(target, field.FieldType.IsArray ? array : array.GetValue(0));
				}
			}
		}
	}

	// The player of the headless start: no one plays the in-battle tutorial's steps nor taps through the battle's
	// scenario, so it taps the tutorial's skip button when one shows and the scenario's skip while one plays, as a
	// player who skips them would; the party then fights on its own.
	public class TutorialSkipper : MonoBehaviour
	{
		private void Update()
		{
			GameObject skip = GameObject.Find("SkipButton");
			if (skip != null)
				skip.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			if (ScenarioManager.Instance != null && !ScenarioManager.Instance.IsCompleted)
				ScenarioManager.Instance.OnSkipButton();
		}
	}
}
