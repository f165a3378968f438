// Stand-in for the Spine runtime (Spine and Spine.Unity) beside the few files of it that src/Spine holds.
// A skeleton draws nothing: it plays the animations of a placeholder skeleton data for their duration and
// raises the events that this data names. The host defines that data where scripts wait for events; an
// animation the data does not name lasts one second and raises none.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	/// <summary>
	/// Derives from List&lt;T&gt; and has no Items array, unlike the Spine runtime's ExposedList,
	/// which keeps its own backing array.
	/// </summary>
	public class ExposedList<T> : List<T> { }

	public class AtlasPage
	{
		public string name;
	}

	public class EventData
	{
		public string Name { get; private set; }

		public EventData(string name) { Name = name; }
	}

	public class Event
	{
		public EventData Data { get; private set; }
		public float Time { get; private set; }

		public Event(float time, EventData data)
		{
			Time = time;
			Data = data;
		}
	}

	public class Animation
	{
		public string Name { get; private set; }
		public float Duration { get; private set; }
		internal readonly List<Event> events = new List<Event>();

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}
	}

	public class TrackEntry
	{
		public Animation Animation { get; internal set; }
		public bool Loop { get; internal set; }
		public float Time { get; internal set; }
		public float Delay { get; internal set; }
		internal TrackEntry next;
	}

	/// <summary>Plays track entries in order: a queued entry starts when the one before it completes.</summary>
	public class AnimationState
	{
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

		public event EventDelegate Event;

		readonly Func<string, Animation> findAnimation;
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public AnimationState(Func<string, Animation> findAnimation) { this.findAnimation = findAnimation; }

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry e;
			return tracks.TryGetValue(trackIndex, out e) ? e : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			var entry = new TrackEntry { Animation = findAnimation(animationName), Loop = loop };
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			TrackEntry last = GetCurrent(trackIndex);
			if (last == null)
				return SetAnimation(trackIndex, animationName, loop);
			while (last.next != null)
				last = last.next;
			var entry = new TrackEntry { Animation = findAnimation(animationName), Loop = loop, Delay = delay };
			last.next = entry;
			return entry;
		}

		public void Update(float delta)
		{
			foreach (int track in new List<int>(tracks.Keys))
				UpdateTrack(track, delta);
		}

		void UpdateTrack(int track, float delta)
		{
			TrackEntry entry = tracks[track];
			float duration = entry.Animation.Duration;
			float last = entry.Time;
			float now = last + delta;
			entry.Time = now;
			if (entry.Loop && duration > 0)
			{
				for (float start = (float)Math.Floor(last / duration) * duration; start < now; start += duration)
					Raise(track, entry, last - start, now - start);
			}
			else
			{
				Raise(track, entry, last, now);
			}
			if (entry.next != null && GetCurrent(track) == entry && now >= duration + Math.Max(0, entry.next.Delay))
			{
				float rest = now - duration - Math.Max(0, entry.next.Delay);
				tracks[track] = entry.next;
				if (rest > 0)
					UpdateTrack(track, rest);
			}
		}

		void Raise(int track, TrackEntry entry, float from, float to)
		{
			foreach (Event e in entry.Animation.events)
			{
				bool atStart = from == 0 && e.Time == 0;
				if ((e.Time > from || atStart) && e.Time <= to && e.Time <= entry.Animation.Duration && Event != null)
				{
					if (GetCurrent(track) != entry)
						return;
					Event(this, track, e);
				}
			}
		}
	}

	public class Bone
	{
		public float ScaleX = 1f;
		public float ScaleY = 1f;
	}

	public abstract class Attachment
	{
		public string Name { get; private set; }

		protected Attachment(string name) { Name = name; }
	}

	public class RegionAttachment : Attachment
	{
		public RegionAttachment(string name) : base(name) { }
	}

	public class Slot
	{
		public string Name { get; private set; }
		public Attachment Attachment { get; set; }

		public Slot(string name) { Name = name; }
	}

	public class Skin { }

	public class Skeleton
	{
		readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

		public Bone RootBone { get; private set; }

		public Skeleton() { RootBone = new Bone(); }

		public Slot FindSlot(string slotName)
		{
			Slot s;
			// An unknown slot name makes and keeps a new empty slot here, where the Spine
			// runtime's FindSlot returns null.
			if (!slots.TryGetValue(slotName, out s))
			{
				s = new Slot(slotName);
				slots[slotName] = s;
			}
			return s;
		}
	}
}

namespace Spine.Unity
{
	/// <summary>The placeholder skeleton data: animations with their durations and the events they raise.</summary>
	public class SkeletonDataAsset : ScriptableObject
	{
		readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

		/// <summary>Host: defines an animation, with each event as a name and its time in seconds.</summary>
		public SkeletonDataAsset Define(string animationName, float duration, params object[] eventNameThenTime)
		{
			var anim = new Animation(animationName, duration);
			for (int i = 0; i + 1 < eventNameThenTime.Length; i += 2)
				anim.events.Add(new Event(Convert.ToSingle(eventNameThenTime[i + 1]), new EventData((string)eventNameThenTime[i])));
			animations[animationName] = anim;
			return this;
		}

		internal Animation FindAnimation(string name)
		{
			Animation a;
			// An animation the data does not define becomes a fresh one-second animation with no
			// events, where the Spine runtime's SetAnimation throws an ArgumentException for an
			// unknown name.
			return animations.TryGetValue(name, out a) ? a : new Animation(name, 1f);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SpineEvent : PropertyAttribute
	{
		public string startsWith;
		public string dataField;

		public SpineEvent(string startsWith = "", string dataField = "")
		{
			this.startsWith = startsWith;
			this.dataField = dataField;
		}
	}

	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public Skeleton skeleton = new Skeleton();

		public Skeleton Skeleton { get { return skeleton; } }
	}

	/// <summary>Starts AnimationName (as set in the editor) when it wakes and advances in Update.</summary>
	public class SkeletonAnimation : SkeletonRenderer
	{
		public string AnimationName;
		public bool loop;
		public float timeScale = 1f;
		[NonSerialized] public AnimationState state;

		public AnimationState AnimationState { get { return state; } }

		void Awake()
		{
			state = new AnimationState(name =>
				skeletonDataAsset != null ? skeletonDataAsset.FindAnimation(name) : new Animation(name, 1f));
			if (!string.IsNullOrEmpty(AnimationName))
				state.SetAnimation(0, AnimationName, loop);
		}

		void Update()
		{
			state.Update(UnityEngine.Time.deltaTime * timeScale);
		}
	}
}

namespace Spine.Unity.Modules
{
	public class SpriteAttacher : MonoBehaviour { }

	public class SpriteAttachmentLoader
	{
		readonly Sprite sprite;

		public SpriteAttachmentLoader(Sprite sprite, Shader shader) { this.sprite = sprite; }

		public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
		{
			// Only the name is used, and the sprite, shader, skin and path are ignored, unlike
			// Spine's loader, which builds the region from the sprite.
			return new RegionAttachment(name);
		}
	}
}
