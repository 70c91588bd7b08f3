// Stand-in for Spine's AnimationState, TrackEntry, AnimationStateData and Animation: a queue of entries per track, each animation one second long.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public readonly string name;

		public Animation(string name) { this.name = name; }

		public string Name { get { return name; } }
	}

	public class TrackEntry
	{
		public readonly Animation animation;
		internal readonly bool loop;
		internal float startAt, trackTime;
		internal int completions;

		internal TrackEntry(string animationName, bool loop)
		{
			animation = new Animation(animationName);
			this.loop = loop;
		}

		public Animation Animation { get { return animation; } }
	}

	// Mixes are not kept: an entry ends at once when the next one starts.
	public class AnimationStateData
	{
		public void SetMix(string fromName, string toName, float duration) { }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		// Per track: the current entry first, then the queued ones.
		readonly List<List<TrackEntry>> tracks = new List<List<TrackEntry>>();

		public event TrackEntryDelegate Complete;

		public AnimationStateData Data { get; } = new AnimationStateData();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			List<TrackEntry> track = Track(trackIndex);
			track.Clear();
			track.Add(new TrackEntry(animationName, loop));
			return track[0];
		}

		// A delay of 0 or less starts the entry when the one before it ends (a looping one: at the end of its current loop).
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			List<TrackEntry> track = Track(trackIndex);
			TrackEntry entry = new TrackEntry(animationName, loop);
			if (track.Count > 0) {
				TrackEntry last = track[track.Count - 1];
				entry.startAt = delay > 0 ? delay : last.loop ? (float)Math.Floor(last.trackTime) + 1f : Math.Max(1f, last.trackTime);
			}
			track.Add(entry);
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count && tracks[trackIndex].Count > 0 ? tracks[trackIndex][0] : null; }

		// Advances every track: Complete at the end of each second a looping entry plays (once for the others), then the next entry takes over.
		public void Update(float delta)
		{
			for (int i = 0, count = tracks.Count; i < count; i++) {
				List<TrackEntry> track = tracks[i];
				if (track.Count == 0) continue;
				TrackEntry entry = track[0];
				entry.trackTime += delta;
				while (true) {
					TrackEntry next = track.Count > 1 ? track[1] : null;
					float upto = Math.Min(entry.trackTime, next != null ? next.startAt : float.MaxValue) + 1e-4f;
					int due = entry.loop ? (int)Math.Floor(upto) : upto >= 1f ? 1 : 0;
					while (entry.completions < due) {
						entry.completions++;
						if (Complete != null) Complete(entry);
						if (track.Count == 0 || track[0] != entry) break;
					}
					bool unchanged = next != null && track.Count > 1 && track[0] == entry && track[1] == next;
					if (!unchanged || entry.trackTime + 1e-4f < next.startAt) break;
					track.RemoveAt(0);
					next.trackTime = Math.Max(0f, entry.trackTime - next.startAt);
					entry = next;
				}
			}
		}

		List<TrackEntry> Track(int index)
		{
			while (tracks.Count <= index) tracks.Add(new List<TrackEntry>());
			return tracks[index];
		}
	}
}
