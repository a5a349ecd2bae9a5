/*
 * Wraps a legacy Animation component. Awake puts looping clips on layer 0 and one-shot clips on
 * layer 1 and caches every state, and Play tracks the latest one-shot as the current animation.
 * Update keeps that one-shot advancing on real time while time scale is zero, if IgnorePausing is
 * set, and drops it once it has run its length. Pause and Resume disable and then re-enable
 * exactly the states that were playing. Awake must find an Animation for the other methods to
 * work.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SimpleAnimator : MonoBehaviour
{
	[SerializeField]
	protected Animation _animation;
	public Animation Animation { get { return _animation; } }

	[SerializeField]
	protected string _defaultAnimation = "idle";

	protected bool _bIgnorePausing;
	public bool IgnorePausing { set { _bIgnorePausing = value; } }

	protected AnimationState _currentAnimation;
	/// <summary>
	/// These read _currentAnimation, which stays null until a layer-1 clip is played and becomes
	/// null again after that clip finishes.
	/// </summary>
	public float AnimationTime { get { return _currentAnimation.length; } }
	public string AnimationName { get { return _currentAnimation.name; } }
	public AnimationState CurrentAnimation { get { return _currentAnimation; } }

	protected AnimationState[] _allStates;
	protected List<AnimationState> _pausedStates;

	#region MonoBehaviour
	protected void Awake()
	{
		useGUILayout = false;

		if (_animation == null)
		{
			_animation = GetComponentInChildren<Animation>();
			if (_animation == null)
			{
				return;
			}
		}

		// The states are counted first so the array can be sized exactly, and a second pass fills
		// it in the same order.
		System.Int32 states = 0;
		foreach (AnimationState anim in _animation)
		{
			// Non-looping clips go on the higher layer, so they play over the looping base clip
			// and are not stopped with it by PlayMode.StopSameLayer.
			anim.layer = (anim.wrapMode == WrapMode.Loop) ? 0 : 1;
			states++;
		}

		_allStates = new AnimationState[states];
		if (_allStates == null)
		{
			AppHelper.Quit("Failed: _allStates = new AnimationState[" + states + "]");
			return;
		}

		System.Int32 index = 0;
		foreach (AnimationState anim in _animation)
		{
			_allStates[index] = anim;
			index++;
		}

		_pausedStates = new List<AnimationState>();
		if (_pausedStates == null)
		{
			AppHelper.Quit("Failed: _pausedStates = new List<AnimationState>()");
			return;
		}
	}

	protected void Update()
	{
		if (Time.timeScale == 0.0f && _bIgnorePausing && _currentAnimation != null)
		{
			// With scaled time frozen, the clip is moved forward by real elapsed time and is
			// disabled once it reaches its length.
			_currentAnimation.time += JALRODEX.TimeHelper.DeltaRealTime;
			if (_currentAnimation.time >= _currentAnimation.length)
			{
				_currentAnimation.enabled = false;
			}
		}

		if (_currentAnimation != null)
		{
			if (_currentAnimation.time >= _currentAnimation.length)
			{
				_currentAnimation = null;
			}
		}
	}

	protected void OnEnable()
	{
		if (!string.IsNullOrEmpty(_defaultAnimation))
		{
			// StopAll halts every layer, so each time the object is re-enabled it restarts from
			// the default clip alone.
			_animation.Play(_defaultAnimation, PlayMode.StopAll);
		}
	}

	protected void OnDestroy()
	{
		_currentAnimation = null;
		_allStates = null;

		if (_pausedStates != null)
		{
			_pausedStates.Clear();
			_pausedStates = null;
		}
	}
	#endregion

	#region Public
	public void Play(string name, float fadeLength, PlayMode playMode = PlayMode.StopSameLayer)
	{
		AnimationState animationState = _animation[name];
		if (animationState == null)
		{
			return;
		}

		// cross fade.
		_animation.CrossFade(name, fadeLength, playMode);

		if (animationState.layer >= 1)
		{
			// only the last is played.
			if (Time.timeScale == 0.0f && _bIgnorePausing)
			{
				if (_currentAnimation != null)
				{
					_currentAnimation.weight = 0.0f;
				}
				animationState.weight = 1.0f;
			}

			_currentAnimation = animationState;
		}
	}

	public void Play(string name)
	{
		Play(name, 0.3f, PlayMode.StopSameLayer);
	}

	public void PlayNoCrossFade(string name)
	{
		_animation.Play(name, PlayMode.StopSameLayer);
	}

	public void Stop(string name)
	{
		_animation.Stop(name);
	}

	public void Rewind(string name)
	{
		_animation.Rewind(name);
	}

	public bool IsPlaying(string name)
	{
		return _animation.IsPlaying(name);
	}

	public void SetSpeed(string name, float speed)
	{
		AnimationState animationState = _animation[name];
		if (animationState != null)
		{
			animationState.speed = speed;
		}
	}

	public float GetClipTime(string name)
	{
		AnimationState animationState = _animation[name];
		return animationState.clip.length;
	}

	public bool IsLooping(string name)
	{
		AnimationState animationState = _animation[name];
		return (animationState.wrapMode == WrapMode.Loop);
	}

	public void AddAnimationEvent(string clipName, AnimationEvent[] events)
	{
		// Each call adds the events again, so calling it twice for the same clip duplicates them.
		AnimationClip clip = _animation[clipName].clip;
		for (int index = 0; index < events.Length; index++)
		{
			clip.AddEvent(events[index]);
		}
	}

	public void Sample(string name, float time)
	{
		AnimationState animState = _animation[name];
		// The state is enabled only long enough for Sample to pose the object at the given time,
		// and is then disabled so it does not keep playing.
		animState.time = time;
		animState.enabled = true;
		_animation.Sample();
		animState.enabled = false;
	}

	public void Pause()
	{
		// A second Pause without a Resume finds no enabled states, so it leaves the list empty and
		// Resume then restarts nothing.
		_pausedStates.Clear();

		for (int i = 0; i < _allStates.Length; ++i)
		{
			if (_allStates[i].enabled)
			{
				_pausedStates.Add(_allStates[i]);
				_allStates[i].enabled = false;	//	animation state is not playing
			}
		}
	}

	public void Resume()
	{
		for (int i = 0; i < _pausedStates.Count; ++i)
		{
			_pausedStates[i].enabled = true;
		}
		_pausedStates.Clear();
	}

	public bool CheckAnimToName(string name)
	{
		for (int i = 0; i < _allStates.Length; ++i)
		{
			if (name == _allStates[i].name)
			{
				return true;
			}
		}
		return false;
	}
	#endregion
}
