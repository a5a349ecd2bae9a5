// Part of the stand-in for the Unity engine: audio holds its values and plays for the clip's length; nothing is heard.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		private float _endTime = -1f;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get { return _endTime >= 0f && (loop || Time.time < _endTime); } }

		public void Play()
		{
			_endTime = Time.time + (clip != null ? clip.length : 0f);
		}

		public void Stop()
		{
			_endTime = -1f;
		}
	}
}
