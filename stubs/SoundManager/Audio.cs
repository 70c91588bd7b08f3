// Stand-in for EazyTools' Audio: one sound or music with its id and AudioSource; plays nothing.
using UnityEngine;

namespace EazyTools.SoundManager
{
	public class Audio
	{
		internal static int nextId;

		public int audioID { get; private set; }
		public AudioSource audioSource { get; private set; }
		public bool playing { get; private set; }
		public bool paused { get; private set; }

		internal Audio(GameObject owner, AudioClip clip, float volume, float pitch, bool loop)
		{
			audioID = nextId++;
			audioSource = owner.AddComponent<AudioSource>();
			audioSource.clip = clip;
			audioSource.volume = volume;
			audioSource.pitch = pitch;
			audioSource.loop = loop;
			audioSource.Play();
			playing = true;
		}

		public void Stop()
		{
			if (audioSource != null) {
				audioSource.Stop();
				Object.Destroy(audioSource);
			}
			playing = paused = false;
		}

		public void Pause()
		{
			if (!playing || paused) return;
			audioSource.Pause();
			paused = true;
		}

		public void Resume()
		{
			if (!paused) return;
			audioSource.UnPause();
			paused = false;
		}
	}
}
