using System.Collections;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Plays the game's sounds on one AudioSource a part (BGM, SE, VOICE) and keeps each part's
	/// volume and mute, read from the option screen's PlayerPrefs ("bgm"/"se"/"voice" with 1 = on,
	/// "bgmVolume"/"seVolume"/"voiceVolume"). Made on first use and kept across scenes.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		public enum PartType
		{
			AMBIENT = (int)SoundType.SE,
		}

		public enum AUDIOCLIPID
		{
			SOUND_TOUCH = 16,
		}

		public enum eEtc
		{
			Button_Cancel = 13,
			Button_Default = 16,
		}

		private static readonly string[] MuteKeys = { "bgm", "se", "voice" };
		private static readonly string[] VolumeKeys = { "bgmVolume", "seVolume", "voiceVolume" };
		private static readonly string[] Folders = { Bundles.BgmSound, Bundles.UISound, Bundles.PlayerSound };

		private static SoundManager _instance;

		private AudioSource[] _sources;
		// Plays SE sounds even while SE is muted.
		private AudioSource _compulsionSource;
		private float[] _volumes = new float[3];
		private bool[] _muted = new bool[3];
		private Coroutine _fade;
		private Coroutine _delayedVoice;

		/// <summary>
		/// The BGM volume a caller keeps while it fades the music down, to fade back to later.
		/// </summary>
		public float SaveFadeSound;

		public static SoundManager Instance
		{
			get
			{
				if (_instance == null)
				{
					new GameObject("SoundManager").AddComponent<SoundManager>();
				}

				return _instance;
			}
		}

		void Awake()
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);

			_sources = new AudioSource[3];
			for (int i = 0; i < _sources.Length; ++i)
			{
				_sources[i] = gameObject.AddComponent<AudioSource>();
				_volumes[i] = PlayerPrefs.GetFloat(VolumeKeys[i], 0.5f);
				_muted[i] = PlayerPrefs.GetInt(MuteKeys[i], 1) == 0;
				Apply(i);
			}

			_compulsionSource = gameObject.AddComponent<AudioSource>();
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		#region PlaySound
		public void PlaySound(int part, int id, float fadeTime = 0f)
		{
			string name = GetSoundName(part, id);
			if (!string.IsNullOrEmpty(name))
			{
				Play(part, Folders[part] + name, part == (int)SoundType.BGM, fadeTime);
			}
		}

		public void PlaySound(SoundType part, int id, float fadeTime = 0f)
		{
			PlaySound((int)part, id, fadeTime);
		}

		public void PlaySound(SoundType part, BlacksmithSound id, float fadeTime = 0f)
		{
			PlaySound((int)part, (int)id, fadeTime);
		}

		public void PlaySound(PartType part, int id, float fadeTime = 0f)
		{
			PlaySound((int)part, id, fadeTime);
		}

		public void PlaySound(SoundMaxType part, int id, float fadeTime = 0f)
		{
			PlaySound((int)part, id, fadeTime);
		}

		public void PlaySound(SoundGroup part, int id, float fadeTime = 0f)
		{
			PlaySound((int)part, id, fadeTime);
		}

		public void PlaySound(ResourcesSoundType part, int id, float fadeTime = 0f)
		{
			PlaySound((int)part, id, fadeTime);
		}

		public void PlaySound(eSoundCategory part, eUISound id, float fadeTime = 0f)
		{
			PlaySound((int)part, (int)id, fadeTime);
		}

		public void PlaySound(AUDIOCLIPID id)
		{
			PlaySound((int)SoundType.SE, (int)id);
		}

		/// <summary>
		/// An SE clip found by its name in a sound folder (Bundles.Audio).
		/// </summary>
		public void PlaySound(string bundle, SFXID id)
		{
			Play((int)SoundType.SE, bundle + id, false, 0f);
		}
		#endregion

		/// <summary>
		/// A BGM clip by name that plays once (the win and lose themes).
		/// </summary>
		public void PlayBGMOnce(string name, float fadeTime = 0f)
		{
			Play((int)SoundType.BGM, Bundles.BgmSound + name, false, fadeTime);
		}

		/// <summary>
		/// A random row of the part's sound table.
		/// </summary>
		public void PlayRandomSound(SoundType part, float fadeTime)
		{
			Table table = Tables.Instance[(int)GetTableType((int)part)];
			if (table == null || table.Length == 0)
			{
				return;
			}

			PlaySound(part, table[Random.Range(0, table.Length)].Index, fadeTime);
		}

		/// <summary>
		/// A voice clip by name (a PlayerSound row's Name), started after delay seconds.
		/// </summary>
		public void PlayVoiceSound(string name, float delay)
		{
			StopVoiceSound();
			_delayedVoice = StartCoroutine(PlayDelayed((int)SoundType.VOICE, Bundles.PlayerSound + name, delay));
		}

		public void StopVoiceSound()
		{
			if (_delayedVoice != null)
			{
				StopCoroutine(_delayedVoice);
				_delayedVoice = null;
			}

			_sources[(int)SoundType.VOICE].Stop();
		}

		public void StopSound(SoundType part)
		{
			_sources[(int)part].Stop();
		}

		/// <summary>
		/// A UI sound played whatever the SE mute says.
		/// </summary>
		public void PlaySESoundByCompulsion(int id, float fadeTime = 0f)
		{
			AudioClip clip = LoadClip(Bundles.UISound + GetSoundName((int)SoundType.SE, id));
			if (clip != null)
			{
				_compulsionSource.clip = clip;
				_compulsionSource.volume = _volumes[(int)SoundType.SE];
				_compulsionSource.Play();
			}
		}

		public void SetSoundVolume(SoundType part, float volume)
		{
			_volumes[(int)part] = volume;
			Apply((int)part);
		}

		public float GetSoundVolume(SoundType part)
		{
			return _volumes[(int)part];
		}

		public void TurnOnMuteSound(SoundType part)
		{
			_muted[(int)part] = true;
			Apply((int)part);
		}

		public void TurnOffMuteSound(SoundType part)
		{
			_muted[(int)part] = false;
			Apply((int)part);
		}

		public bool IsMutedSound(SoundType part)
		{
			return _muted[(int)part];
		}

		/// <summary>
		/// Moves the BGM volume from one value to another over time seconds.
		/// </summary>
		public void SetSoundFade(float from, float to, float time)
		{
			if (_fade != null)
			{
				StopCoroutine(_fade);
			}

			_fade = StartCoroutine(FadeBGM(from, to, time));
		}

		private void Play(int part, string path, bool loop, float fadeTime)
		{
			AudioClip clip = LoadClip(path);
			if (clip == null)
			{
				return;
			}

			AudioSource source = _sources[part];
			source.clip = clip;
			source.loop = loop;
			source.Play();

			if (part == (int)SoundType.BGM && fadeTime > 0f)
			{
				SetSoundFade(0f, _volumes[part], fadeTime);
			}
		}

		private IEnumerator PlayDelayed(int part, string path, float delay)
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}

			_delayedVoice = null;
			Play(part, path, false, 0f);
		}

		private IEnumerator FadeBGM(float from, float to, float time)
		{
			int bgm = (int)SoundType.BGM;
			for (float elapsed = 0f; elapsed < time; elapsed += Time.unscaledDeltaTime)
			{
				_volumes[bgm] = Mathf.Lerp(from, to, elapsed / time);
				Apply(bgm);
				yield return null;
			}

			_volumes[bgm] = to;
			Apply(bgm);
			_fade = null;
		}

		private void Apply(int part)
		{
			_sources[part].volume = _volumes[part];
			_sources[part].mute = _muted[part];
		}

		/// <summary>
		/// The clip at path; null where the sound art is missing (nothing is played then).
		/// </summary>
		private static AudioClip LoadClip(string path)
		{
			return Resources.Load<AudioClip>(path);
		}

		private static TableType GetTableType(int part)
		{
			switch (part)
			{
				case (int)SoundType.BGM:
					return TableType.BGMSound;
				case (int)SoundType.VOICE:
					return TableType.VoiceSound;
				default:
					return TableType.UISound;
			}
		}

		/// <summary>
		/// The clip name of a sound table row; empty when the table or the row is missing.
		/// </summary>
		private static string GetSoundName(int part, int id)
		{
			Table table = Tables.Instance[(int)GetTableType(part)];
			TRFoundation row = (table != null) ? table.Get(id) : null;
			if (row is TRBGMSound)
			{
				return ((TRBGMSound)row).BgmName;
			}
			if (row is TRVoiceSound)
			{
				return ((TRVoiceSound)row).Name;
			}
			if (row is TRUISound)
			{
				return ((TRUISound)row).Name;
			}

			return string.Empty;
		}
	}
}
