// Stand-in for EazyTools' SoundManager (the game's variant): keeps the playing sounds and music with ids; plays nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EazyTools.SoundManager
{
	/// <summary>
	/// Nothing is heard: each play call only records an Audio, which Update drops once it is
	/// neither paused nor playing. PlayMusic stops the current music at once and ignores every fade
	/// time, where EazyTools fades the old music out and the new in. Engine.onReset also restarts
	/// the audio ids from zero.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		static SoundManager instance;
		static readonly Dictionary<int, Audio> musicAudio = new Dictionary<int, Audio>();
		static readonly Dictionary<int, Audio> soundsAudio = new Dictionary<int, Audio>();

		static SoundManager()
		{
			Engine.onReset += () => {
				instance = null;
				musicAudio.Clear();
				soundsAudio.Clear();
				Audio.nextId = 0;
			};
		}

		// Found or made as the game's Singleton<T> does, so SoundManager.I and Singleton<SoundManager>.I are the same.
		public static SoundManager I {
			get {
				if (instance == null) {
					instance = FindObjectOfType<SoundManager>();
					if (instance == null) {
						GameObject go = new GameObject();
						instance = go.AddComponent<SoundManager>();
						go.name = "~" + typeof(SoundManager).ToString();
						DontDestroyOnLoad(go);
					}
				}
				return instance;
			}
		}

		void Update()
		{
			Sweep(musicAudio);
			Sweep(soundsAudio);
		}

		static void Sweep(Dictionary<int, Audio> audios)
		{
			foreach (Audio audio in audios.Values.ToList()) {
				if (audio.paused || audio.audioSource != null && audio.audioSource.isPlaying) continue;
				audio.Stop();
				audios.Remove(audio.audioID);
			}
		}

		// The game's variant takes a fifth number (0, 4 or 5 in its calls); the stand-in does not use it.
		public int PlaySound(AudioClip clip, float volume = 1f, float pitch = 1f, bool loop = false, double limit = 0d)
		{
			Audio audio = new Audio(gameObject, clip, volume, pitch, loop);
			soundsAudio[audio.audioID] = audio;
			return audio.audioID;
		}

		public static int PlayMusic(AudioClip clip, bool loop, bool persist)
		{
			return PlayMusic(clip, 1f, loop, persist);
		}

		public static int PlayMusic(AudioClip clip, float volume, bool loop = true, bool persist = false, float fadeInSeconds = 1f, float fadeOutSeconds = 1f, float currentMusicFadeOutSeconds = -1f)
		{
			StopAll(musicAudio);
			Audio audio = new Audio(I.gameObject, clip, volume, 1f, loop);
			musicAudio[audio.audioID] = audio;
			return audio.audioID;
		}

		public static Audio GetSoundAudio(int audioID)
		{
			Audio audio;
			return soundsAudio.TryGetValue(audioID, out audio) ? audio : null;
		}

		public static void StopSound(int audioID)
		{
			Audio audio = GetSoundAudio(audioID);
			if (audio != null) audio.Stop();
		}

		static IEnumerable<Audio> All { get { return musicAudio.Values.Concat(soundsAudio.Values).ToList(); } }
		static void StopAll(Dictionary<int, Audio> audios) { foreach (Audio audio in audios.Values.ToList()) audio.Stop(); }

		public static void StopAll() { StopAll(musicAudio); StopAll(soundsAudio); }
		public static void StopAllSounds() { StopAll(soundsAudio); }
		public static void PauseAll() { foreach (Audio audio in All) audio.Pause(); }
		public static void ResumeAll() { foreach (Audio audio in All) audio.Resume(); }
		public static void PauseAllSounds() { foreach (Audio audio in soundsAudio.Values.ToList()) audio.Pause(); }
		public static void ResumeAllSounds() { foreach (Audio audio in soundsAudio.Values.ToList()) audio.Resume(); }
	}
}
