// Stand-in for the Spine runtime: skeleton data, skeleton, skins and the animation state with its tracks.
using System;
using System.Collections.Generic;

namespace Spine {
	public class ExposedList<T> {
	}

	public class AtlasPage {
	}

	public abstract class Attachment {
	}

	public class Slot {
	}

	public class Event {
	}

	public class Skin {
		public string Name { get; }
		public Skin(string name) { Name = name; }
	}

	public class Animation {
		public string Name { get; }
		public float Duration { get; }
		public Animation(string name, float duration) { Name = name; Duration = duration; }
	}

	/// <summary>
	/// Shared data of a skeleton: its skins and its animation durations in seconds; an animation
	/// not listed lasts 1 second.
	/// </summary>
	public class SkeletonData {
		public readonly List<Skin> skins = new List<Skin>();
		public readonly Dictionary<string, float> animationDurations = new Dictionary<string, float>();

		public Skin FindSkin(string name) => skins.Find(s => s.Name == name);

		public Animation FindAnimation(string name) =>
			new Animation(name, animationDurations.TryGetValue(name, out var duration) ? duration : 1);
	}

	public class Skeleton {
		public readonly SkeletonData data;
		public Skin Skin;
		public float A = 1;

		public Skeleton(SkeletonData data) { this.data = data; }

		public void SetSkin(string skinName) {
			var skin = data.FindSkin(skinName);
			if (skin == null) throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
			Skin = skin;
		}
	}

	public class TrackEntry {
		public readonly Animation animation;
		public bool loop;
		/// <summary>Seconds played on this track, already scaled.</summary>
		public float time;

		public TrackEntry(Animation animation, bool loop) {
			this.animation = animation;
			this.loop = loop;
		}
	}

	/// <summary>
	/// Plays one animation per track. Complete fires each time a looping animation passes the end
	/// of a loop, and once when a non-looping one reaches its end; loopCount is the number of
	/// whole durations played.
	/// </summary>
	public class AnimationState {
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event CompleteDelegate Complete;

		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();

		public AnimationState(SkeletonData data) { this.data = data; }

		public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			while (tracks.Count <= trackIndex) tracks.Add(null);
			return tracks[trackIndex] = new TrackEntry(data.FindAnimation(animationName), loop);
		}

		public void ClearTrack(int trackIndex) {
			if (trackIndex < tracks.Count) tracks[trackIndex] = null;
		}

		public void Update(float delta) {
			for (var i = 0; i < tracks.Count; i++) {
				var entry = tracks[i];
				if (entry == null) continue;
				var duration = entry.animation.Duration;
				var lastTime = entry.time;
				entry.time += delta;
				var completed = entry.loop
					? Math.Floor(entry.time / duration) > Math.Floor(lastTime / duration)
					: lastTime < duration && entry.time >= duration;
				if (completed) Complete?.Invoke(this, i, (int) (entry.time / duration));
			}
		}
	}
}
