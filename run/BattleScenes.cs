// The stage scenes the Stage table names: BattleManager and what it finds in its scene (waves, pools, skill
// delegator, battle UI, follow camera), with the values their inspectors would set, and the battle's prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JALRODEX;
using UnityEngine;
using UnityEngine.UI;

namespace Run
{
	public static partial class Scenes
	{
		private static void RegisterBattle()
		{
			// Battle prefabs named otherwise than the component they hold.
			Merge(Components, new Dictionary<string, System.Type>
			{
				{ "TargetChange", typeof(UIButtonTarget) }, { "EmojiUI", typeof(UIEmoji) }, { "TeamBattleSurviorPlayTimer", typeof(UITeamBattlePlayTimer) },
				{ "PopupManagerIngame", typeof(PopupControl) }, { "HPGaugeEnemy2", typeof(HPGaugeOnHead) }, { "EnemyStatusChanger", typeof(EnemyStatusChangers) }
			});
			// The lesson's marks: a button showing its image.
			Paths["Prefabs/Tutorial/Circle"] = () => Prefab("Circle", null, true);
			Paths["Prefabs/Tutorial/Arrow"] = () => Prefab("Arrow", null, true);
			Types[typeof(UIPlayerStatusChangers)] = c => StatusIcons(c);
			Types[typeof(UITargetStatusChangers)] = c => StatusIcons(c);
			Types[typeof(EnemyStatusChangers)] = c => StatusIcons(c, 10);
			Types[typeof(UIPvPHPGauge)] = c => c.gameObject.SetActive(false);
			// A body's gauge and its emoji (its sprite and the part shown with it) over its head; a found raid's boss plays its
			// model's clips.
			Types[typeof(Player)] = c =>
			{
				Fill(Child(c.gameObject, "HPGauge").AddComponent<HPGaugePlayerOnHead>());
				Fill(Child(c.gameObject, "Emoji").AddComponent<SelectedPlayerEmoji>());
			};
			Fields["SelectedPlayerEmoji._emoji"] = host => Child(host, "_emoji").AddComponent<SpriteRenderer>().gameObject;
			Fields["SelectedPlayerEmoji._sub"] = host => Child(host, "_sub");
			Types[typeof(FoundRaidBoss)] = c => Serialized((FoundRaidBoss)c, "_animation", c.transform.Find("Model").GetComponent<Animation>());
			Lengths["HPGaugePlayerOnHead._barSprites"] = 2;
			Lengths["UILoading.Animations._run"] = 3;
			// The party's controllers, their skill buttons and their result rows: one a party member.
			Fields["UIBattle.PlayerControllers"] = host => Enumerable.Range(0, GameSettings.MaxParty).Select(i => (UIPlayerController)Part(host, "PlayerControllers" + i, typeof(UIPlayerController), 0)).ToArray();
			Fields["UIBattle.PvPPlayerControllers"] = host => Enumerable.Range(0, GameSettings.MaxParty).Select(i => (UIPlayerController)Hidden(Part(host, "PvPPlayerControllers" + i, typeof(UIPlayerController), 0))).ToArray();
			foreach (string field in new[] { "UISkillController.Buttons", "UIBattleResult._players", "UIRaidResult.ResultPlayer", "UITeamBattleResult.ResultPlayer" })
				Lengths[field] = GameSettings.MaxParty;
			Fields["UIBattle._uiPvPPlayerPrefab"] = host => Prefab("UIPlayerController", typeof(UIPlayerController), true);
			// The results' titles are images their animations show; the grade stars are images the victory lights.
			foreach (string field in new[] { "UIPvPResult._result", "UITeamBattleResult._result", "UIRaidResult._result" })
				Fields[field] = host => ((Component)MakeChild(host, "_result", typeof(Image))).gameObject;
			Fields["UIBattleResult.Star"] = host => Enumerable.Range(0, 3).Select(i => ((Component)MakeChild(host, "Star" + i, typeof(Image))).gameObject).ToArray();
			// The result's rows as many as the code writes: its labels (play time, gold, exp) and their values (by
			// FieldType), a hero's statistics, the stars' looks, and its buttons.
			Merge(Lengths, new Dictionary<string, int>
			{
				{ "UIBattleResult._labels", 3 }, { "UIBattleResult._fields", Enum.GetValues(typeof(FieldType)).Length }, { "UIResultPlayer._recordName", 3 }, { "UIResultPlayer._recordValue", 3 },
				{ "UIBattleResult.StarBG", 3 }, { "UIBattleResult.StarSpark", 3 }, { "UIBattleResult.StarLight", 3 }, { "UIBattleResult._buttons", 4 }
			});
			// The gauges whose label the game never writes (it sets their ratios only) have none, so none reads "0 / 0".
			foreach (string field in new[] { "UIResultPlayer._exp", "UIPlayerSummary._expGauge", "UIPlayerSummary._affinityGauge", "UIRaidListItem._hpGauge", "UIRaid.Desc._hpGauge", "UIRankingMatch._seasonProgress", "UIBattle.LimitBreakGauge" })
				Fields[field] = host => Unlabelled(host, field.Substring(field.LastIndexOf('.') + 1));
			// The target gauge's looks, one a mode (boss, named enemy, normal enemy).
			Lengths["UITargetHPGauge._backgrounds"] = 3;
			Lengths["UITargetHPGauge._bars"] = 3;
			Fields["Damage._fonts"] = host => new[] { new Font(), new Font(), new Font(), new Font() };
			Fields["Damage._criticalFont"] = host => new Font();
			Fields["StatusChangerCenter._font"] = host => new[] { new Font(), new Font(), new Font(), new Font() };
			Fields["StatusChangerCenter._notifierPrefab"] = host => Resources.Load(Bundles.Battle + "StatusChangeNotifier");
			Fields["StatusChangerCenter._effectPrefab"] = host => Resources.Load(Bundles.Battle + "StatusChangerEffect");
			Scene("Stage_Tutorial", Stage);
			Scene("Stage_01", Stage);
		}

