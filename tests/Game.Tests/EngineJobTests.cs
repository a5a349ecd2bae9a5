using JALRODEX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EngineJobTests
	{
		private class Owner : IParticleOwner
		{
			public ParticleHelper Completed;

			public void OnParticleCompleted(ParticleHelper particle)
			{
				Completed = particle;
			}
		}

		public EngineJobTests()
		{
			TestEngine.Setup();
		}

		[Fact]
		public void PooledEffectIsTakenPlayedAndReturned()
		{
			// The start's effects: a particle system that plays for a second.
			Run.Scenes.Register(string.Empty);
			ParticlePool pool = new GameObject("ParticlePool").AddComponent<ParticlePool>();
			Owner owner = new Owner();

			ParticleHelper hit = pool.Get("Hit", owner);
			Assert.Equal(0, pool.TotalLeftCount);
			hit.EmitNonPosition();
			EngineHost.RunFor(0.9f);
			Assert.True(hit.gameObject.activeSelf);
			Assert.Null(owner.Completed);
			EngineHost.RunFor(0.2f);

			Assert.False(hit.gameObject.activeSelf);
			Assert.Same(hit, owner.Completed);
			Assert.Equal(1, pool.TotalLeftCount);
			Assert.Same(hit, pool.Get("Hit", owner));
		}

		[Fact]
		public void FadeOutCallsBackAfterItsDurationAndFadeInHidesTheCanvas()
		{
			using (TestGame game = new TestGame())
			{
				game.Boot();
				// ControlTower's Update keeps the game's real-time clock (TimeHelper) that the fade runs on;
				// its first tick spans all the time before it.
				// The fade is timed alone: the tutorial stage the login goes on to is left empty.
				EngineHost.RegisterScene("Stage_Tutorial", () => { });
				Assert.True(game.RunUntil(() => ControlTower.Instance != null, 30f));
				EngineHost.RunFrames(2);
				GameObject go = new GameObject("UIFadeInOut");
				// The start goes on to the tutorial stage meanwhile; the fade is kept as the game's own is.
				Object.DontDestroyOnLoad(go);
				go.SetActive(false);
				UIFadeInOut fade = Run.Scenes.Add<UIFadeInOut>(go);
				// Kept when the start goes on to the next scene (sooner when an earlier test left the tables loaded).
				Object.DontDestroyOnLoad(go);
				go.SetActive(true);
				int called = 0;
				fade.OnFadeOutCallback = () => called++;

				fade.FadeIn(0.5f);
				EngineHost.RunFor(0.4f);
				Assert.True(fade.IsFading);
				EngineHost.RunFor(0.2f);
				Assert.True(fade.IsFadeIn);

				fade.FadeOut(0.5f);
				EngineHost.RunFor(0.4f);
				Assert.Equal(0, called);
				EngineHost.RunFor(0.2f);
				Assert.Equal(1, called);
				Assert.True(fade.IsFadeOut);
				Assert.Equal(1f, fade.FIOImage.color.a);
			}
		}
	}
}
