// Stand-in for Unity's AudioClip and AudioSource: they hold their values and play nothing; a source plays for its clip's length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float start, pausedAt;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		public bool isPlaying => playing && !paused && (loop || clip == null || Time.unscaledTime - start < clip.length);

		public void Play()
		{
			playing = true;
			paused = false;
			start = Time.unscaledTime;
		}

		public void Stop() => playing = paused = false;

		public void Pause()
		{
			if (!playing || paused) return;
			paused = true;
			pausedAt = Time.unscaledTime;
		}

		public void UnPause()
		{
			if (!paused) return;
			paused = false;
			start += Time.unscaledTime - pausedAt;
		}
	}
}