		// The start's own run (Main) only: its headless player skips the in-battle lesson.
		public static void RegisterLessonSkipper()
		{
			Scene("Stage_Tutorial", () => { Stage(); new GameObject("TutorialSkipper").AddComponent<TutorialSkipper>(); });
		}

		private static void Stage()
		{
			GameObject camera = new GameObject("OffsetFollowCamera");
			camera.AddComponent<Camera>();
			Add<OffsetFollowCamera>(camera);
			Managers(typeof(Waves), typeof(EnemyPool), typeof(DamagePool), typeof(ParticlePool), typeof(SEPDelegator), typeof(TrapMarkerPool));
			Add<StatusChangerCenter>(new GameObject("StatusChangerCenter", typeof(RectTransform)));
			GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
			Add<UIBattle>(Rect(Child(canvas, "UIBattle")));
			Add<UIFadeInOut>(Rect(Child(canvas, "UIFadeInOut")));
			Add<UIWindFadeInOut>(Rect(Child(canvas, "UIWindFadeInOut")));
			GameObject root = new GameObject("BattleManager");
			EnemyManager enemies = Add<EnemyManager>(Child(root, "EnemyManager"));
			Add<BattleManager>(root, "_enemyMan", enemies);
		}

		private static GameObject Rect(GameObject go)
		{
			go.AddComponent<RectTransform>();
			return go;
		}

		// A gauge without its label.
		private static UIFillGauge Unlabelled(GameObject host, string name)
		{
			UIFillGauge gauge = (UIFillGauge)Part(host, name, typeof(UIFillGauge), 1);
			UnityEngine.Object.DestroyImmediate(gauge._text.gameObject);
			gauge._text = null;
			return gauge;
		}

		private static Component Hidden(Component part)
		{
			part.gameObject.SetActive(false);
			return part;
		}

		// A character's model: its clips (the loops and one-shots the states and skills play), the animator over
		// them, the gauge's place above the head, and the battle body's component (weapons have none).
		private static GameObject Unit(string path)
		{
			GameObject unit = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			unit.SetActive(false);
			GameObject model = Child(unit, "Model");
			model.AddComponent<SkinnedMeshRenderer>().rootBone = Child(model, "Root").transform;
			Clips(model.AddComponent<Animation>(), "idle", "run", "attack1", "skill1", "skill2", "skill3", "damage", "dead", "victory", "appear", "stun");
			Child(unit, "HPGage").transform.localPosition = new Vector3(0f, 2f, 0f);
			unit.AddComponent<SimpleAnimator>();
			unit.AddComponent<NavMeshAgent>();
			string kind = path.Substring(0, path.IndexOf('/') + 1);
			return Prefab(unit, kind == "Enemy/" ? typeof(Enemy) : kind == "Boss/" ? typeof(Boss) : kind == "Found_Boss/" ? typeof(FoundRaidBoss) : (kind == "Player/" || kind == "Costume/") && !path.Contains("_Weapon") ? typeof(Player) : null);
		}

		// Blank clips of the given names: the idle and the run loop, the others play once.
		private static void Clips(Animation animation, params string[] clips)
		{
			foreach (string clip in clips)
				animation.AddClip(new AnimationClip { name = clip, length = 1f, wrapMode = clip == "idle" || clip == "run" ? WrapMode.Loop : WrapMode.Once }, clip);
		}

		// An effect: a particle system that plays for a second, in the pool's wrapper.
		private static GameObject Effect(string name)
		{
			GameObject effect = new GameObject(name);
			effect.SetActive(false);
			effect.AddComponent<ParticleSystem>().duration = 1f;
			return Prefab(effect, typeof(ParticleHelper));
		}

		// The icon slots of a status changer row: seven on the screen (each cover the image its icon's timer drains), or the
		// given count of sprites over an enemy.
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
					else if (name == "_covers")
						((Component)slot).gameObject.AddComponent<Image>();
					array.SetValue(slot, i);
				}
				field.SetValue(c, array);
			}
		}

		private static Sprite BlankSprite()
		{
			return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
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
