// Part of the stand-in for the Unity engine: legacy Animation and ParticleSystem keep time; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	internal interface ITicked
	{
		void Tick(float deltaTime);
	}

	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> _events = new List<AnimationEvent>();

		public float length { get; set; }
		public WrapMode wrapMode { get; set; }

		public void AddEvent(AnimationEvent evt)
		{
			_events.Add(evt);
		}
	}

	public sealed class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public bool enabled { get; set; }
		public int layer { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	// A state plays for its clip's length (or until stopped when it loops); the clip's events are sent as messages.
	public sealed class Animation : Behaviour, IEnumerable, ITicked
	{
		private List<AnimationState> _states = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get { return _states.FirstOrDefault(s => s.name == name); }
		}

		public bool isPlaying { get { return _states.Any(s => s.enabled); } }

		public IEnumerator GetEnumerator()
		{
			return _states.ToArray().GetEnumerator();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			_states.RemoveAll(s => s.name == newName);
			_states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
			if (this.clip == null)
			{
				this.clip = clip;
			}
		}

		private void OnEnable()
		{
			if (playAutomatically && clip != null)
			{
				Play();
			}
		}

		public bool Play()
		{
			return clip != null && Play(this[clip.name] != null ? clip.name : _states.FirstOrDefault(s => s.clip == clip)?.name ?? clip.name, PlayMode.StopSameLayer);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in _states)
			{
				if (other != state && (mode == PlayMode.StopAll || other.layer == state.layer))
				{
					other.enabled = false;
					other.time = 0f;
				}
			}
			if (!state.enabled)
			{
				state.time = 0f;
			}
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			// Switches at once, just as Play does. fadeLength is ignored, whereas Unity blends the
			// weights over that many seconds.
			Play(animation, mode);
		}

		public void Stop()
		{
			foreach (AnimationState state in _states)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.enabled = false;
				state.time = 0f;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public void Rewind()
		{
			foreach (AnimationState state in _states)
			{
				state.time = 0f;
			}
		}

		public void Rewind(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				state.time = 0f;
			}
		}

		/// <summary>
		/// This does nothing here, whereas Unity applies the current pose of every enabled state to
		/// the object at once.
		/// </summary>
		public void Sample()
		{
		}

		void ITicked.Tick(float deltaTime)
		{
			foreach (AnimationState state in _states.ToArray())
			{
				if (!state.enabled)
				{
					continue;
				}
				float from = state.time;
				state.time += deltaTime * state.speed;
				foreach (AnimationEvent e in state.clip._events.Where(e => e.time >= from && e.time < state.time).ToArray())
				{
					SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
				}
				WrapMode wrap = state.wrapMode != WrapMode.Default ? state.wrapMode : wrapMode;
				if (state.time >= state.length)
				{
					if (wrap == WrapMode.Loop && state.length > 0f)
					{
						state.time %= state.length;
					}
					else
					{
						state.enabled = false;
						state.time = 0f;
					}
				}
			}
		}
	}

	public struct Particle
	{
		public Vector3 position { get; set; }
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit { get; set; }
		/// <summary>
		/// Always 0, and the particles array below is always empty and drops whatever is assigned
		/// to it. Unity reports the particles that are actually alive.
		/// </summary>
		public int particleCount { get { return 0; } }
		public Particle[] particles { get { return new Particle[0]; } set { } }

		public void ClearParticles()
		{
		}
	}

	// Plays for its duration (or until stopped when it loops); no particle is simulated, so the count stays 0.
	public sealed class ParticleSystem : Component, ITicked
	{
		private float _time;
		private bool _playing;

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
		}

		public float duration { get; set; } = 5f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool enableEmission { get; set; } = true;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public int particleCount { get { return 0; } }

		private void Awake()
		{
			if (playOnAwake)
			{
				Play();
			}
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
			{
				if (!system._playing)
				{
					system._time = 0f;
				}
				system._playing = true;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
			{
				system._playing = false;
			}
		}

		public void Clear(bool withChildren)
		{
		}

		public bool IsAlive()
		{
			// True only while a system in the hierarchy is flagged as playing, so it turns false
			// right after Stop. In Unity it stays true until the emitted particles have died.
			return GetComponentsInChildren<ParticleSystem>().Any(s => s._playing);
		}

		public int GetParticles(Particle[] particles)
		{
			// Copies nothing and returns 0, since no particle ever exists here, unlike Unity,
			// which fills the array with the live particles.
			return 0;
		}

		public void SetParticles(Particle[] particles, int size)
		{
		}

		void ITicked.Tick(float deltaTime)
		{
			if (_playing && !loop)
			{
				_time += deltaTime;
				_playing = _time < duration;
			}
		}
	}
}
